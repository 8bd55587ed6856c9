/*
 * Parses an NF-e number-range inutilization reply from raw XML into an NFeInut record meant for
 * MongoDB storage. GetInutNFe wraps the text in a synthetic root and looks up each required
 * element in the fiscal namespace. It fills the record field by field and stops at the first
 * missing or unparseable value, putting a Portuguese message in the ref status. Only the members
 * in the first region are persisted; the rest carry BsonIgnore. The record's _id is built last
 * from the emitter document number and the protocol, so both must already be set.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Xml;

namespace XmlLib.NFe
{
    public class NFeInut : IXmlMongoDB
    {
        #region IXmlMongoDB members
        /// <summary>
        /// Stored as the MongoDB _id. GetInutNFe sets it to CnpjEmit followed by Protocolo, so two
        /// replies with the same emitter and protocol map to one document.
        /// </summary>
        [BsonId]
        public string InfNFeID { get; set; }
        public string ClientCnpj { get; set; }
        /// <summary>
        /// Year, day and month are copies of EmissionDate's parts, set together in GetInutNFe.
        /// </summary>
        public int YearEmission { get; set; }
        public int DayEmission { get; set; }
        public int MonthEmission { get; set; }
        public DateTime EmissionDate { get; set; }
        /// <summary>
        /// Holds a CNPJ, or a CPF when the reply has no CNPJ element, with whitespace removed.
        /// </summary>
        public string CnpjEmit { get; set; }
        /// <summary>
        /// Range bounds are kept as the raw element text, not converted to numbers.
        /// </summary>
        public string NFIni { get; set; }
        public string NFFin { get; set; }
        public string Protocolo { get; set; }
        public string Motivo { get; set; }
        public int UF { get; set; }

        public EnumXmlType XmlType { get; set; }
        public DateTime UploadDate { get; set; }
        public string CodVerify { get; set; }
        public string[] Tags { get; set; }
        public int CStatus { get; set; }
        public string StatusMotif { get; set; }
        #endregion

        #region Extra IXmlMongoDB members
        /// <summary>
        /// Members from here down are excluded from the stored document by BsonIgnore, and
        /// GetInutNFe never assigns them, so they stay at their defaults.
        /// </summary>
        [BsonIgnore]
        public string CnpjDest { get; set; }
        [BsonIgnore]
        public int NumNFe { get; set; }
        [BsonIgnore]
        public string[] Events { get; set; }
        [BsonIgnore]
        public string InfEventID { get; set; }
        [BsonIgnore]
        public string FantasyNameDest { get; set; }
        [BsonIgnore]
        public string FantasyNameEmit { get; set; }
        [BsonIgnore]
        public string CompanyNameDest { get; set; }
        [BsonIgnore]
        public string CompanyNameEmit { get; set; }
        [BsonIgnore]
        public string XmlKey { get; set; }
        [BsonIgnore]
        public double Value { get; set; }
        [BsonIgnore]
        public string Status { get; set; }
        [BsonIgnore]
        public string TypeEvent { get; set; }
        [BsonIgnore]
        public string ObsSolvobex { get; set; }
        [BsonIgnore]
        public string UserAlter { get; set; }
        [BsonIgnore]
        public string StatusSolvobex { get; set; }
        /// <summary>
        /// Also excluded from XML serialization.
        /// </summary>
        [BsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public string Xml { get; set; }
        [BsonIgnore]
        public string InfCTeID { get; set; }
        [BsonIgnore]
        public int NumCFe { get; set; }
        [BsonIgnore]
        public string InfCFeID { get; set; }
        [BsonIgnore]
        public string SerieSat { get; set; }
        [BsonIgnore]
        public Fazenda.Manifestation.EnumTypeOfManifestation EventType { get; set; }
        [BsonIgnore]
        public string CnpjTom { get; set; }
        [BsonIgnore]
        public string CnpjRem { get; set; }
        #endregion

        /// <summary>
        /// Returns null with status left empty when the XML has no infInut element. Returns null
        /// with status set when infInut is present but a required field is missing or invalid. A
        /// non-null result has every persisted field filled except ClientCnpj, UploadDate,
        /// CodVerify, Tags, CStatus and StatusMotif.
        /// </summary>
        public static IXmlMongoDB GetInutNFe(string xml, ref string status)
        {
            // Cleared first so a value left by the caller does not survive a successful or
            // non-matching parse.
            status = string.Empty;
            IXmlMongoDB retorno = null;
            XmlDocument dom = new XmlDocument();
            // The declaration is removed because it may not appear inside an element. The
            // synthetic root lets LoadXml accept input with several top-level elements, and each
            // "//" lookup below then takes the first match in document order across all of them.
            dom.LoadXml("<rooting>" + Helper.XmlHelper.RemoveDeclaration(xml) + "</rooting>");

            XmlNamespaceManager xnm = new XmlNamespaceManager(dom.NameTable);
            // The prefix is only a local alias for the fiscal namespace. Every XPath below must
            // use it, since unprefixed names would not match namespaced elements.
            xnm.AddNamespace("retInutNFe", "http://www.portalfiscal.inf.br/nfe");

            // Presence of infInut decides whether the input is treated as an inutilization reply
            // at all.
            if (dom.SelectSingleNode("//retInutNFe:infInut", xnm) != null)
            {
                retorno = new NFeInut();
                XmlNode nDataEmissao = dom.SelectSingleNode("//retInutNFe:dhRecbto", xnm);

                if (nDataEmissao == null)
                {
                    status = "Data de Emissão inválida";
                    return null;
                }
                else
                {
                    DateTime dDataEmissao;
                    // Only the first ten characters are parsed, which is the date part of a
                    // timestamp shaped like yyyy-MM-ddThh:mm:ss plus offset, so time and offset
                    // are dropped. Shorter text is taken whole so Substring does not throw.
                    var sizeX = 10;
                    if (nDataEmissao.InnerText.Length < 10) { sizeX = nDataEmissao.InnerText.Length; }

                    if (DateTime.TryParse(nDataEmissao.InnerText.Substring(0, sizeX), out dDataEmissao))
                    {
                        ((NFeInut)retorno).EmissionDate = dDataEmissao;
                        ((NFeInut)retorno).YearEmission = ((NFeInut)retorno).EmissionDate.Year;
                        ((NFeInut)retorno).MonthEmission = ((NFeInut)retorno).EmissionDate.Month;
                        ((NFeInut)retorno).DayEmission = ((NFeInut)retorno).EmissionDate.Day;
                    }
                    else
                    {
                        status = "Data de Emissão inválida";
                        return null;
                    }
                }
            
                string cnpjEmit;
                // The CPF element is tried only when no CNPJ element exists. Either value has
                // carriage returns, newlines and spaces stripped, so a number split across lines
                // becomes one digit string.
                XmlNode nCNPJEmit = dom.SelectSingleNode("//retInutNFe:CNPJ", xnm);
                if (nCNPJEmit == null)
                {
                    XmlNode nCPFEmit = dom.SelectSingleNode("//retInutNFe:CPF", xnm);
                    if (nCPFEmit != null)
                        cnpjEmit = nCPFEmit.InnerText.Replace("\r", "").Replace("\n", "").Replace(" ", "");
                    else
                    {
                        status = "CNPJ Emitente inválido";
                        return null;
                    }
                }
                else
                    cnpjEmit = nCNPJEmit.InnerText.Replace("\r", "").Replace("\n", "").Replace(" ", "");

                ((NFeInut)retorno).CnpjEmit = cnpjEmit;

                string motivo;
                XmlNode nxMotivo = dom.SelectSingleNode("//retInutNFe:xMotivo", xnm);
                if (nxMotivo != null)
                {
                    motivo = nxMotivo.InnerText;
                }
                else
                {
                    status = "xMotivo inválido";
                    return null;
                }
                ((NFeInut)retorno).Motivo = motivo;

                string nNFIni;
                XmlNode nNF = dom.SelectSingleNode("//retInutNFe:nNFIni", xnm);
                if (nNF != null)
                {
                    nNFIni = nNF.InnerText;
                }
                else
                {
                    status = "Número inicial da NF-e inválido";
                    return null;
                }
                ((NFeInut)retorno).NFIni = nNFIni;

                string nNFFin;
                XmlNode nNFFinal = dom.SelectSingleNode("//retInutNFe:nNFFin", xnm);
                if (nNFFinal != null)
                {
                    nNFFin = nNFFinal.InnerText;
                }
                else
                {
                    status = "Número da NF-e Final inválido";
                    return null;
                }
                ((NFeInut)retorno).NFFin = nNFFin;

                int uf;
                XmlNode nnUF = dom.SelectSingleNode("//retInutNFe:cUF", xnm);
                if (nnUF != null)
                {
                    // Convert.ToInt32 throws a FormatException on non-numeric text rather than
                    // reporting through status.
                    uf = Convert.ToInt32(nnUF.InnerText);
                }
                else
                {
                    status = "xMotivo inválido";
                    return null;
                }
                ((NFeInut)retorno).UF = uf;

                string protocolo;
                XmlNode nProt = dom.SelectSingleNode("//retInutNFe:nProt", xnm);
                if (nProt != null)
                {
                    protocolo = nProt.InnerText;
                }
                else
                {
                    status = "xMotivo inválido";
                    return null;
                }
                ((NFeInut)retorno).Protocolo = protocolo;

                ((NFeInut)retorno).XmlType = EnumXmlType.NFeInutilizada;
                ((NFeInut)retorno).InfNFeID = ((NFeInut)retorno).CnpjEmit + ((NFeInut)retorno).Protocolo;
            }
            // Still null here when infInut was absent.
            return retorno;
        }
    }
}
