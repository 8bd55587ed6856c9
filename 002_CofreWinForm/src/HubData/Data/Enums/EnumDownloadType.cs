namespace HubData.Data.Enums
{
    /// <summary>
    /// How a key entered the Hub's download queue: found by the automatic consult of a registered
    /// certificate, or added singly with or without a certificate.
    /// </summary>
    public enum EnumDownloadType
    {
        AutomaticConsult,
        SingleWithoutCertificate,
        SingleWithCertificate
    }
}
