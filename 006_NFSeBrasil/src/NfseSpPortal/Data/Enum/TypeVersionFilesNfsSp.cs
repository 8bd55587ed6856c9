namespace NFSeBrasil.NfseSpPortal.Data.Enum
{
    /// <summary>
    /// Layout version of an exported file (the portal's "Layout V. 001" to "V. 004").
    /// </summary>
    public enum TypeVersionFilesNfsSp
    {
        V1,
        V2,
        V3,
        V4
    }
}
