/*
 * Defines the special tax regime codes for a company resource, numbered 0 to 7 in order, each
 * serialized through EnumMember as its own name.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumCompanyResourceSpecialTaxRegime
    {
        
        /// <summary>
        /// Nenhum is zero, so a field left unset carries Nenhum.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Nenhum")]
        Nenhum = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"MicroempresaMunicipal")]
        MicroempresaMunicipal = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Estimativa")]
        Estimativa = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeDeProfissionais")]
        SociedadeDeProfissionais = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Cooperativa")]
        Cooperativa = 4,
        
        [System.Runtime.Serialization.EnumMember(Value = @"MicroempreendedorIndividual")]
        MicroempreendedorIndividual = 5,
        
        [System.Runtime.Serialization.EnumMember(Value = @"MicroempresarioEmpresaPequenoPorte")]
        MicroempresarioEmpresaPequenoPorte = 6,
        
        /// <summary>
        /// Automatico is the last member, at 7; renumbering any member changes the meaning of
        /// integers already stored or sent.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Automatico")]
        Automatico = 7,
    }
}
