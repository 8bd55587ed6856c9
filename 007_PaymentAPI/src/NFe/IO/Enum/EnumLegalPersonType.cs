/*
 * Classifies a legal person by type; EnumMember maps each member to its serialized text.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumLegalPersonType
    {
        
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
        
        /// <summary>
        /// Company2 is serialized as the comma-separated text shown, not as its own name. The value
        /// 5 is a member of its own, because the type carries no Flags attribute.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Undefined, LegalPerson, Company")]
        Company2 = 5,
    }
}
