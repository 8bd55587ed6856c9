namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// The A3 certificate chosen for downloads in this session (Certificate.CertificateA3), as the
    /// download jobs ask for it by CNPJ.
    /// </summary>
    public class DownloadXmlControl
    {
        public int CertificateId { get; set; }
        public bool? Procuration { get; set; }

        /// <summary>
        /// The chosen A3 certificate when it is the CNPJ's; null otherwise.
        /// </summary>
        public static DownloadXmlControl GetCertificateA3Selected(string cnpj)
        {
            var certificateA3 = Certificate.CertificateA3;
            if (certificateA3 == null || certificateA3.CNPJ != cnpj)
                return null;

            return new DownloadXmlControl { CertificateId = certificateA3.CertificateID, Procuration = certificateA3.IsProcuration };
        }
    }
}
