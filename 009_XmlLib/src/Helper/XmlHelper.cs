using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace XmlLib.Helper
{
    /// <summary>
    /// Detection and reading of fiscal XML, access-key tests and document number checks.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Detects the kind of document and reads it with its reader. Returns true only when a
        /// record was read and status stayed empty; malformed XML returns false with the parser's
        /// message in status. xmlType keeps the detected kind even when reading fails.
        /// </summary>
        public static bool IsXmlValid(string xml, out string status, out IXmlMongoDB xmlMongo, out EnumXmlType xmlType)
        {
            status = string.Empty;
            xmlMongo = null;
            xmlType = EnumXmlType.Indefined;

            try
            {
                xml = RemoveDeclaration(xml);
                xmlType = GetXmlType(xml);

                switch (xmlType)
                {
                    case EnumXmlType.NFe:
                    case EnumXmlType.NFCe:
                        xmlMongo = NFe.NFe.GetNFe(xml, xmlType, ref status);
                        break;
                    case EnumXmlType.CTe:
                        xmlMongo = CTe.CTe.GetCTe(xml, ref status);
                        break;
                    case EnumXmlType.Events:
                        xmlMongo = NFe.NFe.GetEvent(xml, ref status);
                        break;
                    case EnumXmlType.CFe:
                        xmlMongo = CFe.CFe.GetCFe(xml, ref status);
                        break;
                    case EnumXmlType.NFeInutilizada:
                        xmlMongo = NFe.NFeInut.GetInutNFe(xml, ref status);
                        break;
                    case EnumXmlType.NFSe:
                        xmlMongo = NFSe.NFSe.GetNFSe(xml, ref status);
                        break;
                    default:
                        status = "Tipo de XML não identificado";
                        break;
                }
            }
            catch (Exception ex)
            {
                status = ex.Message;
                return false;
            }

            return string.IsNullOrEmpty(status) && xmlMongo != null;
        }

        /// <summary>
        /// The readers wrap the text in a root element of their own, inside which an XML
        /// declaration is not allowed.
        /// </summary>
        internal static string RemoveDeclaration(string xml)
        {
            var declarationEnd = xml.IndexOf("?>");
            return xml.TrimStart().StartsWith("<?xml") && declarationEnd > 0 ? xml.Substring(declarationEnd + 2) : xml;
        }

        /// <summary>
        /// NF-e/NFC-e first (by the model in the key), then CT-e, events, CF-e, inutilization and
        /// last the NFS-e layouts; an event carries no infNFe or infCte of its own.
        /// </summary>
        private static EnumXmlType GetXmlType(string xml)
        {
            var xmlDoc = new XmlDocument { XmlResolver = null };
            xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");

            var ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");
            ns.AddNamespace("cte", "http://www.portalfiscal.inf.br/cte");

            var infNFe = xmlDoc.SelectSingleNode("//nfe:infNFe", ns);
            if (infNFe != null)
            {
                return XmlKeyIsFromNFCe(EnsureNumericOnly(infNFe.Attributes["Id"]?.InnerText)) ? EnumXmlType.NFCe : EnumXmlType.NFe;
            }
            if (xmlDoc.SelectSingleNode("//cte:infCte", ns) != null)
            {
                return EnumXmlType.CTe;
            }
            if (xmlDoc.SelectSingleNode("//nfe:infEvento", ns) != null || xmlDoc.SelectSingleNode("//cte:infEvento", ns) != null
                || xmlDoc.SelectSingleNode("//CFeCanc/infCFe") != null)
            {
                return EnumXmlType.Events;
            }
            if (xmlDoc.SelectSingleNode("//CFe/infCFe") != null)
            {
                return EnumXmlType.CFe;
            }
            if (xmlDoc.SelectSingleNode("//nfe:infInut", ns) != null)
            {
                return EnumXmlType.NFeInutilizada;
            }

            var status = string.Empty;
            return NFSe.NFSe.GetNFSe(xml, ref status)?.Xml != null ? EnumXmlType.NFSe : EnumXmlType.Indefined;
        }

        /// <summary>
        /// The model code sits at positions 20-21 of the 44-digit access key: 57 CT-e, 65 NFC-e,
        /// 59 CF-e SAT.
        /// </summary>
        public static bool XmlKeyIsFromCTe(string xmlKey)
        {
            return KeyModel(xmlKey) == "57";
        }

        public static bool XmlKeyIsFromNFCe(string xmlKey)
        {
            return KeyModel(xmlKey) == "65";
        }

        public static bool XmlKeyIsFromCFe(string xmlKey)
        {
            return KeyModel(xmlKey) == "59";
        }

        private static string KeyModel(string xmlKey)
        {
            return !string.IsNullOrEmpty(xmlKey) && xmlKey.Length >= 44 ? xmlKey.Substring(20, 2) : null;
        }

        /// <summary>
        /// Some downloads bring the document inside an nfeLog element that also lists its
        /// events; the events are dropped here so the DANFE shows the document alone.
        /// </summary>
        public static string RemoveEventTagFromNfeLog(string xml)
        {
            var xmlDoc = new XmlDocument { PreserveWhitespace = true };
            xmlDoc.LoadXml(xml);

            var events = xmlDoc.SelectNodes("//*[translate(local-name(), 'NFELOG', 'nfelog')='nfelog']//*[local-name()='procEventoNFe']")
                .Cast<XmlNode>().ToList();
            if (events.Count == 0)
            {
                return xml;
            }

            foreach (var node in events)
            {
                node.ParentNode.RemoveChild(node);
            }
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Unwraps the nfeProc (document plus protocol) from an nfeLog element; without an
        /// nfeLog the text is returned as it is.
        /// </summary>
        public static string RemoveNfeLogAndTransformprocNfe(string xml)
        {
            var xmlDoc = new XmlDocument { PreserveWhitespace = true };
            xmlDoc.LoadXml(xml);

            var nfeLog = xmlDoc.SelectSingleNode("//*[translate(local-name(), 'NFELOG', 'nfelog')='nfelog']");
            if (nfeLog == null)
            {
                return xml;
            }

            var nfeProc = nfeLog.SelectSingleNode(".//*[local-name()='nfeProc']");
            if (nfeProc != null)
            {
                return nfeProc.OuterXml;
            }

            nfeLog.ParentNode.RemoveChild(nfeLog);
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Check digits of a CNPJ (14 digits, punctuation ignored); a number of one repeated
        /// digit is refused.
        /// </summary>
        public static bool ValidaCNPJ(string cnpj)
        {
            cnpj = EnsureNumericOnly(cnpj);
            if (cnpj.Length != 14 || cnpj.Distinct().Count() == 1)
            {
                return false;
            }

            var firstDigit = CheckDigit(cnpj.Substring(0, 12), new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
            var secondDigit = CheckDigit(cnpj.Substring(0, 12) + firstDigit, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
            return cnpj.EndsWith(firstDigit.ToString() + secondDigit);
        }

        /// <summary>
        /// Check digits of a CPF (11 digits, punctuation ignored); a number of one repeated digit
        /// is refused.
        /// </summary>
        public static bool ValidaCPF(string cpf)
        {
            cpf = EnsureNumericOnly(cpf);
            if (cpf.Length != 11 || cpf.Distinct().Count() == 1)
            {
                return false;
            }

            var firstDigit = CheckDigit(cpf.Substring(0, 9), new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 });
            var secondDigit = CheckDigit(cpf.Substring(0, 9) + firstDigit, new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 });
            return cpf.EndsWith(firstDigit.ToString() + secondDigit);
        }

        private static int CheckDigit(string digits, int[] weights)
        {
            var sum = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                sum += (digits[i] - '0') * weights[i];
            }
            var rest = sum % 11;
            return rest < 2 ? 0 : 11 - rest;
        }

        public static string EnsureNumericOnly(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            var retNumeric = new StringBuilder();
            foreach (var c in str)
            {
                if (char.IsDigit(c))
                {
                    retNumeric.Append(c);
                }
            }
            return retNumeric.ToString();
        }

        /// <summary>
        /// nItem of every det element of the document, in document order; count is how many.
        /// </summary>
        public static List<int> GetProductIndex(XmlDocument xmlDoc, XmlNamespaceManager ns, string prefix, out int count)
        {
            var indexes = new List<int>();
            foreach (XmlNode det in xmlDoc.SelectNodes(string.Format("//{0}:det[@nItem]", prefix), ns))
            {
                indexes.Add(Convert.ToInt32(det.Attributes["nItem"].InnerText));
            }
            count = indexes.Count;
            return indexes;
        }
    }
}
