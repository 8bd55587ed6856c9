/*
 * Turns the text of a CF-e SAT into a CFe record that is stored in MongoDB and exposed through
 * IXmlMongoDB. GetCFe wraps the text in a synthetic root and locates infCFe. It then fills the
 * record in order: key, emission date, issuer, recipient, number, SAT series and total. A missing
 * key, date or issuer CNPJ stops parsing, returning null with a status message, while the other
 * elements are optional. Interface members unrelated to a CF-e are excluded from both XML and BSON
 * serialization.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using XmlLib.Fazenda.Manifestation;

namespace XmlLib.CFe
{
    /// <summary>
    /// Record of one CF-e SAT (model 59), also used for a CF-e cancellation event.
    /// </summary>
    public class CFe : IXmlMongoDB
    {
        /// <summary>
        /// Serves as the MongoDB document id and holds the access key without its "CFe" text.
        /// </summary>
        [BsonId]
        public string InfCFeID { get; set; }
        public string InfNFeID { get; set; }
        public EnumXmlType XmlType { get; set; }
        public string ClientCnpj { get; set; }
        public string CnpjDest { get; set; }
        public string CnpjEmit { get; set; }
        public string CompanyNameDest { get; set; }
        public string CompanyNameEmit { get; set; }
        public string FantasyNameDest { get; set; }
        public string FantasyNameEmit { get; set; }
        public DateTime EmissionDate { get; set; }
        public int DayEmission { get; set; }
        public int MonthEmission { get; set; }
        public int YearEmission { get; set; }
        public int NumCFe { get; set; }
        public int NumNFe { get; set; }
        public string SerieSat { get; set; }
        public DateTime UploadDate { get; set; }
        public double Value { get; set; }
        public string CodVerify { get; set; }
        public string XmlKey { get; set; }
        public int CStatus { get; set; }
        public string StatusMotif { get; set; }
        /// <summary>
        /// GetCFe never sets Events or Tags, so they stay null on a freshly parsed record.
        /// </summary>
        public string[] Events { get; set; }
        public string[] Tags { get; set; }

        #region Extra IXmlMongoDB members
        /// <summary>
        /// These interface members are never filled by GetCFe and are neither persisted nor
        /// XML-serialized.
        /// </summary>
        [XmlIgnore, BsonIgnore]
        public string InfCTeID { get; set; }
        [XmlIgnore, BsonIgnore]
        public string InfEventID { get; set; }
        [XmlIgnore, BsonIgnore]
        public string TypeEvent { get; set; }
        [XmlIgnore, BsonIgnore]
        public EnumTypeOfManifestation EventType { get; set; }
        [XmlIgnore, BsonIgnore]
        public string CnpjRem { get; set; }
        [XmlIgnore, BsonIgnore]
        public string CnpjTom { get; set; }
        [XmlIgnore, BsonIgnore]
        public string Xml { get; set; }
        [XmlIgnore, BsonIgnore]
        public string NFIni { get; set; }
        [XmlIgnore, BsonIgnore]
        public string NFFin { get; set; }
        [XmlIgnore, BsonIgnore]
        public string Protocolo { get; set; }
        [XmlIgnore, BsonIgnore]
        public string Motivo { get; set; }
        [XmlIgnore, BsonIgnore]
        public int UF { get; set; }
        [XmlIgnore, BsonIgnore]
        public string Status { get; set; }
        [XmlIgnore, BsonIgnore]
        public string ObsSolvobex { get; set; }
        [XmlIgnore, BsonIgnore]
        public string UserAlter { get; set; }
        [XmlIgnore, BsonIgnore]
        public string StatusSolvobex { get; set; }
        #endregion

        /// <summary>
        /// Reads a CF-e (CFe/infCFe, no namespace). Returns null with a status message when the
        /// key, emission date or issuer CNPJ is missing. A CF-e without recipient keeps CnpjDest
        /// empty.
        /// </summary>
        public static IXmlMongoDB GetCFe(string xml, ref string status)
        {
            // Cleared first so a successful parse always leaves an empty status for the caller.
            status = string.Empty;

            var xmlDoc = new XmlDocument();
            // Wrapping the content in an extra element lets input with several top-level elements
            // load. The declaration is removed because it would be invalid inside an element.
            xmlDoc.LoadXml("<rooting>" + Helper.XmlHelper.RemoveDeclaration(xml) + "</rooting>");

            // The descendant search finds CFe at any depth, for example inside an envelope, and
            // uses the first match.
            var infCFe = xmlDoc.SelectSingleNode("//CFe/infCFe");
            if (infCFe == null || infCFe.Attributes["Id"] == null)
            {
                status = "CFe: Chave do CF-e inválida";
                return null;
            }

            var newCFe = new CFe();
            // Replace removes every occurrence of "CFe", not only the prefix; for example, an Id
            // of "CFe123" yields "123".
            newCFe.InfCFeID = infCFe.Attributes["Id"].InnerText.Replace("CFe", string.Empty);
            newCFe.XmlKey = newCFe.InfCFeID;
            newCFe.XmlType = EnumXmlType.CFe;

            // dEmi is written as yyyyMMdd.
            var dEmi = infCFe.SelectSingleNode("ide/dEmi");
            DateTime emissionDate;
            // Only eight digits in year, month, day order parse, and the parse ignores the server
            // culture; separators or other lengths return null with the date status.
            if (dEmi == null || !DateTime.TryParseExact(dEmi.InnerText, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out emissionDate))
            {
                status = "CFe: Data de Emissão inválida";
                return null;
            }
            newCFe.EmissionDate = emissionDate;
            newCFe.YearEmission = emissionDate.Year;
            newCFe.MonthEmission = emissionDate.Month;
            newCFe.DayEmission = emissionDate.Day;

            var cnpjEmit = infCFe.SelectSingleNode("emit/CNPJ");
            if (cnpjEmit == null)
            {
                status = "CFe: CNPJ Emitente inválido";
                return null;
            }
            newCFe.CnpjEmit = cnpjEmit.InnerText;
            newCFe.CompanyNameEmit = infCFe.SelectSingleNode("emit/xNome")?.InnerText;
            newCFe.FantasyNameEmit = infCFe.SelectSingleNode("emit/xFant")?.InnerText;

            // Falls back to the CPF when there is no CNPJ, so CnpjDest may hold a CPF. It is null
            // when dest is absent.
            newCFe.CnpjDest = (infCFe.SelectSingleNode("dest/CNPJ") ?? infCFe.SelectSingleNode("dest/CPF"))?.InnerText;
            newCFe.CompanyNameDest = infCFe.SelectSingleNode("dest/xNome")?.InnerText;

            var nCFe = infCFe.SelectSingleNode("ide/nCFe");
            if (nCFe != null)
            {
                // Convert.ToInt32 throws on non-numeric text, so a malformed number escapes as an
                // exception rather than a status. NumNFe mirrors the CF-e number.
                newCFe.NumCFe = Convert.ToInt32(nCFe.InnerText);
                newCFe.NumNFe = newCFe.NumCFe;
            }
            newCFe.SerieSat = infCFe.SelectSingleNode("ide/nserieSAT")?.InnerText;

            var vCFe = infCFe.SelectSingleNode("total/vCFe");
            if (vCFe != null)
            {
                // The invariant culture makes "12.50" read as 12.5 whatever the server culture is.
                newCFe.Value = double.Parse(vCFe.InnerText, CultureInfo.InvariantCulture);
            }

            // UploadDate, ClientCnpj, CodVerify, CStatus and StatusMotif are left at their
            // defaults for the caller to set.
            return newCFe;
        }
    }
}
