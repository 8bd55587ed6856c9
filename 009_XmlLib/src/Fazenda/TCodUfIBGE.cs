/*
 * Lists the state codes the SEFAZ schemas accept, so that XmlSerializer writes and reads them as
 * two-digit text.
 */
using System.Xml.Serialization;

namespace XmlLib.Fazenda
{
    /// <summary>
    /// IBGE code of a Brazilian state, as in the SEFAZ schemas (Item43 is "43", Rio Grande do Sul).
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TCodUfIBGE
    {
        /// <summary>
        /// Each member's number equals its code, so (TCodUfIBGE)35 is Item35 and serializes as
        /// "35". There is no member for 0, so a property of this type left unset holds a value that
        /// is not a member.
        /// </summary>
        [XmlEnum("11")]
        Item11 = 11,
        [XmlEnum("12")]
        Item12 = 12,
        [XmlEnum("13")]
        Item13 = 13,
        [XmlEnum("14")]
        Item14 = 14,
        [XmlEnum("15")]
        Item15 = 15,
        [XmlEnum("16")]
        Item16 = 16,
        [XmlEnum("17")]
        Item17 = 17,
        [XmlEnum("21")]
        Item21 = 21,
        [XmlEnum("22")]
        Item22 = 22,
        [XmlEnum("23")]
        Item23 = 23,
        [XmlEnum("24")]
        Item24 = 24,
        [XmlEnum("25")]
        Item25 = 25,
        [XmlEnum("26")]
        Item26 = 26,
        [XmlEnum("27")]
        Item27 = 27,
        [XmlEnum("28")]
        Item28 = 28,
        [XmlEnum("29")]
        Item29 = 29,
        [XmlEnum("31")]
        Item31 = 31,
        [XmlEnum("32")]
        Item32 = 32,
        [XmlEnum("33")]
        Item33 = 33,
        [XmlEnum("35")]
        Item35 = 35,
        [XmlEnum("41")]
        Item41 = 41,
        [XmlEnum("42")]
        Item42 = 42,
        [XmlEnum("43")]
        Item43 = 43,
        [XmlEnum("50")]
        Item50 = 50,
        [XmlEnum("51")]
        Item51 = 51,
        [XmlEnum("52")]
        Item52 = 52,
        [XmlEnum("53")]
        Item53 = 53,
    }
}
