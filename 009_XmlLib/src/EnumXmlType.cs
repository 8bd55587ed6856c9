namespace XmlLib
{
    /// <summary>
    /// Kind of fiscal document. The values are stored in the CNPJ indexes and appended to the
    /// CNPJ as a type digit, so they must not change. NFe to CFe carry one name each because
    /// their names are used as MongoDB collection names; the other values also carry the names
    /// older callers use.
    /// </summary>
    public enum EnumXmlType
    {
        Indefined = 0,
        NFe = 1,
        CTe = 2,
        NFSe = 3,
        NFCe = 4,
        CFe = 5,
        Events = 6,
        NFeInutilizada = 7,
        CCe = 8,
        CTeEvento = 9,
        CONSULTA = 10,

        ignore = Indefined,
        Other = Indefined,
        Others = Indefined,
        NotKnowed = Indefined,
        Evento = Events,
        EVENTO = Events,
        Event = Events,
        EVENT = Events,
        Procevento = Events,
        Inutilizada = NFeInutilizada,
        Inut = NFeInutilizada,
    }
}
