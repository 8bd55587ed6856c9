namespace NFSeBrasil.NfseSpPortal.Data.Enum
{
    /// <summary>
    /// Which notes an export takes by origin: all, sent by lot, issued online, RPS without series,
    /// RPS of series E.
    /// </summary>
    public enum SerieFilesNfsSp
    {
        All,
        Lote,
        Online,
        Rps_Sem_Serie,
        Rps_Serie_E
    }
}
