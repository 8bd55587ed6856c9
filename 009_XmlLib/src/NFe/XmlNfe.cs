/*
 * Fills an IXmlNFeDownload from a document's XML for the download centre. GetXml detects the
 * document type and calls GetXmlCte, GetXmlCfe or GetXmlNfe. Each of these first runs the matching
 * record reader and writes nothing when it returns null; only then does it reload the text and
 * copy further fields by XPath. The target is filled in place. convertNfseInXmlNFeDownload and
 * GetEvent copy from records already read instead of from XML.
 */
using System;
using System.Globalization;
using System.Xml;
using XmlLib.Interfaces;

namespace XmlLib.NFe
{
    /// <summary>
    /// Fills the download centre's record of a document from its XML. The records' own readers
    /// check the key, emission date and issuer (status says what is missing); the other fields
    /// are copied as written in the XML.
    /// </summary>
    public static class XmlNfe
    {
        /// <summary>
        /// Reads a CT-e, CF-e or NF-e/NFC-e, whichever the XML holds, into xmlDownload.
        /// </summary>
        public static IXmlNFeDownload GetXml(string xml, out string status, IXmlNFeDownload xmlDownload)
        {
            status = string.Empty;
            // This parse only picks the type; each method called below parses the text again.
            var xmlDoc = Load(xml, out var ns);

            if (xmlDoc.SelectSingleNode("//cte:infCte", ns) != null)
            {
                GetXmlCte(xml, ref status, ref xmlDownload);
            }
            else if (xmlDoc.SelectSingleNode("//CFe/infCFe") != null)
            {
                GetXmlCfe(xml, ref status, ref xmlDownload);
            }
            else
            {
                // A missing infNFe or Id passes null through the helpers, and their result chooses
                // NFCe or NFe.
                var type = Helper.XmlHelper.XmlKeyIsFromNFCe(Helper.XmlHelper.EnsureNumericOnly(xmlDoc.SelectSingleNode("//nfe:infNFe", ns)?.Attributes["Id"]?.InnerText))
                    ? EnumXmlType.NFCe : EnumXmlType.NFe;
                // The called methods assign members but never the reference, so the object
                // returned below is the one passed in.
                GetXmlNfe(xml, type, ref status, ref xmlDownload);
            }

            return xmlDownload;
        }

        public static void GetXmlNfe(string xml, EnumXmlType xmlType, ref string status, ref IXmlNFeDownload xmlDownload)
        {
            var nfe = NFe.GetNFe(xml, xmlType, ref status);
            if (nfe == null)
            {
                return;
            }

            var xmlDoc = Load(xml, out var ns);
            // Key and date come from the checked record. The fields below are copied as raw text,
            // so ValorNFe keeps the XML's form, for example "1234.56".
            xmlDownload.XmlKey = nfe.XmlKey;
            xmlDownload.DateEmissaoNFe = nfe.EmissionDate;
            xmlDownload.NumNFe = Text(xmlDoc, ns, "//nfe:ide/nfe:nNF");
            xmlDownload.SerieNFe = Text(xmlDoc, ns, "//nfe:ide/nfe:serie");
            xmlDownload.ValorNFe = Text(xmlDoc, ns, "//nfe:total/nfe:ICMSTot/nfe:vNF");
            xmlDownload.CNPJEmit = nfe.CnpjEmit;
            xmlDownload.RzEmit = nfe.CompanyNameEmit;
            xmlDownload.IEemit = Text(xmlDoc, ns, "//nfe:emit/nfe:IE");
            xmlDownload.UFemit = Text(xmlDoc, ns, "//nfe:emit/nfe:enderEmit/nfe:UF");
            xmlDownload.CNPJDest = nfe.CnpjDest;
            xmlDownload.RzDest = nfe.CompanyNameDest;
            xmlDownload.IEdest = Text(xmlDoc, ns, "//nfe:dest/nfe:IE");
            xmlDownload.UFdest = Text(xmlDoc, ns, "//nfe:dest/nfe:enderDest/nfe:UF");
            // Null when the transporter has neither a CNPJ nor a CPF.
            xmlDownload.CNPJCPFTrans = Text(xmlDoc, ns, "//nfe:transp/nfe:transporta/nfe:CNPJ") ?? Text(xmlDoc, ns, "//nfe:transp/nfe:transporta/nfe:CPF");
        }

        public static void GetXmlCte(string xml, ref string status, ref IXmlNFeDownload xmlDownload)
        {
            // The stripped text is what both GetCTe and Load below receive.
            xml = Helper.XmlHelper.RemoveDeclaration(xml);
            var cte = CTe.CTe.GetCTe(xml, ref status);
            if (cte == null)
            {
                return;
            }

            var xmlDoc = Load(xml, out var ns);
            xmlDownload.XmlKey = cte.XmlKey;
            xmlDownload.DateEmissaoNFe = cte.EmissionDate;
            xmlDownload.NumNFe = Text(xmlDoc, ns, "//cte:ide/cte:nCT");
            xmlDownload.SerieNFe = Text(xmlDoc, ns, "//cte:ide/cte:serie");
            xmlDownload.ValorNFe = Text(xmlDoc, ns, "//cte:vPrest/cte:vTPrest");
            xmlDownload.CNPJEmit = cte.CnpjEmit;
            xmlDownload.RzEmit = cte.CompanyNameEmit;
            xmlDownload.IEemit = Text(xmlDoc, ns, "//cte:emit/cte:IE");
            xmlDownload.UFemit = Text(xmlDoc, ns, "//cte:emit/cte:enderEmit/cte:UF");
            xmlDownload.CNPJDest = cte.CnpjDest;
            xmlDownload.RzDest = cte.CompanyNameDest;
            xmlDownload.IEdest = Text(xmlDoc, ns, "//cte:dest/cte:IE");
            xmlDownload.UFdest = Text(xmlDoc, ns, "//cte:dest/cte:enderDest/cte:UF");
            xmlDownload.CNPJRem = cte.CnpjRem;
            xmlDownload.RzRem = Text(xmlDoc, ns, "//cte:rem/cte:xNome");
            xmlDownload.CNPJTom = cte.CnpjTom;
        }

