/*
 * Builds and caches, per instance, the S3 and MongoDB helpers for the current customer's company.
 * The customer is CustThirdpart when it is set, otherwise the one that Common.customerService
 * reports. One shared Credentials object feeds every S3 helper. It combines the CNPJ (the
 * personificated one if present), the e-mail and an AmazonContext. MongoDB URLs come from settings
 * keyed by port. Credentials, RestrictAccess and the S3 helpers are resolved on first use. Values
 * such as PersonificatedCNPJ or CurrentCustomer should therefore be set before the first access,
 * because later changes are not picked up by objects already built.
 */
using AWSHelper;
using AWSHelper.S3;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Setting;
using Logic.Users;
using Logic.Utils;
using MongoDBHelper;
using System.Configuration;

namespace Logic.Amazon
{
    public class AWSnMongoDBFactory : IAWSnMongoDBFactory
    {
        private S3Files s3Files;
        private S3Files s3FilesSped;
        private S3Directory s3Directory;

        private IMongoDBV2 mongoDb;
        private IMongoDBV2 mongoDbGeneral;
        private AmazonContext amazonContext;
        private string application = "CofreWeb";
        private AWSCredentials credentials;
        private RestrictAccess restrictAccess;
        /// <summary>
        /// Created once and then reused. The cnpj is fixed at that moment: PersonificatedCNPJ when
        /// it is non-empty, otherwise the company CNPJ. Setting PersonificatedCNPJ afterwards does
        /// not change it.
        /// </summary>
        private AWSCredentials Credentials
        {
            get
            {
                if (credentials == null)
                {
                    credentials = new AWSCredentials();
                    credentials.cnpj = string.IsNullOrEmpty(PersonificatedCNPJ) ? CNPJ : PersonificatedCNPJ;
                    credentials.email = EMAIL;
                    credentials.ICredentialsType = AmazonCont;
                    credentials.application = application;
                }
                return credentials;
            }
        }
        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        public ISettingService SettingService { get { return IoC.Resolve<ISettingService>(); } }
        public IMongoDBV2 MongoDb
        {
            get
            {
                if (mongoDb == null)
                {
                    mongoDb = IoC.Resolve<IMongoDBV2>();

                    // Reading RestrictAccess here may call the customer service to load
                    // restrictions for the current customer.
                    if (!string.IsNullOrEmpty(RestrictAccess?.RestrictsCNPJs))
                        mongoDb.RestrictsCnpjs = RestrictAccess.RestrictsCNPJs;

                    // This reads the S3Files property, so the first Mongo access also builds the
                    // cached S3 helper and then overwrites its local folder.
                    S3Files.LocalClientFolder = ConfigurationManager.AppSettings["tempS3DownFolder"];
                }

                // Checked on every access. If the current customer's company port maps to a
                // different URL, the URL is replaced and cached Mongo instances are cleared, so
                // old connections are not reused. The setting is looked up twice here.
                if (mongoDb.UrlMongoDb != UrlMongoDb(CurrentCustomer.Company.PortMongoDB))
                {
                    mongoDb.UrlMongoDb = UrlMongoDb(CurrentCustomer.Company.PortMongoDB);
                    mongoDb.ClearMongoInstances();
                }

                return mongoDb;
            }
        }

        public IMongoDBV2 MongoDbGeneral
        {
            get
            {
                if (mongoDbGeneral == null)
                {
                    mongoDbGeneral = IoC.Resolve<IMongoDBV2>();
                }
                // Reassigned on every access without clearing instances, unlike MongoDb.
                mongoDbGeneral.UrlMongoDb = UrlMongoDb(27000);
                return mongoDbGeneral;
            }
        }

        public S3Files S3Files
        {
            get
            {
                if (s3Files == null)
                {
                    s3Files = new S3Files(Credentials);
                    s3Files.ClientFolderName = ClientFolderNameS3;
                    s3Files.LocalClientFolder = ConfigurationManager.AppSettings["tempS3DownFolder"];
                    if (!string.IsNullOrEmpty(RestrictAccess?.FilePath))
                        s3Files.RestrictFilePath = RestrictAccess.FilePath;
                }

                return s3Files;
            }
        }

        /// <summary>
        /// One helper is shared by all calls. "SPED/" is appended to PreKey only when the helper is
        /// created, while ClientFolderName is overwritten each call. For example, CNPJ "123",
        /// spedCnpj "456" and spedId "9" give "123/456/9/". An earlier returned reference sees the
        /// new folder too.
        /// </summary>
        public S3Files S3FilesSped(string spedCnpj, string spedId)
        {
            if (s3FilesSped == null)
            {
                s3FilesSped = new S3Files(Credentials);
                s3FilesSped.PreKey += "SPED/";
                s3FilesSped.LocalClientFolder = ConfigurationManager.AppSettings["tempS3DownFolder"];
            }
            s3FilesSped.ClientFolderName = $"{ClientFolderNameS3}{spedCnpj}/{spedId}/";

            return s3FilesSped;
        }


        public S3Directory S3Directory
        {
            get
            {
                if (s3Directory == null)
                {
                    s3Directory = new S3Directory(Credentials);
                    s3Directory.ClientFolderName = ClientFolderNameS3;

                    if (RestrictAccess != null && !string.IsNullOrEmpty(RestrictAccess.FilePath))
                        s3Directory.RestrictFilePath = RestrictAccess.FilePath;

                }

                return s3Directory;
            }
        }

        private AmazonContext AmazonCont
        {
            get
            {
                if (amazonContext == null)
                {
                    amazonContext = new AmazonContext();
                }
                return amazonContext;
            }
        }

        public Customer CustThirdpart { get; set; }
        /// <summary>
        /// The setter writes CustThirdpart, so assigning null makes the getter fall back to the
        /// service's current customer.
        /// </summary>
        public Customer CurrentCustomer
        {
            get
            {
                if (CustThirdpart != null) return CustThirdpart;

                return Common.customerService.GetCurrentCustomer();
            }
            set
            {
                CustThirdpart = value;
            }
        }
        /// <summary>
        /// Is necessary to configure for UNIDENTIFIED company to receive null(global enviroment)
        /// </summary>
        public RestrictAccess RestrictAccess
        {
            get
            {
                // When the service returns null, nothing is cached and the lookup repeats on every
                // access.
                if (restrictAccess == null)
                {
                    var userSv = IoC.Resolve<ICustomerService>();
                    restrictAccess = userSv.GetUserRestrictAccess(CurrentCustomer.CustomerID);
                }

                return restrictAccess;
            }
        }
        private string CNPJ
        {
            get
            {
                return CurrentCustomer.Company.CNPJorCPF;
            }
        }

        public string PersonificatedCNPJ { get; set; }

        private string ClientFolderNameS3
        {
            get
            {
                // Example: "123" becomes "123/".
                return CNPJ + "/";
            }
        }

        private string EMAIL
        {
            get
            {
                return CurrentCustomer.Email;
            }
        }

        private string DOMAINNAME
        {
            get
            {
                return CurrentCustomer.Company.SimpleDBDomain;
            }
        }

        /// <summary>
        /// Port 27000 reads the setting "MongoUrl.27000".
        /// </summary>
        public string UrlMongoDb(int portMongoDb)
        {
            return SettingService.GetSettingValue(string.Format("MongoUrl.{0}", portMongoDb));
        }
    }
}
