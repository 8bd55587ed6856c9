using System.Security.Cryptography.X509Certificates;
using XmlLib.Manifestation;

namespace XmlLib
{
    /// <summary>
    /// What the manifestation service hands back to the application: the lot number, the request
    /// and reply files, the stored manifestation state and the resulting event XML. The SEFAZ
    /// consults also ask it to test (and, for an A3 token, swap) the certificate before use and
    /// to log a failed CT-e consult.
    /// </summary>
    public interface IUtilitaryXmlManifestationEventsCTeMethods
    {
        long ManifestationLotId { get; set; }

        void SavingManifesteResquestReturnFile(string xmlCont, string fileName, bool request);

        void UpdateInsertDownloadManifestation(ManifestationObj manifObj);

        void UploadXmlEvent(string xmlEvent);

        X509Certificate2 TesteCertificate(X509Certificate2 cert);

        void SaveLogCTe(string exceptionMessage);
    }
}
