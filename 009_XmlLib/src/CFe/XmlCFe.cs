/*
 * Turns a CF-e SAT XML into an XmlCFe record for MongoDB storage. getXmlCFe loads the text, finds
 * infCFe, and copies into a new instance the key, the emission date (also split into year, month
 * and day), the parties, the numbers and the total. The instance it is called on is left
 * untouched. Every lookup is unqualified, so only a CF-e written without a namespace matches.
 */
using System;
using System.Globalization;
using System.Xml;
using MongoDB.Bson.Serialization.Attributes;

namespace XmlLib.CFe
{
    /// <summary>
    /// CF-e record of the first MongoDB generation: the emission date is kept as yyyyMMdd text
    /// and the names are stored as NameEmit/NameDest.
    /// </summary>
    public class XmlCFe
    {
        /// <summary>
        /// Holds the same value as KeyCFe, which is itself not stored.
        /// </summary>
        public string _id { get; set; }
        [BsonIgnore]
        public string KeyCFe { get; set; }
        public string EmissionDate { get; set; }
        public int YearEmission { get; set; }
        public int MonthEmission { get; set; }
        public int DayEmission { get; set; }
        public string UploadDate { get; set; }
        public string CnpjEmit { get; set; }
        public string CnpjDest { get; set; }
        [BsonElement("NameEmit")]
        public string CompanyNameEmit { get; set; }
        [BsonElement("NameDest")]
        public string CompanyNameDest { get; set; }
        public int NumCFe { get; set; }
        public int NumNFe { get; set; }
        public string SerieSat { get; set; }
        public double Value { get; set; }

        /// <summary>
        /// Reads a CF-e SAT (CFe/infCFe, no namespace); a missing element throws.
        /// </summary>
        public XmlCFe getXmlCFe(string xml)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            var infCFe = xmlDoc.SelectSingleNode("//CFe/infCFe");

            var xmlCFe = new XmlCFe();
            // Replace removes every "CFe" in the Id, leaving the bare key.
            xmlCFe.KeyCFe = infCFe.Attributes["Id"].InnerText.Replace("CFe", string.Empty);
            xmlCFe._id = xmlCFe.KeyCFe;
            xmlCFe.EmissionDate = infCFe.SelectSingleNode("ide/dEmi").InnerText;
            // ParseExact throws FormatException unless dEmi is exactly yyyyMMdd; for example,
            // "20190315" gives 2019, 3 and 15.
            var emissionDate = DateTime.ParseExact(xmlCFe.EmissionDate, "yyyyMMdd", CultureInfo.InvariantCulture);
            xmlCFe.YearEmission = emissionDate.Year;
            xmlCFe.MonthEmission = emissionDate.Month;
            xmlCFe.DayEmission = emissionDate.Day;
            xmlCFe.CnpjEmit = infCFe.SelectSingleNode("emit/CNPJ").InnerText;
            xmlCFe.CompanyNameEmit = infCFe.SelectSingleNode("emit/xNome")?.InnerText;
            // Null when dest has neither a CNPJ nor a CPF.
            xmlCFe.CnpjDest = (infCFe.SelectSingleNode("dest/CNPJ") ?? infCFe.SelectSingleNode("dest/CPF"))?.InnerText;
            xmlCFe.CompanyNameDest = infCFe.SelectSingleNode("dest/xNome")?.InnerText;
            xmlCFe.NumCFe = Convert.ToInt32(infCFe.SelectSingleNode("ide/nCFe").InnerText);
            // NumNFe mirrors the CF-e number; for example, nCFe "000123" gives 123 in both.
            xmlCFe.NumNFe = xmlCFe.NumCFe;
            xmlCFe.SerieSat = infCFe.SelectSingleNode("ide/nserieSAT").InnerText;
            // Invariant culture reads a point as the decimal separator, so "12.50" is 12.5.
            xmlCFe.Value = double.Parse(infCFe.SelectSingleNode("total/vCFe").InnerText, CultureInfo.InvariantCulture);
            return xmlCFe;
        }
    }
}
