using System;
using System.IO;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>Query and update rules of the file-based MongoDB driver replacement that the Mongo jobs rest on.</summary>
    public class MongoDriverTests : IDisposable
    {
        private const string Url = "mongodb://user:secret@127.0.0.1:27000/admin";
        private readonly string databaseName = "test" + Guid.NewGuid().ToString("N");
        private readonly MongoDatabase database;

        public class CnpjIndex
        {
            public string _id { get; set; }
            public string Cnpj { get; set; }
            public string[] Date { get; set; }
        }

        public MongoDriverTests()
        {
            Environment.SetEnvironmentVariable("MongoDataFolder", Path.Combine(Path.GetTempPath(), "cofre-mongodb-tests"));
            database = NewDatabase();
        }

        public void Dispose()
        {
            string folder = Path.Combine(Path.GetTempPath(), "cofre-mongodb-tests", "127.0.0.1_27000", databaseName);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private MongoDatabase NewDatabase()
        {
            return new MongoClient(new MongoUrl(Url)).GetServer().GetDatabase(databaseName, new MongoDatabaseSettings());
        }

        [Fact]
        public void EqualityOnArrayFieldMatchesAnElement()
        {
            var index = database.GetCollection<CnpjIndex>("CnpjEmitIndex");
            index.Insert(new CnpjIndex { _id = "11", Cnpj = "11", Date = new[] { "2020-1", "2020-3" } });
            index.Insert(new CnpjIndex { _id = "22", Cnpj = "22", Date = new[] { "2020-2" } });

            Assert.Equal(new[] { "11" }, index.Find(Query.EQ("Date", "2020-3")).Select(i => i.Cnpj));
            Assert.Equal(new[] { "22" }, index.Find(Query<CnpjIndex>.EQ(i => i.Date, "2020-2")).Select(i => i.Cnpj));
            Assert.Empty(index.Find(Query.EQ("Date", "2020-4")));
        }

        [Fact]
        public void AndLeavesOutNullParts()
        {
            var nfes = database.GetCollection("NFe");
            nfes.InsertBatch(new[]
            {
                new BsonDocument { { "_id", "a" }, { "YearEmission", 2019 }, { "CnpjDest", "1" } },
                new BsonDocument { { "_id", "b" }, { "YearEmission", 2020 }, { "CnpjDest", "1" } },
                new BsonDocument { { "_id", "c" }, { "YearEmission", 2020 }, { "CnpjDest", "2" } }
            });

            Assert.Equal(2, nfes.Count(Query.And(Query.EQ("YearEmission", 2020), null)));
            Assert.Equal(1, nfes.Count(Query.And(null, Query.EQ("YearEmission", 2020), Query.EQ("CnpjDest", "2"))));
            Assert.Equal(3, nfes.Count(Query.And(null, null)));
            Assert.Equal(new[] { 2019, 2020 }, nfes.Distinct("YearEmission", null).Select(v => v.AsInt32).OrderBy(y => y));
        }

        [Fact]
        public void RegexMatchesAPartialCnpj()
        {
            var nfes = database.GetCollection("NFe");
            nfes.InsertBatch(new[]
            {
                new BsonDocument { { "_id", "a" }, { "CnpjEmit", "12345678000199" }, { "CnpjDest", "99999999000100" } },
                new BsonDocument { { "_id", "b" }, { "CnpjEmit", "87654321000155" }, { "CnpjDest", "12345678000270" } },
                new BsonDocument { { "_id", "c" }, { "CnpjEmit", "87654321000155" }, { "CnpjDest", "55555555000100" } }
            });

            var root = Query.Or(new[] { Query.Matches("CnpjEmit", "12345678"), Query.Matches("CnpjDest", "12345678") }.ToList());
            Assert.Equal(new[] { "a", "b" }, nfes.Find(root).Select(d => d["_id"].AsString));
            Assert.Equal(new[] { "12345678000199" }, nfes.Distinct("CnpjEmit", Query.Matches("CnpjEmit", "3456")).Select(v => v.AsString));
        }

        [Fact]
        public void UpsertCreatesFromQueryIdAndKeepsSetOnInsertFields()
        {
            var nfes = database.GetCollection<BsonDocument>("NFe");
            var query = Query.EQ("_id", "KEY1");

            nfes.Update(query, new UpdateBuilder().SetOnInsert("NumNFe", 10).AddToSet("Events", "110111-ID1"), UpdateFlags.Upsert);
            var result = nfes.Update(query, new UpdateBuilder().SetOnInsert("NumNFe", 99).AddToSet("Events", "110111-ID1").AddToSet("Events", "210200-ID2"), UpdateFlags.Upsert);
            nfes.Update(Query.EQ("_id", "OTHER"), Update.Set("NumNFe", 1));

            var stored = nfes.FindOne(query);
            Assert.True(result.Ok);
            Assert.Equal(1, nfes.Count());
            Assert.Equal(10, stored["NumNFe"].AsInt32);
            Assert.Equal(new BsonArray { "110111-ID1", "210200-ID2" }, stored["Events"]);
        }

        [Fact]
        public void SecondClientSeesTheDataAndTheIndexes()
        {
            var first = database.GetCollection("XmlDownloadCount");
            first.Update(Query.EQ("_id", "K"), Update.Set("Date", new DateTime(2021, 5, 1, 0, 0, 0, DateTimeKind.Utc)), UpdateFlags.Upsert);
            first.CreateIndex(new IndexKeysBuilder().Descending("Date"));

            var second = NewDatabase().GetCollection("XmlDownloadCount");
            Assert.Equal(1, second.Count(Query.GTE("Date", new DateTime(2021, 1, 1, 0, 0, 0, DateTimeKind.Utc))));
            Assert.True(second.IndexExistsByName("Date_-1"));
            Assert.False(second.IndexExistsByName("Date_1"));
        }
    }
}
