namespace NFSeBrasil.NfseSpPortal.Data.Enum
{
    /// <summary>
    /// Which ISS guides the portal lists; the names are the portal's own words.
    /// </summary>
    public enum EnumGuideConsultType
    {
        pendentes,
        quitadas,
        canceladas
    }
}
