using CofreWinForm.CredentialForm;
using CofreWinForm.Data;
using System;
using System.Threading;

namespace CofreWinForm.DownloadToken
{
    /// <summary>
    /// Keeps the session's temporary S3 credentials (the tokens the downloads use) valid: they
    /// last 59 minutes (info.saveOnlyCredentials), so shortly before that the credential service
    /// is asked for new ones for the same session.
    /// </summary>
    internal static class DownloadTokenHelper
    {
        private static int milisecondsBetweenChecks = 60000;

        internal static void StartDownloadTokens()
        {
            while (true)
            {
                try
                {
                    var information = info.MyInformation;
                    if (information != null && information.expiration <= DateTime.Now.AddMinutes(5))
                        RenewingTokens(information);
                }
                catch (Exception ex)
                {
                    LogHelper.InsertExpectionLog("DownloadTokenHelper: " + ex.Message, ex, LogEnumType.ErrorInLoging);
                }
                Thread.Sleep(milisecondsBetweenChecks);
            }
        }

        /// <summary>
        /// A "LoginError" answer leaves the session as it is; the upload thread reacts to it.
        /// </summary>
        private static void RenewingTokens(MyInfo information)
        {
            var service = new TemporaryCredentials
            {
                Proxy = new ProxyConfiguration().CofreWebProxy,
                UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials
            };
            var answer = service.GetTemporaryCredentialsS3FORMSession(information.sessionGuid, information.cnpj);
            if (string.IsNullOrEmpty(answer) || answer.StartsWith("LoginError"))
                return;

            var keys = answer.Split(' ');
            information.awsAccessKeyId = keys[0];
            information.awsSecretKey = keys[1];
            information.awsToken = keys[2];
            information.expiration = DateTime.Now.AddMinutes(59);
            info.Save(information);
        }
    }
}
