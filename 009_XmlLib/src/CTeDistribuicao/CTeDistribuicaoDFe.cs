/*
 * Calls the national CT-e distribution SOAP operation and defines the XML shapes of its request
 * and reply for XmlSerializer. distDFeInt describes the request body and is handed to
 * cteDistDFeInteresse as an XmlNode. retDistDFeInt matches the reply, whose loteDistDFeInt carries
 * docZip entries with their NSU, schema name and base64 content. No constructor sets Url, so it
 * must be set on the client before the call.
 */
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using XmlLib.Fazenda;
using XmlLib.Fazenda.Manifestation;

namespace XmlLib.CTeDistribuicao
{
    // Client of the national CT-e CTeDistribuicaoDFe SOAP service (documents of interest by NSU,
    // SOAP 1.2), in the form a web reference generates, and the classes of its message schema
    // (distDFeInt / retDistDFeInt, version 1.00) with only the elements used.

    [DesignerCategory("code")]
    [WebServiceBinding(Name = "CTeDistribuicaoDFeSoap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe")]
    public class CTeDistribuicaoDFe : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe/cteDistDFeInteresse", RequestNamespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe", ResponseNamespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode cteDistDFeInteresse(XmlNode cteDadosMsg)
        {
            // Invoke builds a wrapped, literal SOAP request from the attributes above and returns
            // the reply's parts, the first being the operation's result node. SOAP faults and HTTP
            // errors surface as exceptions.
            object[] results = this.Invoke("cteDistDFeInteresse", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte", IsNullable = false)]
    public class distDFeInt
    {
        public TAmb tpAmb { get; set; }

        public TCodUfIBGE cUFAutor { get; set; }

        /// <summary>
        /// The serializer writes Item as a CNPJ or CPF element according to ItemElementName.
        /// Because that enum defaults to CNPJ, an unset choice writes CNPJ.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }

        /// <summary>
        /// Item1 must be a distDFeIntConsNSU or a distDFeIntDistNSU. Its runtime type picks the
        /// element name, consNSU or distNSU.
        /// </summary>
        [XmlElement("consNSU", typeof(distDFeIntConsNSU))]
        [XmlElement("distNSU", typeof(distDFeIntDistNSU))]
        public object Item1 { get; set; }

        [XmlAttribute]
        public string versao { get; set; }
    }

    /// <summary>
    /// Inside this namespace, this enum is the one distDFeInt uses. The same-named enum in
    /// XmlLib.Fazenda.Manifestation is shadowed here despite the using directive.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        CNPJ,
        CPF,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class distDFeIntConsNSU
    {
        public string NSU { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class distDFeIntDistNSU
    {
        public string ultNSU { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte", IsNullable = false)]
    public class retDistDFeInt
    {
        public string cStat { get; set; }

        public string xMotivo { get; set; }

        public string ultNSU { get; set; }

        public string maxNSU { get; set; }

        public retDistDFeIntLoteDistDFeInt loteDistDFeInt { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class retDistDFeIntLoteDistDFeInt
    {
        [XmlElement("docZip")]
        public retDistDFeIntLoteDistDFeIntDocZip[] docZip { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class retDistDFeIntLoteDistDFeIntDocZip
    {
        [XmlAttribute]
        public string NSU { get; set; }

        [XmlAttribute]
        public string schema { get; set; }

        /// <summary>
        /// Holds the bytes decoded from the element's base64 text, not the text itself.
        /// </summary>
        [XmlText(DataType = "base64Binary")]
        public byte[] Value { get; set; }
    }
}
