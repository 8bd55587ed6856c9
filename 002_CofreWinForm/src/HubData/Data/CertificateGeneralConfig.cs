using HubData.Data.Enums;
using XmlLib.Fazenda;

namespace HubData.Data
{
    /// <summary>
    /// Settings of a Hub certificate shared by all document types; Password is encrypted
    /// (Utilities.Encrypt).
    /// </summary>
    public class CertificateGeneralConfig
    {
        public string Password { get; set; }
        public bool? IsProcuration { get; set; }
        public bool IsRsCont { get; set; }
        public EnumTypeCertificate TypeCertificate { get; set; }
        public TCodUfIBGE Uf { get; set; }
        public string CnpjOrCpfCustomer { get; set; }
    }
}
