using XmlLib.Fazenda.Manifestation;

namespace XmlLib
{
    /// <summary>
    /// What the manifestation service hands back to the application: the lot number, the request
    /// and reply files, the stored manifestation state and the resulting event XML.
    /// </summary>
    public interface IUtilitaryXmlManifestationEventsCTeMethods
    {
        long ManifestationLotId { get; set; }

        void SavingManifesteResquestReturnFile(string xmlCont, string fileName, bool request);

        void UpdateInsertDownloadManifestation(ManifestationObj manifObj);

        void UploadXmlEvent(string xmlEvent);
    }
}
