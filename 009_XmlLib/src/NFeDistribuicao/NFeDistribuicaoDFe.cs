/*
 * Sends a distribution request to the NF-e service as an XML node through
 * SoapHttpClientProtocol.Invoke and returns the reply node. The classes below are the
 * XmlSerializer shapes on either side of that call: distDFeInt serializes into the request node,
 * and the returned node deserializes as retDistDFeInt. In the reply, each docZip entry carries one
 * document's NSU, its schema name and its decoded bytes. No Url is set here, so the inherited Url
 * property must be assigned before the first call.
 */
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using XmlLib.Fazenda;
using XmlLib.Fazenda.Manifestation;

namespace XmlLib.NFeDistribuicao
{
    // Client of the national NF-e NFeDistribuicaoDFe SOAP service (documents of interest by NSU or
    // by key, SOAP 1.2), in the form a web reference generates, and the classes of its message
    // schema (distDFeInt / retDistDFeInt, version 1.01) with only the elements used.

    [DesignerCategory("code")]
    [WebServiceBinding(Name = "NFeDistribuicaoDFeSoap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe")]
    public class NFeDistribuicaoDFe : SoapHttpClientProtocol
    {
        /// <summary>
        /// With the wrapped style, nfeDadosMsg goes inside an nfeDistDFeInteresse element in the
        /// wsdl namespace, and the result is read from the matching response wrapper.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe/nfeDistDFeInteresse", RequestNamespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe", ResponseNamespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode nfeDistDFeInteresse(XmlNode nfeDadosMsg)
        {
            // Invoke serializes the argument, posts it with the SOAPAction above and throws a
            // SoapException when the service answers with a fault; results[0] is the single return
            // value.
            object[] results = this.Invoke("nfeDistDFeInteresse", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public class distDFeInt
    {
        /// <summary>
        /// XmlSerializer writes these properties in declaration order, which is the element order
        /// of the request, so new members must keep that sequence.
        /// </summary>
        public TAmb tpAmb { get; set; }

        public TCodUfIBGE cUFAutor { get; set; }

        /// <summary>
        /// Only one of CNPJ or CPF is written, and ItemElementName decides which element name Item
        /// gets; on reading, ItemElementName is filled from the element that was found.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }

        /// <summary>
        /// The runtime type of Item1 picks the element (consChNFe, consNSU or distNSU); any other
        /// type makes serialization throw InvalidOperationException.
        /// </summary>
        [XmlElement("consChNFe", typeof(distDFeIntConsChNFe))]
        [XmlElement("consNSU", typeof(distDFeIntConsNSU))]
        [XmlElement("distNSU", typeof(distDFeIntDistNSU))]
        public object Item1 { get; set; }

        /// <summary>
        /// A null versao leaves the attribute out of the request.
        /// </summary>
        [XmlAttribute]
        public string versao { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class distDFeIntConsChNFe
    {
        public string chNFe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class distDFeIntConsNSU
    {
        public string NSU { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class distDFeIntDistNSU
    {
        /// <summary>
        /// distNSU asks for the documents after this ultNSU, while consNSU asks for the one
        /// document with a given NSU.
        /// </summary>
        public string ultNSU { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public class retDistDFeInt
    {
        public string cStat { get; set; }

        public string xMotivo { get; set; }

        /// <summary>
        /// ultNSU is the last NSU this reply reaches, and the next distNSU request passes it back;
        /// maxNSU is the highest the service holds.
        /// </summary>
        public string ultNSU { get; set; }

        public string maxNSU { get; set; }

        /// <summary>
        /// Null when the reply has no loteDistDFeInt element, as in a reply carrying no documents.
        /// </summary>
        public retDistDFeIntLoteDistDFeInt loteDistDFeInt { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class retDistDFeIntLoteDistDFeInt
    {
        /// <summary>
        /// The docZip elements sit directly under loteDistDFeInt without a wrapping element; the
        /// array may be null when none arrive.
        /// </summary>
        [XmlElement("docZip")]
        public retDistDFeIntLoteDistDFeIntDocZip[] docZip { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class retDistDFeIntLoteDistDFeIntDocZip
    {
        [XmlAttribute]
        public string NSU { get; set; }

        /// <summary>
        /// Names the schema of the enclosed document, so it decides which type the unpacked XML
        /// should be read as.
        /// </summary>
        [XmlAttribute]
        public string schema { get; set; }

        /// <summary>
        /// The base64 text is decoded into bytes here; those bytes are the GZip-compressed
        /// document, which must be decompressed before parsing.
        /// </summary>
        [XmlText(DataType = "base64Binary")]
        public byte[] Value { get; set; }
    }
}
