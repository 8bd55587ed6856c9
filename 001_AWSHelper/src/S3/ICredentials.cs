/*
 * Obtains temporary credentials: STS Credentials for a folder, or a string from an email and
 * password.
 */
using Amazon.SecurityToken.Model;
namespace AWSHelper.S3
{
    public interface ICredentials
    {
        Credentials GetTemporaryCredentialsWEB(string folderName, bool cleanSession);
        string GetTemporaryCredentialsS3FORM(string email, string password);
    }
}
