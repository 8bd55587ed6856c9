/*
 * Lists the statuses a company certificate can have; each EnumMember value is the text that
 * serializers honoring EnumMember write and read for that member.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumCompanyCertificateStatus
    {
        
        /// <summary>
        /// Zero, so an unset field reads as None.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Active")]
        Active = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Overdue")]
        Overdue = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Pending")]
        Pending = 3,
    }
}
