using System;

namespace XmlLib
{
    /// <summary>
    /// One downloaded key, with the certificate and captcha attempts used for it.
    /// </summary>
    public class XmlDownloadCount
    {
        public string _id { get; set; }
        public string XmlKey { get; set; }
        public string CertCNPJ { get; set; }
        public int CaptchaAttempts { get; set; }
        public DateTime Date { get; set; }
        public int FromSP { get; set; }
        public int CustomerId { get; set; }
    }
}
