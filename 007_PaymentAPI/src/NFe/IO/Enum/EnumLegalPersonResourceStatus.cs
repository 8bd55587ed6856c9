/*
 * Gives the status of a legal person resource, serialized through EnumMember as the member name.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumLegalPersonResourceStatus
    {
        
        /// <summary>
        /// Zero, so a status that was never set reads as None.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Active")]
        Active = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Inactive")]
        Inactive = 2,
    }
}
