// Stand-in for the vendor's upload web service (/AWS/sendXml.asmx), called by the tray program's
// upload thread (002 UploadXML through SendingXmls.sendXml). The session must be one the SignIn
// stand-in gave ("LoginError" otherwise). Each XML is stored the way the back office stores an
// upload, through the project's own code: read and validated by 004 MongoDBV2, filed into S3 by
// 001 S3Files under the key of MongoDBV2.XmlS3Path (the S3 server at AwsServiceUrl or
// AWS_ENDPOINT_URL_S3: moto; without one nothing is filed) and indexed by MongoDBV2.UpsertXml on the
// MongoDB replacement at the setting UrlMongoDb. An empty answer means handled: stored, or, as the
// back office's upload does, an XML that is not valid or whose CNPJs are not allowed (setting
// RestrictsCnpjs), with nothing stored.
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text;
using Amazon.SecurityToken.Model;
using AWSHelper;
using AWSHelper.S3;
using MongoDBHelper;
using XmlLib;

namespace Servers
{
    public class SendXml : StandIn
    {
        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.EndsWith("/AWS/sendXml.asmx", StringComparison.OrdinalIgnoreCase)) return false;

            var request = SoapRequest.Read(context);
            var cnpj = SignIn.SessionCnpj(request.Values["sessionGuid"]);
            if (request.Operation == "SaveXMLNfeBase64Array")
            {
                request.Answer(context, request.Items["xmlsBase64"].Select(xml => cnpj == null ? "LoginError" : Saving(cnpj, xml)).ToList());
            }
            else if (request.Operation == "SaveXMLNfeBase64")
            {
                request.Answer(context, cnpj == null ? "LoginError" : Saving(cnpj, request.Values["xmlBase64"]));
            }
            else
            {
                Reply(context, "unknown operation " + request.Operation, "text/plain", 500);
            }
            return true;
        }

        private static string Saving(string cnpj, string xmlBase64)
        {
            var xml = Encoding.UTF8.GetString(Convert.FromBase64String(xmlBase64));
            var mongo = new MongoDBV2 { UrlMongoDb = Setting("UrlMongoDb", "mongodb://127.0.0.1:27017"), RestrictsCnpjs = Setting("RestrictsCnpjs", null) };
            // As the back office's upload: an XML that is not valid, or whose CNPJs are not
            // allowed, counts as handled and nothing is stored.
            if (!mongo.IsXmlValid(xml, out _, out var document, out var type) || !mongo.XmlIsAllow(document.CnpjEmit, document.CnpjDest, document.CnpjRem, document.CnpjTom))
                return string.Empty;

            // Filed under the key the listing and the download read back (004's XmlS3Path and
            // XmlS3PathSingleEvent); the Files download asks for it with "//" collapsed.
            var key = type == EnumXmlType.Events
                ? mongo.XmlS3PathSingleEvent(document.InfEventID, cnpj)
                : mongo.XmlS3Path(cnpj, document.CnpjEmit, document.CnpjDest, document.YearEmission, document.MonthEmission, document.DayEmission, document.XmlKey, type).Replace("//", "/");

            if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["AwsServiceUrl"]) && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3")))
                return "Error Upload: no S3 server";
            var s3 = new S3Files(new AWSCredentials { cnpj = cnpj, ICredentialsType = new ClientCredentials() }) { ClientFolderName = cnpj + "/" };
            if (!s3.UploadFileS3Task(null, s3.PreKey + key.Replace(" ", ""), null, out var exception, xml))
                return "Error Upload: " + exception?.Message;

            document.ClientCnpj = cnpj;
            document.UploadDate = DateTime.Now;
            return mongo.UpsertXml(document, cnpj, type) ? string.Empty : "Error Upload MongoDB";
        }

        /// <summary>The client folder's temporary credentials, as the back office gets them for its uploads.</summary>
        private class ClientCredentials : AWSHelper.S3.ICredentials
        {
            public Credentials GetTemporaryCredentialsWEB(string folderName, bool cleanSession)
            {
                return SignIn.TemporaryS3Credentials(folderName);
            }

            public string GetTemporaryCredentialsS3FORM(string email, string password)
            {
                throw new NotSupportedException();
            }
        }
    }
}
