/*
 * Defines the special tax regime codes for a legal person; it matches the company special regime
 * enum member for member, from 0 to 7.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumLegalPersonSpecialTaxRegime
    {
        
        /// <summary>
        /// Nenhum is zero, so it is what an unassigned field carries.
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
        /// Converting to the company regime enum by integer cast keeps the meaning only while both
        /// lists stay in the same order.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Automatico")]
        Automatico = 7,
    }
}
