/*
 * Reads NF-e documents and their events from XML text into records stored in MongoDB. GetNFe fills
 * an NFe from an invoice. GetEvent decides whether the text is a CT-e event, a CF-e cancellation
 * or an NF-e event, handing the first two to the CT-e reader and GetEventCFeCanc; GetNFSe forwards
 * to the NFS-e reader. Each reader clears status first, wraps the text in a synthetic root and
 * queries with namespace prefixes. When the key, date or issuer is missing, it sets status and
 * returns null.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using XmlLib.Fazenda.Manifestation;

namespace XmlLib.NFe
{
    /// <summary>
    /// Record of one NF-e or NFC-e (model 55 or 65), also used for the events of an NF-e. The NFSe
    /// collection is read through this class too, so it persists every field NFSe persists.
    /// </summary>
    public class NFe : IXmlMongoDB
    {
        /// <summary>
        /// The MongoDB _id; it holds the bare key, or for an event record the key of its document.
        /// </summary>
        [BsonId]
        public string InfNFeID { get; set; }
        public string ClientCnpj { get; set; }
        public string XmlKey { get; set; }
        public string CnpjEmit { get; set; }
        public string CnpjDest { get; set; }
        public string CompanyNameEmit { get; set; }
        public string CompanyNameDest { get; set; }
        public string FantasyNameEmit { get; set; }
        public string FantasyNameDest { get; set; }
        public DateTime EmissionDate { get; set; }
        public int YearEmission { get; set; }
        public int MonthEmission { get; set; }
        public int DayEmission { get; set; }
        public DateTime UploadDate { get; set; }
        public int NumNFe { get; set; }
        public double Value { get; set; }
        /// <summary>
        /// Stored as the caller passed it to GetNFe, or as Events for an event record.
        /// </summary>
        public EnumXmlType XmlType { get; set; }
        public string[] Events { get; set; }
        public string[] Tags { get; set; }
        public string CodVerify { get; set; }
        /// <summary>
        /// Stays 0 until a protocol's cStat is read.
        /// </summary>
        public int CStatus { get; set; }
        public string StatusMotif { get; set; }
        public string ObsSolvobex { get; set; }
        public string UserAlter { get; set; }
        public string StatusSolvobex { get; set; }

        #region Extra IXmlMongoDB members
        /// <summary>
        /// These members appear in neither the XML nor the MongoDB form of the record. They exist
        /// for the interface and for event reading, and are not kept when the record is saved.
        /// </summary>
        [XmlIgnore, BsonIgnore]
        public string InfCTeID { get; set; }
        [XmlIgnore, BsonIgnore]
        public string InfCFeID { get; set; }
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
        public string SerieSat { get; set; }
        [XmlIgnore, BsonIgnore]
        public int NumCFe { get; set; }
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
        #endregion

        /// <summary>
        /// Reads an NF-e or NFC-e (alone or inside nfeProc). Returns null with a status message
        /// when the key, emission date or issuer is missing; xmlType is stored as given.
        /// </summary>
        public static IXmlMongoDB GetNFe(string xml, EnumXmlType xmlType, ref string status)
        {
            status = string.Empty;

            var xmlDoc = new XmlDocument();
            // The declaration is removed before wrapping because a declaration may only start a
            // document and cannot follow the wrapper's opening tag. With the wrapper, a bare NFe
            // and an nfeProc load alike.
            xmlDoc.LoadXml("<rooting>" + Helper.XmlHelper.RemoveDeclaration(xml) + "</rooting>");

            var ns = new XmlNamespaceManager(xmlDoc.NameTable);
            // The documents use a default namespace, so XPath must name it through this prefix;
            // unprefixed paths would match nothing.
            ns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");

            var infNFe = xmlDoc.SelectSingleNode("//nfe:infNFe", ns);
            if (infNFe == null || infNFe.Attributes["Id"] == null)
            {
                status = "NFe: Chave da NF-e inválida";
                return null;
            }

            var newNFe = new NFe();
            // Replace removes every "NFe" in the Id, leaving the bare key.
            newNFe.InfNFeID = infNFe.Attributes["Id"].InnerText.Replace("NFe", string.Empty);
            newNFe.XmlKey = newNFe.InfNFeID;
            newNFe.XmlType = xmlType;

            // Version 3.10 and later write dhEmi (date, time and offset); 2.00 writes dEmi. Only
            // the date part is read, as written.
            var dEmi = xmlDoc.SelectSingleNode("//nfe:ide/nfe:dhEmi", ns) ?? xmlDoc.SelectSingleNode("//nfe:ide/nfe:dEmi", ns);
            DateTime emissionDate;
            // Only the first ten characters are parsed, so "2019-03-15T10:30:00-03:00" gives 15
            // March 2019 with no time. Text shorter than ten characters fails here before
            // Substring could throw.
            if (dEmi == null || dEmi.InnerText.Length < 10 ||
                !DateTime.TryParseExact(dEmi.InnerText.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out emissionDate))
            {
                status = "NFe: Data de Emissão inválida";
                return null;
            }
            newNFe.EmissionDate = emissionDate;
            newNFe.YearEmission = emissionDate.Year;
            newNFe.MonthEmission = emissionDate.Month;
            newNFe.DayEmission = emissionDate.Day;

            // A CPF counts as the issuer when there is no CNPJ.
            var cnpjEmit = xmlDoc.SelectSingleNode("//nfe:emit/nfe:CNPJ", ns) ?? xmlDoc.SelectSingleNode("//nfe:emit/nfe:CPF", ns);
            if (cnpjEmit == null)
            {
                status = "NFe: CNPJ Emitente inválido";
                return null;
            }
            newNFe.CnpjEmit = cnpjEmit.InnerText;

            // An NFC-e may have no recipient; a foreign one is marked as abroad.
            var cnpjDest = xmlDoc.SelectSingleNode("//nfe:dest/nfe:CNPJ", ns) ?? xmlDoc.SelectSingleNode("//nfe:dest/nfe:CPF", ns);
            // With neither CNPJ, CPF nor idEstrangeiro, CnpjDest stays null.
            if (cnpjDest != null)
            {
                newNFe.CnpjDest = cnpjDest.InnerText;
            }
            else if (xmlDoc.SelectSingleNode("//nfe:dest/nfe:idEstrangeiro", ns) != null)
            {
                newNFe.CnpjDest = "EXTERIOR";
            }

            newNFe.CompanyNameEmit = xmlDoc.SelectSingleNode("//nfe:emit/nfe:xNome", ns)?.InnerText;
            newNFe.FantasyNameEmit = xmlDoc.SelectSingleNode("//nfe:emit/nfe:xFant", ns)?.InnerText;
            newNFe.CompanyNameDest = xmlDoc.SelectSingleNode("//nfe:dest/nfe:xNome", ns)?.InnerText;

            // nNF and vNF are optional. When present, non-numeric text throws from Convert or
            // double.Parse instead of setting status.
            var nNF = xmlDoc.SelectSingleNode("//nfe:ide/nfe:nNF", ns);
            if (nNF != null)
            {
                newNFe.NumNFe = Convert.ToInt32(nNF.InnerText);
            }

            var vNF = xmlDoc.SelectSingleNode("//nfe:total/nfe:ICMSTot/nfe:vNF", ns);
            if (vNF != null)
            {
                newNFe.Value = double.Parse(vNF.InnerText, CultureInfo.InvariantCulture);
            }

            // Without protNFe (a document not yet authorized) the status stays 0.
            var cStat = xmlDoc.SelectSingleNode("//nfe:protNFe//nfe:cStat", ns);
            if (cStat != null)
            {
                newNFe.CStatus = Convert.ToInt32(cStat.InnerText);
                // The descendant paths find cStat and xMotivo at any depth under protNFe, taking
                // the first in document order.
                newNFe.StatusMotif = xmlDoc.SelectSingleNode("//nfe:protNFe//nfe:xMotivo", ns)?.InnerText;
            }

            return newNFe;
        }

        public static IXmlMongoDB GetNFSe(string xml, ref string status)
        {
            // Passes straight to XmlLib.NFSe.NFSe.GetNFSe, which sets status itself.
            return XmlLib.NFSe.NFSe.GetNFSe(xml, ref status);
        }

        /// <summary>
        /// Reads an event: an NF-e event (procEventoNFe/evento), a CT-e event (through
        /// CTe.GetEventCte) or a CF-e cancellation (CFeCanc). The record carries the key of the
        /// document the event belongs to and Events[0] = "&lt;tpEvento&gt;-&lt;event id&gt;". A
        /// cancellation also carries status 101.
        /// </summary>
        public static IXmlMongoDB GetEvent(string xml, ref string status)
        {
            status = string.Empty;

            var xmlDoc = new XmlDocument();
            // Wrapped as in GetNFe, so a procEventoNFe and a bare evento load the same way.
            xmlDoc.LoadXml("<rooting>" + Helper.XmlHelper.RemoveDeclaration(xml) + "</rooting>");

            var ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");
            ns.AddNamespace("cte", "http://www.portalfiscal.inf.br/cte");

            // Order matters: a CT-e event is checked first, then a CF-e cancellation, and anything
            // else is tried as an NF-e event.
            if (xmlDoc.SelectSingleNode("//cte:infEvento", ns) != null)
            {
                // GetEventCte sets status through its out parameter, replacing the empty status
                // set above.
                return new CTe.CTe().GetEventCte(xmlDoc, out status);
            }

            // The path is unqualified because a CF-e cancellation carries no namespace.
            var cfeCanc = xmlDoc.SelectSingleNode("//CFeCanc/infCFe");
            if (cfeCanc != null)
            {
                return GetEventCFeCanc(cfeCanc, ref status);
            }

            // The infEvento inside evento is preferred, so in a procEventoNFe the reply's
            // infEvento under retEvento is not taken while an evento exists. Any other infEvento
            // in the nfe namespace is the fallback.
            var infEvento = xmlDoc.SelectSingleNode("//nfe:evento/nfe:infEvento", ns) ?? xmlDoc.SelectSingleNode("//nfe:infEvento", ns);
            var tpEvento = infEvento?.SelectSingleNode("nfe:tpEvento", ns);
            var chNFe = infEvento?.SelectSingleNode("nfe:chNFe", ns);
            if (infEvento == null || infEvento.Attributes["Id"] == null || tpEvento == null || chNFe == null)
            {
                status = "Evento Inválido!";
                return null;
            }

            var newNFe = new NFe();
            newNFe.InfNFeID = chNFe.InnerText;
            newNFe.XmlKey = chNFe.InnerText;
            newNFe.XmlType = EnumXmlType.Events;
            // Replace removes every "ID" in the attribute; for example, "ID2102001" becomes
            // "2102001".
            newNFe.InfEventID = infEvento.Attributes["Id"].InnerText.Replace("ID", string.Empty);
            newNFe.TypeEvent = tpEvento.InnerText;
            // Null when infEvento has neither a CNPJ nor a CPF.
            newNFe.CnpjEmit = (infEvento.SelectSingleNode("nfe:CNPJ", ns) ?? infEvento.SelectSingleNode("nfe:CPF", ns))?.InnerText;

            var dhEvento = infEvento.SelectSingleNode("nfe:dhEvento", ns);
            DateTime eventDate;
            // The event date stands in as the emission date. When it is missing or malformed,
            // EmissionDate keeps DateTime's default and the year, month and day stay 0.
            if (dhEvento != null && dhEvento.InnerText.Length >= 10 &&
                DateTime.TryParseExact(dhEvento.InnerText.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out eventDate))
            {
                newNFe.EmissionDate = eventDate;
                newNFe.YearEmission = eventDate.Year;
                newNFe.MonthEmission = eventDate.Month;
                newNFe.DayEmission = eventDate.Day;
            }

            // As in CTe.GetEventCte, an unknown code sets a status and still returns the record.
            int code;
            // TryParse rejects text like "abc", and IsDefined rejects a number that has no member.
            if (int.TryParse(newNFe.TypeEvent, out code) && Enum.IsDefined(typeof(EnumTypeOfManifestation), code))
            {
                newNFe.EventType = (EnumTypeOfManifestation)code;
            }
            else
            {
                status = "Tipo de Evento não Identificado!";
            }

            if (newNFe.EventType == EnumTypeOfManifestation.Cancelamento)
            {
                newNFe.CStatus = 101;
                newNFe.StatusMotif = "Cancelamento de NF-e homologado";
            }

            // For example, tpEvento "210200" with Id "ID2102001" gives "210200-2102001".
            newNFe.Events = new string[1] { newNFe.TypeEvent + "-" + newNFe.InfEventID };

            return newNFe;
        }

        /// <summary>
        /// A CF-e cancellation: its own key is the event id, chCanc names the cancelled CF-e, and
        /// it is recorded as event 110111.
        /// </summary>
        private static IXmlMongoDB GetEventCFeCanc(XmlNode infCFe, ref string status)
        {
            // Both the cancellation's own Id and chCanc are required; without either, status
            // reports an invalid event and nothing is returned.
            if (infCFe.Attributes["Id"] == null || infCFe.Attributes["chCanc"] == null)
            {
                status = "Evento Inválido!";
                return null;
            }

            var cfe = new CFe.CFe();
            // The record is keyed by the cancelled CF-e, not by the cancellation itself.
            cfe.InfCFeID = infCFe.Attributes["chCanc"].InnerText.Replace("CFe", string.Empty);
            cfe.XmlKey = cfe.InfCFeID;
            cfe.XmlType = EnumXmlType.Events;
            cfe.InfEventID = infCFe.Attributes["Id"].InnerText.Replace("CFe", string.Empty);
            // TypeEvent is the enum's number as text, so Events[0] takes the same code-dash-id
            // form as an NF-e event.
            cfe.TypeEvent = ((int)EnumTypeOfManifestation.Cancelamento).ToString();
            cfe.EventType = EnumTypeOfManifestation.Cancelamento;
            // Null when infCFe has no emit CNPJ. No date is read here, so the record gets none
            // from this XML.
            cfe.CnpjEmit = infCFe.SelectSingleNode("emit/CNPJ")?.InnerText;
            cfe.CStatus = 101;
            cfe.StatusMotif = "Cancelamento de CF-e homologado";
            cfe.Events = new string[1] { cfe.TypeEvent + "-" + cfe.InfEventID };

            return cfe;
        }
    }
}
