/*
 * Runs a company's implantation through its whole cycle against the real database: it is
 * scheduled, then completed, evaluated by two customers, summarised in a monthly report and turned
 * into a review link. The company and its two customers are inserted with Entity Framework first,
 * because the services look them up by id. The two SaveUpdateImplantation calls must come in this
 * order, since the second one finishes the record the first one created.
 */
using System;
using System.Linq;
using System.Web;
using Logic.CompanyImplantation;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Setting;
using Xunit;

namespace Logic.Tests
{
    public class ImplantationTests
    {
        [SkippableFact]
        public void ImplantationIsScheduledCompletedAndEvaluated()
        {
            LogicEnvironment.Start();
            var db = new CofreEntities();
            var registered = new DateTime(2016, 1, 5);
            var company = new Company { SocialName = "Teta Ltda", FantasyName = "Teta", CNPJorCPF = "61000008000142", Active = true, BillingManagedOnConsole = true, RegistrationDate = registered };
            db.Companies.Add(company);
            // Saving here gives the company its id before the customers, which reference it, are
            // built.
            db.SaveChanges();
            var support = new Customer { CompanyID = company.CompanyID, Name = "Suporte Sá", Email = "sa@cofre.test", Active = true, DateOfBirth = registered, CreatedOn = registered };
            var client = new Customer { CompanyID = company.CompanyID, Name = "Cliente", Email = "cli@teta.test", Active = true, DateOfBirth = registered, CreatedOn = registered };
            db.Customers.Add(support);
            db.Customers.Add(client);
            db.SaveChanges();

            var implantations = IoC.Resolve<ICompanyImplantionService>();
            // Scheduled two days after registration with the support customer assigned; the client
            // id is passed as a string.
            Assert.True(implantations.SaveUpdateImplantation(company.CompanyID, (int)EnumStatusImplantation.Scheduled, support.CustomerID, registered.AddDays(2), null, "dia 7; ", null, null, client.CustomerID.ToString()));
            // The completing call passes support id 0 and a new comment; the asserts below show
            // the comment is put in front of the old one and the assigned support is kept.
            Assert.True(implantations.SaveUpdateImplantation(company.CompanyID, (int)EnumStatusImplantation.Completed, 0, registered.AddDays(2), registered.AddDays(3), "feito; ", "ok", (int)EnumEvaluateSalesMan.Good, client.CustomerID.ToString()));
            var implantation = implantations.GetCompanyImplantion(company.CompanyID);
            Assert.Equal("feito; dia 7; ", implantation.CommentScheduling);
            Assert.Equal(support.CustomerID, implantation.SuportID);
            Assert.Contains(implantations.GetCompanyImplantionsNotSendMail().ToList(), i => i.CompanyID == company.CompanyID);

            var evaluations = IoC.Resolve<IImplantationEvaluationService>();
            Assert.True(evaluations.SaveEvaluationImplantation(client.CustomerID, company.CompanyID, "ótimo", 10, 8));
            // A second evaluation by the same customer for the same company is refused.
            Assert.False(evaluations.SaveEvaluationImplantation(client.CustomerID, company.CompanyID, "de novo", 1, 1));
            Assert.True(evaluations.SaveEvaluationImplantation(support.CustomerID, company.CompanyID, "bom", 7, 6));
            Assert.True(evaluations.ExistComment("cli@teta.test"));
            // 8.5 = (10 + 7) / 2, the mean of the first score of the two saved evaluations.
            Assert.Equal(8.5, evaluations.MedioGeneralImplantation());
            // Keyed by first score: exactly one evaluation scored 10.
            Assert.Equal(1, evaluations.NumberEvaluationImplantation()[10]);

            var report = implantations.CompanyImplantationReport(new DateTime(2016, 1, 1), new DateTime(2016, 1, 31), null, null);
            Assert.Equal("1", report.TotalImplantationCompleted);
            // Completion was three days after registration, giving an average of "3".
            Assert.Equal("3", report.AverageTimeRegisterToImplantation);
            // Replacing dots with commas makes the check independent of the culture's decimal
            // separator.
            Assert.Equal("8,5", report.AvegareImplantationScoreByCustomers.Replace(".", ","));
            // Half of the two evaluations count as good; the one salesman rating, Good, gives 100.
            Assert.Equal("50", report.PercentImplationGood);
            Assert.Equal("100", report.PercentSalesManGood);
            // 7 matches the first score of the evaluation saved under the support customer's id.
            Assert.Equal(7, report.DicSuportNameAndMediaRating["Suporte Sá"]);
            // Keyed by the completion day in dd/MM/yyyy form, which here is three days after
            // registration.
            Assert.Equal(1, report.DicTotalImplantationDayaDay["08/01/2016"]);

            var link = implantations.LinkReviewImplantation("cli@teta.test");
            Assert.StartsWith("http://127.0.0.1:", link);
            // The + 4 skips the four characters of "key="; URL-decoding and then decrypting the
            // rest must give the email back.
            Assert.Equal("cli@teta.test", IoC.Resolve<IEncryption>().Decrypt(HttpUtility.UrlDecode(link.Substring(link.IndexOf("key=") + 4))));
        }
    }
}
