namespace CofreWinForm.SendingXmls {
    // Client of the vendor's upload web service ({UrlUploadN}/AWS/sendXml.asmx), in the form a web
    // reference generates. An empty answer means the XML was stored; "LoginError…" means the
    // session is no longer valid; any other text is the service's reason for refusing it.
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="sendXmlSoap", Namespace="http://tempuri.org/")]
    public partial class sendXml : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// One answer per XML, in the order sent.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SaveXMLNfeBase64Array", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] SaveXMLNfeBase64Array(string sessionGuid, string[] xmlsBase64) {
            object[] results = this.Invoke("SaveXMLNfeBase64Array", new object[] {
                        sessionGuid,
                        xmlsBase64});
            return ((string[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SaveXMLNfeBase64", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SaveXMLNfeBase64(string sessionGuid, string xmlBase64) {
            object[] results = this.Invoke("SaveXMLNfeBase64", new object[] {
                        sessionGuid,
                        xmlBase64});
            return ((string)(results[0]));
        }
    }
}
