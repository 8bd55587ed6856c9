/*
 * Lists the fiscal statuses of a company resource. EnumMember gives the serialized text, which
 * here always equals the member name.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumCompanyResourceFiscalStatus
    {
        
        /// <summary>
        /// None is zero, the value that an unassigned field holds.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Active")]
        Active = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"CityNotSupported")]
        CityNotSupported = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Pending")]
        Pending = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Inactive")]
        Inactive = 4,
    }
}
