/*
 * Posts an event message node to the event reception service via SoapHttpClientProtocol.Invoke and
 * returns the reply node. With the bare style, nfeDadosMsg sits directly in the body in the wsdl
 * namespace, and the result is read from nfeRecepcaoEventoResult.
 */
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace XmlLib.NFeRecepcao
{
    // Client of the national NF-e RecepcaoEvento SOAP service (event reception, SOAP 1.2), in the
    // form a web reference generates.

    [DesignerCategory("code")]
    [WebServiceBinding(Name = "RecepcaoEventoSoap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")]
    public class RecepcaoEvento : SoapHttpClientProtocol
    {
        /// <summary>
        /// Sent as the SOAP header of every call, so set cUF and versaoDados before calling; being
        /// InOut, it may be replaced by the header the reply carries.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento/nfeRecepcaoEvento", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeRecepcaoEventoResult", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")]
        public XmlNode nfeRecepcaoEvento([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")] XmlNode nfeDadosMsg)
        {
            object[] results = this.Invoke("nfeRecepcaoEvento", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento", IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;

        public string versaoDados;
    }
}
