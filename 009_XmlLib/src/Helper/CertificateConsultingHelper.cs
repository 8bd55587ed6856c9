using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using XmlLib.Fazenda;
using XmlLib.Fazenda.Manifestation;
using XmlLib.Interfaces;
using CTeDist = XmlLib.CTeDistribuicao;
using NFeDist = XmlLib.NFeDistribuicao;

namespace XmlLib.Helper
{
    /// <summary>
    /// What the download centre hands in for one consult of a certificate's documents.
    /// </summary>
    public class CertConsultParameters
    {
        public IProxyConfiguration ProxyConfiguration { get; set; }
        public IUtilitaryXmlManifestationEventsCTeMethods UtilitaryXmlManifestationEventsCTeMethods { get; set; }
        /// <summary>Gives the state (cUFAutor) of the certificate's CNPJ.</summary>
        public IXmlNFeDownload XmlNFeDownload { get; set; }
        public string CertificateCnpj { get; set; }
        public byte[] CertificateData { get; set; }
        public string DecryptPassword { get; set; }
        /// <summary>Leaves out NF-es issued by a CNPJ of the certificate's own base (transfers).</summary>
        public bool ExcludeFromSameCnpjBase { get; set; }
        /// <summary>The last NSU already received; with IsRechecking, the one NSU asked for again.</summary>
        public string LastNSU { get; set; }
        public bool IsConsultingFromA3 { get; set; }
        public bool IsRechecking { get; set; }
        public bool IsIntegracaoContabil { get; set; }
    }

    /// <summary>
    /// A document SEFAZ distributed: its NSU, the schema it follows (e.g. "resNFe_v1.01.xsd" for
    /// an NF-e summary, "procNFe_v4.00.xsd" for the full NF-e) and its unzipped XML.
    /// </summary>
    public class CertConsultDoc
    {
        public string NSU { get; set; }
        public string Schema { get; set; }
        public string Xml { get; set; }
    }

    /// <summary>
    /// The answer of one consult: cStat 138 with the documents, or 137 when there is none after
    /// the NSU asked; UltNSU is where the next consult starts, MaxNSU the highest SEFAZ holds.
    /// </summary>
    public class CertConsultReturn
    {
        public int CStat { get; set; }
        public string XMotivo { get; set; }
        public string UltNSU { get; set; }
        public string MaxNSU { get; set; }
        public List<CertConsultDoc> LisDocs { get; set; } = new List<CertConsultDoc>();
    }

    /// <summary>
    /// Asks SEFAZ (NFeDistribuicaoDFe, or CTeDistribuicaoDFe for CT-e) for the documents of
    /// interest of a certificate's CNPJ: those after LastNSU, or only the NSU LastNSU when
    /// rechecking. One request per call; a rejection (any cStat but 137/138) is thrown as
    /// "cStat - xMotivo".
    /// </summary>
    public class CertificateConsultingHelper
    {
        private CertConsultParameters Parameters { get; set; }

        public CertificateConsultingHelper(CertConsultParameters parameters)
        {
            this.Parameters = parameters;
        }

        public CertConsultReturn Consulting(EnumXmlType xmlType)
        {
            if (this.Parameters.ProxyConfiguration != null)
            {
                FazendaNFeService.ProxyConfiguration = this.Parameters.ProxyConfiguration;
            }

            X509Certificate2 cert = FazendaNFeHelper.GetCertificate(this.Parameters.CertificateData, this.Parameters.DecryptPassword);
            if (this.Parameters.UtilitaryXmlManifestationEventsCTeMethods != null)
            {
                cert = this.Parameters.UtilitaryXmlManifestationEventsCTeMethods.TesteCertificate(cert);
            }

            string nsu = (string.IsNullOrEmpty(this.Parameters.LastNSU) ? "0" : this.Parameters.LastNSU).PadLeft(15, '0');
            string cnpj = this.Parameters.CertificateCnpj;

            if (xmlType == EnumXmlType.CTe)
            {
                try
                {
                    var request = new CTeDist.distDFeInt
                    {
                        versao = "1.00",
                        tpAmb = TAmb.Item1,
                        cUFAutor = this.Parameters.XmlNFeDownload.GetUf(cnpj),
                        Item = cnpj,
                        ItemElementName = cnpj.Length == 11 ? CTeDist.ItemChoiceType.CPF : CTeDist.ItemChoiceType.CNPJ,
                        Item1 = this.Parameters.IsRechecking ? (object)new CTeDist.distDFeIntConsNSU { NSU = nsu } : new CTeDist.distDFeIntDistNSU { ultNSU = nsu }
                    };
                    var ws = Client(new CTeDist.CTeDistribuicaoDFe(), cert, "UrlCTeDistribuicaoDFe", "https://www1.cte.fazenda.gov.br/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx");
                    XmlNode result = ws.cteDistDFeInteresse(FazendaNFeHelper.SerializeObjToXmlNode(request, typeof(CTeDist.distDFeInt)));
                    var ret = (CTeDist.retDistDFeInt)FazendaNFeHelper.DeserializeObj(result.OuterXml, typeof(CTeDist.retDistDFeInt));
                    return Reading(ret.cStat, ret.xMotivo, ret.ultNSU, ret.maxNSU,
                        ret.loteDistDFeInt?.docZip?.Select(d => new CertConsultDoc { NSU = d.NSU, Schema = d.schema, Xml = Unzip(d.Value) }), false);
                }
                catch (Exception e)
                {
                    this.Parameters.UtilitaryXmlManifestationEventsCTeMethods?.SaveLogCTe($"CT-e {cnpj} NSU {nsu}: {e.Message}");
                    throw;
                }
            }

            var retNFe = ConsultingNFe(cert, cnpj, this.Parameters.XmlNFeDownload,
                this.Parameters.IsRechecking ? (object)new NFeDist.distDFeIntConsNSU { NSU = nsu } : new NFeDist.distDFeIntDistNSU { ultNSU = nsu });
            return Reading(retNFe.cStat, retNFe.xMotivo, retNFe.ultNSU, retNFe.maxNSU,
                retNFe.loteDistDFeInt?.docZip?.Select(d => new CertConsultDoc { NSU = d.NSU, Schema = d.schema, Xml = Unzip(d.Value) }),
                this.Parameters.ExcludeFromSameCnpjBase);
        }

