// Stand-in for SEFAZ's national NFeDistribuicaoDFe service (…/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx,
// SOAP 1.2, nfeDistDFeInteresse), called by 009 CertificateConsultingHelper and
// FazendaNFeService.DownloadNFeKey. Serves the documents of the SefazDocuments folder (Sefaz.cs) to
// the requesting CNPJ by NSU: to the recipient of an NF-e its summary (resNFe) and, once the
// recipient has registered a manifestation for it, the full nfeProc; to the carrier or an autXML
// party the full nfeProc; to an event's author the procEventoNFe, to the NF-e's recipient a
// summary (resEvento). distNSU gives up to 50 documents after ultNSU, consNSU one NSU, consChNFe
// the full NF-e of a key (217 if unknown to the CNPJ, 640 while the recipient has not manifested).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Servers
{
    public class NFeDistribuicaoDFe : StandIn
    {
        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.EndsWith("/NFeDistribuicaoDFe.asmx", StringComparison.OrdinalIgnoreCase)) return false;

            XNamespace ns = Sefaz.NFe;
            var request = XElement.Parse(Sefaz.Message(context, ns, "distDFeInt").OuterXml);
            string cnpj = Sefaz.Party(request, ns);
            var documents = Sefaz.Documents();
            var nfes = documents.Where(d => d.Value.Name == ns + "nfeProc").ToList();
            var events = documents.Where(d => d.Value.Name == ns + "procEventoNFe").Select(d => d.Value.Element(ns + "evento").Element(ns + "infEvento")).ToList();
            Func<XElement, string> key = nfe => ((string)nfe.Descendants(ns + "infNFe").First().Attribute("Id")).Substring(3);
            Func<XElement, string> dest = nfe => Sefaz.Party(nfe.Descendants(ns + "dest").FirstOrDefault(), ns);
            Func<XElement, bool> otherParty = nfe => nfe.Descendants(ns + "transporta").Concat(nfe.Descendants(ns + "autXML")).Any(p => Sefaz.Party(p, ns) == cnpj);
            Func<string, bool> manifested = chNFe => events.Any(e => (string)e.Element(ns + "chNFe") == chNFe && Sefaz.Party(e, ns) == cnpj && ((string)e.Element(ns + "tpEvento")).StartsWith("2102"));

            var entitled = new List<KeyValuePair<string, string>>();
            foreach (var document in documents)
            {
                string versao = (string)document.Value.Attribute("versao");
                if (document.Value.Name == ns + "nfeProc")
                {
                    if (dest(document.Value) == cnpj)
                    {
                        entitled.Add(new KeyValuePair<string, string>("resNFe_v1.01.xsd", document.Key));
                    }
                    if (dest(document.Value) == cnpj && manifested(key(document.Value)) || otherParty(document.Value))
                    {
                        entitled.Add(new KeyValuePair<string, string>("procNFe_v" + versao + ".xsd", document.Key));
                    }
                }
                else if (document.Value.Name == ns + "procEventoNFe")
                {
                    var infEvento = document.Value.Element(ns + "evento").Element(ns + "infEvento");
                    if (Sefaz.Party(infEvento, ns) == cnpj)
                    {
                        entitled.Add(new KeyValuePair<string, string>("procEventoNFe_v" + versao + ".xsd", document.Key));
                    }
                    else if (nfes.Any(n => key(n.Value) == (string)infEvento.Element(ns + "chNFe") && dest(n.Value) == cnpj))
                    {
                        entitled.Add(new KeyValuePair<string, string>("resEvento_v1.01.xsd", document.Key));
                    }
                }
            }
            var log = Sefaz.Log("nfe", cnpj, entitled);

            Func<SefazLogEntry, string> content = entry =>
            {
                var document = Sefaz.Document(entry.File);
                if (entry.Schema.StartsWith("resNFe")) return Summary(document, events).ToString(SaveOptions.DisableFormatting);
                if (entry.Schema.StartsWith("resEvento")) return EventSummary(document).ToString(SaveOptions.DisableFormatting);
                return document.ToString(SaveOptions.DisableFormatting);
            };

            XElement ret;
            var consChNFe = request.Element(ns + "consChNFe");
            if (consChNFe != null)
            {
                string chNFe = (string)consChNFe.Element(ns + "chNFe");
                var nfe = nfes.FirstOrDefault(n => key(n.Value) == chNFe);
                var full = log.FirstOrDefault(e => e.File == nfe.Key && e.Schema.StartsWith("procNFe"));
                if (full != null)
                {
                    ret = Sefaz.Ret(ns, "1.01", "138", "Documento localizado", full.Nsu, log.Count, new[] { Sefaz.DocZip(ns, full.Nsu, full.Schema, content(full)) });
                }
                else if (nfe.Value != null && dest(nfe.Value) == cnpj)
                {
                    ret = Sefaz.Ret(ns, "1.01", "640", "Rejeição: Consulta por chave de acesso de NF-e sem manifestação do destinatário", 0, log.Count, new XElement[0]);
                }
                else
                {
                    ret = Sefaz.Ret(ns, "1.01", "217", "Rejeição: NF-e não consta na base de dados da SEFAZ", 0, log.Count, new XElement[0]);
                }
            }
            else
            {
                // Queries are never throttled here. SEFAZ rejects a CNPJ that queries too often,
                // or asks again for NSUs already read, with cStat 656 (consumo indevido).
                ret = Sefaz.Distribute(ns, "1.01", request, log, content);
            }

            XNamespace wsdl = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe";
            Sefaz.Answer(context, new XElement(wsdl + "nfeDistDFeInteresseResponse", new XElement(wsdl + "nfeDistDFeInteresseResult", ret)));
            return true;
        }

        /// <summary>resNFe of an nfeProc: issuer, date, type, value and protocol; cSitNFe 3 once cancelled.</summary>
        private static XElement Summary(XElement nfeProc, List<XElement> events)
        {
            XNamespace ns = Sefaz.NFe;
            var infNFe = nfeProc.Descendants(ns + "infNFe").First();
            var emit = infNFe.Element(ns + "emit");
            var ide = infNFe.Element(ns + "ide");
            var infProt = nfeProc.Element(ns + "protNFe")?.Element(ns + "infProt");
            string chNFe = ((string)infNFe.Attribute("Id")).Substring(3);
            // Only 1 (authorized) or 3 (cancelled) is ever produced here. SEFAZ's resNFe also uses
            // cSitNFe 2 for an NF-e whose use was denied (uso denegado).
            bool cancelled = events.Any(e => (string)e.Element(ns + "chNFe") == chNFe && (string)e.Element(ns + "tpEvento") == "110111");
            return new XElement(ns + "resNFe", new XAttribute("versao", "1.01"),
                new XElement(ns + "chNFe", chNFe),
                emit.Element(ns + "CNPJ") ?? emit.Element(ns + "CPF"), emit.Element(ns + "xNome"), emit.Element(ns + "IE"),
                ide.Element(ns + "dhEmi"), ide.Element(ns + "tpNF"),
                infNFe.Element(ns + "total")?.Element(ns + "ICMSTot")?.Element(ns + "vNF"),
                infProt?.Element(ns + "digVal"), infProt?.Element(ns + "dhRecbto"), infProt?.Element(ns + "nProt"),
                new XElement(ns + "cSitNFe", cancelled ? "3" : "1"));
        }

        /// <summary>resEvento of a procEventoNFe.</summary>
        private static XElement EventSummary(XElement procEvento)
        {
            XNamespace ns = Sefaz.NFe;
            var infEvento = procEvento.Element(ns + "evento").Element(ns + "infEvento");
            var ret = procEvento.Element(ns + "retEvento")?.Element(ns + "infEvento");
            return new XElement(ns + "resEvento", new XAttribute("versao", "1.01"),
                infEvento.Element(ns + "cOrgao"), infEvento.Element(ns + "CNPJ") ?? infEvento.Element(ns + "CPF"),
                infEvento.Element(ns + "chNFe"), infEvento.Element(ns + "dhEvento"), infEvento.Element(ns + "tpEvento"), infEvento.Element(ns + "nSeqEvento"),
                new XElement(ns + "xEvento", (string)infEvento.Element(ns + "detEvento")?.Element(ns + "descEvento")),
                ret?.Element(ns + "dhRegEvento") != null ? new XElement(ns + "dhRecbto", (string)ret.Element(ns + "dhRegEvento")) : null,
                ret?.Element(ns + "nProt"));
        }
    }
}
