/*
 * Marks an economic activity as main or secondary, serialized through EnumMember as the member
 * name.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumEconomicActivityType
    {
        
        /// <summary>
        /// Zero, so unset means Main.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Main")]
        Main = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Secondary")]
        Secondary = 1,
    }
}
