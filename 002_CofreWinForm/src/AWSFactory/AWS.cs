using AWSHelper;
using AWSHelper.S3;
using CofreWinForm.Data;
using MongoDBHelper;

namespace CofreWinForm.AWSFactory
{
    /// <summary>
    /// The clients of the signed-in session, made on first use from it (info.MyInformation): S3
    /// under the client's folder (Cofre/&lt;cnpj&gt;/) with the session's temporary credentials, the
    /// vendor's listing service and 004's MongoDBV2 for the paths of the XML. Logout sets the
    /// cached ones to null, so the next use makes them for the next session.
    /// </summary>
    internal static class AWS
    {
        internal static MyInfo myinfo;
        internal static AWSCredentials credentials;
        internal static S3Files s3Files;
        internal static S3Directory s3Directory;
        private static MongoDBV2 mongoDBLocal;

        private static MyInfo MyInfo
        {
            get { return myinfo ?? (myinfo = info.MyInformation); }
        }

        internal static string CNPJ
        {
            get { return MyInfo.cnpj; }
        }

        internal static AWSCredentials Credentials
        {
            get
            {
                if (credentials == null)
                {
                    credentials = new AWSCredentials { cnpj = MyInfo.cnpj, email = MyInfo.userName, sessionGuid = MyInfo.sessionGuid, iBin = new info() };
                }
                return credentials;
            }
        }

        internal static S3Files S3Files
        {
            get { return s3Files ?? (s3Files = new S3Files(Credentials) { ClientFolderName = CNPJ + "/" }); }
        }

        internal static S3Directory S3Directory
        {
            get { return s3Directory ?? (s3Directory = new S3Directory(Credentials) { ClientFolderName = CNPJ + "/" }); }
        }

        /// <summary>
        /// A new client on every use, so it takes the current proxy settings.
        /// </summary>
        internal static MongoDbService.MongoDB MongoDB
        {
            get
            {
                return new MongoDbService.MongoDB
                {
                    Proxy = new ProxyConfiguration().CofreWebProxy,
                    UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials
                };
            }
        }

        internal static MongoDBV2 MongoDBLocal
        {
            get { return mongoDBLocal ?? (mongoDBLocal = new MongoDBV2()); }
        }
    }
}
