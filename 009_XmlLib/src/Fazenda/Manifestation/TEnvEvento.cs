/*
 * Maps the NF-e event request and its reply to .NET types for XmlSerializer. TEnvEvento holds a
 * batch id and one or more TEvento, each with an infEvento carrying the issuer, key, date, type,
 * sequence and details. TRetEnvEvento reads back one retEvento per event with its cStat, xMotivo
 * and chNFe. The enums carry the schema's literal codes through XmlEnum, so member names never
 * appear in the XML.
 */
using System.Xml.Serialization;

namespace XmlLib.Fazenda.Manifestation
{
    // Classes of the NF-e event schema (envEvento / retEnvEvento, version 1.00) that the
    // manifestation service serializes and reads back; only the elements it uses.

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("envEvento", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public class TEnvEvento
    {
        public string idLote { get; set; }

        /// <summary>
        /// Each array entry becomes one evento element.
        /// </summary>
        [XmlElement("evento")]
        public TEvento[] evento { get; set; }

        [XmlAttribute]
        public string versao { get; set; }
    }

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TEvento
    {
        public TEventoInfEvento infEvento { get; set; }

        [XmlAttribute]
        public string versao { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TEventoInfEvento
    {
        public TCOrgaoIBGE cOrgao { get; set; }

        public TAmb tpAmb { get; set; }

        /// <summary>
        /// Written as a CNPJ or CPF element according to ItemElementName, which defaults to CNPJ.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }

        public string chNFe { get; set; }

        public string dhEvento { get; set; }

        public TEventoInfEventoTpEvento tpEvento { get; set; }

        public string nSeqEvento { get; set; }

        public string verEvento { get; set; }

        public TEventoInfEventoDetEvento detEvento { get; set; }

        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TCOrgaoIBGE
    {
        /// <summary>
        /// This is the only member, so cOrgao serializes as "91" even when it is never assigned.
        /// </summary>
        [XmlEnum("91")]
        Item91,
    }

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TAmb
    {
        /// <summary>
        /// This is the only member, so tpAmb serializes as "1" even when it is never assigned.
        /// </summary>
        [XmlEnum("1")]
        Item1,
    }

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        CNPJ,
        CPF,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEventoInfEventoTpEvento
    {
        /// <summary>
        /// Each member writes the code given in its XmlEnum; for example, Item210210 becomes
        /// "210210". A value that is not one of these members cannot be serialized.
        /// </summary>
        [XmlEnum("210200")]
        Item210200,
        [XmlEnum("210210")]
        Item210210,
        [XmlEnum("210220")]
        Item210220,
        [XmlEnum("210240")]
        Item210240,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEventoInfEventoDetEventoDescEvento
    {
        /// <summary>
        /// These XmlEnum texts are written exactly as shown, without accents.
        /// </summary>
        [XmlEnum("Confirmacao da Operacao")]
        ConfirmacaodaOperacao,
        [XmlEnum("Ciencia da Operacao")]
        CienciadaOperacao,
        [XmlEnum("Desconhecimento da Operacao")]
        DesconhecimentodaOperacao,
        [XmlEnum("Operacao nao Realizada")]
        OperacaonaoRealizada,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEventoInfEventoDetEventoVersao
    {
        /// <summary>
        /// This is the only member, written as "1.00".
        /// </summary>
        [XmlEnum("1.00")]
        Item100,
    }

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("retEnvEvento", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public class TRetEnvEvento
    {
        /// <summary>
        /// Holds one entry per retEvento element in the reply.
        /// </summary>
        [XmlElement("retEvento")]
        public TRetEvento[] retEvento { get; set; }
    }

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TRetEvento
    {
        public TRetEventoInfEvento infEvento { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TRetEventoInfEvento
    {
        public string cStat { get; set; }

        public string xMotivo { get; set; }

        public string chNFe { get; set; }
    }
}