        public static void GetXmlCfe(string xml, ref string status, ref IXmlNFeDownload xmlDownload)
        {
            var cfe = CFe.CFe.GetCFe(xml, ref status);
            if (cfe == null)
            {
                return;
            }

            var xmlDoc = Load(xml, out var ns);
            xmlDownload.XmlKey = cfe.XmlKey;
            xmlDownload.DateEmissaoNFe = cfe.EmissionDate;
            // These paths are unqualified because a CF-e has no namespace. No state or recipient
            // IE is filled for a CF-e.
            xmlDownload.NumNFe = Text(xmlDoc, ns, "//CFe/infCFe/ide/nCFe");
            xmlDownload.SerieNFe = cfe.SerieSat;
            xmlDownload.ValorNFe = Text(xmlDoc, ns, "//CFe/infCFe/total/vCFe");
            xmlDownload.CNPJEmit = cfe.CnpjEmit;
            xmlDownload.RzEmit = cfe.CompanyNameEmit;
            xmlDownload.IEemit = Text(xmlDoc, ns, "//CFe/infCFe/emit/IE");
            xmlDownload.CNPJDest = cfe.CnpjDest;
            xmlDownload.RzDest = cfe.CompanyNameDest;
        }

        /// <summary>
        /// Copies an NFS-e record (from NFSe.GetNFSe) into xmlDownload; the provider is the
        /// issuer.
        /// </summary>
        public static IXmlNFeDownload convertNfseInXmlNFeDownload(IXmlMongoDB nfse, out string status, IXmlNFeDownload xmlDownload)
        {
            status = string.Empty;
            if (nfse == null)
            {
                status = "NFSe inválida";
                return xmlDownload;
            }

            // The NFS-e's InfNFeID becomes the key. The number and the value are turned into text
            // here, so a value of 1500.5 becomes "1500.5".
            xmlDownload.XmlKey = nfse.InfNFeID;
            xmlDownload.DateEmissaoNFe = nfse.EmissionDate;
            xmlDownload.NumNFe = nfse.NumNFe.ToString();
            xmlDownload.ValorNFe = nfse.Value.ToString(CultureInfo.InvariantCulture);
            xmlDownload.CNPJEmit = nfse.CnpjEmit;
            xmlDownload.RzEmit = nfse.CompanyNameEmit;
            // The provider fields repeat the issuer's CNPJ and name.
            xmlDownload.CNPJPre = nfse.CnpjEmit;
            xmlDownload.RzPre = nfse.CompanyNameEmit;
            xmlDownload.CNPJDest = nfse.CnpjDest;
            xmlDownload.RzDest = nfse.CompanyNameDest;
            xmlDownload.CodVerify = nfse.CodVerify;
            return xmlDownload;
        }

        /// <summary>
        /// An event (from NFe.GetEvent) is kept under its own id, referring to its document's
        /// key; without an event there is no record.
        /// </summary>
        public static void GetEvent(IXmlMongoDB xmlEvent, ref IXmlNFeDownload xmlDownload)
        {
            if (xmlEvent == null)
            {
                // Through ref, the caller's own variable becomes null, so it has to be checked
                // after the call.
                xmlDownload = null;
                return;
            }

            xmlDownload.XmlKey = xmlEvent.InfEventID;
            // The referenced document is the first non-null of the NF-e, CT-e and CF-e keys.
            xmlDownload.XmlKeyRef = xmlEvent.InfNFeID ?? xmlEvent.InfCTeID ?? xmlEvent.InfCFeID;
            xmlDownload.DateEmissaoNFe = xmlEvent.EmissionDate;
            xmlDownload.CNPJEmit = xmlEvent.CnpjEmit;
        }

        private static XmlDocument Load(string xml, out XmlNamespaceManager ns)
        {
            // Setting XmlResolver to null keeps the loader from fetching external DTDs or
            // entities.
            var xmlDoc = new XmlDocument { XmlResolver = null };
            // Uses the same wrapping and prefixes as NFe.GetNFe, so nfe: and cte: paths both work,
            // while unprefixed paths still match a CF-e.
            xmlDoc.LoadXml("<rooting>" + Helper.XmlHelper.RemoveDeclaration(xml) + "</rooting>");
            ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");
            ns.AddNamespace("cte", "http://www.portalfiscal.inf.br/cte");
            return xmlDoc;
        }

        private static string Text(XmlDocument xmlDoc, XmlNamespaceManager ns, string xpath)
        {
            // Returns null rather than an empty string when the path matches nothing, which the ??
            // fallbacks rely on.
            return xmlDoc.SelectSingleNode(xpath, ns)?.InnerText;
        }
    }
}