        /// <summary>
        /// One NFeDistribuicaoDFe request for the CNPJ: distNSU, consNSU or consChNFe.
        /// </summary>
        internal static NFeDist.retDistDFeInt ConsultingNFe(X509Certificate2 cert, string cnpj, IXmlNFeDownload xmlNFeDownload, object consult)
        {
            var request = new NFeDist.distDFeInt
            {
                versao = "1.01",
                tpAmb = TAmb.Item1,
                cUFAutor = xmlNFeDownload.GetUf(cnpj),
                Item = cnpj,
                ItemElementName = cnpj.Length == 11 ? ItemChoiceType.CPF : ItemChoiceType.CNPJ,
                Item1 = consult
            };
            var ws = Client(new NFeDist.NFeDistribuicaoDFe(), cert, "UrlNFeDistribuicaoDFe", "https://www1.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx");
            XmlNode result = ws.nfeDistDFeInteresse(FazendaNFeHelper.SerializeObjToXmlNode(request, typeof(NFeDist.distDFeInt)));
            return (NFeDist.retDistDFeInt)FazendaNFeHelper.DeserializeObj(result.OuterXml, typeof(NFeDist.retDistDFeInt));
        }

        /// <summary>
        /// docZip content: the document XML, gzip-compressed.
        /// </summary>
        internal static string Unzip(byte[] docZip)
        {
            using (var gzip = new GZipStream(new MemoryStream(docZip), CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static T Client<T>(T ws, X509Certificate2 cert, string urlSetting, string defaultUrl) where T : SoapHttpClientProtocol
        {
            ws.Proxy = FazendaNFeService.MyProxy;
            ws.UseDefaultCredentials = FazendaNFeService.UseDefaulCredentials;
            ws.SoapVersion = SoapProtocolVersion.Soap12;
            ws.Timeout = 60000;
            ws.Url = ConfigurationManager.AppSettings[urlSetting] ?? defaultUrl;
            ws.ClientCertificates.Add(cert);
            return ws;
        }

        private CertConsultReturn Reading(string cStat, string xMotivo, string ultNSU, string maxNSU, IEnumerable<CertConsultDoc> docs, bool excludeFromSameCnpjBase)
        {
            if (cStat != "137" && cStat != "138")
            {
                throw new Exception($"{cStat} - {xMotivo}");
            }

            var ret = new CertConsultReturn { CStat = Convert.ToInt32(cStat), XMotivo = xMotivo, UltNSU = ultNSU, MaxNSU = maxNSU };
            foreach (var doc in docs ?? Enumerable.Empty<CertConsultDoc>())
            {
                if (excludeFromSameCnpjBase && this.IsFromSameCnpjBase(doc.Xml))
                {
                    continue;
                }

                ret.LisDocs.Add(doc);
            }

            return ret;
        }

        /// <summary>
        /// The NF-e (full or summary) was issued by a CNPJ with the certificate's 8-digit base.
        /// </summary>
        private bool IsFromSameCnpjBase(string xml)
        {
            string cnpj = this.Parameters.CertificateCnpj;
            if (cnpj == null || cnpj.Length != 14)
            {
                return false;
            }

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            string cnpjEmit = xmlDoc.SelectSingleNode("/*[local-name()='resNFe']/*[local-name()='CNPJ'] | //*[local-name()='emit']/*[local-name()='CNPJ']")?.InnerText;
            return cnpjEmit != null && cnpjEmit.Length == 14 && cnpjEmit.Substring(0, 8) == cnpj.Substring(0, 8);
        }
    }
}
