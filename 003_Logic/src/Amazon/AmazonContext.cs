/*
 * Issues temporary AWS credentials through an STS AssumeRole call lasting one hour. It uses access
 * keys decrypted from app settings and a region taken from settings. The web path keeps one static
 * credential set for the whole process and reuses it until it expires or a clean session is
 * requested. The form paths first check the customer by e-mail and password or by session GUID.
 * They then request credentials under the configured policy for that customer's folder and return
 * them as one space-separated string, or null on failure.
 */
using Amazon;
using Amazon.SecurityToken;
using Amazon.SecurityToken.Model;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Setting;
using Logic.Users;
using System;
using System.Configuration;

namespace Logic.Amazon
{
    public class AmazonContext : AWSHelper.S3.ICredentials
    {

        #region TemporaryCredentials

        /// <summary>
        /// Static, so it is shared by every AmazonContext instance in the process.
        /// </summary>
        static Credentials credentialsWeb;
        static Credentials CredendialsWeb { get => credentialsWeb; set => credentialsWeb = value; }

        public Credentials GetTemporaryCredentialsWEB(string folderName, bool cleanSession)
        {
            // The cache is reused only while its expiration, compared in UTC, is still ahead and
            // cleanSession is false. In that case folderName is ignored, even if it differs from
            // the session name the cached credentials were issued for.
            if (CredendialsWeb != null && !cleanSession && CredendialsWeb.Expiration.ToUniversalTime() > DateTime.UtcNow) return CredendialsWeb;
            return NewCredentialsWeb(folderName);
            
        }

        private Credentials NewCredentialsWeb(string folderName)
        {
            var cred = CreateTemporaryCradentials(folderName);

            // A null result keeps the previous cached value, which may be expired, and returns it.
            if (cred != null)
            {
                CredendialsWeb = cred;
            }

            return CredendialsWeb;
        }
        
        public string GetTemporaryCredentialsS3FORM(string email, string password)
        {
            var customerService = IoC.Resolve<ICustomerService>();

            Customer customer = customerService.GetCustomerByEmail(email);
            // Returns null for an unknown or inactive customer, an empty password, or a password
            // whose encoded form differs from the stored one.
            if (customer == null || !customer.Active || string.IsNullOrEmpty(password) || customer.Password != IoC.Resolve<IEncryption>().EncodePassword(password))
                return null;

            var cred = CreateTemporaryCradentials(customer.Company.CNPJorCPF, true);

            return preparingCredentialFORMreturn(cred);

        }

        /// <summary>
        /// This method required the session Guid of the customer;
        /// </summary>
        /// <param name="sessionGuid"></param>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public string GetTemporaryCredentialsS3FORMSession(string sessionGuid, string folderName)
        {
            // new Guid throws on a null or malformed string instead of returning null.
            Guid guidSessioCheck = new Guid(sessionGuid);
            var customer = IoC.Resolve<ICustomerService>().GetCustomerBySessionGUID(guidSessioCheck);
            // Credentials are issued only when the session's company CNPJ equals the requested
            // folder.
            if (customer == null || customer.Company.CNPJorCPF != folderName)
                return null;
            var cred = CreateTemporaryCradentials(folderName, true);

            return preparingCredentialFORMreturn(cred);

        }
        /// <summary>
        /// folderName is the cnpj
        /// </summary>
        /// <param name="folderName">cnpj</param>
        /// <returns></returns>
        public static Credentials CreateTemporaryCradentials(string folderName, bool putPolicy)
        {

            AssumeRoleRequest assumeRoleRequest = new AssumeRoleRequest();
            // 3600 seconds, i.e. one hour.
            assumeRoleRequest.DurationSeconds = 3600;

            if (putPolicy)
            {
                var policy = ConfigurationManager.AppSettings["AWSpolicy"];
                if (policy != null)
                {
                    // Every "ClientCNPJ" in the policy text becomes the folder name. When the
                    // setting is absent, Policy stays null and the request carries no policy.
                    policy = policy.Replace("ClientCNPJ", folderName);
                }

                assumeRoleRequest.Policy = policy;
            }


            assumeRoleRequest.RoleSessionName = folderName;
            assumeRoleRequest.RoleArn = ConfigurationManager.AppSettings["ARNrole"];

            AmazonSecurityTokenServiceClient amazonSecurityTokenServiceClient = new AmazonSecurityTokenServiceClient(AWSAccessKey, AWSSecretKey, Region);

            // Synchronous call. Any STS exception propagates to the caller.
            AssumeRoleResponse assumeRoleResponse = amazonSecurityTokenServiceClient.AssumeRole(assumeRoleRequest);

            var cred = assumeRoleResponse.Credentials;

            return cred;

        }

        /// <summary>
        /// Policy-free overload, used by the web path.
        /// </summary>
        public static Credentials CreateTemporaryCradentials(string folderName)
        {
            return CreateTemporaryCradentials(folderName, false);
        }

        private string preparingCredentialFORMreturn(Credentials cred)
        {
            if (cred != null)
            {
                var keysepar = " ";
                // Result shape: "AccessKeyId SecretAccessKey SessionToken", joined by single
                // spaces.
                return cred.AccessKeyId + keysepar + cred.SecretAccessKey + keysepar + cred.SessionToken;
            }
            return null;
        }

        #endregion

        private static string AWSAccessKey { get => IoC.Resolve<IEncryption>().Decrypt(ConfigurationManager.AppSettings["AWSAccessKeyEncrypt"]); }
        private static string AWSSecretKey { get => IoC.Resolve<IEncryption>().Decrypt(ConfigurationManager.AppSettings["AWSSecretKeyEncrypt"]); }
        private static string AWSarn { get => IoC.Resolve<IEncryption>().Decrypt(ConfigurationManager.AppSettings["ARNrole"]); }
        public static RegionEndpoint Region
        {
            get
            {
                // Any exception from the lookup falls back to USEast1.
                try { return RegionEndpoint.GetBySystemName(ConfigurationManager.AppSettings["AWSstaticendpoint"]); }
                catch (Exception) { return RegionEndpoint.USEast1; }
            }
        }
    }
}
