namespace XmlLib.NFSe
{
    /// <summary>
    /// Municipal NFS-e layout; picks the header that ReturnXmlAddCabecalho puts around a note and
    /// the error codes ValidateReturnAbrasf accepts.
    /// </summary>
    public enum EnumNFSeType
    {
        Abrasf,
        Paulistana,
        PortalFacil,
        TINUS,
        Betha,
        Elotech,
        GovDigital,
        Curitiba,
        Ginfes,
        BLUMENAU,
        JoaoPessoa,
        IssNet,
        Memory,
        PRONIM,
        TiPlan,
    }
}
