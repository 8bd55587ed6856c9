/*
 * Holds the connection settings for one MongoDB database and creates the driver objects lazily:
 * the client from UrlMongoDb, then the server, then the database from DatabaseName, each cached on
 * first use. The static constructor runs MongoDBV2's mapping setup once before the class is first
 * used.
 */
using MongoDB.Driver;

namespace MongoDBHelper
{
    public class MongoDbClientV2
    {
        static MongoDbClientV2()
        {
            MongoDBV2.MappingMongoDbObjects();
        }

        public string DatabaseName { get; set; } // CNPJ ex. 11111111000100
        public int LimitSkip = 0;
        public int Limit = 300; //Default 300
        public int LimitXmlDownloadCount = 100; //100

        public string UrlMongoDb { get; set; }

        private MongoClient _mongoDbClient;

        private MongoClient MongoDbClient
        {
            get
            {
                return _mongoDbClient ?? (_mongoDbClient = new MongoClient(new MongoUrl(UrlMongoDb)));
            }
            set
            {
                _mongoDbClient = value;
            }
        }

        private MongoServer _mongoDbServer;

        protected MongoServer MongoDbServer
        {
            get { return _mongoDbServer ?? (_mongoDbServer = MongoDbClient.GetServer()); }
            private set { _mongoDbServer = value; }
        }

        protected MongoServer MongoDbServerForCount
        {
            // Builds a fresh client and server on every read, separate from the cached
            // MongoDbServer.
            get { return new MongoClient(new MongoUrl(UrlMongoDb)).GetServer(); }
        }

        private MongoDatabase _mongoDbDataBase;

        public MongoDatabase MongoDbDataBase
        {
            // DatabaseName is read only on first access; a later change takes effect only after
            // ClearMongoInstances.
            get { return _mongoDbDataBase ?? (_mongoDbDataBase = MongoDbServer.GetDatabase(DatabaseName, new MongoDatabaseSettings())); }
            private set { _mongoDbDataBase = value; }
        }

        public void ClearMongoInstances()
        {
            MongoDbServer = null;
            MongoDbClient = null;
            MongoDbDataBase = null;
        }
    }
}
