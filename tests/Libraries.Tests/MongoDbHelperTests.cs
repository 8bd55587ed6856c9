/*
 * Tests MongoDBV2 and MongoDbAccess on a store kept in files under a temp folder named by the
 * MongoDataFolder variable. Each test instance gets a random client name that is passed to every
 * call and names the folder Dispose deletes. Upload parses a sample XML with IsXmlValid, tags it
 * with the client and upload date, lets the test edit it, and stores it with UpsertXml. UploadNFe
 * reuses the sample NF-e with its own key, parties, value and emission date. The tests then read
 * the stored documents through tree listings, paging, CNPJ restrictions, reports and counters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MongoDB.Bson.Serialization.Attributes;
using MongoDBHelper;
using XmlLib;
using XmlLib.NFe;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>The jobs of 004_MongoDBHelper as 003 and 002 call them, on the file-backed MongoDB replacement.</summary>
    public class MongoDbHelperTests : IDisposable
    {
        private const string UrlMongoDb = "mongodb://127.0.0.1:27000";
        private const string Emit1 = "12345678000195";
        private const string Emit2 = "55666777000188";
        private const string Dest1 = "98765432000110";
        private const string Dest2 = "11222333000181";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test writes to its own client and
        /// sees no other test's documents.
        /// </summary>
        private readonly string client = "test" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Limit and RestrictsCnpjs set by a test only affect that test's instance.
        /// </summary>
        private readonly MongoDBV2 mongo = new MongoDBV2 { UrlMongoDb = UrlMongoDb };

        public class VindiBill
        {
            public int Id { get; set; }
            public string Status { get; set; }
        }

        public class Video
        {
            /// <summary>
            /// BsonId makes VideoId the document id, which Get and DeleteObject look up, as with
            /// "v2" below.
            /// </summary>
            [BsonId]
            public string VideoId { get; set; }
            public string Title { get; set; }
            public int CompanyId { get; set; }
            public bool Deleted { get; set; }
        }

        public MongoDbHelperTests()
        {
            Environment.SetEnvironmentVariable("MongoDataFolder", Path.Combine(Path.GetTempPath(), "cofre-mongodb-tests"));
        }

        public void Dispose()
        {
            // Mirrors the store's layout: the data folder, then host_port, then the client name.
            string folder = Path.Combine(Path.GetTempPath(), "cofre-mongodb-tests", "127.0.0.1_27000", client);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static string Read(string name)
        {
            // The sample XMLs are read from Data/XmlLib in the test output folder.
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "XmlLib", name));
        }

        /// <summary>What 003 Uploading does with an uploaded XML once it is stored in S3.</summary>
        private IXmlMongoDB Upload(string file, Action<IXmlMongoDB> change = null)
        {
            string status;
            IXmlMongoDB xml;
            EnumXmlType type;
            // status is the failure message when the XML is rejected.
            Assert.True(mongo.IsXmlValid(Read(file), out status, out xml, out type), status);
            xml.ClientCnpj = client;
            xml.UploadDate = DateTime.Now;
            // The edit runs before UpsertXml, so the changes are what gets stored.
            change?.Invoke(xml);
            Assert.True(mongo.UpsertXml(xml, xml.ClientCnpj, type));
            return xml;
        }

        private IXmlMongoDB UploadNFe(int number, string cnpjEmit, string cnpjDest, DateTime emission, double value = 1500)
        {
            return Upload("nfe.xml", x =>
            {
                // InfNFeID and XmlKey are set to the same value. The number is padded to nine
                // digits, for example 1 becomes "000000001", so each emitter and number gives a
                // different key.
                x.InfNFeID = x.XmlKey = "432003" + cnpjEmit + "55001" + number.ToString("D9") + "1123456789";
                x.NumNFe = number;
                x.CnpjEmit = cnpjEmit;
                x.CnpjDest = cnpjDest;
                x.Value = value;
                x.EmissionDate = emission;
                // Year, month and day are taken from the same date so they agree with
                // EmissionDate.
                x.YearEmission = emission.Year;
                x.MonthEmission = emission.Month;
                x.DayEmission = emission.Day;
            });
        }

        private string[] List(string year, string month, string cnpjEmit, string cnpjSearch, string attrName, EnumXMLOrderTypes order)
        {
            string nextMarker;
            // Sorted so the asserts don't depend on store order. The returned marker is not used.
            return mongo.ObjectList(client, year, month, cnpjEmit, string.Empty, cnpjSearch, attrName, order, EnumXmlType.NFe, false, string.Empty, out nextMarker).OrderBy(v => v).ToArray();
        }

        [Fact]
        public void UploadedNFeAndItsCancellationAreStoredWithTheCnpjIndexes()
        {
            var nfe = Upload("nfe.xml");
            var cancellation = Upload("nfe-event.xml");
            // Once the cancellation is stored, the NF-e reads back with CStatus 101.
            Assert.Equal(101, mongo.QueringMongoDBForDownload<NFe>(nfe.XmlKey, client, EnumXmlType.NFe).CStatus);
            // Uploading the same NF-e again must keep its stored fields and its event.
            Upload("nfe.xml");

            var stored = mongo.QueringMongoDBForDownload<NFe>(nfe.XmlKey, client, EnumXmlType.NFe);
            Assert.Equal(new object[] { Emit1, Dest1, 1234, 1500.0 }, new object[] { stored.CnpjEmit, stored.CnpjDest, stored.NumNFe, stored.Value });
            // The event is recorded as "110111-" plus the event id.
            Assert.Equal(new[] { "110111-" + cancellation.InfEventID }, stored.Events);
            // SelectEvent returns the event with a trailing slash, and ConvertEventName maps that
            // text to "Cancelamento".
            Assert.Equal("110111-" + cancellation.InfEventID + "/", mongo.SelectEvent(client, nfe.XmlKey));
            Assert.Equal("Cancelamento", mongo.ConvertEventName(mongo.SelectEvent(client, nfe.XmlKey)));
            Assert.Equal(new[] { Emit1 }, List("2020", "3", "", "", "CNPJemit", EnumXMLOrderTypes.NfeEmitNfeRem));
            Assert.Equal(new[] { Dest1 }, List("2020", "3", "", "", "CNPJdest", EnumXMLOrderTypes.NfeEmitNfeDest));
            // The S3 path uses the destination CNPJ and the emission date parts 2020/3/15, not the
            // emitter.
            Assert.Equal("XML/" + client + "/" + Dest1 + "/2020/3/15/" + nfe.XmlKey + ".xml", mongo.XmlFormatingS3Path(nfe.XmlKey, client, EnumXmlType.NFe));
        }

        [Fact]
        public void EventUploadedBeforeItsNFeMarksTheCancellation()
        {
            // The reverse order: the event arrives before the NF-e it refers to.
            var cancellation = Upload("nfe-event.xml");
            var nfe = Upload("nfe.xml");

            var stored = mongo.QueringMongoDBForDownload<NFe>(nfe.XmlKey, client, EnumXmlType.NFe);
            Assert.Equal(new[] { "110111-" + cancellation.InfEventID }, stored.Events);
            Assert.Equal(Emit1, stored.CnpjEmit);
        }

        [Fact]
        public void SaveXmlEventCreatesAMissingNFeAndAddsTheEventToAStoredOne()
        {
            string status = null;
            var stored = UploadNFe(1, Emit1, Dest1, new DateTime(2020, 3, 15));
            // The event's reference is rewritten to point at the NF-e stored above.
            var forStored = NFe.GetEvent(Read("nfe-event.xml").Replace("43200312345678000195550010000012341123456789", stored.XmlKey), ref status);
            var forMissing = NFe.GetEvent(Read("nfe-event.xml"), ref status);

            forStored.ClientCnpj = forMissing.ClientCnpj = client;
            Assert.True(mongo.SaveXMLEvent(forStored, out status), status);
            // forMissing still points at the sample key, which has no stored NF-e in this client.
            Assert.True(mongo.SaveXMLEvent(forMissing, out status), status);

            var read = mongo.QueringMongoDBForDownload<NFe>(stored.XmlKey, client, EnumXmlType.NFe);
            Assert.Equal(new[] { "110111-" + forStored.InfEventID }, read.Events);
            // Adding the event does not change the stored emitter.
            Assert.Equal(Emit1, read.CnpjEmit);
            // The missing NF-e is created under the event's InfNFeID and carries the event.
            Assert.Equal(new[] { "110111-" + forMissing.InfEventID }, mongo.QueringMongoDBForDownload<NFe>(forMissing.InfNFeID, client, EnumXmlType.NFe).Events);
        }

        [Fact]
        public void DownloadTreeListsYearsMonthsCnpjsAndPagesTheDocuments()
        {
            var march = UploadNFe(1, Emit1, Dest1, new DateTime(2020, 3, 15));
            var april = UploadNFe(2, Emit1, Dest1, new DateTime(2020, 4, 10));
            UploadNFe(3, Emit2, Dest2, new DateTime(2021, 5, 5));

            // Years come from all three documents.
            Assert.Equal(new[] { "2020", "2021" }, List("", "", "", "", "AnoEmissao", EnumXMLOrderTypes.NfeEmitNfeRem));
            // Months are limited to 2020, so May 2021 is left out.
            Assert.Equal(new[] { "3", "4" }, List("2020", "", "", "", "MesEmissao", EnumXMLOrderTypes.NfeEmitNfeRem));
            Assert.Equal(new[] { Emit1 }, List("2020", "4", "", "", "CNPJemit", EnumXMLOrderTypes.NfeEmitNfeRem));
            Assert.Equal(new[] { Dest2 }, List("2021", "5", "", "", "CNPJdest", EnumXMLOrderTypes.NfeEmitNfeDest));

            bool truncated;
            string next;
            // One document per page, so the two 2020 documents need two pages.
            mongo.Limit = 1;
            // An empty marker starts at the beginning. truncated reports that more pages follow.
            var first = mongo.QueringDbAll<NFe>(client, "", "", "", "2020", out truncated, false, EnumXMLOrderTypes.AllTheSame, EnumXmlType.NFe, "", out next);
            Assert.True(truncated);
            var second = mongo.QueringDbAll<NFe>(client, "", "", "", "2020", out truncated, false, EnumXMLOrderTypes.AllTheSame, EnumXmlType.NFe, next, out next);
            var third = mongo.QueringDbAll<NFe>(client, "", "", "", "2020", out truncated, false, EnumXMLOrderTypes.AllTheSame, EnumXmlType.NFe, next, out next);
            // Page order is not fixed, so the keys are compared sorted.
            Assert.Equal(new[] { march.XmlKey, april.XmlKey }, first.Concat(second).Select(n => n.XmlKey).OrderBy(k => k));
            // The third page is empty and is no longer reported as truncated.
            Assert.Empty(third);
            Assert.False(truncated);

            System.Collections.Generic.Dictionary<string, string> paths;
            // The month name "Março" selects March. Each key "year\month\dest\key.xml" maps to the
            // S3 path, so the April document is left out.
            mongo.MountingTheMongoDBPath(client, out paths, "", "", "", "2020", "Março", out truncated, EnumXMLOrderTypes.NfeEmitNfeDest, EnumXMLOrderTypes.NfeEmitNfeDest, EnumXmlType.NFe, false);
            Assert.Equal("XML/" + client + "/" + Dest1 + "/2020/3/15/" + march.XmlKey + ".xml", paths["2020\\Março\\" + Dest1 + "\\" + march.XmlKey + ".xml"]);
            Assert.Single(paths);
        }

        [Fact]
        public void TreeQueriesLeaveOutMissingPartsAndMatchPartialCnpjs()
        {
            UploadNFe(1, Emit1, Dest1, new DateTime(2020, 3, 15));
            UploadNFe(2, Emit1, Dest1, new DateTime(2021, 4, 10));
            UploadNFe(3, Emit2, Dest2, new DateTime(2021, 5, 5));

            // With no year or month, the Emit1 filter spans both years and gives months 3 and 4.
            Assert.Equal(new[] { "3", "4" }, List("", "", Emit1, "", "MesEmissao", EnumXMLOrderTypes.NfeEmitNfeRem));
            Assert.Equal(new[] { "2020", "2021" }, List("", "", Emit1, "", "AnoEmissao", EnumXMLOrderTypes.NfeEmitNfeRem));
            // "45678" is part of Emit1 (12345678000195), and no other emitter contains it.
            Assert.Equal(new[] { Emit1 }, List("", "", "", "45678", "CNPJemit", EnumXMLOrderTypes.NfeEmitNfeRem));
            // In 2021/5 there is only an Emit2 document, so nothing matches.
            Assert.Empty(List("2021", "5", "", "45678", "CNPJemit", EnumXMLOrderTypes.NfeEmitNfeRem));
        }

        [Fact]
        public void RestrictedClientSeesOnlyTheDocumentsOfItsCnpjRoots()
        {
            UploadNFe(1, Emit1, Dest1, new DateTime(2020, 3, 15));
            UploadNFe(2, Emit2, Dest2, new DateTime(2020, 3, 20));
            UploadNFe(3, Emit2, Dest1, new DateTime(2020, 3, 25));
            // "11222333;12345678000195": the first eight digits of Dest2, then the full Emit1.
            mongo.RestrictsCnpjs = Dest2.Substring(0, 8) + ";" + Emit1;

            bool truncated;
            string next;
            var visible = mongo.QueringDbAll<NFe>(client, "", "", "", "2020", out truncated, false, EnumXMLOrderTypes.AllTheSame, EnumXmlType.NFe, "", out next);
            // #1 matches by emitter and #2 by its destination's first eight digits. #3, from Emit2
            // to Dest1, matches neither.
            Assert.Equal(new[] { 1, 2 }, visible.Select(n => n.NumNFe).OrderBy(n => n));
            // Emit2 appears through #2, which is visible for its destination.
            Assert.Equal(new[] { Emit1, Emit2 }, List("2020", "3", "", "", "CNPJemit", EnumXMLOrderTypes.NfeEmitNfeRem));
            // "2223" is part of Dest2. Dest1 of the visible #1 doesn't contain it.
            Assert.Equal(new[] { Dest2 }, List("2020", "3", "", "2223", "CNPJdest", EnumXMLOrderTypes.NfeEmitNfeDest));
            // This overload still returns #3 despite the restriction, and UpsertXml refuses to
            // store a document outside the allowed CNPJs.
            Assert.False(mongo.UpsertXml(mongo.QueringDbAll<NFe>(client, EnumXmlType.NFe, 0, 0, null).Single(n => n.NumNFe == 3), client, EnumXmlType.NFe));

            System.Collections.Generic.Dictionary<string, string> paths;
            mongo.MountingTheMongoDBPath(client, out paths, "", "", "", "2020", "Março", out truncated, EnumXMLOrderTypes.NfeEmitNfeDest, EnumXMLOrderTypes.NfeEmitNfeDest, EnumXmlType.NFe, false);
            // Only the two visible March documents get a path.
            Assert.Equal(2, paths.Count);

            // A list ending in ';' restricts as the same list without it.
            var endingInSeparator = new MongoDBV2 { UrlMongoDb = UrlMongoDb, RestrictsCnpjs = Emit1 + ";" };
            Assert.False(endingInSeparator.UpsertXml(endingInSeparator.QueringDbAll<NFe>(client, EnumXmlType.NFe, 0, 0, null).Single(n => n.NumNFe == 3), client, EnumXmlType.NFe));
        }

        [Fact]
        public void MissingNFesAreTheGapsOfTheEmitterInThePeriod()
        {
            // Emit1 documents numbered 10, 12 and 15, all in March 2020.
            foreach (var number in new[] { 10, 12, 15 })
                UploadNFe(number, Emit1, Dest1, new DateTime(2020, 3, number));
            // Number 11 is dated in May, outside the period, so it still counts as missing.
            UploadNFe(11, Emit1, Dest1, new DateTime(2020, 5, 11));
            // Number 13 belongs to another emitter, so it is missing for Emit1.
            UploadNFe(13, Emit2, Dest1, new DateTime(2020, 3, 13));

            int total;
            string status;
            var missing = mongo.MissingNFes(client, new DateTime(2020, 3, 1), new DateTime(2020, 3, 31), Emit1, out total, out status);
            // The gaps between 10 and 15 for Emit1 in March are 11, 13 and 14, giving a total of
            // 3.
            Assert.Equal(new[] { 11, 13, 14 }, missing.ToArray());
            Assert.Equal(3, total);

            mongo.RestrictsCnpjs = Emit2;
            // The restriction excludes Emit1, so the result is empty and status explains why.
            Assert.Empty(mongo.MissingNFes(client, new DateTime(2020, 3, 1), new DateTime(2020, 3, 31), Emit1, out total, out status));
            Assert.NotEmpty(status);
        }

        [Fact]
        public void CompanyReportAddsUpTheNFesOfEachCompanyInThePeriod()
        {
            UploadNFe(1, Emit1, Dest1, new DateTime(2020, 3, 15), 1500);
            UploadNFe(2, Emit1, Dest2, new DateTime(2020, 6, 10), 35.9);
            UploadNFe(3, Emit2, Dest1, new DateTime(2020, 9, 5), 100);
            UploadNFe(4, Emit2, Dest1, new DateTime(2021, 1, 5), 999);
            // The range covers 2020 only, so number 4, dated January 2021, is left out.
            const string query = "{EmissionDate:{$gte: ISODate('2020-01-01T00:00:00')} , $and: [{ EmissionDate:{$lte: ISODate('2020-12-31T23:59:59')}}]}";

            // Values are summed as written by the Brazilian culture the back office runs under.
            var culture = Thread.CurrentThread.CurrentCulture;
            // The previous culture is saved so finally can restore it for other tests on this
            // thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                bool truncated;
                string next;
                // The flag pairs choose the grouping that the asserts read: emitter rows for
                // false,false and destination rows for true,true.
                var byEmitter = mongo.CompanyReportQueryMongoDB(client, query, out truncated, "", out next, false, false);
                var byBuyer = mongo.CompanyReportQueryMongoDB(client, query, out truncated, "", out next, true, true);

                // Emit1 has 1500 + 35.9 = 1535.9 from two NF-es and Emit2 has 100 from one; pt-BR
                // writes a comma as the decimal separator.
                Assert.Equal(new[] { Emit1 + " 2 1535,9", Emit2 + " 1 100" }, byEmitter.Select(r => r.CNPJemit + " " + r.NumOfNF + " " + r.ValueReport).OrderBy(r => r));
                // Dest2 has 35.9, and Dest1 has 1500 + 100 = 1600 from two NF-es.
                Assert.Equal(new[] { Dest2 + " 1 35,9", Dest1 + " 2 1600" }, byBuyer.Select(r => r.CNPJdest + " " + r.NumOfNF + " " + r.ValueReport).OrderBy(r => r));
                Assert.False(truncated);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DownloadCountKeepsTheLatestRecordPerKeyNewestFirst()
        {
            // KEY1 is recorded twice, first for Emit1 and later for Dest1 with 3 attempts.
            mongo.CountingNFeDownloadMongoDb(client, Emit1, "KEY1", 1, 0, 7);
            mongo.CountingNFeDownloadMongoDb(client, Emit1, "KEY2", 2, 1, 7);
            mongo.CountingNFeDownloadMongoDb(client, Dest1, "KEY1", 3, 0, 7);

            DateTime lastIndex;
            var downloads = mongo.ListXmlDownloadCount(client, 7, out lastIndex).ToList();

            // Only the latest KEY1 record (Dest1, 3) remains, next to KEY2.
            Assert.Equal(new[] { "KEY1 " + Dest1 + " 3", "KEY2 " + Emit1 + " 2" }, downloads.Select(d => d.XmlKey + " " + d.CertCNPJ + " " + d.CaptchaAttempts).OrderBy(d => d));
            // The list comes back newest first.
            Assert.Equal(downloads.OrderByDescending(d => d.Date).Select(d => d.XmlKey), downloads.Select(d => d.XmlKey));
            // lastIndex is the date of the newest record.
            Assert.Equal(downloads.Max(d => d.Date), lastIndex);
        }

        [Fact]
        public void CountInPeriodAddsTheUploadsOfEveryKind()
        {
            // Each of the six files below is stamped with 10 January 2021.
            Action<IXmlMongoDB> inJanuary = x => x.UploadDate = new DateTime(2021, 1, 10);
            foreach (var file in new[] { "nfe.xml", "nfce.xml", "cte.xml", "cfe.xml", "nfse-abrasf.xml", "nfe-inut.xml" })
                Upload(file, inJanuary);
            // The seventh upload is dated in February, outside the January period.
            Upload("nfse-ginfes.xml", x => x.UploadDate = new DateTime(2021, 2, 10));

            // The test expects five of the six January uploads in the period, and six of the seven
            // uploads overall.
            Assert.Equal(5, mongo.CountInPeriod(client, new DateTime(2021, 1, 1), new DateTime(2021, 1, 31)));
            Assert.Equal(6, mongo.CountAll(client));
        }

        [Fact]
        public void VindiBillCacheReplacesReadsAndDeletesByBillId()
        {
            // A random branch gives these tests their own collection.
            int branchId = new Random().Next(100000, int.MaxValue);
            try
            {
                mongo.UpsertFromVindi(new VindiBill { Id = 5, Status = "pending" }, branchId, 5);
                mongo.UpsertFromVindi(new VindiBill { Id = 6, Status = "pending" }, branchId, 6);
                // The same bill id 5 replaces the earlier record, so there are still two bills.
                mongo.UpsertFromVindi(new VindiBill { Id = 5, Status = "canceled" }, branchId, 5);

                Assert.Equal("canceled", mongo.GetFromVindiById<VindiBill>(branchId, 5).Status);
                Assert.Equal(2, mongo.AllFromVindi<VindiBill>(branchId).Count());
                mongo.DeleteFromVindi<VindiBill>(branchId, 5);
                Assert.Null(mongo.GetFromVindiById<VindiBill>(branchId, 5));
                Assert.Equal("pending", mongo.GetFromVindiById<VindiBill>(branchId, 6).Status);
            }
            finally
            {
                // Runs in finally so the collection is dropped even when an assert fails.
                mongo.RemoveCollection(new VindiBill(), branchId);
            }
        }

        [Fact]
        public void ObjectStoreSavesUpdatesListsAndDeletes()
        {
            // A context on this test's client database, used by the static MongoDbAccess calls.
            var context = MongoDbContext.MongoDbContextGeneralFactory(client, UrlMongoDb);
            var first = MongoDbAccess.SaveObject(context, new Video { VideoId = "v1", Title = "Intro", CompanyId = 3 });
            MongoDbAccess.SaveObject(context, new Video { VideoId = "v2", Title = "Upload" });
            MongoDbAccess.SaveObject(context, new Video { VideoId = "v3", Title = "Old", Deleted = true });
            first.Title = "Introduction";
            // An existing id is updated in place.
            Assert.True(MongoDbAccess.UpdateOrInsertObject(context, first, first.VideoId));
            // An unknown id is inserted.
            Assert.True(MongoDbAccess.UpdateOrInsertObject(context, new Video { VideoId = "v4", Title = "Download" }, "v4"));

            // Listing also returns the v3 record flagged as Deleted, so the test filters it out.
            Assert.Equal(new[] { "Download", "Introduction", "Upload" }, MongoDbAccess.Listing<Video>(context).Where(v => !v.Deleted).Select(v => v.Title).OrderBy(t => t));
            Assert.Equal("Introduction", MongoDbAccess.GetByCompanyId<Video>(context, 3).Title);
            Assert.True(MongoDbAccess.DeleteObject<Video>(context, "v2"));
            Assert.Null(MongoDbAccess.Get<Video>(context, "v2"));
            // After v2 is deleted, v1, v3 and v4 remain, the flagged v3 included.
            Assert.Equal(3, MongoDbAccess.Listing<Video>(context).Count());
        }
    }
}
