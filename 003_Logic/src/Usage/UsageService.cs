/*
 * Keeps one UsageByMonth row per company and calendar month, keyed by the month's first day. It
 * fills each row by measuring the company's S3 folder and counting its stored XMLs and this
 * month's download records in its MongoDB database. The refresh methods find or add the current
 * month's row through UsageOfMonth and save once at the end. The query methods only read those
 * rows, except CountUploadAll, which counts live in MongoDB. MongoDbOf points the resolved client
 * at the company's own MongoDB URL before every count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AWSHelper;
using AWSHelper.S3;
using Logic.Amazon;
using Logic.Data;
using Logic.Infrastructure;
using MongoDBHelper;
using XmlLib;

namespace Logic.Usage
{
    /// <summary>
    /// Usage of each company by month (UsageByMonths, one row a month): SpaceUsed is the MB of its files in S3
    /// (Cofre/{cnpj}/), NumOfXML the XMLs stored in its MongoDB database, NumOfXMLDownloaded the XMLs downloaded for it
    /// in the month (XmlDownloadCount). A refresh recounts them, at most once an hour unless forced.
    /// </summary>
    public class UsageService : IUsageService
    {
        private readonly CofreEntities context;

        public UsageService(CofreEntities Context)
        {
            context = Context;
        }

        private static DateTime MonthOf(DateTime date)
        {
            // Any date maps to the first of its month, the form stored in Month, so lookups by
            // equality work whatever day is passed in.
            return new DateTime(date.Year, date.Month, 1);
        }

        public void RefresingUsageAllClients()
        {
            // Refreshes each active, undeleted company without force, so companies refreshed in
            // the last hour are skipped.
            foreach (var comp in context.Companies.Where(i => i.Active && !i.Deleted).ToList())
            {
                RefresingUsageForClient(comp);
            }
        }

        public void RefresingUsageForClient(int companyID, bool forceRefresh = false)
        {
            RefresingUsageForClient(context.Companies.First(i => i.CompanyID == companyID), forceRefresh);
        }

        public void RefresingDownloadUsageForClient(int companyID)
        {
            // Updates only the download count, creating the month's row if needed; it ignores the
            // hourly limit and leaves space and XML counts as they were.
            var usage = UsageOfMonth(companyID, DateTime.Now);
            usage.NumOfXMLDownloaded = CountDownloadCompany(companyID);
            usage.RefreshDate = DateTime.Now;
            context.SaveChanges();
        }

        public void RefresingUsageForClient(Company comp, bool forceRefresh = false)
        {
            var usage = UsageOfMonth(comp.CompanyID, DateTime.Now);
            // A row with id 0 was just added and never saved, so it is always filled; a stored row
            // is skipped while its RefreshDate lies within the last hour.
            if (!forceRefresh && usage.UsageByMonthID != 0 && usage.RefreshDate > DateTime.Now.AddHours(-1))
                return;

            usage.SpaceUsed = SpaceUsedMB(comp);
            usage.NumOfXML = MongoDbOf(comp).CountAll(comp.CNPJorCPF);
            usage.NumOfXMLDownloaded = CountDownloads(comp, MonthOf(DateTime.Now));
            usage.RefreshDate = DateTime.Now;
            context.SaveChanges();
        }

        public UsageByMonth GetUsageByMonthForClient(int companyID)
        {
            return GetUsageByMonthForClient(companyID, DateTime.Now);
        }

        public UsageByMonth GetUsageByMonthForClient(int companyID, DateTime month)
        {
            var first = MonthOf(month);
            return context.UsageByMonths.FirstOrDefault(i => i.CompanyID == companyID && i.Month == first);
        }

        public List<UsageByMonth> LastsUsages(int companyID, int count)
        {
            // Newest months first; count caps the rows, and a company with fewer rows returns what
            // it has.
            return context.UsageByMonths.Where(i => i.CompanyID == companyID).OrderByDescending(i => i.Month).Take(count).ToList();
        }

        /// <summary>
        /// The same last months, the oldest first.
        /// </summary>
        public List<UsageByMonth> LastsUsagesOrderBy(int companyID, int count)
        {
            return LastsUsages(companyID, count).OrderBy(i => i.Month).ToList();
        }

        public IQueryable<UsageByMonth> UsagesByMonth(DateTime iniMonth, DateTime finMonth)
        {
            var ini = MonthOf(iniMonth);
            var fin = MonthOf(finMonth);
            // Both bounds are moved to month starts and both are included, for every company.
            return context.UsageByMonths.Where(i => i.Month >= ini && i.Month <= fin);
        }

        /// <summary>
        /// XMLs downloaded for the company this month.
        /// </summary>
        public int CountDownloadCompany(int companyID)
        {
            return CountDownloads(context.Companies.First(i => i.CompanyID == companyID), MonthOf(DateTime.Now));
        }

        public long CountDownloadAll(int? year, int? month)
        {
            // Sums the stored counts rather than recounting; the nullable sum turns an empty match
            // into 0 instead of throwing. A month without a year selects that month in every year.
            return context.UsageByMonths.Where(i => (year == null || i.Month.Year == year) && (month == null || i.Month.Month == month))
                .Sum(i => (long?)i.NumOfXMLDownloaded) ?? 0;
        }

        /// <summary>
        /// XMLs uploaded by every active company in the year and month given (all time when the year is null).
        /// </summary>
        public long CountUploadAll(int? year, int? month)
        {
            long total = 0;
            foreach (var comp in context.Companies.Where(i => i.Active && !i.Deleted).ToList())
            {
                var mongoDb = MongoDbOf(comp);
                if (year == null)
                    total += mongoDb.CountAll(comp.CNPJorCPF);
                else
                {
                    var ini = new DateTime(year.Value, month ?? 1, 1);
                    // With a month the window is that month, with only a year it is the twelve
                    // months from January; AddTicks(-1) ends it one tick before the next start.
                    // When year is null the month is ignored and everything is counted.
                    total += mongoDb.CountInPeriod(comp.CNPJorCPF, ini, ini.AddMonths(month == null ? 12 : 1).AddTicks(-1));
                }
            }
            return total;
        }

        /// <summary>
        /// The row of the company's month, added (unsaved) when there is none yet.
        /// </summary>
        private UsageByMonth UsageOfMonth(int companyID, DateTime date)
        {
            var usage = GetUsageByMonthForClient(companyID, date);
            if (usage == null)
            {
                usage = new UsageByMonth { CompanyID = companyID, Month = MonthOf(date) };
                context.UsageByMonths.Add(usage);
            }
            return usage;
        }

        private int CountDownloads(Company comp, DateTime month)
        {
            var end = month.AddMonths(1);
            // Download records live in the company's XmlDownloadCount collection, counted over the
            // half-open month from month to the next month's start.
            return MongoDbOf(comp).AsQueryable<XmlDownloadCount>(comp.CNPJorCPF, EnumXmlType.Indefined, typeof(XmlDownloadCount).Name)
                .Count(i => i.Date >= month && i.Date < end);
        }

        private static IMongoDBV2 MongoDbOf(Company comp)
        {
            var mongoDb = IoC.Resolve<IMongoDBV2>();
            var url = IoC.Resolve<IAWSnMongoDBFactory>().UrlMongoDb(comp.PortMongoDB);
            // Repointing clears the client's cached instances so that ones built for the previous
            // URL are not reused.
            if (mongoDb.UrlMongoDb != url)
            {
                mongoDb.UrlMongoDb = url;
                mongoDb.ClearMongoInstances();
            }
            return mongoDb;
        }

        private static decimal SpaceUsedMB(Company comp)
        {
            var s3Directory = new S3Directory(new AWSCredentials
            {
                cnpj = comp.CNPJorCPF,
                email = comp.EmailReceiver,
                application = "CofreWeb",
                ICredentialsType = new AmazonContext()
            });
            s3Directory.ClientFolderName = comp.CNPJorCPF + "/";
            // The key folder path loses its trailing slash and has its slashes turned into
            // backslashes before the directory is looked up.
            var folder = s3Directory.getDirectoryOfClient(s3Directory.ClientFolderNameWithKey.TrimEnd('/').Replace("/", "\\"));
            if (!folder.Exists)
                return 0;
            // The bytes of every file in all subfolders are divided by 1,048,576, so 3,145,728
            // bytes report 3 MB; a missing folder reports 0.
            return folder.EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) / (1024m * 1024m);
        }
    }
}
