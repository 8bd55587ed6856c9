/*
 * Tests run the XML vault against S3 on a local moto server (LogicEnvironment.StartS3) and the
 * MongoDB replacement, each with a new current company. Upload stores a document through
 * Uploading. MongoDB then gives back the S3 path for a key, which is used to read the file from S3
 * or to feed the page's zip download. Other tests check that a restriction blocks storage for
 * CNPJs outside the customer's list, how SPED folders are named, and the temporary S3 credentials
 * issued by password and by session.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Amazon.S3;
using Amazon.S3.Model;
using AWSHelper.S3;
using Ionic.Zip;
using Logic.Amazon;
using Logic.Infrastructure;
using Logic.Users;
using XmlLib;
using Xunit;

namespace Logic.Tests
{
    /// <summary>
    /// The XML vault: S3 (moto) and the MongoDB replacement, as the back office's pages use them.
    /// </summary>
    public class VaultTests
    {
        /// <summary>
        /// This is the key of Data/nfe.xml; Upload is expected to return it as the stored file
        /// name.
        /// </summary>
        private const string Key = "43200312345678000195550010000012341123456789";
        /// <summary>
        /// The file is read once from the Data folder beside the test assembly, then used both as
        /// input and as the content expected back.
        /// </summary>
        private static readonly string Xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "nfe.xml"));

        /// <summary>
        /// Upload asserts both that the store succeeds and that its status is empty, and returns
        /// the file name Uploading chose. The extra arguments are passed as the back office passes
        /// them.
        /// </summary>
        private static string Upload(string cnpj, string xml)
        {
            string status, path, fileName;
            Assert.True(new Uploading().SaveXmlToS3FolderAndMongoDb(xml, out status, out path, out fileName, cnpj, null, false, true));
            Assert.Equal(string.Empty, status);
            return fileName;
        }

        [SkippableFact]
        public void UploadedXmlAreFoundInMongoDbAndS3AndDownloadedInOneZip()
        {
            LogicEnvironment.StartS3();
            var cnpj = "98765432000110";
            LogicEnvironment.NewCurrentCustomer(cnpj);
            Assert.Equal(Key + ".xml", Upload(cnpj, Xml));

            var factory = IoC.Resolve<IAWSnMongoDBFactory>();
            var s3Path = factory.MongoDb.XmlFormatingS3Path(Key, cnpj, EnumXmlType.NFe);
            // The path repeats the CNPJ and groups files by year, month and day folders without
            // zero padding (3, not 03).
            Assert.Equal("XML/" + cnpj + "/" + cnpj + "/2020/3/15/" + Key + ".xml", s3Path);
            using (var reader = new StreamReader(factory.S3Files.DownloadXmlStream(s3Path)))
                Assert.Equal(Xml, reader.ReadToEnd());
            var cte = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "cte.xml"));
            var cteKey = "43200512345678000195570010000007891123456786";
            // This result is not checked; the CT-e is found afterwards by its own key with type
            // CTe.
            Upload(cnpj, cte);
            var cteS3Path = factory.MongoDb.XmlFormatingS3Path(cteKey, cnpj, EnumXmlType.CTe);
            using (var reader = new StreamReader(factory.S3Files.DownloadXmlStream(cteS3Path)))
                Assert.Equal(cte, reader.ReadToEnd());

            // The page's download, as LogicHost runs it: a new Downloading on a new request's factory from IoC, a key per
            // document, the timers, the flag, then the wait for the zip.
            var downloading = LogicEnvironment.InNewRequest(() => new Downloading(IoC.Resolve<IAWSnMongoDBFactory>()));
            downloading.AddXmlKey(Key + ".xml", s3Path);
            downloading.AddXmlKey(cteKey + ".xml", cteS3Path);
            downloading.DownloadingXmls();
            downloading.downloadXmlFineshed = true;
            // The zip is made in the background, so the test polls up to 300 times every 100 ms,
            // at most about 30 seconds.
            for (var i = 0; i < 300 && !downloading.zippingFineshed; i++)
                Thread.Sleep(100);
            Assert.True(downloading.zippingFineshed);
            // The token is the text after the last '='. The next assert checks that the link is
            // exactly the handler URL with that token.
            var token = downloading.linkDownloadXml.Split('=').Last();
            Assert.Equal("/Handler/DownloadFile.ashx?token=" + token, downloading.linkDownloadXml);
            // The token and .zip are appended straight onto the tempZipDownload setting, with no
            // separator added.
            using (var zip = ZipFile.Read(System.Configuration.ConfigurationManager.AppSettings["tempZipDownload"] + token + ".zip"))
            {
                // Entry names are sorted because the order inside the zip is not part of the
                // contract.
                Assert.Equal(new[] { Key + ".xml", cteKey + ".xml" }, zip.EntryFileNames.OrderBy(n => n));
                using (var reader = new StreamReader(zip[Key + ".xml"].OpenReader()))
                    Assert.Equal(Xml, reader.ReadToEnd());
            }
        }

        [SkippableFact]
        public void XmlOfCnpjsOutsideTheCustomersRestrictionIsNotStored()
        {
            LogicEnvironment.StartS3();
            var cnpj = "98765432000111";
            var customer = LogicEnvironment.NewCurrentCustomer(cnpj);
            // The customer is limited to a CNPJ other than the one the XML is uploaded under.
            IoC.Resolve<ICustomerService>().SaveRestrictAccess(customer.CustomerID, "55666777000188", null);

            // A new request reads the restriction.
            LogicEnvironment.InNewRequest(() => Upload(cnpj, Xml));
            // A null path means nothing was recorded for the key under this CNPJ. The lookup runs
            // in a new request so it uses fresh services.
            Assert.Null(LogicEnvironment.InNewRequest(() => IoC.Resolve<IAWSnMongoDBFactory>().MongoDb.XmlFormatingS3Path(Key, cnpj, EnumXmlType.NFe)));
        }

        [SkippableFact]
        public void SpedFilesAreInTheFolderOfEachCall()
        {
            LogicEnvironment.StartS3();
            LogicEnvironment.NewCurrentCustomer("98765432000113");
            var factory = IoC.Resolve<IAWSnMongoDBFactory>();

            // The folder is Cofre/SPED/, then the current customer's company CNPJ, then the CNPJ
            // and id given to each S3FilesSped call. So the two calls give two folders.
            Assert.Equal("Cofre/SPED/98765432000113/11222333000181/1/", factory.S3FilesSped("11222333000181", "1").ClientFolderNameWithKey);
            Assert.Equal("Cofre/SPED/98765432000113/55666777000188/2/", factory.S3FilesSped("55666777000188", "2").ClientFolderNameWithKey);
        }

        [SkippableFact]
        public void TemporaryCredentialsGiveAccessToTheBucket()
        {
            LogicEnvironment.StartS3();
            var customer = LogicEnvironment.NewCurrentCustomer("98765432000112");
            IoC.Resolve<ICustomerService>().ChangePassword(customer.Email, "secret");

            // A wrong password yields null instead of credentials.
            Assert.Null(new AmazonContext().GetTemporaryCredentialsS3FORM(customer.Email, "wrong"));
            // The three space-separated parts are passed to AmazonS3Client as access key, secret
            // key and session token.
            var keys = new AmazonContext().GetTemporaryCredentialsS3FORM(customer.Email, "secret").Split(' ');
            Assert.Equal(3, keys.Length);
            Assert.All(keys, k => Assert.False(string.IsNullOrEmpty(k)));
            var client = new AmazonS3Client(keys[0], keys[1], keys[2],
                new AmazonS3Config { ServiceURL = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3"), ForcePathStyle = true });
            // The object is written under the company's own Cofre/CNPJ/ prefix.
            client.PutObject(new PutObjectRequest { BucketName = S3Client.BucketName, Key = "Cofre/98765432000112/a.txt", ContentBody = "a" });
            Assert.Contains(client.ListObjects(S3Client.BucketName, "Cofre/98765432000112/").S3Objects, o => o.Key == "Cofre/98765432000112/a.txt");

            // By session: only for the session's own company folder.
            string session;
            // Login returns a session id and replaces customer with the logged-in one.
            Assert.True(IoC.Resolve<ICustomerService>().LoginCustomerWebService(customer.Email, "secret", out session, out customer));
            // A session gets credentials only for its own company's CNPJ. Another CNPJ or an
            // unknown session yields null.
            Assert.Equal(3, new AmazonContext().GetTemporaryCredentialsS3FORMSession(session, "98765432000112").Split(' ').Length);
            Assert.Null(new AmazonContext().GetTemporaryCredentialsS3FORMSession(session, "98765432000110"));
            Assert.Null(new AmazonContext().GetTemporaryCredentialsS3FORMSession(Guid.NewGuid().ToString(), "98765432000112"));
        }
    }
}
