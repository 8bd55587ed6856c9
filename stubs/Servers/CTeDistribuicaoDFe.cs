// Stand-in for SEFAZ's national CTeDistribuicaoDFe service (…/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx,
// SOAP 1.2, cteDistDFeInteresse), called by 009 CertificateConsultingHelper for CT-e. Serves the
// cteProc and procEventoCTe documents of the SefazDocuments folder (Sefaz.cs) to every CNPJ the
// CT-e names as issuer, sender, recipient, shipper, receiver or taker, by NSU (distNSU: up to 50
// after ultNSU; consNSU: one NSU).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Servers
{
    /// <summary>
    /// Parses the distDFeInt request, takes the asking CNPJ, and marks a cteProc as entitled when
    /// that CNPJ is in one of the Parties roles. A procEventoCTe is entitled when its infEvento
    /// party is that CNPJ or its chCTe matches the Id, without its three-letter prefix, of such a
    /// CT-e.
    /// </summary>
    public class CTeDistribuicaoDFe : StandIn
    {
        private static readonly string[] Parties = { "emit", "rem", "dest", "exped", "receb", "toma4" };

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.EndsWith("/CTeDistribuicaoDFe.asmx", StringComparison.OrdinalIgnoreCase)) return false;

            XNamespace ns = Sefaz.CTe;
            var request = XElement.Parse(Sefaz.Message(context, ns, "distDFeInt").OuterXml);
            string cnpj = Sefaz.Party(request, ns);
            var documents = Sefaz.Documents();
            Func<XElement, bool> names = cte => cte.Descendants().Any(e => Parties.Contains(e.Name.LocalName) && Sefaz.Party(e, ns) == cnpj);
            var ctes = documents.Where(d => d.Value.Name == ns + "cteProc").ToList();

            var entitled = new List<KeyValuePair<string, string>>();
            foreach (var document in documents)
            {
                string schema = null;
                if (document.Value.Name == ns + "cteProc" && names(document.Value))
                {
                    schema = "procCTe";
                }
                else if (document.Value.Name == ns + "procEventoCTe")
                {
                    string chCTe = (string)document.Value.Descendants(ns + "chCTe").FirstOrDefault();
                    if (Sefaz.Party(document.Value.Descendants(ns + "infEvento").First(), ns) == cnpj
                        || ctes.Any(c => ((string)c.Value.Descendants(ns + "infCte").First().Attribute("Id")).Substring(3) == chCTe && names(c.Value)))
                    {
                        schema = "procEventoCTe";
                    }
                }
                if (schema != null)
                {
                    entitled.Add(new KeyValuePair<string, string>(schema + "_v" + (string)document.Value.Attribute("versao") + ".xsd", document.Key));
                }
            }

            var ret = Sefaz.Distribute(ns, "1.00", request, Sefaz.Log("cte", cnpj, entitled), entry => Sefaz.Document(entry.File).ToString(SaveOptions.DisableFormatting));
            XNamespace wsdl = "http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe";
            Sefaz.Answer(context, new XElement(wsdl + "cteDistDFeInteresseResponse", new XElement(wsdl + "cteDistDFeInteresseResult", ret)));
            return true;
        }
    }
}
