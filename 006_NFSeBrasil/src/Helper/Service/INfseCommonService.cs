using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using XmlLib;

namespace NFSeBrasil.Helper.Service
{
    /// <summary>
    /// What the program hands to the NFS-e download: its status line, certificate dates, logs, the
    /// place where downloaded notes are stored, and the signing of requests with a certificate.
    /// </summary>
    public interface INfseCommonService
    {
        string DateCheckDownloadNfseBH { get; set; }

        void ChangeDownloadXmlStatus(string status);

        void UpdateCertificateNfse(string certId, DateTime? lastVerificationNfse);

        void SaveLogLastResponse(string contentLog, string cnpj);

        void SaveXmlInListDownloaded(List<IXmlMongoDB> listNfse, string inscMunic, string cnpj, bool isA3);

        bool ValidateData(string municipioName, string cnpj, string inscricaoMun, string password = "", string numNfseIni = "",
            string numNfseFin = "");

        string SignRequestNfSe(XmlDocument document, X509Certificate2 cert);

        void UserTls12();

        string EncodeBase64Sha1(string phrase);
    }
}
