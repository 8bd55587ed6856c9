namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// The documents a certificate is consulted for; Sat is kept under the "{cnpj}.sat" key of
    /// the certificate.
    /// </summary>
    public enum EnumDocumentTypesToList
    {
        All = 0,
        NFe = 1,
        CTe = 2,
        NfSe = 3,
        NFeAndCTe = 4,
        CTeAndNfSe = 5,
        NfSeAndNFe = 6,
        Sat = 7
    }
}
