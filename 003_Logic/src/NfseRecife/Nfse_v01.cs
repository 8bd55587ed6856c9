namespace Logic.NfseRecife {
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using Logic.Infrastructure;
    using Logic.Setting;

    /// <summary>
    /// Client of the Recife prefecture's NFS-e web service (SOAP, ABRASF): GerarNfse takes the GerarNfseEnvio XML and
    /// answers the GerarNfseResposta XML. Its address is the setting NFSe.Recife.Url.
    /// </summary>
    [WebServiceBinding(Name = "Nfse_v01Soap", Namespace = "http://nfse.recife.pe.gov.br/")]
    public class Nfse_v01 : SoapHttpClientProtocol {

        public Nfse_v01() {
            this.Url = IoC.Resolve<ISettingService>().GetSettingValue("NFSe.Recife.Url");
        }

        [SoapDocumentMethod("http://nfse.recife.pe.gov.br/GerarNfse", RequestNamespace = "http://nfse.recife.pe.gov.br/",
            ResponseNamespace = "http://nfse.recife.pe.gov.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("outputXML")]
        public string GerarNfse(string inputXML) {
            object[] results = this.Invoke("GerarNfse", new object[] { inputXML });
            return ((string)(results[0]));
        }
    }
}
