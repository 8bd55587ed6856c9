/*
 * Lists the tax regimes of a legal person resource, with the same names, numbers and serialized
 * text as the company resource regimes.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    public enum EnumLegalPersonResourceTaxRegime
    {
        
        /// <summary>
        /// LucroReal is the zero member, so an unset field reads as LucroReal because no neutral
        /// value exists.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"LucroReal")]
        LucroReal = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"LucroPresumido")]
        LucroPresumido = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"SimplesNacional")]
        SimplesNacional = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"MicroempreendedorIndividual")]
        MicroempreendedorIndividual = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Isento")]
        Isento = 4,
    }
}
