namespace XmlLib
{
    /// <summary>
    /// How downloaded XML files are laid out in folders. Callers convert it to the web service's
    /// enum by name, so every member keeps its own value.
    /// </summary>
    public enum EnumXMLOrderTypes
    {
        AllTheSame,
        NfeEmitNfeDest,
        NfeEmitNfeRem,
        NfeDestNfeEmit,
        NfeRemNfeEmit,
        CTeRemCTeEmit,
        CTeTomCTeEmit,
        CTeEmitCTeTom,
        CTeRemCTeTom,
        CNPJdest,
        CNPJdestEmissao,
        CNPJemit,
        CNPJemitEmissao,
        Key,
        YearEmitCNPJ,
        YearDestCNPJ,
        NFeEmitCNPJ,
        NFeDestCNPJ,
        ACKNOWLEDGED,
        AUTHORIZEDXMLS,
        CANCELEDXMLS,
        TAKENXMLS,
    }
}
