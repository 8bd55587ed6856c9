/*
 * MongoDbContext instances come only from its two factories, which behave identically. Each copies
 * a database name and URL from a temporary MongoDbClientV2 into a new context, and the base class
 * then builds the driver objects lazily.
 */
namespace MongoDBHelper
{
    public class MongoDbContext : MongoDbClientV2
    {
        private MongoDbContext(MongoDbClientV2 client)
        {
            DatabaseName = client.DatabaseName;
            UrlMongoDb = client.UrlMongoDb;
        }

        public static MongoDbContext MongoDbContextGeneralFactory(string databaseName, string urlMongoDb)
        {
            return new MongoDbContext(new MongoDbClientV2 { DatabaseName = databaseName, UrlMongoDb = urlMongoDb});
        }

        public static MongoDbContext MongoDbContextIndividualFactory(string cnpjDatabase, string urlMongoDb)
        {
            return new MongoDbContext(new MongoDbClientV2 { DatabaseName = cnpjDatabase, UrlMongoDb = urlMongoDb });
        }
    }
}
