/*
 * Builds MongoDB connection objects for a fixed host, port and login against the admin database.
 * Every property read creates new instances: server builds a new MongoClient from freshly made
 * settings and calls GetServer on it, so callers should keep the returned server rather than read
 * it again.
 */
using MongoDB.Driver;
namespace AWSHelper.MongoDB
{
    public class MongoDBClient
    {
        private MongoClientSettings Settings
        {
            get
            {
                // The settings carry a single SCRAM-SHA-1 credential and one server address, and
                // nothing is cached between reads.
                return new MongoClientSettings
                {
                    Credentials = new[] { Credential },
                    Server = new MongoServerAddress(this.HostMongoDB, this.PortMongoDB),
                };
            }
        }
        public MongoClientSettings SettingsTemp
        {
            // Unlike settings, this targets localhost on MongoDB's default port and sets no
            // credentials.
            get { return new MongoClientSettings { Server = new MongoServerAddress("localhost", 27017) }; }
        }
        private MongoCredential Credential
        {
            get
            {
                return MongoCredential.CreateScramSha1Credential(this.DataBaseName, this.UserName, this.Password);
            }
        }
        private MongoClient Client
        {
            get
            {
                return new MongoClient(Settings);
            }
        }
        private MongoServer Server
        {
            get
            {
                // GetServer returns the driver's legacy server object from the client built just
                // above.
                return Client.GetServer();
            }
        }
        private string DataBaseName
        {
            get { return "admin"; }
        }
        private string UserName
        {
            get { return "<MONGODB_USERNAME>"; }
        }
        private string Password
        {
            get { return "<MONGODB_PASSWORD>"; }
        }
        private string HostMongoDB
        {
            get { return "mongodb-0.vault.example"; }
        }
        private  int PortMongoDB
        {
            get { return 27000; }
        }
        public MongoClientSettings settings
        {
            get
            {
                return this.Settings;
            }
        }

        public MongoServer server
        {
            get { return Server; }
            
        }
    }
}
