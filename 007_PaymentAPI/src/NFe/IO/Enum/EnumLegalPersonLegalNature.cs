/*
 * Lists the legal natures as named members numbered 0 to 16 without gaps, each tagged with an
 * EnumMember string equal to its own name. Serializers that honour EnumMember, such as
 * StringEnumConverter, therefore write the same text as the member name.
 */
namespace Payment.API.NFe.IO.Enum
{
    using System = global::System;

    /// <summary>
    /// Natureza jurídica de uma pessoa jurídica.
    /// </summary>
    public enum EnumLegalPersonLegalNature
    {
        /// <summary>
        /// Zero is the enum's default, so an uninitialised non-nullable field of this type reads as
        /// EmpresaPublica. Properties that must distinguish "unset" use a nullable form.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"EmpresaPublica")]
        EmpresaPublica = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeEconomiaMista")]
        SociedadeEconomiaMista = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeAnonimaAberta")]
        SociedadeAnonimaAberta = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeAnonimaFechada")]
        SociedadeAnonimaFechada = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeEmpresariaLimitada")]
        SociedadeEmpresariaLimitada = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeEmNomeColetivo")]
        SociedadeEmNomeColetivo = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeEmComanditaSimples")]
        SociedadeEmComanditaSimples = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeEmComanditaPorAcoes")]
        SociedadeEmComanditaPorAcoes = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeEmContaParticipacao")]
        SociedadeEmContaParticipacao = 8,

        [System.Runtime.Serialization.EnumMember(Value = @"Empresario")]
        Empresario = 9,

        [System.Runtime.Serialization.EnumMember(Value = @"Cooperativa")]
        Cooperativa = 10,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeSimplesPura")]
        SociedadeSimplesPura = 11,

        [System.Runtime.Serialization.EnumMember(Value = @"SociedadeSimplesLimitada")]
        SociedadeSimplesLimitada = 12,

        /// <summary>
        /// The explicit numbers fix each member's integer value, so inserting a member elsewhere
        /// would not shift values already stored or sent as numbers.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"EmpresaIndividualResponsabilidadeLimitadaEmpresaria")]
        EmpresaIndividualResponsabilidadeLimitadaEmpresaria = 13,

        [System.Runtime.Serialization.EnumMember(Value = @"EmpresaIndividualResponsabilidadeLimitadaSimples")]
        EmpresaIndividualResponsabilidadeLimitadaSimples = 14,

        [System.Runtime.Serialization.EnumMember(Value = @"AssociacaoPrivada")]
        AssociacaoPrivada = 15,

        /// <summary>
        /// Members are looked up by exact EnumMember text when read as strings. Text not in this
        /// list cannot be parsed into the enum.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"FundacaoPrivada")]
        FundacaoPrivada = 16,
    }
}
