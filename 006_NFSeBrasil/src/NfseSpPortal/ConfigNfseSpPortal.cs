using System.Collections.Generic;
using NFSeBrasil.NfseSpPortal.Data;

namespace NFSeBrasil.NfseSpPortal
{
    /// <summary>
    /// Login by user (CPF/CNPJ) and password, or by certificate (BinaryCert opened with Password).
    /// The monthly job runs on DayOfProcessing and saves into PathToSave.
    /// </summary>
    public class ConfigNfseSpPortal : IConfigNfseSpPortal
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string CnpjProcurator { get; set; }
        public bool AutomaticProcessing { get; set; }
        public bool AutomaticGuideProcessing { get; set; }
        public string PathToSave { get; set; }
        public int DayOfProcessing { get; set; }
        public bool IsLoginWithCertificate { get; set; }
        public byte[] BinaryCert { get; set; }
        public List<NfseSpPortalCustomer> ListClients { get; set; }
    }
}
