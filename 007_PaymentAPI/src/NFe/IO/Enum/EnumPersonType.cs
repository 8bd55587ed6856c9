/*
 * Classifies a person by type, with EnumMember mapping each member to identical text. Members 0 to
 * 4 match the first five members of the legal person type enum.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumPersonType
    {
        
        /// <summary>
        /// Zero, so unset means Nenhum.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Nenhum")]
        Nenhum = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"NaturalPerson")]
        NaturalPerson = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"LegalPerson")]
        LegalPerson = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Company")]
        Company = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Customer")]
        Customer = 4,
    }
}
