/*
 * Gives the status of a natural person resource; EnumMember sets each member's serialized text to
 * its name.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumNaturalPersonResourceStatus
    {
        
        /// <summary>
        /// Zero, so an unset status reads as None.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Active")]
        Active = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Inactive")]
        Inactive = 2,
    }
}
