// Stand-in for the vendor's credential web service (/AWS/CredentialForm.asmx), called by the tray
// program (002) to sign in (Login form) and to renew a session's temporary S3 credentials
// (DownloadTokenHelper). A plain sign-in stand-in: it accepts only the users in its setting
// SignInUsers ("email|password|cnpj|company|state|downloadCenter", separated by ';'; state is
// active, or cusinactive, cusdeleted, compinactive or exceedlimits for the refusals the program
// handles; downloadCenter true turns the download centre on). A wrong password or an unknown user
// gets "LoginError". Temporary credentials come from the STS at the setting StsUrl (moto) when it
// is given, else they are dummy keys. Sessions are kept in {StandInData}/sessions.txt, so the
// program's saved session stays valid when the stand-ins are started again.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using Amazon.Runtime;
using Amazon.SecurityToken;
using Amazon.SecurityToken.Model;

namespace Servers
{
    public class SignIn : StandIn
    {
        private const string Separator = "+=+";

        /// <summary>CNPJ of each signed-in session, by session GUID.</summary>
        private static readonly ConcurrentDictionary<string, string> Sessions = new ConcurrentDictionary<string, string>();

        private static string SessionsFile => Path.Combine(DataFolder, "sessions.txt");

        /// <summary>The CNPJ (client folder) of a signed-in session, or null when the session is unknown.</summary>
        public static string SessionCnpj(string sessionGuid)
        {
            if (sessionGuid == null)
                return null;
            if (!Sessions.ContainsKey(sessionGuid) && File.Exists(SessionsFile))
                foreach (var line in File.ReadAllLines(SessionsFile).Select(l => l.Split('|')).Where(l => l.Length == 2))
                    Sessions[line[0]] = line[1];
            return Sessions.TryGetValue(sessionGuid, out var cnpj) ? cnpj : null;
        }

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.EndsWith("/AWS/CredentialForm.asmx", StringComparison.OrdinalIgnoreCase)) return false;

            var request = SoapRequest.Read(context);
            if (request.Operation == "GetTemporaryCredentialsS3FORM")
            {
                request.Answer(context, SigningIn(request.Values["email"], request.Values["password"]));
            }
            else if (request.Operation == "GetTemporaryCredentialsS3FORMSession")
            {
                var cnpj = SessionCnpj(request.Values["sessionGuid"]);
                request.Answer(context, cnpj == null ? "LoginError" : TemporaryCredentials(cnpj));
            }
            else
            {
                Reply(context, "unknown operation " + request.Operation, "text/plain", 500);
            }
            return true;
        }

        private static string[] SigningIn(string email, string password)
        {
            var user = Setting("SignInUsers", string.Empty)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(u => u.Split('|'))
                .FirstOrDefault(u => u.Length >= 4 && string.Equals(u[0].Trim(), email, StringComparison.OrdinalIgnoreCase) && u[1] == password);
            if (user == null)
                return new[] { "LoginError" };

            var state = user.Length > 4 ? user[4].Trim() : "active";
            if (state != "active")
                return new[] { "LoginError." + state };

            var cnpj = user[2].Trim();
            var sessionGuid = Guid.NewGuid().ToString();
            Sessions[sessionGuid] = cnpj;
            File.AppendAllText(SessionsFile, sessionGuid + "|" + cnpj + Environment.NewLine);
            var banner = string.Join(Separator, email, user[3].Trim(), cnpj, Setting("SignInDomain", "cofre"), sessionGuid);
            var downloadCenter = user.Length > 5 && user[5].Trim() == "true" ? "true" : "false";
            return new[] { TemporaryCredentials(cnpj), banner, string.Empty, downloadCenter };
        }

        /// <summary>"keyId secret token", as the program splits it.</summary>
        private static string TemporaryCredentials(string cnpj)
        {
            var credentials = TemporaryS3Credentials(cnpj);
            return credentials.AccessKeyId + " " + credentials.SecretAccessKey + " " + credentials.SessionToken;
        }

        /// <summary>Temporary S3 credentials for a client's folder (the CNPJ): from the STS at StsUrl, else dummy keys.</summary>
        public static Credentials TemporaryS3Credentials(string cnpj)
        {
            var stsUrl = Setting("StsUrl", null);
            if (string.IsNullOrEmpty(stsUrl))
            {
                var random = Guid.NewGuid().ToString("N").ToUpperInvariant();
                return new Credentials("ASIA" + random.Substring(0, 16), Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N") + random, DateTime.Now.AddHours(1));
            }

            using (var sts = new AmazonSecurityTokenServiceClient(new BasicAWSCredentials("stand-in", "stand-in"), new AmazonSecurityTokenServiceConfig { ServiceURL = stsUrl }))
            {
                return sts.AssumeRole(new AssumeRoleRequest
                {
                    RoleArn = Setting("StsRoleArn", "arn:aws:iam::123456789012:role/cofre"),
                    RoleSessionName = cnpj,
                    DurationSeconds = 3600
                }).Credentials;
            }
        }
    }
}
