// Stand-in for SEFAZ's national NF-e RecepcaoEvento service (…/RecepcaoEvento/RecepcaoEvento.asmx,
// SOAP 1.2, nfeRecepcaoEvento), to which 009 ManifestationServiceV2 sends the recipient's
// manifestations (envEvento). Each signed evento is checked and answered in retEnvEvento: 297 when
// the XML signature over infEvento does not verify with the certificate it carries, 213 when the
// certificate's CNPJ base differs from the author's, 217 for a key not in the SefazDocuments
// folder (Sefaz.cs), 573 for an event already registered, 650 for a manifestation on a cancelled
// NF-e, else 135 with a protocol number; a registered event is stored as procEventoNFe in the
// folder, where the distribution stand-in finds it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Servers
{
    public class RecepcaoEvento : StandIn
    {
        private static long protocol = DateTime.Now.Ticks % 1000000000;

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.EndsWith("/RecepcaoEvento/RecepcaoEvento.asmx", StringComparison.OrdinalIgnoreCase)) return false;

            XNamespace ns = Sefaz.NFe;
            var envEvento = Sefaz.Message(context, ns, "envEvento");
            // tpAmb is always 1 in this stub, whatever environment the request names, unlike
            // SEFAZ, whose answer carries the environment of the service that was called.
            var ret = new XElement(ns + "retEnvEvento", new XAttribute("versao", "1.00"),
                new XElement(ns + "idLote", envEvento["idLote", ns.NamespaceName]?.InnerText),
                new XElement(ns + "tpAmb", "1"), new XElement(ns + "verAplic", "StandIn"), new XElement(ns + "cOrgao", "91"),
                new XElement(ns + "cStat", "128"), new XElement(ns + "xMotivo", "Lote de evento processado"));

            foreach (XmlElement evento in envEvento.GetElementsByTagName("evento", ns.NamespaceName).Cast<XmlElement>().ToList())
            {
                var infEvento = XElement.Parse(evento["infEvento", ns.NamespaceName].OuterXml);
                string chNFe = (string)infEvento.Element(ns + "chNFe");
                string tpEvento = (string)infEvento.Element(ns + "tpEvento");
                string nSeqEvento = (string)infEvento.Element(ns + "nSeqEvento");
                string author = Sefaz.Party(infEvento, ns);
                var documents = Sefaz.Documents();
                var events = documents.Where(d => d.Value.Name == ns + "procEventoNFe").Select(d => d.Value.Element(ns + "evento").Element(ns + "infEvento")).ToList();

                string cStat, xMotivo;
                X509Certificate2 cert = SigningCertificate(evento, (string)infEvento.Attribute("Id"));
                if (cert == null)
                {
                    cStat = "297"; xMotivo = "Rejeição: Assinatura difere do calculado";
                }
                else if (author == null || author.Length < 8 || !Regex.IsMatch(cert.Subject, @"\b" + author.Substring(0, 8) + @"\d{6}\b"))
                {
                    cStat = "213"; xMotivo = "Rejeição: CNPJ-Base do Autor difere do CNPJ-Base do Certificado Digital";
                }
                else if (!documents.Any(d => d.Value.Name == ns + "nfeProc" && (string)d.Value.Descendants(ns + "infNFe").First().Attribute("Id") == "NFe" + chNFe))
                {
                    cStat = "217"; xMotivo = "Rejeição: NF-e não consta na base de dados da SEFAZ";
                }
                else if (events.Any(e => (string)e.Element(ns + "chNFe") == chNFe && (string)e.Element(ns + "tpEvento") == tpEvento && (string)e.Element(ns + "nSeqEvento") == nSeqEvento))
                {
                    cStat = "573"; xMotivo = "Rejeição: Duplicidade de evento";
                }
                else if (tpEvento.StartsWith("2102") && events.Any(e => (string)e.Element(ns + "chNFe") == chNFe && (string)e.Element(ns + "tpEvento") == "110111"))
                {
                    cStat = "650"; xMotivo = "Rejeição: Manifestação do destinatário para NF-e cancelada";
                }
                else
                {
                    cStat = "135"; xMotivo = "Evento registrado e vinculado a NF-e";
                }

                var retEvento = new XElement(ns + "retEvento", new XAttribute("versao", "1.00"),
                    new XElement(ns + "infEvento",
                        new XElement(ns + "tpAmb", "1"), new XElement(ns + "verAplic", "StandIn"), new XElement(ns + "cOrgao", "91"),
                        new XElement(ns + "cStat", cStat), new XElement(ns + "xMotivo", xMotivo),
                        new XElement(ns + "chNFe", chNFe), new XElement(ns + "tpEvento", tpEvento), new XElement(ns + "nSeqEvento", nSeqEvento),
                        new XElement(ns + "dhRegEvento", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz")),
                        cStat == "135" ? new XElement(ns + "nProt", "891" + Interlocked.Increment(ref protocol).ToString().PadLeft(12, '0')) : null));
                ret.Add(retEvento);

                if (cStat == "135")
                {
                    string folder = Path.Combine(Sefaz.DocumentsFolder, "eventos");
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(Path.Combine(folder, (string)infEvento.Attribute("Id") + ".xml"),
                        "<procEventoNFe versao=\"1.00\" xmlns=\"" + ns.NamespaceName + "\">" + evento.OuterXml + retEvento.ToString(SaveOptions.DisableFormatting) + "</procEventoNFe>");
                }
            }

            XNamespace wsdl = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento";
            Sefaz.Answer(context, new XElement(wsdl + "nfeRecepcaoEventoResult", ret));
            return true;
        }

        /// <summary>
        /// The certificate of the evento's XML signature when the signature references infEvento
        /// (by its Id) and verifies with it; null otherwise.
        /// </summary>
        private static X509Certificate2 SigningCertificate(XmlElement evento, string id)
        {
            var signature = evento.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).Cast<XmlElement>().FirstOrDefault();
            if (signature == null) return null;

            var signedXml = new SignedXml(evento);
            signedXml.LoadXml(signature);
            var cert = signedXml.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
            bool references = signedXml.SignedInfo.References.Count == 1 && ((Reference)signedXml.SignedInfo.References[0]).Uri == "#" + id;
            // CheckSignature with verifySignatureOnly set to true checks only the signature value
            // against the certificate's key. It does not check the certificate's chain or validity
            // dates, so an expired or untrusted certificate still passes here, unlike SEFAZ, which
            // rejects events signed with such certificates.
            return cert != null && references && signedXml.CheckSignature(cert, true) ? cert : null;
        }
    }
}
