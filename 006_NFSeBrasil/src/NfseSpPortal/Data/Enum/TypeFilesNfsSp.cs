namespace NFSeBrasil.NfseSpPortal.Data.Enum
{
    /// <summary>
    /// Format of an exported NFS-e/NFTS file: fixed-width text, tab-separated text or CSV.
    /// </summary>
    public enum TypeFilesNfsSp
    {
        Txt,
        Txt_Tabulado,
        Csv
    }
}
