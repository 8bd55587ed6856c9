using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using XmlLib.Fazenda;
using XmlLib.Helper;
using XmlLib.Interfaces;
using XmlLib.NFeDistribuicao;

namespace XmlLib
{
    /// <summary>
    /// Connection settings of the SEFAZ and company web service clients: the application hands in
    /// its proxy configuration before calling them. Also downloads one NF-e by its key.
    /// </summary>
    public class FazendaNFeService
    {
        public static IProxyConfiguration ProxyConfiguration { get; set; }

        public static IWebProxy MyProxy
        {
            get { return ProxyConfiguration?.CofreWebProxy; }
        }

        public static bool UseDefaulCredentials { get; set; }

        /// <summary>
        /// The application's object that tests the certificate before a download.
        /// </summary>
        public static IUtilitaryXmlManifestationEventsCTeMethods UtilitaryXmlManifestationEventsCTeMethods { get; set; }

        /// <summary>
        /// Downloads the full XML of a key from SEFAZ (NFeDistribuicaoDFe, consult by key) with the
        /// certificate given as PFX bytes and password or, without one, the certificate avulsaNFe
        /// holds for the issuer's CNPJ. Outcomes the caller tells apart come as exception
        /// messages: "CHAVE_INVALIDA", "SEM_CERTIFICADO", "NOT_DOWNLOAD_XML:&lt;reason&gt;" (the key
        /// is unknown to SEFAZ; "NfceInvalid: &lt;reason&gt;" for an NFC-e), or "cStat - xMotivo".
        /// </summary>
        public string DownloadNFeKey(string xmlKey, byte[] certificateData, string password, string sessionGuid, string certificateCnpj,
            IAvulsaNFe avulsaNFe, IXmlNFeDownload xmlNFeDownload, out string certCnpj, out bool isNFeCancelled, out string xmlKeyMod, string savePath)
        {
            certCnpj = certificateCnpj;
            isNFeCancelled = false;
            xmlKeyMod = string.Empty;

            if (xmlKey == null || xmlKey.Length != 44 || XmlHelper.EnsureNumericOnly(xmlKey) != xmlKey)
            {
                throw new Exception("CHAVE_INVALIDA");
            }

            X509Certificate2 cert;
            if (certificateData != null)
            {
                cert = FazendaNFeHelper.GetCertificate(certificateData, password);
            }
            else
            {
                cert = avulsaNFe?.GetCertificateOfAvulsaNFe(new List<string> { xmlKey.Substring(6, 14) }, out certCnpj);
                if (cert == null)
                {
                    throw new Exception("SEM_CERTIFICADO");
                }
            }

            if (UtilitaryXmlManifestationEventsCTeMethods != null)
            {
                cert = UtilitaryXmlManifestationEventsCTeMethods.TesteCertificate(cert);
            }

            var ret = CertificateConsultingHelper.ConsultingNFe(cert, certCnpj, xmlNFeDownload, new distDFeIntConsChNFe { chNFe = xmlKey });
            if (ret.cStat != "138")
            {
                string reason = $"{ret.cStat} - {ret.xMotivo}";
                if (ret.cStat == "217")
                {
                    throw new Exception(XmlHelper.XmlKeyIsFromNFCe(xmlKey) ? "NfceInvalid: " + reason : "NOT_DOWNLOAD_XML:" + reason);
                }

                throw new Exception(reason);
            }

            string xml = CertificateConsultingHelper.Unzip(ret.loteDistDFeInt.docZip[0].Value);
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            var ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");
            xmlKeyMod = xmlDoc.SelectSingleNode("//nfe:infNFe/@Id", ns)?.Value.Replace("NFe", string.Empty) ?? xmlKey;
            // 101 and 151: cancellation of the NF-e homologated (in or out of time).
            string cStat = xmlDoc.SelectSingleNode("//nfe:protNFe/nfe:infProt/nfe:cStat", ns)?.InnerText;
            isNFeCancelled = cStat == "101" || cStat == "151";
            return xml;
        }
    }
}
