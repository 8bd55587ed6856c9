namespace CofreWinForm.CredentialForm {
    // Client of the vendor's credential web service (sign-in and temporary S3 credentials), in the
    // form a web reference generates; 001's AWSHelper.CredentialForm holds a fragment of the same
    // reference. The address is the setting UrlCredentialForm.
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TemporaryCredentialsSoap", Namespace="http://tempuri.org/")]
    public partial class TemporaryCredentials : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public TemporaryCredentials() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["UrlCredentialForm"];
        }
        
        /// <summary>
        /// [0] "keyId secret token" or a "LoginError…" code, [1] "user+=+company+=+cnpj+=+domain+=+sessionGuid",
        /// [2] "folderPass%cnpjPass", [3] "true" when the download centre is on: what info.saveOnlyCredentials reads.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetTemporaryCredentialsS3FORM", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetTemporaryCredentialsS3FORM(string email, string password) {
            object[] results = this.Invoke("GetTemporaryCredentialsS3FORM", new object[] {
                        email,
                        password});
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// New "keyId secret token" for a signed-in session, or a "LoginError" code.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetTemporaryCredentialsS3FORMSession", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetTemporaryCredentialsS3FORMSession(string sessionGuid, string folderName) {
            object[] results = this.Invoke("GetTemporaryCredentialsS3FORMSession", new object[] {
                        sessionGuid,
                        folderName});
            return ((string)(results[0]));
        }
    }
}
