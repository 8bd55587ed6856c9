namespace HubData.Data.Enums
{
    /// <summary>
    /// Document type of an XML in the Hub lists; numbered as XmlLib.EnumXmlType, which the Hub
    /// server uses for its cloud index.
    /// </summary>
    public enum EnumXmlType
    {
        Nfe = 1,
        Cte = 2,
        Nfse = 3,
        Nfce = 4,
        Cfe = 5
    }
}
