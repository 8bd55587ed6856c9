/*
 * Parses one Brazilian fiscal XML text (NF-e/NFC-e, CT-e, CF-e, NFS-e, NF-e and CT-e events, and
 * inutilization returns) into a fresh XmlOrdering populated with its key, dates, parties, number
 * and value. IsXmlValid is the entry point. It calls GetXml, which strips the XML declaration,
 * asks GetXmlType to classify the text and dispatches to one Get* parser. GetXmlType tries each
 * isXml* probe in a fixed order and falls back to NFS-e when none matches. Most parsers wrap the
 * text in a synthetic <rooting> element, query it by XPath through a namespace manager, and return
 * either a filled object or null with a status message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using XmlLib.Event;
using XmlLib.Interfaces;
using Ionic.Zip;
using Ionic.Zlib;
using EnumXmlType = XmlLib.EnumXmlType;
using EnumTypeOfManifestation = XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation;
using IXmlMongoDB = XmlLib.IXmlMongoDB;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CofreWinForm.DownloadCenter.Reorganizador
{
    /// <summary>
    /// Document model filled by the private parsers. Each parse creates a new instance, and
    /// IsXmlValid does not write to the properties of the instance it is called on.
    /// </summary>
    public class XmlOrdering : IXmlMongoDB, IOrdering
    {
        #region Propriedades

        public string ClientCnpj { get; set; }

        /// <summary>
        /// For NF-e/NFC-e this is the infNFe Id with every "NFe" substring removed; for CT-e it is
        /// the referenced NF-e chave; for NFS-e it is the id composed by ReturnNfseId; for NF-e
        /// events it is the chNFe value.
        /// </summary>
        public string InfNFeID { get; set; }

        /// <summary>
        /// For CT-e this is the infCte Id with "CTe" removed; for CT-e events it is the chCTe text.
        /// </summary>
        public string InfCTeID { get; set; }

        /// <summary>
        /// Set only by GetCFe, from the infCFe Id with "CFe" removed.
        /// </summary>
        public string InfCFeID { get; set; }

        /// <summary>
        /// Main key of the parsed document: InfNFeID for NF-e, NFC-e, NFS-e and NF-e events,
        /// InfCTeID for CT-e and CT-e events, and InfCFeID for CF-e.
        /// </summary>
        public string XmlKey { get; set; }

        /// <summary>
        /// Year, month and day are copied from EmissionDate right after it is parsed, so they
        /// always agree with it on a successful parse.
        /// </summary>
        public int YearEmission { get; set; }

        public int MonthEmission { get; set; }

        public int DayEmission { get; set; }

        /// <summary>
        /// Holds only the date part: the parsers read at most the first 10 characters of the
        /// emission element, so any time or offset is dropped.
        /// </summary>
        public DateTime EmissionDate { get; set; }

        public DateTime UploadDate { get; set; }

        /// <summary>
        /// CNPJ or CPF text of the issuer. GetNFe writes "EXTERIOR" when neither exists and the
        /// issuer UF is "EX".
        /// </summary>
        public string CnpjEmit { get; set; }

        /// <summary>
        /// CNPJ or CPF text of the recipient. It can also hold "EXTERIOR", or "NFC-e" (from GetNFe)
        /// or "CT-e" (from GetCTe) when the recipient has no id and no UF.
        /// </summary>
        public string CnpjDest { get; set; }

        /// <summary>
        /// GetNFe falls back to the issuer xNome when xFant is absent; GetNFSe and GetCFe copy the
        /// same name into both the fantasy and company fields.
        /// </summary>
        public string FantasyNameEmit { get; set; }

        /// <summary>
        /// GetNFe falls back to the recipient xNome, then to "NFC-e"; GetCTe leaves it null when
        /// xFant is absent.
        /// </summary>
        public string FantasyNameDest { get; set; }

        public string CompanyNameEmit { get; set; }

        public string CompanyNameDest { get; set; }

        /// <summary>
        /// Document number: nNF for NF-e, nCT for CT-e, Numero for NFS-e and nCFe for CF-e, each
        /// converted with Convert.ToInt32.
        /// </summary>
        public int NumNFe { get; set; }

        /// <summary>
        /// Set only by GetCFe, from the same nCFe element reached through infCFe.
        /// </summary>
        public int NumCFe { get; set; }

        /// <summary>
        /// Parsed with the invariant culture, so "." is the decimal separator on every machine;
        /// "150.75" becomes 150.75.
        /// </summary>
        public double Value { get; set; }

        public string Status { get; set; }

        public string ObsSolvobex { get; set; }

        public string UserAlter { get; set; }

        public string StatusSolvobex { get; set; }

        /// <summary>
        /// Document type chosen by the parser. NF-e and NFC-e are told apart by the two key
        /// characters at index 20.
        /// </summary>
        public EnumXmlType XmlType { get; set; }

        /// <summary>
        /// Mapped from the tpEvento code to the enum member of the same name; it keeps its default
        /// value when the code is not in the parser's list.
        /// </summary>
        public EnumTypeOfManifestation EventType { get; set; }

        public string[] Events { get; set; }

        /// <summary>
        /// One-element list built by GetEvent and GetEventCTe; GetInutNFe does not set it.
        /// </summary>
        public List<EventXml> ListEvents { get; set; }

        /// <summary>
        /// infEvento Id with every "ID" and "CFe" substring removed.
        /// </summary>
        public string InfEventID { get; set; }

        /// <summary>
        /// Raw tpEvento text, kept even when EventType could not be mapped.
        /// </summary>
        public string TypeEvent { get; set; }

        /// <summary>
        /// CF-e nserieSAT text.
        /// </summary>
        public string SerieSat { get; set; }

        /// <summary>
        /// "Sem Inscrição" when the NF-e has no IE element for that party.
        /// </summary>
        public string IEDest { get; set; }

        public string IEEmit { get; set; }

        /// <summary>
        /// Set for CT-e by GettingTomador; "00000000000000" when the chosen party has neither CNPJ
        /// nor CPF.
        /// </summary>
        public string CnpjTom { get; set; }

        /// <summary>
        /// CT-e remetente CNPJ, else CPF, else fourteen zeros.
        /// </summary>
        public string CnpjRem { get; set; }

        public int CStatus { get; set; }

        public string StatusMotif { get; set; }

        public string RzTom { get; set; }

        public string RzRem { get; set; }

        /// <summary>
        /// "Sem UFDest" / "Sem UFEmit" when NF-e or CT-e lack the UF element; other types leave
        /// these null.
        /// </summary>
        public string UFDest { get; set; }

        public string UFEmit { get; set; }

        /// <summary>
        /// NF-e nProt text, or "Sem Protocolo" when the document carries no protocol.
        /// </summary>
        public string Protocolo { get; set; }

        public string Xml { get; set; }

        public string CodVerify { get; set; }

        public string Motivo { get; set; }

        public int UF { get; set; }

        public string[] Tags { get; set; }

        public string InscMunicipal { get; set; }
        #endregion

        /// <summary>
        /// Returns true only when the dispatched parser returned an object and left status empty.
        /// Some parsers return a non-null object together with a status message (unknown event
        /// type, missing NFS-e company name). In that case this returns false while xml still holds
        /// the partly filled object.
        /// </summary>
        public bool IsXmlValid(string xmlStr, out string status, out XmlOrdering xml, out EnumXmlType newXmlType)
        {
            // The out values are assigned before the try so they are defined on the exception
            // path. On an exception newXmlType stays Other and status may be empty.
            status = string.Empty;
            xml = null;
            newXmlType = EnumXmlType.Other;

            try
            {
                xml = this.GetXml(xmlStr, out status, out newXmlType);

                // Both conditions are needed: a null object without a status is impossible from
                // the parsers shown, but a non-null object with a status is possible.
                if (!string.IsNullOrEmpty(status) || xml == null)
                    return false;

                return true;
            }
            catch (Exception)
            {
                // Malformed XML, a missing Id attribute, a missing required node or a non-numeric
                // number all end here as false.
                return false;
            }
        }



        /// <summary>
        /// Popula dados do XML Montado pelo Arquivo
        /// </summary>
        /// <param name="xml">Arquivo que seja XML</param>
        /// <returns>Dados que foram inseridos propriamente à model</returns>
        private XmlOrdering GetXml(string xml, out string status, out EnumXmlType newXmlType)
        {
            XmlOrdering newXml = null;

            // Remove(start, count) uses the position of "?>" plus 2 as the count. With the
            // declaration at index 0 and "?>" at index 36, Remove(0, 38) cuts exactly the
            // declaration. Without "<?xml", IndexOf gives -1 and Remove throws; the catch swallows
            // that and the text is left unchanged. Removal is needed because the parsers wrap the
            // text in <rooting>, and a declaration inside an element does not load.
            try
            {
                // depreca cabeçalho xml para não interferir na leitura do xml
                xml = xml.Remove(xml.IndexOf("<?xml"), xml.IndexOf("?>") + 2);
            }
            catch (Exception)
            {

            }

            // Reset before dispatch; each parser also resets it through the same out reference.
            status = string.Empty;
            // Classification reparses the text once per probe tried, before the chosen parser
            // parses it again.
            var xmlType = this.GetXmlType(xml);

            switch (xmlType)
            {
                // NF-e and NFC-e share one parser, which sets XmlType itself from the key.
                case EnumXmlType.NFe:
                    newXml = this.GetNFe(xml, out status);
                    break;
                case EnumXmlType.NFCe:
                    newXml = this.GetNFe(xml, out status);
                    break;
                case EnumXmlType.CTe:
                    newXml = this.GetCTe(xml, out status);
                    break;
                case EnumXmlType.NFSe:
                    newXml = this.GetNFSe(xml, out status);
                    break;
                case EnumXmlType.CFe:
                    newXml = this.GetCFe(xml, out status);
                    break;
                case EnumXmlType.Event:
                    newXml = this.GetEvent(xml, out status);
                    break;
                case EnumXmlType.Inut:
                    newXml = this.GetInutNFe(xml, out status);
                    break;
                default:
                    status = "Error in switch XmlLib -> XmlNfe";
                    newXml = null;
                    break;
            }

            // The detected type is reported, not the parsed object's XmlType. For an inutilization
            // text newXmlType is Inut while GetInutNFe sets XmlType to Event.
            newXmlType = xmlType;
            return newXml;
        }

        private XmlOrdering GetNFe(string xmlStr, out string status)
        {
            // All data goes into this new instance; nothing is written to this.
            var newNFe = new XmlOrdering();
            status = string.Empty;

            XmlDocument xmlDoc = new XmlDocument();
            // The synthetic <rooting> element lets texts with several top-level elements, such as
            // a note and its protocol side by side, load as one document. LoadXml throws
            // XmlException on malformed text, which reaches IsXmlValid's catch.
            xmlDoc.LoadXml("<rooting>" + xmlStr + "</rooting>");
            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
            // Both prefixes are bound to the same namespace URI, so "nfe:" and "protNFe:" select
            // the same elements.
            ns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");
            ns.AddNamespace("protNFe", "http://www.portalfiscal.inf.br/nfe");

            // "//" searches the whole document and SelectSingleNode returns the first match in
            // document order.
            var infNFe = xmlDoc.SelectSingleNode("//nfe:infNFe", ns);

            if (infNFe == null)
            {
                status = "ID da Nf-e inválido";
                return null;
            }

            // A missing Id attribute throws NullReferenceException, which IsXmlValid turns into
            // false. Replace removes every "NFe" occurrence, so "NFe" followed by 44 digits
            // becomes the 44 digits.
            newNFe.InfNFeID = infNFe.Attributes["Id"].InnerText.Replace("NFe", string.Empty);

            // dEmi is tried first, then dhEmi; only when both are missing does the parse fail.
            var dtEmissao = xmlDoc.SelectSingleNode("//nfe:dEmi", ns);

            if (dtEmissao == null)
            {
                dtEmissao = xmlDoc.SelectSingleNode("//nfe:dhEmi", ns);

                if (dtEmissao == null)
                {
                    status = "Data de Emissão inválida";
                    return null;
                }
            }

            // At most 10 characters are parsed so a date-time keeps only its date. A 25-character
            // value is cut to its first 10, and an 8-character value is used whole, because
            // Substring would throw if asked for more characters than exist. TryParse uses the
            // current culture.
            DateTime dtTemp = DateTime.MinValue;
            int Chars = 10;
            if (dtEmissao.InnerText.Length < 10)
            {
                Chars = dtEmissao.InnerText.Length;
            }
            if (DateTime.TryParse(dtEmissao.InnerText.Substring(0, Chars), out dtTemp))
            {
                newNFe.EmissionDate = dtTemp;

                newNFe.YearEmission = newNFe.EmissionDate.Year;
                newNFe.MonthEmission = newNFe.EmissionDate.Month;
                newNFe.DayEmission = newNFe.EmissionDate.Day;
            }
            else //caso a data não seja valida retorna mensagem de erro.
            {
                status = "Data de Emissão inválida";
                return null;
            }

            // Issuer id order: CNPJ, then CPF, then "EXTERIOR" when UF is "EX". Any other case
            // fails the whole parse.
            var cnpjEmit = xmlDoc.SelectSingleNode("//nfe:emit//nfe:CNPJ", ns);
            var cnpjEmitString = string.Empty;

            if (cnpjEmit == null)
            {
                var cnpjIdEstrangeiroEmit = xmlDoc.SelectSingleNode("//nfe:emit//nfe:CPF", ns);

                if (cnpjIdEstrangeiroEmit != null)
                    cnpjEmitString = cnpjIdEstrangeiroEmit.InnerText;
                else
                {
                    var uf = xmlDoc.SelectSingleNode("//nfe:emit//nfe:UF", ns);
                    if (uf != null)
                    {
                        if (uf.InnerText == "EX")
                            cnpjEmitString = "EXTERIOR";
                        else
                        {
                            status = "CNPJ Emitente inválido";
                            return null;
                        }
                    }
                    else
                    {
                        status = "CNPJ Emitente inválido";
                        return null;
                    }
                }
            }
            else
                cnpjEmitString = cnpjEmit.InnerText;

            // Same order as the issuer, except that a recipient without id and without UF yields
            // "NFC-e" instead of failing.
            var cnpjDest = xmlDoc.SelectSingleNode("//nfe:dest//nfe:CNPJ", ns);
            var cnpjDestString = string.Empty;

            if (cnpjDest == null)
            {
                var cnpjIdEstrangeiroDest = xmlDoc.SelectSingleNode("//nfe:dest//nfe:CPF", ns);

                if (cnpjIdEstrangeiroDest != null)
                    cnpjDestString = cnpjIdEstrangeiroDest.InnerText;
                else
                {
                    var uf = xmlDoc.SelectSingleNode("//nfe:dest//nfe:UF", ns);
                    if (uf != null)
                    {
                        if (uf.InnerText == "EX")
                            cnpjDestString = "EXTERIOR";
                        else
                        {
                            status = "CNPJ Destinatário inválido";
                            return null;
                        }
                    }
                    else
                    {
                        cnpjDestString = "NFC-e";
                    }
                }
            }
            else
                cnpjDestString = cnpjDest.InnerText;

            newNFe.CnpjEmit = cnpjEmitString;
            newNFe.CnpjDest = cnpjDestString;

            // The issuer xNome is required, and it is the fallback for the issuer fantasy name
            // below.
            var companyNameEmit = xmlDoc.SelectSingleNode("//nfe:emit//nfe:xNome", ns);

            if (companyNameEmit == null)
            {
                status = "Razão Social do Emitente inválido";
                return null;
            }
            else
                newNFe.CompanyNameEmit = companyNameEmit.InnerText;

            // A missing recipient xNome is not an error; "NFC-e" is stored instead.
            var companyNameDest = xmlDoc.SelectSingleNode("//nfe:dest//nfe:xNome", ns);

            if (companyNameDest == null)
            {
                newNFe.CompanyNameDest = "NFC-e";

            }
            else
                newNFe.CompanyNameDest = companyNameDest.InnerText;

            var fantasyNameEmit = xmlDoc.SelectSingleNode("//nfe:emit//nfe:xFant", ns);
            if (fantasyNameEmit == null)
                fantasyNameEmit = companyNameEmit;

            newNFe.FantasyNameEmit = fantasyNameEmit.InnerText;

            var fantasyNameDest = xmlDoc.SelectSingleNode("//nfe:dest//nfe:xFant", ns);

            // Recipient fantasy name falls back to the recipient xNome, then to "NFC-e".
            if (fantasyNameDest == null)
            {
                if (companyNameDest == null)
                    newNFe.FantasyNameDest = "NFC-e";
                else
                    newNFe.FantasyNameDest = companyNameDest.InnerText;
            }
            else
                newNFe.FantasyNameDest = fantasyNameDest.InnerText;

            // nNF is required. Convert.ToInt32 throws on non-numeric or out-of-range text, which
            // ends in false at IsXmlValid.
            var numero = xmlDoc.SelectSingleNode("//nfe:ide//nfe:nNF", ns);

            if (numero == null)
            {
                status = "Número da Nota Fiscal Inválida";
                return null;
            }
            else
                newNFe.NumNFe = Convert.ToInt32(numero.InnerText);

            // vNF under total is required; the invariant culture reads "." as the decimal point.
            var vNF = xmlDoc.SelectSingleNode("//nfe:total//nfe:vNF", ns);

            if (vNF == null)
            {
                status = "Valor da Nota Fiscal Inválido";
                return null;
            }
            else
                newNFe.Value = Convert.ToDouble(vNF.InnerText, CultureInfo.InvariantCulture);

            // Reads the two characters at index 20 of the stripped key: "65" gives NFCe and
            // anything else gives NFe. A key shorter than 22 characters throws
            // ArgumentOutOfRangeException, caught in IsXmlValid.
            if (newNFe.InfNFeID.Substring(20, 2) == "65")
                newNFe.XmlType = EnumXmlType.NFCe;
            else
                newNFe.XmlType = EnumXmlType.NFe;

            newNFe.XmlKey = newNFe.InfNFeID;

            // The optional fields from here on never fail the parse; each gets a fixed placeholder
            // text when absent.
            var ieDest = xmlDoc.SelectSingleNode("//nfe:dest//nfe:IE", ns);

            if (ieDest != null)
                newNFe.IEDest = ieDest.InnerText;
            else
                newNFe.IEDest = "Sem Inscrição";

            var ieEmit = xmlDoc.SelectSingleNode("//nfe:emit//nfe:IE", ns);

            if (ieEmit != null)
                newNFe.IEEmit = ieEmit.InnerText;
            else
                newNFe.IEEmit = "Sem Inscrição";

            var ufdest = xmlDoc.SelectSingleNode("//nfe:dest//nfe:UF", ns);

            if (ufdest != null)
                newNFe.UFDest = ufdest.InnerText;
            else
                newNFe.UFDest = "Sem UFDest";

            var ufemit = xmlDoc.SelectSingleNode("//nfe:emit//nfe:UF", ns);

            if (ufemit != null)
                newNFe.UFEmit = ufemit.InnerText;
            else
                newNFe.UFEmit = "Sem UFEmit";

            // The protNFe prefix shares the NF-e URI, so this finds nProt anywhere in the wrapped
            // text.
            var prot = xmlDoc.SelectSingleNode("//protNFe:nProt", ns);

            if (prot != null)
                newNFe.Protocolo = prot.InnerText;
            else
                newNFe.Protocolo = "Sem Protocolo";

            return newNFe;
        }

        private XmlOrdering GetCTe(string xmlStr, out string status)
        {
            status = string.Empty;
            var newCTe = new XmlOrdering();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<rooting>" + xmlStr + "</rooting>");
            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("cte", "http://www.portalfiscal.inf.br/cte");

            // The referenced NF-e key is read from infDoc first, then from rem. If neither exists,
            // InfNFeID stays null and the parse continues.
            var infNFe = xmlDoc.SelectSingleNode("//cte:infDoc//cte:infNFe//cte:chave", ns);

            if (infNFe == null)
            {
                infNFe = xmlDoc.SelectSingleNode("//cte:rem//cte:infNFe//cte:chave", ns);

                if (infNFe != null)
                    newCTe.InfNFeID = infNFe.InnerText;
            }
            else
                newCTe.InfNFeID = infNFe.InnerText;

            // infCte is required; its Id, minus "CTe", becomes the key.
            var infCte = xmlDoc.SelectSingleNode("//cte:infCte", ns);

            if (infCte == null)
            {
                status = "CTe: ID da CT-e inválida";
                return null;
            }

            newCTe.InfCTeID = infCte.Attributes["Id"].InnerText.Replace("CTe", string.Empty);
            // The date is searched only under ide and then cut to 10 characters exactly as in
            // GetNFe.
            var dtEmissao = xmlDoc.SelectSingleNode("//cte:ide//cte:dEmi", ns);

            if (dtEmissao == null)
            {
                dtEmissao = xmlDoc.SelectSingleNode("//cte:ide//cte:dhEmi", ns);

                if (dtEmissao == null)
                {
                    status = "CTe: Data de Emissão inválida";
                    return null;
                }
            }

            DateTime dtTemp = DateTime.MinValue;
            int Chars = 10;
            if (dtEmissao.InnerText.Length < 10)
            {
                Chars = dtEmissao.InnerText.Length;
            }
            if (DateTime.TryParse(dtEmissao.InnerText.Substring(0, Chars), out dtTemp))
            {
                newCTe.EmissionDate = dtTemp;

                newCTe.YearEmission = newCTe.EmissionDate.Year;
                newCTe.MonthEmission = newCTe.EmissionDate.Month;
                newCTe.DayEmission = newCTe.EmissionDate.Day;
            }
            else //caso a data não seja valida retorna mensagem de erro.
            {
                status = "CTe: Data de Emissão inválida";
                return null;
            }

            // Unlike GetNFe, the CT-e issuer must have a CNPJ; there is no CPF fallback.
            var cnpjEmit = xmlDoc.SelectSingleNode("//cte:emit//cte:CNPJ", ns);

            if (cnpjEmit == null)
            {
                status = "CTe: CNPJ Emitente inválido";
                return null;
            }
            else
                newCTe.CnpjEmit = cnpjEmit.InnerText;

            // Recipient order: CNPJ, CPF, "EXTERIOR" for UF "EX", otherwise failure. With no UF at
            // all the placeholder is "CT-e".
            var cnpjDest = xmlDoc.SelectSingleNode("//cte:dest//cte:CNPJ", ns);
            var cnpjDestString = string.Empty;

            if (cnpjDest == null)
            {

                var cnpjIdEstrangeiroDest = xmlDoc.SelectSingleNode("//cte:dest//cte:CPF", ns);

                if (cnpjIdEstrangeiroDest != null)
                    cnpjDestString = cnpjIdEstrangeiroDest.InnerText;
                else
                {
                    var uf = xmlDoc.SelectSingleNode("//cte:dest//cte:UF", ns);
                    if (uf != null)
                    {
                        if (uf.InnerText == "EX")
                            cnpjDestString = "EXTERIOR";
                        else
                        {
                            status = "CNPJ Destinatário inválido";
                            return null;
                        }
                    }
                    else
                    {
                        cnpjDestString = "CT-e";
                    }
                }

            }
            else
                cnpjDestString = cnpjDest.InnerText;
            newCTe.CnpjDest = cnpjDestString;

            // The names and number below are optional and have no placeholders; missing ones stay
            // null or 0.
            var companyNameDest = xmlDoc.SelectSingleNode("//cte:dest//cte:xNome", ns);

            if (companyNameDest != null)
            {
                newCTe.CompanyNameDest = companyNameDest.InnerText;
            }

            var numero = xmlDoc.SelectSingleNode("//cte:ide//cte:nCT", ns);
            if (numero != null)
            {
                newCTe.NumNFe = Convert.ToInt32(numero.InnerText);
            }

            var fantasyNameDest = xmlDoc.SelectSingleNode("//cte:dest//cte:xFant", ns);

            if (fantasyNameDest != null)
            {
                newCTe.FantasyNameDest = fantasyNameDest.InnerText;
            }

            var companyNameEmit = xmlDoc.SelectSingleNode("//cte:emit//cte:xNome", ns);

            if (companyNameEmit != null)
            {
                newCTe.CompanyNameEmit = companyNameEmit.InnerText;
            }

            var fantasyNameEmit = xmlDoc.SelectSingleNode("//cte:emit//cte:xFant", ns);

            if (fantasyNameEmit != null)
                newCTe.FantasyNameEmit = fantasyNameEmit.InnerText;

            newCTe.XmlType = EnumXmlType.CTe;
            newCTe.XmlKey = newCTe.InfCTeID;

            // UF is read from the enderDest and enderEmit address blocks specifically.
            var ufdest = xmlDoc.SelectSingleNode("//cte:dest//cte:enderDest//cte:UF", ns);
            if (ufdest != null)
                newCTe.UFDest = ufdest.InnerText;
            else
                newCTe.UFDest = "Sem UFDest";

            var ufemit = xmlDoc.SelectSingleNode("//cte:emit//cte:enderEmit//cte:UF", ns);
            if (ufemit != null)
                newCTe.UFEmit = ufemit.InnerText;
            else
                newCTe.UFEmit = "Sem UFEmit";

            // Remetente id: CNPJ, then CPF. When both are absent or empty, fourteen zeros are
            // stored.
            var cnpjRem = xmlDoc.SelectSingleNode("//cte:rem//cte:CNPJ", ns);
            if (cnpjRem == null)
            {
                cnpjRem = xmlDoc.SelectSingleNode("//cte:rem//cte:CPF", ns);
            }
            if (cnpjRem != null)
            {
                newCTe.CnpjRem = cnpjRem.InnerText;
            }

            if (string.IsNullOrEmpty(newCTe.CnpjRem))
                newCTe.CnpjRem = "00000000000000";

            // The tomador is chosen in one of three ways. A toma03 or toma3 block holds a code
            // naming one of the other parties. A toma04 block, or otherwise toma4, carries the
            // tomador's own id.
            if (xmlDoc.SelectSingleNode("//cte:ide//cte:toma03", ns) != null || xmlDoc.SelectSingleNode("//cte:ide//cte:toma3", ns) != null)
            {
                // The ?? takes the toma child of toma03 before that of toma3. If the block exists
                // without a toma child, both queries return null and InnerText throws.
                var valueToma = (xmlDoc.SelectSingleNode("//cte:ide//cte:toma03//cte:toma", ns) ?? xmlDoc.SelectSingleNode("//cte:ide//cte:toma3//cte:toma", ns)).InnerText;
                // Code 0 selects rem, 1 exped, 2 receb and 3 dest. Any other code leaves CnpjTom
                // null.
                switch (valueToma)
                {
                    case "0":
                        GettingTomador("rem", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    case "1":
                        GettingTomador("exped", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    case "2":
                        GettingTomador("receb", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    case "3":
                        GettingTomador("dest", ref xmlDoc, ref ns, ref newCTe);
                        break;

                }
            }
            else if (xmlDoc.SelectSingleNode("//cte:ide//cte:toma04", ns) != null)
            {
                GettingTomador("ide//cte:toma04", ref xmlDoc, ref ns, ref newCTe);
            }
            else
            {
                // When neither block is present this query finds nothing, and GettingTomador
                // stores the zero placeholder.
                GettingTomador("ide//cte:toma4", ref xmlDoc, ref ns, ref newCTe);
            }

            return newCTe;
        }


        /// <summary>
        /// Builds "//cte:{fragment}//cte:CNPJ" and falls back to CPF. For "rem" the first query is
        /// "//cte:rem//cte:CNPJ". Only newCTe.CnpjTom is written; the ref arguments are not
        /// reassigned. Fourteen zeros are stored when neither node exists.
        /// </summary>
        private void GettingTomador(string xPathFormat, ref XmlDocument xmlDoc, ref XmlNamespaceManager ns, ref XmlOrdering newCTe)
        {
            var CNPJorCPF = xmlDoc.SelectSingleNode($"//cte:{xPathFormat}//cte:CNPJ", ns) ?? xmlDoc.SelectSingleNode($"//cte:{xPathFormat}//cte:CPF", ns);

            newCTe.CnpjTom = CNPJorCPF?.InnerText ?? "00000000000000";
        }

        /// <summary>
        /// NFS-e parser bound to the ABRASF namespace. It checks only the date explicitly; a
        /// missing Numero, CodigoVerificacao or ValorServicos throws NullReferenceException, which
        /// IsXmlValid reports as false.
        /// </summary>
        private XmlOrdering GetNFSe(string xmlStr, out string status)
        {
            status = string.Empty;

            var newCFe = new XmlOrdering();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<rooting>" + xmlStr + "</rooting>");
            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("nfse", "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd");

            // Numero's text is used twice: here as NumNFe and later inside the composed id.
            var numero = xmlDoc.SelectSingleNode("//nfse:Numero", ns);
            newCFe.NumNFe = Convert.ToInt32(numero.InnerText);

            // Its InnerText feeds ReturnNfseId when the key is built.
            var codigoVerificacao = xmlDoc.SelectSingleNode("//nfse:CodigoVerificacao", ns);

            string codeVerify = Regex.Replace(codigoVerificacao.ToString(), "[^0-9a-zA-Z]+", "");

            // Only DataEmissao is accepted; it is cut to 10 characters as in the other parsers.
            var dtEmissao = xmlDoc.SelectSingleNode("//nfse:DataEmissao", ns);

            if (dtEmissao == null)
            {
                status = "Data de Emissão inválida";
                return null;
            }

            DateTime dtTemp = DateTime.MinValue;
            int Chars = 10;
            if (dtEmissao.InnerText.Length < 10)
            {
                Chars = dtEmissao.InnerText.Length;
            }
            if (DateTime.TryParse(dtEmissao.InnerText.Substring(0, Chars), out dtTemp))
            {
                newCFe.EmissionDate = dtTemp;

                newCFe.YearEmission = newCFe.EmissionDate.Year;
                newCFe.MonthEmission = newCFe.EmissionDate.Month;
                newCFe.DayEmission = newCFe.EmissionDate.Day;
            }
            else //caso a data não seja valida retorna mensagem de erro.
            {
                status = "Data de Emissão inválida";
                return null;
            }

            // The service value is read with the invariant culture.
            var vNF = xmlDoc.SelectSingleNode("//nfse:Servico//nfse:Valores//nfse:ValorServicos", ns);
            newCFe.Value = Convert.ToDouble(vNF.InnerText, CultureInfo.InvariantCulture);

            // pega o CNPJ do emitente

            string pathCnpjEmit = "//nfse:PrestadorServico//nfse:IdentificacaoPrestador//nfse:Cnpj";
            string pathCpfEmit = "//nfse:PrestadorServico//nfse:IdentificacaoPrestador//nfse:Cpf";

            // Prestador CNPJ, else CPF, else an empty string; the parse never fails on a missing
            // prestador id.
            newCFe.CnpjEmit = GetCpfOrCnpjNode(xmlDoc, ns, pathCnpjEmit, pathCpfEmit);

            // pega o CNPJ do tomador

            string pathCnpjDest = "//nfse:TomadorServico//nfse:IdentificacaoTomador//nfse:CpfCnpj//nfse:Cnpj";
            string pathCpfDest = "//nfse:TomadorServico//nfse:IdentificacaoTomador//nfse:CpfCnpj//nfse:Cpf";


            // The tomador id sits one level deeper, under CpfCnpj.
            newCFe.CnpjDest = GetCpfOrCnpjNode(xmlDoc, ns, pathCnpjDest, pathCpfDest);

            // pega a razao social do prestador
            var companyNameEmit = xmlDoc.SelectSingleNode("//nfse:PrestadorServico//nfse:RazaoSocial", ns);

            // A missing company name sets status but the parse goes on, so a non-null object is
            // returned and IsXmlValid answers false.
            if (companyNameEmit == null)
                status = "Razão Social do Emitente inválido";
            else
            {
                newCFe.FantasyNameEmit = companyNameEmit.InnerText;
                newCFe.CompanyNameEmit = companyNameEmit.InnerText;
            }

            // pega a razao social do tomador
            var companyNameDest = xmlDoc.SelectSingleNode("//nfse:TomadorServico//nfse:RazaoSocial", ns);

            // The same message is used when the tomador's company name is missing.
            if (companyNameDest == null)
                status = "Razão Social do Emitente inválido";
            else
            {
                newCFe.FantasyNameDest = companyNameDest.InnerText;
                newCFe.CompanyNameDest = companyNameDest.InnerText;
            }

            // The key concatenates verification code, number and prestador id, then drops every
            // character that is not a letter, digit or space. "AB-12" + "345" + "11.222" becomes
            // "AB1234511222".
            newCFe.InfNFeID = ReturnNfseId(codigoVerificacao.InnerText, numero.InnerText, newCFe.CnpjEmit);

            newCFe.XmlType = EnumXmlType.NFSe;

            newCFe.XmlKey = newCFe.InfNFeID;

            return newCFe;
        }

        /// <summary>
        /// CF-e parser. Unlike the others, it loads the text without the &lt;rooting&gt; wrapper,
        /// so the text must be a single well-formed document.
        /// </summary>
        private XmlOrdering GetCFe(string xmlStr, out string status)
        {
            status = string.Empty;
            var newCFe = new XmlOrdering();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlStr);
            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
            // Every query in this parser uses the CFe prefix, which is bound to an empty namespace
            // URI.
            ns.AddNamespace("CFe", "");

            var infCFe = xmlDoc.SelectSingleNode("//CFe:infCFe", ns);

            if (infCFe == null)
            {
                status = "Chave CF-e inválida";
                return null;
            }

            DateTime dtTemp = DateTime.MinValue;
            newCFe.InfCFeID = infCFe.Attributes["Id"].InnerText.Replace("CFe", string.Empty);
            // dEmi under infCFe/ide is needed. When it is missing, reading its Length throws and
            // IsXmlValid returns false.
            var dtEmissao = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:ide//CFe:dEmi", ns);


            int Chars = 10;
            if (dtEmissao.InnerText.Length < 10)
            {
                Chars = dtEmissao.InnerText.Length;
            }
            if (dtEmissao.InnerText != null)
            {
                // The CF-e date is in compact form, so DateTimeCFe rearranges it instead of using
                // TryParse.
                newCFe.EmissionDate = this.DateTimeCFe(dtEmissao.InnerText);

                newCFe.YearEmission = newCFe.EmissionDate.Year;
                newCFe.MonthEmission = newCFe.EmissionDate.Month;
                newCFe.DayEmission = newCFe.EmissionDate.Day;
            }
            else //caso a data não seja valida retorna mensagem de erro.
            {
                status = "Data de Emissão inválida";
                return null;
            }

            // A missing nserieSAT node throws here as well.
            var serieSat = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:ide//CFe:nserieSAT", ns);

            if (serieSat.InnerText != null)
                newCFe.SerieSat = serieSat.InnerText;

            // Issuer CNPJ, else CPF; when neither exists CnpjEmit stays null and parsing
            // continues.
            var cnpjEmit = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:emit//CFe:CNPJ", ns);
            if (cnpjEmit != null)
                newCFe.CnpjEmit = cnpjEmit.InnerText;
            else
            {
                cnpjEmit = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:emit//CFe:CPF", ns);
                if (cnpjEmit != null)
                    newCFe.CnpjEmit = cnpjEmit.InnerText;
            }

            // Recipient uses the same CNPJ-then-CPF order and stays null when absent.
            var cnpjDest = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:dest//CFe:CNPJ", ns);
            if (cnpjDest != null)
                newCFe.CnpjDest = cnpjDest.InnerText;
            else
            {
                cnpjDest = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:dest//CFe:CPF", ns);
                if (cnpjDest != null)
                    newCFe.CnpjDest = cnpjDest.InnerText;
            }

            // nCFe is the one field whose absence returns null with a status.
            var numero = xmlDoc.SelectSingleNode("//CFe:ide//CFe:nCFe", ns);

            if (numero == null)
            {
                status = "Número da Nota Fiscal Inválida";
                return null;
            }
            else
                newCFe.NumNFe = Convert.ToInt32(numero.InnerText);

            // The same xNome text fills both the fantasy and company name fields of each party.
            var destName = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:dest//CFe:xNome", ns);
            if (destName != null)
                newCFe.FantasyNameDest = destName.InnerText;

            var emitName = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:emit//CFe:xNome", ns);
            if (emitName != null)
                newCFe.FantasyNameEmit = emitName.InnerText;

            // The same nCFe element, reached through infCFe, fills NumCFe, so NumNFe and NumCFe
            // normally hold one number.
            var numerocfe = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:ide//CFe:nCFe", ns);

            if (numerocfe != null)
                newCFe.NumCFe = Convert.ToInt32(numerocfe.InnerText);

            var nameDest = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:dest//CFe:xNome", ns);

            if (destName != null)
                newCFe.CompanyNameDest = nameDest.InnerText;

            var nameEmit = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:emit//CFe:xNome", ns);

            if (emitName != null)
                newCFe.CompanyNameEmit = nameEmit.InnerText;

            // vCFe is optional; Value stays 0 when it is absent.
            var vNF = xmlDoc.SelectSingleNode("//CFe:infCFe//CFe:total//CFe:vCFe", ns);
            if (vNF != null)
                newCFe.Value = Convert.ToDouble(vNF.InnerText, CultureInfo.InvariantCulture);

            newCFe.XmlType = EnumXmlType.CFe;
            newCFe.XmlKey = newCFe.InfCFeID;
            return newCFe;
        }

        public string NFIni { get; set; }

        public string NFFin { get; set; }

        /// <summary>
        /// NF-e event parser. GetXmlType returns Event for both NF-e and CT-e events, so when no
        /// NF-e infEvento exists this delegates to GetEventCTe.
        /// </summary>
        private XmlOrdering GetEvent(string xml, out string status)
        {
            status = string.Empty;
            var newEvent = new XmlOrdering();

            XmlLib.Event.EventXml eventXml = new XmlLib.Event.EventXml();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");
            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("procEventoNFe", "http://www.portalfiscal.inf.br/nfe");
            ns.AddNamespace("evento", "http://www.portalfiscal.inf.br/nfe");

            var event_ = xmlDoc.SelectSingleNode("//procEventoNFe:infEvento", ns);

            if (event_ == null)
                return this.GetEventCTe(xml, out status);

            // Removes every "ID" and "CFe" substring from the Id attribute; a missing attribute
            // throws.
            var infEventoId = event_.Attributes["Id"].InnerText.Replace("ID", string.Empty).Replace("CFe", string.Empty);

            newEvent.InfEventID = infEventoId;
            // The event's chNFe becomes both the reference on the EventXml and the object's key.
            // The event is keyed by the note it refers to, not by its own Id. A missing chNFe
            // throws at the next InnerText read.
            var nfe = xmlDoc.SelectSingleNode("//procEventoNFe:infEvento// procEventoNFe:chNFe", ns);

            newEvent.XmlType = EnumXmlType.Event;

            eventXml.XmlKeyRef = nfe.InnerText;

            newEvent.InfNFeID = nfe.InnerText;
            newEvent.XmlKey = newEvent.InfNFeID;

            var tpEvent = xmlDoc.SelectSingleNode("//procEventoNFe:infEvento// procEventoNFe:tpEvento", ns);
            // tpEvento is required; without it the parse returns null.
            if (tpEvent == null)
            {
                status = "Evento Inválido!";
                return null;
            }

            newEvent.TypeEvent = tpEvent.InnerText;

            // Each listed code maps to the enum member of the same name. An unknown code sets
            // status but still returns the object, so IsXmlValid reports false while xml is
            // filled.
            if (tpEvent.InnerText == "210200")
                newEvent.EventType = EnumTypeOfManifestation.Tag210200;
            else if (tpEvent.InnerText == "210220")
                newEvent.EventType = EnumTypeOfManifestation.Tag210220;
            else if (tpEvent.InnerText == "210240")
                newEvent.EventType = EnumTypeOfManifestation.Tag210240;
            else if (tpEvent.InnerText == "210210")
                newEvent.EventType = EnumTypeOfManifestation.Tag210210;
            else if (tpEvent.InnerText == "110111")
                newEvent.EventType = EnumTypeOfManifestation.Tag110111;
            else if (tpEvent.InnerText == "110110")
                newEvent.EventType = EnumTypeOfManifestation.Tag110110;

            else
                status = "Tipo de Evento não Identificado!";

            var infEvent = new string[] { newEvent.TypeEvent + "-" + newEvent.InfEventID };

            // The event id is "type-id". A type "T" and an Id "E1" give "T-E1".
            eventXml.InfEventID = newEvent.TypeEvent + "-" + newEvent.InfEventID;
            // A new one-element list; no events from earlier parses are carried over.
            newEvent.ListEvents = new List<XmlLib.Event.EventXml> { eventXml };

            return newEvent;
        }

        /// <summary>
        /// CT-e counterpart of GetEvent, reached only through GetEvent's fallback. It returns null
        /// with a status when no CT-e infEvento exists.
        /// </summary>
        private XmlOrdering GetEventCTe(string xml, out string status)
        {
            status = string.Empty;
            var newEvent = new XmlOrdering();

            XmlLib.Event.EventXml eventXml = new XmlLib.Event.EventXml();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");

            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("procEventoCTe", "http://www.portalfiscal.inf.br/cte");
            ns.AddNamespace("eventoCTe", "http://www.portalfiscal.inf.br/cte");


            var event_ = xmlDoc.SelectSingleNode("//procEventoCTe:infEvento", ns);

            if (event_ == null)
            {
                status = "Evento Inválido!";
                return null;
            }

            // Same stripping of "ID" and "CFe" as the NF-e event parser.
            var infEventoId = event_.Attributes["Id"].InnerText.Replace("ID", string.Empty).Replace("CFe", string.Empty);

            newEvent.InfEventID = infEventoId;
            var cte = xmlDoc.SelectSingleNode("//procEventoCTe:infEvento// procEventoCTe:chCTe", ns);

            if (string.IsNullOrEmpty(cte?.InnerText))
            {
                cte = xmlDoc.SelectSingleNode("//procEventoCTe:infEvento// infEvento:chCTe", ns);
                newEvent.XmlType = EnumXmlType.Event;
                if (cte == null)
                {
                    status = "Evento Inválido!";
                    return null;
                }

            }
            else
                newEvent.XmlType = EnumXmlType.Event;

            // The chCTe text becomes the EventXml reference, InfCTeID and XmlKey, so the event is
            // keyed by its CT-e.
            eventXml.XmlKeyRef = cte.InnerText;

            newEvent.InfCTeID = cte.InnerText;
            newEvent.XmlKey = newEvent.InfCTeID;

            // TypeEvent is assigned before the null check, but a missing tpEvento still returns
            // null.
            var tpEvent = xmlDoc.SelectSingleNode("//procEventoCTe:infEvento// procEventoCTe:tpEvento", ns);

            newEvent.TypeEvent = tpEvent?.InnerText;
            if (tpEvent == null)
            {
                status = "Evento Inválido!";
                return null;
            }
            // Longer code list than GetEvent, mapped by identical name. An unknown code sets
            // status and still returns the object.
            if (tpEvent.InnerText == "110160")
                newEvent.EventType = EnumTypeOfManifestation.Tag110160;
            else if (tpEvent.InnerText == "110113")
                newEvent.EventType = EnumTypeOfManifestation.Tag110113;
            else if (tpEvent.InnerText == "110111")
                newEvent.EventType = EnumTypeOfManifestation.Tag110111;
            else if (tpEvent.InnerText == "310620")
                newEvent.EventType = EnumTypeOfManifestation.Tag310620;
            else if (tpEvent.InnerText == "610600")
                newEvent.EventType = EnumTypeOfManifestation.Tag610600;
            else if (tpEvent.InnerText == "610501")
                newEvent.EventType = EnumTypeOfManifestation.Tag610501;
            else if (tpEvent.InnerText == "610601")
                newEvent.EventType = EnumTypeOfManifestation.Tag610601;
            else if (tpEvent.InnerText == "110170")
                newEvent.EventType = EnumTypeOfManifestation.Tag110170;
            else if (tpEvent.InnerText == "310610")
                newEvent.EventType = EnumTypeOfManifestation.Tag310610;
            else if (tpEvent.InnerText == "510620")
                newEvent.EventType = EnumTypeOfManifestation.Tag510620;
            else if (tpEvent.InnerText == "310611")
                newEvent.EventType = EnumTypeOfManifestation.Tag310611;
            else if (tpEvent.InnerText == "240130")
                newEvent.EventType = EnumTypeOfManifestation.Tag240130;
            else if (tpEvent.InnerText == "240131")
                newEvent.EventType = EnumTypeOfManifestation.Tag240131;
            else if (tpEvent.InnerText == "240140")
                newEvent.EventType = EnumTypeOfManifestation.Tag240140;
            else if (tpEvent.InnerText == "240150")
                newEvent.EventType = EnumTypeOfManifestation.Tag240150;
            else if (tpEvent.InnerText == "240160")
                newEvent.EventType = EnumTypeOfManifestation.Tag240160;
            else if (tpEvent.InnerText == "240170")
                newEvent.EventType = EnumTypeOfManifestation.Tag240170;
            else if (tpEvent.InnerText == "440130")
                newEvent.EventType = EnumTypeOfManifestation.Tag440130;
            else if (tpEvent.InnerText == "440140")
                newEvent.EventType = EnumTypeOfManifestation.Tag440140;
            else if (tpEvent.InnerText == "440150")
                newEvent.EventType = EnumTypeOfManifestation.Tag440150;
            else if (tpEvent.InnerText == "440160")
                newEvent.EventType = EnumTypeOfManifestation.Tag440160;
            else if (tpEvent.InnerText == "610110")
                newEvent.EventType = EnumTypeOfManifestation.Tag610110;
            else
                status = "Tipo de Evento não Identificado!";

            var infEvent = new string[] { newEvent.TypeEvent + "-" + newEvent.InfEventID };

            // Builds the same "type-id" text and one-element list as GetEvent.
            eventXml.InfEventID = newEvent.TypeEvent + "-" + newEvent.InfEventID;
            newEvent.ListEvents = new List<XmlLib.Event.EventXml> { eventXml };

            return newEvent;
        }

        /// <summary>
        /// Dispatched when GetXmlType finds an infInut element. This parser reads an infEvento
        /// element, first under the NF-e URI and then under the CT-e URI, and returns null with a
        /// status when neither exists.
        /// </summary>
        private XmlOrdering GetInutNFe(string xml, out string status)
        {
            status = string.Empty;
            var newEvent = new XmlOrdering();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");

            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("procEventoNFe", "http://www.portalfiscal.inf.br/nfe");
            ns.AddNamespace("evento", "http://www.portalfiscal.inf.br/nfe");


            var evento = xmlDoc.SelectSingleNode("//procEventoNFe:infEvento", ns);
            if (string.IsNullOrEmpty(evento?.InnerText))
            {
                // The retry uses a fresh manager holding only the CT-e prefixes, so the NF-e
                // prefixes are no longer bound after this branch.
                ns = new XmlNamespaceManager(xmlDoc.NameTable);
                ns.AddNamespace("procEventoCTe", "http://www.portalfiscal.inf.br/cte");
                ns.AddNamespace("eventoCTe", "http://www.portalfiscal.inf.br/cte");
                evento = xmlDoc.SelectSingleNode("//procEventoCTe:infEvento", ns);

                if (evento == null)
                {
                    status = "Evento Inválido!";
                    return null;
                }
            }

            // Same Id stripping as the event parsers; a missing attribute throws.
            var infEventoId = evento.Attributes["Id"].InnerText.Replace("ID", string.Empty).Replace("CFe", string.Empty);

            newEvent.InfEventID = infEventoId;
            newEvent.XmlKey = newEvent.InfNFeID;
            var chave = xmlDoc.SelectSingleNode("//procEventoNFe:infEvento// procEventoNFe:chNFe", ns);


            if (string.IsNullOrEmpty(chave.InnerText))
            {
                chave = xmlDoc.SelectSingleNode("//procEventoNFe:infEvento// infEvento:chCTe", ns);
                newEvent.XmlType = EnumXmlType.Event;
                if (chave == null)
                {
                    status = "Evento Inválido!";
                    return null;
                }

            }
            else
                newEvent.XmlType = EnumXmlType.Event;


            // The key element's text is stored as InfNFeID.
            newEvent.InfNFeID = chave.InnerText;

            // tpEvento is required here too.
            var tpEvent = xmlDoc.SelectSingleNode("//procEventoNFe:infEvento// procEventoNFe:tpEvento", ns);
            if (tpEvent == null)
            {
                status = "Evento Inválido!";
                return null;
            }

            newEvent.TypeEvent = tpEvent.InnerText;

            // This list combines the NF-e event codes with part of the CT-e list. Unknown codes
            // set status without returning null. ListEvents is not built in this parser.
            if (tpEvent.InnerText == "210200")
                newEvent.EventType = EnumTypeOfManifestation.Tag210200;
            else if (tpEvent.InnerText == "210220")
                newEvent.EventType = EnumTypeOfManifestation.Tag210220;
            else if (tpEvent.InnerText == "210240")
                newEvent.EventType = EnumTypeOfManifestation.Tag210240;
            else if (tpEvent.InnerText == "210210")
                newEvent.EventType = EnumTypeOfManifestation.Tag210210;
            else if (tpEvent.InnerText == "110111")
                newEvent.EventType = EnumTypeOfManifestation.Tag110111;
            else if (tpEvent.InnerText == "110110")
                newEvent.EventType = EnumTypeOfManifestation.Tag110110;
            else if (tpEvent.InnerText == "110160")
                newEvent.EventType = EnumTypeOfManifestation.Tag110160;
            else if (tpEvent.InnerText == "110113")
                newEvent.EventType = EnumTypeOfManifestation.Tag110113;
            else if (tpEvent.InnerText == "310620")
                newEvent.EventType = EnumTypeOfManifestation.Tag310620;
            else if (tpEvent.InnerText == "610600")
                newEvent.EventType = EnumTypeOfManifestation.Tag610600;
            else if (tpEvent.InnerText == "610501")
                newEvent.EventType = EnumTypeOfManifestation.Tag610501;
            else if (tpEvent.InnerText == "610601")
                newEvent.EventType = EnumTypeOfManifestation.Tag610601;
            else
                status = "Tipo de Evento não Identificado!";

            var infEvent = new string[] { newEvent.TypeEvent + "-" + newEvent.InfEventID };

            return newEvent;
        }

        /// <summary>
        /// Expects a compact year-month-day string of at least 8 characters. Characters 6-7 (day),
        /// 4-5 (month) and 0-3 (year) are joined as "dd/MM/yyyy". Convert.ToDateTime parses that
        /// under the current culture, so the result depends on the culture reading the day before
        /// the month. A shorter string throws ArgumentOutOfRangeException.
        /// </summary>
        private DateTime DateTimeCFe(string date)
        {
            return Convert.ToDateTime(date.Substring(6, 2) + "/" + date.Substring(4, 2) + "/" + date.Substring(0, 4));
        }

        /// <summary>
        /// The probe order decides the type when several could match: NF-e/NFC-e, CT-e, CF-e, NF-e
        /// event, CT-e event, inutilization. Text that no probe recognizes, including malformed
        /// XML, is classified as NFS-e, and GetNFSe then throws on it.
        /// </summary>
        private EnumXmlType GetXmlType(string xml)
        {
            try
            {
                EnumXmlType xmlType = EnumXmlType.NFe;

                bool isXmlNfe = this.isXmlNfe(xml, out xmlType);

                // isXmlNfe reports NFC-e through its out argument, so one probe covers both note
                // types.
                if (isXmlNfe && xmlType == EnumXmlType.NFCe)
                    return EnumXmlType.NFCe;
                else if (isXmlNfe)
                    return EnumXmlType.NFe;
                else if (isXmlCte(xml))
                    return EnumXmlType.CTe;
                else if (isXmlCFe(xml))
                    return EnumXmlType.CFe;
                else if (isXmlEvent(xml))
                    return EnumXmlType.Event;
                else if (isXmlEventCTe(xml))
                    return EnumXmlType.Event;
                else if (isXmlNFeInut(xml))
                    return EnumXmlType.Inut;
                else
                    return EnumXmlType.NFSe;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Keeps only characters for which char.IsDigit is true, so "NFe" followed by 44 digits
        /// gives the 44 digits. Null or empty input gives an empty string.
        /// </summary>
        private string EnsureNumericOnly(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            foreach (var item in str)
            {
                if (char.IsDigit(item))
                    sb.Append(item);
            }

            return sb.ToString();
        }

        /// <summary>
        /// True only when an infNFe element in the NF-e namespace has a non-empty Id. The type is
        /// then derived from the digits of that Id. Load errors and a missing Id are swallowed and
        /// give false, with type left at NFe.
        /// </summary>
        private bool isXmlNfe(string xml, out EnumXmlType type)
        {
            type = EnumXmlType.NFe;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");
                XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
                ns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");

                var infNFe = xmlDoc.SelectSingleNode("//nfe:infNFe", ns);

                if (infNFe == null)
                    return false;

                if (!string.IsNullOrEmpty(infNFe.Attributes["Id"].InnerText))
                {
                    type = this.XmlKeyTypeNFCeOrNFe(this.EnsureNumericOnly(infNFe.Attributes["Id"].InnerText));
                    return true;
                }

            }
            catch (Exception)
            {

            }

            return false;
        }

        /// <summary>
        /// Needs at least 44 characters, then reads the two characters at index 20: "55" gives NFe
        /// and "65" gives NFCe. Any other value, or a shorter key, also yields NFe.
        /// </summary>
        private EnumXmlType XmlKeyTypeNFCeOrNFe(string xmlKey)
        {
            if (!string.IsNullOrEmpty(xmlKey) && xmlKey.Length >= 44)
            {
                var typeXml = xmlKey.Substring(20, 2);

                if (typeXml == "55")
                    return EnumXmlType.NFe;
                else if (typeXml == "65")
                    return EnumXmlType.NFCe;
            }

            return EnumXmlType.NFe; // retorno default
        }

        /// <summary>
        /// Same test as isXmlNfe in the CT-e namespace: an infCte element with a non-empty Id.
        /// Exceptions give false.
        /// </summary>
        private static bool isXmlCte(string xml)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");
                XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
                ns.AddNamespace("cte", "http://www.portalfiscal.inf.br/cte");

                var infCTe = xmlDoc.SelectSingleNode("//cte:infCte", ns);

                if (infCTe == null)
                    return false;

                if (!string.IsNullOrEmpty(infCTe.Attributes["Id"].InnerText))
                    return true;
            }
            catch (Exception)
            {

            }

            return false;
        }

        /// <summary>
        /// Verifica se o XML é um XML do Tipo SAT
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private static bool isXmlCFe(string xml)
        {
            // Loads the text without a wrapper, so text with several top-level elements fails to
            // load and gives false. Any infCFe element matched through the empty-URI prefix gives
            // true; its Id is not checked here.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xml);
                XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
                ns.AddNamespace("CFe", "");


                var infCFe = xmlDoc.SelectSingleNode("//CFe:infCFe", ns);

                if (infCFe == null)
                    return false;

                return true;
            }
            catch (Exception ex)
            {

            }

            return false;
        }

        /// <summary>
        /// True when an infEvento element exists in the NF-e namespace. It is checked after CT-e
        /// and CF-e, and load errors give false.
        /// </summary>
        private static bool isXmlEvent(string xml)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");
                XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
                ns.AddNamespace("procEventoNFe", "http://www.portalfiscal.inf.br/nfe");
                ns.AddNamespace("evento", "http://www.portalfiscal.inf.br/nfe");

                var event_ = xmlDoc.SelectSingleNode("//procEventoNFe:infEvento", ns);

                if (event_ == null)
                    return false;

                return true;
            }
            catch (Exception ex)
            {

            }

            return false;
        }

        /// <summary>
        /// Same test in the CT-e namespace, reached only when the NF-e event probe failed.
        /// </summary>
        private static bool isXmlEventCTe(string xml)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");
                XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
                ns.AddNamespace("procEventoCTe", "http://www.portalfiscal.inf.br/cte");
                ns.AddNamespace("eventoCTe", "http://www.portalfiscal.inf.br/cte");

                var event_ = xmlDoc.SelectSingleNode("//procEventoCTe:infEvento", ns);

                if (event_ == null)
                    return false;

                return true;
            }
            catch (Exception ex)
            {

            }

            return false;
        }

        /// <summary>
        /// True when an infInut element exists in the NF-e namespace; this is the last probe before
        /// the NFS-e fallback.
        /// </summary>
        private static bool isXmlNFeInut(string xml)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");
                XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
                ns.AddNamespace("retInutNFe", "http://www.portalfiscal.inf.br/nfe");

                var event_ = xmlDoc.SelectSingleNode("//retInutNFe:infInut", ns);

                if (event_ == null)
                    return false;

                return true;
            }
            catch (Exception ex)
            {

            }

            return false;
        }

        /// <summary>
        /// Runs the first XPath, then the second only when the first finds nothing. Returns the
        /// matching node's text, or an empty string when neither matches. GetNFSe uses it for both
        /// the prestador and the tomador.
        /// </summary>
        private string GetCpfOrCnpjNode(XmlDocument xmlDoc, XmlNamespaceManager ns, string pathCnpjEmit, string pathCpfEmit)
        {
            var cnpjNode = xmlDoc.SelectSingleNode(pathCnpjEmit, ns);

            string cnpjString = string.Empty;

            if (cnpjNode == null)
            {
                var cpfNode = xmlDoc.SelectSingleNode(pathCpfEmit, ns);

                if (cpfNode != null)
                    cnpjString = cpfNode.InnerText;
            }
            else
                cnpjString = cnpjNode.InnerText;

            return cnpjString;
        }

        /// <summary>
        /// Concatenates the three parts in order, then removes every character outside A-Z, a-z,
        /// 0-9 and space, so separators such as "-", "." and "/" disappear.
        /// </summary>
        private string ReturnNfseId(string codeVerify, string numberXml, string cnpjEmit)
        {
            return Regex.Replace(codeVerify + numberXml + cnpjEmit, "[^A-Za-z0-9 ]", "");
        }
    }
}
