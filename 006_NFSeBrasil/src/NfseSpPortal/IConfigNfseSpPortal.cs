using System.Collections.Generic;
using NFSeBrasil.NfseSpPortal.Data;

namespace NFSeBrasil.NfseSpPortal
{
    /// <summary>
    /// A procurator's login on the São Paulo NFS-e portal, with its companies and monthly job
    /// settings.
    /// </summary>
    public interface IConfigNfseSpPortal
    {
        string UserName { get; set; }
        string Password { get; set; }
        string CnpjProcurator { get; set; }
        bool AutomaticProcessing { get; set; }
        bool AutomaticGuideProcessing { get; set; }
        string PathToSave { get; set; }
        int DayOfProcessing { get; set; }
        bool IsLoginWithCertificate { get; set; }
        byte[] BinaryCert { get; set; }
        List<NfseSpPortalCustomer> ListClients { get; set; }
    }
}
