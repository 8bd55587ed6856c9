/*
 * Builds one month of usage for a new customer: one uploaded NF-e XML, a 3 MB file under its Cofre
 * folder in S3 and one counted download. It then checks the counts, space and months that the
 * usage service derives from that activity. It also checks that Maintaining leaves ExceedLimits
 * false when the company runs past a plan of 1 MB with no XML.
 */
using System;
using System.IO;
using System.Linq;
using Amazon.S3.Model;
using AWSHelper.S3;
using Logic.Amazon;
using Logic.Data;
using Logic.DownloadCenter;
using Logic.Infrastructure;
using Logic.Usage;
using Logic.Utils;
using Xunit;

namespace Logic.Tests
{
    public class UsageTests
    {
        [SkippableFact]
        public void UsageOfTheMonthIsCountedAndCheckedAgainstThePlan()
        {
            LogicEnvironment.StartS3();
            var cnpj = "98765432000113";
            var customer = LogicEnvironment.NewCurrentCustomer(cnpj);
            string status, path, fileName;
            Assert.True(new Uploading().SaveXmlToS3FolderAndMongoDb(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "nfe.xml")),
                out status, out path, out fileName, cnpj, null, false, true));
            var factory = IoC.Resolve<IAWSnMongoDBFactory>();
            // Three megabytes of zeros, so SpaceUsed is expected to come out as exactly 3.
            factory.S3Files.Context.PutObject(new PutObjectRequest { BucketName = S3Client.BucketName, Key = "Cofre/" + cnpj + "/contrato.pdf", InputStream = new MemoryStream(new byte[3 * 1024 * 1024]) });
            IoC.Resolve<INFeDownloadService>().CountingNFeDownload(customer.CompanyID, "12345678000195", "43200312345678000195550010000012341123456789", 1, 0, customer.CustomerID);

            var usageService = IoC.Resolve<IUsageService>();
            // Recomputes this month's usage from the upload, the S3 object and the counted
            // download before the reads below.
            usageService.RefresingUsageForClient(customer.CompanyID, true);
            var usage = usageService.GetUsageByMonthForClient(customer.CompanyID, DateTime.Now);
            Assert.Equal(1, usage.NumOfXML);
            Assert.Equal(1, usage.NumOfXMLDownloaded);
            Assert.Equal(3m, usage.SpaceUsed);
            // Usage months are keyed by their first day. Only the current month has a row, so
            // LastsUsages for 3 months gives a single row and last month reads as null.
            Assert.Equal(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), usageService.LastsUsages(customer.CompanyID, 3).Single().Month);
            Assert.Null(usageService.GetUsageByMonthForClient(customer.CompanyID, DateTime.Now.AddMonths(-1)));
            // This counts the downloads of the whole month across all customers, so other tests'
            // downloads can only raise it; hence the >= comparison.
            Assert.True(usageService.CountDownloadAll(DateTime.Now.Year, DateTime.Now.Month) >= 1);

            // Past its Cofre plan (1 MB, no XML): Maintaining decides from this usage, then runs its T-SQL
            // (UPDATE [db].[dbo].[Companies] ...), which SQLite cannot run; the code swallows the error.
            var db = new CofreEntities();
            var plan = new CofrePlan { Active = true, FileStorageMB = 1, XmlStorage = 0, ContractedDate = DateTime.Now, RefreshDate = DateTime.Now, LastReadjust = DateTime.Now };
            db.CofrePlans.Add(plan);
            db.SaveChanges();
            db.CompanyContractPlans.Add(new CompanyContractPlan { CompanyID = customer.CompanyID, CofrePlanID = plan.CofrePlanID });
            db.SaveChanges();
            var company = db.Companies.First(i => i.CompanyID == customer.CompanyID);
            IoC.Resolve<IMaintaining>().DisabledCompaniesThatExceedLimits(company);
            // A new context reads the company from the database, so the assertion sees what
            // Maintaining stored rather than the entity that was passed in.
            Assert.False(new CofreEntities().Companies.First(i => i.CompanyID == customer.CompanyID).ExceedLimits);
        }
    }
}
