using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using AWSHelper.Forms;
using AWSHelper.S3;
using System;
using System.Configuration;

namespace AWSHelper
{
    /// <summary>
    /// Identity of the user and the S3 client built from his temporary credentials: taken from
    /// ICredentialsType (STS on the server side) or, without it, from the credentials saved by the
    /// sign-in (iBin). The endpoint comes from the "AwsServiceUrl" app setting or the
    /// AWS_ENDPOINT_URL_S3 variable (path-style addressing); without either, the region of
    /// "AWSstaticendpoint".
    /// </summary>
    public class AWSCredentials
    {
        public string cnpj;
        public string email;
        public string sessionGuid;
        public DateTime? expirationOfCreds;
        public IBin iBin;
        public ICredentials ICredentialsType;
        public string application;

        AmazonS3Client context;
        bool cleanSession = false;

        public AmazonS3Client Context
        {
            get
            {
                if (context == null)
                {
                    context = NewContext();
                }
                return context;
            }
        }

        /// <summary>
        /// Drops the client, so the next use asks for new temporary credentials.
        /// </summary>
        public void ContextRefresh()
        {
            context = null;
            cleanSession = true;
        }

        /// <summary>
        /// Client for writes: renewed first when the credentials have expired.
        /// </summary>
        public IAmazonS3 ContextRefreshForUpdate()
        {
            if (expirationOfCreds != null && expirationOfCreds <= DateTime.Now)
            {
                ContextRefresh();
            }
            return Context;
        }

        AmazonS3Client NewContext()
        {
            string accessKeyId, secretAccessKey, sessionToken;
            if (ICredentialsType != null)
            {
                var credentials = ICredentialsType.GetTemporaryCredentialsWEB(cnpj, cleanSession);
                accessKeyId = credentials.AccessKeyId;
                secretAccessKey = credentials.SecretAccessKey;
                sessionToken = credentials.SessionToken;
                expirationOfCreds = credentials.Expiration;
            }
            else
            {
                // key id, secret, token, expiration
                var credentials = iBin.binListCredentials();
                accessKeyId = credentials[0];
                secretAccessKey = credentials[1];
                sessionToken = credentials[2];
                expirationOfCreds = Convert.ToDateTime(credentials[3]);
            }
            cleanSession = false;

            var config = new AmazonS3Config();
            var serviceUrl = ConfigurationManager.AppSettings["AwsServiceUrl"];
            if (string.IsNullOrEmpty(serviceUrl))
            {
                serviceUrl = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3");
            }
            if (!string.IsNullOrEmpty(serviceUrl))
            {
                config.ServiceURL = serviceUrl;
                config.ForcePathStyle = true;
            }
            else
            {
                try { config.RegionEndpoint = RegionEndpoint.GetBySystemName(ConfigurationManager.AppSettings["AWSstaticendpoint"]); }
                catch (Exception) { config.RegionEndpoint = RegionEndpoint.USEast1; }
            }

            return new AmazonS3Client(new SessionAWSCredentials(accessKeyId, secretAccessKey, sessionToken), config);
        }
    }
}
