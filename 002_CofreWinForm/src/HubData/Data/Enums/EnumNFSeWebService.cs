namespace HubData.Data.Enums
{
    /// <summary>
    /// The municipal NFS-e web service of a certificate. Its values are the municipality ids the
    /// download centre keeps (Certificate.MunincipioId), parsed from their number; no value is
    /// named.
    /// </summary>
    public enum EnumNFSeWebService
    {
    }
}
