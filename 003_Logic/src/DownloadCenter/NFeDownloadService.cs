/*
 * Records and reports statistics of the download centre's XML downloads. Per-download counts live
 * in each company's own MongoDB database, reached through MongoDbOf, which points the resolved
 * IMongoDBV2 at the URL derived from the company's port. The hour and day totals are written by
 * CountXmlsDownloadHour and CountXmlsDownloadDay, which scan the downloads of every active
 * company. CountXmlsHour and CountXmlsDay only read those saved totals back, so they are as fresh
 * as the last save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AWSHelper.SimpleDB;
using Logic.Amazon;
using Logic.Data;
using Logic.Infrastructure;
using Logic.MongoDb;
using MongoDBHelper;
using XmlLib;

namespace Logic.DownloadCenter
{
    /// <summary>
    /// Statistics of the XML downloads of the download centre. Each download is counted in the company's MongoDB
    /// database (XmlDownloadCount, one document an XML key); the error reports, captcha attempts and the hourly and
    /// daily totals of every company go to the general database (MongoDbIxvetec).
    /// </summary>
    public class NFeDownloadService : INFeDownloadService
    {
        /// <summary>
        /// The context is used only to load Company rows; every statistic is stored in MongoDB.
        /// </summary>
        private readonly CofreEntities context;

        public NFeDownloadService(CofreEntities Context)
        {
            context = Context;
        }

        public void CountingNFeDownload(int compId, string certCnpj, string xmlKey, int captchaAttempts, int fromSp, int customerId)
        {
            // First throws when the company id is unknown, so nothing is counted for it.
            var comp = context.Companies.First(i => i.CompanyID == compId);
            MongoDbOf(comp).CountingNFeDownloadMongoDb(comp.CNPJorCPF, certCnpj, xmlKey, captchaAttempts, fromSp, customerId);
        }

        public void ReportXmlDownloadError(int compId, string htmlError, string xmlKey, int fromSp, int isCritical)
        {
            // Each report gets a new GUID id, so repeated errors for one key pile up until
            // RemoveRepetedXmlInMonth trims them.
            MongoDbIxvetec.Context.SaveObject(new XmlDownloadError
            {
                Id = Guid.NewGuid().ToString(), CompanyId = compId, HtmlError = htmlError, XmlKey = xmlKey,
                FromSP = fromSp, IsCritical = isCritical, Date = DateTime.Now
            });
        }

        public void CountCaptchaAttempts(int compId, int spCount, int ncCount)
        {
            MongoDbIxvetec.Context.SaveObject(new CaptchaAttempts
            {
                Id = Guid.NewGuid().ToString(), CompanyId = compId, SpCount = spCount, NcCount = ncCount, Date = DateTime.Now
            });
        }

        /// <summary>
        /// The company's downloads between the two dates (dd/MM/yyyy, both days included), one row each.
        /// </summary>
        public DataTable GetXmlDownloadCountForCompany(int compId, string dtFrom, string dtTo)
        {
            var comp = context.Companies.First(i => i.CompanyID == compId);
            // Parsing follows the current culture's date format.
            var from = Convert.ToDateTime(dtFrom).Date;
            // The end is the start of the day after dtTo and is compared with <, so downloads at
            // any hour of the last day are included. A range of 01/03 to 02/03 covers 01/03 00:00
            // up to, but not including, 03/03 00:00.
            var to = Convert.ToDateTime(dtTo).Date.AddDays(1);
            var table = new DataTable("XmlDownloadCount");
            table.Columns.Add("XmlKey");
            table.Columns.Add("CertCNPJ");
            table.Columns.Add("CaptchaAttempts", typeof(int));
            table.Columns.Add("FromSP", typeof(int));
            table.Columns.Add("CustomerId", typeof(int));
            table.Columns.Add("Date", typeof(DateTime));
            // The date filter and ordering are applied to the company's queryable before the rows
            // are copied into the table.
            foreach (var item in Downloads(comp).Where(i => i.Date >= from && i.Date < to).OrderBy(i => i.Date))
            {
                table.Rows.Add(item.XmlKey, item.CertCNPJ, item.CaptchaAttempts, item.FromSP, item.CustomerId, item.Date);
            }
            return table;
        }

        /// <summary>
        /// Keeps one error report of each XML key of the company in the current month.
        /// </summary>
        public void RemoveRepetedXmlInMonth(int companyId)
        {
            // Each group holds this month's reports of one XML key. Skipping the first report
            // keeps one, and the others are deleted by id.
            foreach (var repeated in RepeatedErrorsInMonth(companyId))
            {
                foreach (var item in repeated.Skip(1))
                {
                    MongoDbIxvetec.Context.DeleteObject<XmlDownloadError>(item.Id);
                }
            }
        }

        public int CountRepetedXmlInMonth(int companyId)
        {
            // Counts what the removal would delete: each repeated key's group size minus one. Keys
            // with 3 and 2 reports give 2 + 1 = 3.
            return RepeatedErrorsInMonth(companyId).Sum(i => i.Count() - 1);
        }

        public DataTable CountXmlsHour()
        {
            var today = DateTime.Today;
            // Reads today's hourly totals, each row keyed by the hour of its start (0 to 23).
            // Hours never saved by CountXmlsDownloadHour are simply absent.
            return CountTable("Hour", MongoDbIxvetec.Context.Listing<XmlDownloadTotal>().Where(i => i.Kind == "Hour" && i.Date >= today)
                .OrderBy(i => i.Date).Select(i => new KeyValuePair<int, long>(i.Date.Hour, i.Count)));
        }

        public DataTable CountXmlsDay()
        {
            // The range starts on day 1 of the current month, and each row is keyed by its day of
            // the month.
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            return CountTable("Day", MongoDbIxvetec.Context.Listing<XmlDownloadTotal>().Where(i => i.Kind == "Day" && i.Date >= month)
                .OrderBy(i => i.Date).Select(i => new KeyValuePair<int, long>(i.Date.Day, i.Count)));
        }

        public void CountXmlsDownloadHour()
        {
            var now = DateTime.Now;
            // Truncates now to the start of the current hour, so the total covers that hour only
            // up to this call. A later call in the same hour replaces it.
            SaveTotal("Hour", new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0), TimeSpan.FromHours(1));
        }

        public void CountXmlsDownloadDay()
        {
            // DateTime.Today is midnight, so the total covers the current day up to this call, and
            // later calls that day replace it.
            SaveTotal("Day", DateTime.Today, TimeSpan.FromDays(1));
        }

        /// <summary>
        /// Stores the CF-e in the database of its client (for trying the download centre's lists).
        /// </summary>
        public void InsertTestCFe(XmlSimpleDB xml)
        {
            var clientCnpj = xml.ClientCNPJWithoutType;
            // First throws when no company has the XML's client CNPJ.
            var comp = context.Companies.First(i => i.CNPJorCPF == clientCnpj);
            MongoDbOf(comp).UpsertXml(xml, clientCnpj, EnumXmlType.CFe);
        }

        /// <summary>
        /// Downloads of every active company in [start, start + length), saved as the total of that hour or day.
        /// </summary>
        private void SaveTotal(string kind, DateTime start, TimeSpan length)
        {
            // The range is half-open, so a download at exactly the next hour or day is counted
            // only in that next period.
            var end = start + length;
            long count = 0;
            // Only companies that are active and not deleted at save time are counted, and each
            // one is queried on its own MongoDB database.
            foreach (var comp in context.Companies.Where(i => i.Active && !i.Deleted).ToList())
            {
                count += Downloads(comp).Count(i => i.Date >= start && i.Date < end);
            }
            // The id is the kind followed by start as yyyyMMddHH, so every hour or day maps to one
            // document. Day ids always end in 00, because start is midnight.
            var id = kind + start.ToString("yyyyMMddHH");
            // The upsert by that id makes repeated saves of one period replace its count instead
            // of adding documents.
            MongoDbIxvetec.Context.UpdateOrInsertObject(new XmlDownloadTotal { Id = id, Kind = kind, Date = start, Count = count }, id);
        }

        private static DataTable CountTable(string unit, IEnumerable<KeyValuePair<int, long>> counts)
        {
            var table = new DataTable("XmlDownloads");
            table.Columns.Add(unit, typeof(int));
            table.Columns.Add("Count", typeof(long));
            foreach (var item in counts)
            {
                table.Rows.Add(item.Key, item.Value);
            }
            return table;
        }

        private List<IGrouping<string, XmlDownloadError>> RepeatedErrorsInMonth(int companyId)
        {
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // Keeps this company's reports since the first of the month, groups them by XML key,
            // and returns only keys reported more than once.
            return MongoDbIxvetec.Context.Listing<XmlDownloadError>().Where(i => i.CompanyId == companyId && i.Date >= month)
                .OrderBy(i => i.Date).GroupBy(i => i.XmlKey).Where(i => i.Count() > 1).ToList();
        }

        private static IQueryable<XmlDownloadCount> Downloads(Company comp)
        {
            // Builds the query over the company's XmlDownloadCount documents, keyed by its
            // CNPJorCPF. Nothing is read until the query is enumerated or counted.
            return MongoDbOf(comp).AsQueryable<XmlDownloadCount>(comp.CNPJorCPF, EnumXmlType.Indefined, typeof(XmlDownloadCount).Name);
        }

        private static IMongoDBV2 MongoDbOf(Company comp)
        {
            // The URL is compared with the company's, and only when they differ is it switched and
            // the cached instances cleared. Otherwise instances built for the previous URL would
            // keep being used.
            var mongoDb = IoC.Resolve<IMongoDBV2>();
            var url = IoC.Resolve<IAWSnMongoDBFactory>().UrlMongoDb(comp.PortMongoDB);
            if (mongoDb.UrlMongoDb != url)
            {
                mongoDb.UrlMongoDb = url;
                mongoDb.ClearMongoInstances();
            }
            return mongoDb;
        }
    }

    /// <summary>A download error reported by the download centre (general database).</summary>
    public class XmlDownloadError
    {
        /// <summary>
        /// BsonId makes Id the document's _id, the value DeleteObject is given to remove a report.
        /// </summary>
        [MongoDB.Bson.Serialization.Attributes.BsonId]
        public string Id { get; set; }
        public int CompanyId { get; set; }
        public string HtmlError { get; set; }
        public string XmlKey { get; set; }
        public int FromSP { get; set; }
        public int IsCritical { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>Captcha attempts of the São Paulo (Sp) and national (Nc) robots.</summary>
    public class CaptchaAttempts
    {
        [MongoDB.Bson.Serialization.Attributes.BsonId]
        public string Id { get; set; }
        public int CompanyId { get; set; }
        public int SpCount { get; set; }
        public int NcCount { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>Downloads of every company in one hour or day (Kind "Hour" or "Day").</summary>
    public class XmlDownloadTotal
    {
        [MongoDB.Bson.Serialization.Attributes.BsonId]
        public string Id { get; set; }
        public string Kind { get; set; }
        /// <summary>
        /// Date is the start of the hour or day counted. Count is the sum over the companies that
        /// were active when the total was last saved.
        /// </summary>
        public DateTime Date { get; set; }
        public long Count { get; set; }
    }
}
