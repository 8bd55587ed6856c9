namespace AWSHelper.CredentialForm {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void GetTemporaryCredentialsS3FORMCompletedEventHandler(object sender, GetTemporaryCredentialsS3FORMCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void GetTemporaryCredentialsS3FORMSessionCompletedEventHandler(object sender, GetTemporaryCredentialsS3FORMSessionCompletedEventArgs e);
}
