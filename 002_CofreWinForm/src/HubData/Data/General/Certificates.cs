using System;
using HubData.Data.Internal;

namespace HubData.Data.General
{
    /// <summary>
    /// A certificate registered in the Hub: the PFX file and its password go encrypted
    /// (Utilities.Encrypt); a consult block left null is not consulted.
    /// </summary>
    public class Certificates
    {
        public string CnpjOrCpf { get; set; }
        public string Name { get; set; }
        public string SendMail { get; set; }
        public DateTime DtExpiration { get; set; }
        public DateTime DtCreated { get; set; }
        public byte[] FileBytes { get; set; }
        public bool Active { get; set; }
        public bool Deleted { get; set; }
        public CertificateGeneralConfig Config { get; set; }
        public NfeConsult Nfe { get; set; }
        public CteConsult Cte { get; set; }
        public NfceConsult Nfce { get; set; }
        public NfseConsult Nfse { get; set; }
        public SatConsult Sat { get; set; }
    }
}
