/*
 * VindiStandIn prepares billing tests against the Vindi routes of the local server at
 * LogicEnvironment.StandIns. Start creates the plans and products once per process and writes
 * their ids into settings whose names end with the branch number. SyncedCompany then creates a
 * company on that branch with Cofre and NF-e contracts and syncs it. NewBill and Pay create and
 * settle bills, and Rows turns report rows into JObjects. Each VindiTests test begins with Start
 * and a company of its own CNPJ. It checks the subscription, bills or reports through
 * IVindiService, and reads raw subscriptions back from the server's API where the stored prices
 * matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Logic.Contract;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Payment;
using Logic.Plan;
using Logic.Setting;
using Logic.Users;
using Logic.Vindi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Product;
using Xunit;

namespace Logic.Tests
{
    /// <summary>
    /// The Vindi side of the tests: the catalogue (plans and products, kept in Vindi's dashboard) seeded once on the
    /// stand-in with its ids in the Recife branch's settings, companies billed on the console in Recife, bills, and
    /// the stand-in's own pay call.
    /// </summary>
    internal static class VindiStandIn
    {
        /// <summary>
        /// Every Vindi setting read or written here ends with this number, for example
        /// Contract.Vindi.CofreIxvetecID.&lt;Branch&gt;.
        /// </summary>
        public const int Branch = (int)EnumBranch.Recife;
        /// <summary>
        /// Seeding happens once per process; the lock below guards it.
        /// </summary>
        private static bool seeded;

        public static void Start()
        {
            LogicEnvironment.Start();
            lock (typeof(VindiStandIn))
            {
                if (seeded)
                    return;
                var settings = IoC.Resolve<ISettingService>();
                // Each entry is split at '=' into setting name and plan name. For example,
                // "Cofre.PlanID=PLANO COFRE" sets Contract.Vindi.Cofre.PlanID.<Branch> to the
                // plan.id of a plan posted as "PLANO COFRE".
                foreach (var plan in new[] { "PlanID=IXVETEC", "Cofre.PlanID=PLANO COFRE", "Nfe.PlanID=PLANO NFe", "Folha.PlanID=PLANO FOLHA", "Emissor.PlanID=PLANO EMISSOR", "Sped.PlanID=PLANO SPED" })
                    settings.SetParam("Contract.Vindi." + plan.Split('=')[0] + "." + Branch, (string)Post("plans", new JObject { { "name", plan.Split('=')[1] } })["plan"]["id"]);
                // Products follow the same split. "CofreIxvetecID=Cofre" stores the id that
                // NewBill later reads to bill the Cofre product.
                foreach (var product in new[] { "CofreIxvetecID=Cofre", "NFeIxvetecID=NF-e", "EldeRenID=Folha", "EmissorIxvetecID=Emissor", "SpedIxvetecID=Sped", "ExtraContractsID=Outros" })
                    settings.SetParam("Contract.Vindi." + product.Split('=')[0] + "." + Branch, (string)Post("products", new JObject { { "name", product.Split('=')[1] } })["product"]["id"]);
                // If a post throws, this is not reached, so the next Start posts the whole
                // catalogue again.
                seeded = true;
            }
        }

        /// <summary>A stand-in-only route (seeding, paying a bill).</summary>
        public static JObject Post(string path, JObject body)
        {
            // Routes under vindi/test/ take the JSON body as UTF-8 and answer with a JSON object.
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return JObject.Parse(client.UploadString(LogicEnvironment.StandIns + "vindi/test/" + path, body.ToString()));
        }

        /// <summary>The subscriptions of the branch's Vindi account, as the API answers them.</summary>
        public static JArray Subscriptions()
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // HTTP Basic authentication uses the branch's integration code as the user name
                // and an empty password, hence the trailing ":".
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(IoC.Resolve<ISettingService>().GetSettingValue("Contract.Vindi.IntegrationCode.Branch." + Branch) + ":"));
                // Only one page of up to 50 subscriptions is read, and callers pick theirs by
                // customer id.
                return (JArray)JObject.Parse(client.DownloadString(LogicEnvironment.StandIns + "vindi/api/v1/subscriptions?per_page=50"))["subscriptions"];
            }
        }

        /// <summary>A company of Recife billed on the console by boleto, with Cofre and NF-e contracted, synced with Vindi.</summary>
        public static Company SyncedCompany(string cnpj, string name)
        {
            string status;
            // The social name becomes name + " Ltda"; the conciliation report later shows it as
            // Nome_Vindi.
            var company = IoC.Resolve<ICompanyService>().SaveCompany(name + " Ltda", name, cnpj, "123456789", "(81) 3222-1000", null, null, false,
                new Data.Address { ZipCode = "50030-230", Street1 = "Avenida Marquês de Olinda", Number = "100", Neighborhood = "Recife", City = "Recife", State = "PE" }, out status);
            var db = new CofreEntities();
            // Branch, console billing and the boleto payment profile are written straight to the
            // database row through a separate context.
            var stored = db.Companies.First(i => i.CompanyID == company.CompanyID);
            stored.BranchID = Branch;
            stored.BillingManagedOnConsole = true;
            stored.VindiCurrentPaymentProfileID = (int)EnumPaymentType.Boleto;
            db.SaveChanges();
            IoC.Resolve<IBillingServiceV2>().SaveUpdatePaymentRule(company.CompanyID, new PaymentRule
            {
                VindiEmails1 = "financeiro@" + cnpj + ".test", VindiPhones1 = "(81) 3222-1000", DayOfBillCreation = 1, PayDay = 10, NeedsInvoice = true, FirstBillingMonth = DateTime.Today
            });
            var plans = IoC.Resolve<IPlanService>();
            // Prices are given with a decimal comma: "199,90" and "99,00" arrive at Vindi as 199.9
            // and 99.0.
            plans.ContractCofrePlan(company, true, "3", "2", "10000", "199,90", null, null, DateTime.Now);
            plans.ContractNfePlan(company, true, "500", "1", "99,00", null, null, DateTime.Now);
            // The sync runs in a new request, so it works with fresh services and database
            // contexts.
            Assert.True(LogicEnvironment.InNewRequest(() =>
            {
                string syncStatus;
                return IoC.Resolve<IVindiService>().SyncCompanyWithVindi(company.CompanyID, out syncStatus);
            }));
            // The company is read again in another new request, so fields the sync saved, such as
            // VindiCompanyID, are loaded.
            return LogicEnvironment.InNewRequest(() => IoC.Resolve<ICompanyService>().GetCompanyByID(company.CompanyID));
        }

        /// <summary>A bill of the company at Vindi (the Cofre product at that price), due on that day.</summary>
        public static BillsResource NewBill(Company company, double price, DateTime dueAt)
        {
            // The bill has one Cofre item at the given price, is paid by bank slip, and has its
            // due date as yyyy-MM-dd. Result blocks until the call completes.
            return IoC.Resolve<IVindiService>().CreateBills(Branch, new BillsResourcePost
            {
                CustomerId = company.VindiCompanyID, PaymentMethodCode = "bank_slip", DueAt = dueAt.ToString("yyyy-MM-dd"),
                BillItems = new List<ProductResourcePost> { new ProductResourcePost { ProductId = int.Parse(IoC.Resolve<ISettingService>().GetSettingValue("Contract.Vindi.CofreIxvetecID." + Branch)), Quantity = 1, PricingSchema = new PricingSchemaPost { Price = price } } }
            }).Result.Bills;
        }

        public static void Pay(BillsResource bill)
        {
            // Pay fails the test unless the server reports the bill as paid.
            Assert.Equal("paid", (string)Post("bills/" + bill.Id + "/pay", new JObject())["bill"]["status"]);
        }

        /// <summary>The report's rows as JSON objects.</summary>
        public static List<JObject> Rows(IEnumerable<object> rows)
        {
            // Round-tripping through JSON lets tests read any row type's properties by name.
            return JArray.Parse(JsonConvert.SerializeObject(rows)).Cast<JObject>().ToList();
        }
    }

    public class VindiTests
    {
        [SkippableFact]
        public void CompanyIsSyncedWithItsModulesAndDiscountAndReadBack()
        {
            VindiStandIn.Start();
            var company = VindiStandIn.SyncedCompany("63000001000156", "Recife Tintas");
            Assert.NotNull(company.VindiCompanyID);
            Assert.NotNull(company.VindiContractSync);

            // A module contracted later is added to the same subscription on the next sync.
            IoC.Resolve<IPlanService>().ContractFolhaPlan(company, true, "Dominio", "89,10", null, null, DateTime.Now);
            // The second sync must add Folha to the existing subscription.
            Assert.True(LogicEnvironment.InNewRequest(() =>
            {
                string status;
                return IoC.Resolve<IVindiService>().SyncCompanyWithVindi(company.CompanyID, out status);
            }));

            var vindi = IoC.Resolve<IVindiService>();
            var subscription = vindi.GetSubscriptionsMainPlan(company);
            Assert.Equal("IXVETEC", subscription.Plan.Name);
            Assert.Equal("63000001000156", subscription.Customer.RegistryCode);
            // Only active items count, and sorting makes the order fixed.
            Assert.Equal(new[] { "Cofre", "Folha", "NF-e" }, subscription.ProductItems.Where(i => i.Status == "active").Select(i => i.Product.Name).OrderBy(i => i));
            var stored = VindiStandIn.Subscriptions().Single(i => (int)i["customer"]["id"] == company.VindiCompanyID);
            // In name order (Cofre, Folha, NF-e), the prices are 199.9, 89.1 and 99.0, from
            // "199,90", "89,10" and "99,00".
            Assert.Equal(new[] { 199.9, 89.1, 99.0 }, stored["product_items"].OrderBy(i => (string)i["product"]["name"]).Select(i => (double)i["pricing_schema"]["price"]));

            // The discount is 10 percent on the Cofre item for 12 cycles.
            vindi.CreateSubscriptionDiscount(VindiStandIn.Branch, company.VindiCompanyID.Value, "Cofre", 10, 12, "percentage");
            var discount = vindi.ListDiscountForSubscription(VindiStandIn.Branch, company.VindiCompanyID.Value).Single();
            Assert.Equal(10, discount.Percentage);
            Assert.Equal(12, discount.Cycles);
        }

        [SkippableFact]
        public void ExtraContractsKeepTheirOwnPriceWhenTheSubscriptionIsSyncedAgain()
        {
            VindiStandIn.Start();
            var company = VindiStandIn.SyncedCompany("63000011000191", "Gravatá Gráfica");
            IoC.Resolve<IPlanService>().ContractSpedPlan(company, true, "1", "150,00", null, null, DateTime.Now);
            // ContractedID is taken from the company's first contract-plan row.
            var contractPlanId = new CofreEntities().CompanyContractPlans.First(i => i.CompanyID == company.CompanyID).ContractedID;
            IoC.Resolve<IExtraContractService>().SaveUpdateExtraContract(contractPlanId, null, new ReportContract { Value = 50, Active = true, ContractedDate = DateTime.Now });

            // The subscription is synced twice, and the prices must be the same after the second
            // pass.
            for (var sync = 0; sync < 2; sync++)
                Assert.True(LogicEnvironment.InNewRequest(() =>
                {
                    string status;
                    return IoC.Resolve<IVindiService>().SyncCompanyWithVindi(company.CompanyID, out status);
                }));

            var items = VindiStandIn.Subscriptions().Single(i => (int)i["customer"]["id"] == company.VindiCompanyID)["product_items"];
            // The extra contract keeps 50 under the "Outros" product, and Sped keeps its 150.
            Assert.Equal(new[] { 50.0, 150.0 }, new[] { "Outros", "Sped" }.Select(name => (double)items.Single(i => (string)i["product"]["name"] == name)["pricing_schema"]["price"]));
        }

        [SkippableFact]
        public void BillIsUnpaidUntilTheStandInIsToldItWasPaid()
        {
            VindiStandIn.Start();
            var company = VindiStandIn.SyncedCompany("63000002000109", "Olinda Vidros");
            var vindi = IoC.Resolve<IVindiService>();
            var due = DateTime.Today.AddDays(10);
            var bill = VindiStandIn.NewBill(company, 350, due);

            // The due date moves 5 days later. Only the first 10 characters of the charge's date,
            // yyyy-MM-dd, are compared.
            Assert.Equal(due.AddDays(5).ToString("yyyy-MM-dd"), vindi.UpdateDueAtDate(VindiStandIn.Branch, due.AddDays(5).ToString("yyyy-MM-dd"), bill.Id.ToString(), false).Charges.DueAt.Substring(0, 10));
            vindi.CancellBankMaintenance(VindiStandIn.Branch, bill.Id.ToString(), true);
            // The bill read back is still pending and unpaid. It carries both the new and the
            // original due date, and is flagged as cancelled for the bank fee.
            var read = vindi.GetBillById(VindiStandIn.Branch, bill.Id.ToString(), true);
            Assert.Equal("pending", read.Status);
            Assert.Equal(due.AddDays(5), read.DueAtDate);
            Assert.Equal(due, read.OriginalDueAtDate);
            Assert.True(read.CanceledBecauseBankFee);
            Assert.Null(read.PaidAtDate);

            VindiStandIn.Pay(bill);
            read = vindi.GetBillById(VindiStandIn.Branch, bill.Id.ToString(), true);
            Assert.Equal("paid", read.Status);
            // Once the server marks the bill paid, the paid date read back is today.
            Assert.Equal(DateTime.Today, read.PaidAtDate);
        }

        [SkippableFact]
        public void LateBillBannerShowsFromTheFifthDayLate()
        {
            VindiStandIn.Start();
            var company = VindiStandIn.SyncedCompany("63000003000145", "Paulista Pneus");
            var vindi = IoC.Resolve<IVindiService>();
            string message, link;
            // This bill is 3 days late and is read by id before the check, as the older one is.
            var recent = VindiStandIn.NewBill(company, 120, DateTime.Today.AddDays(-3));
            vindi.GetBillById(VindiStandIn.Branch, recent.Id.ToString(), true);
            // At 3 days late, no banner is shown.
            Assert.False(vindi.DisplaingLateBillMessage(company.VindiCompanyID.Value, VindiStandIn.Branch, out message, out link));

            var old = VindiStandIn.NewBill(company, 120, DateTime.Today.AddDays(-25));
            vindi.GetBillById(VindiStandIn.Branch, old.Id.ToString(), true);
            // At 25 days late, the banner shows. Its text is the Contract.MessageConsole.Second
            // setting formatted with the due date, and its link is the bill's URL.
            Assert.True(vindi.DisplaingLateBillMessage(company.VindiCompanyID.Value, VindiStandIn.Branch, out message, out link));
            Assert.Equal(string.Format(IoC.Resolve<ISettingService>().GetSettingValue("Contract.MessageConsole.Second"), DateTime.Today.AddDays(-25)), message);
            Assert.Equal(old.Url, link);
        }

        [SkippableFact]
        public void MirrorJobsCopyVindiToMongoDbForTheReports()
        {
            VindiStandIn.Start();
            var company = VindiStandIn.SyncedCompany("63000004000190", "Caruaru Couros");
            // One bill is due in 2 days and paid today; the other was due 10 days ago and stays
            // unpaid.
            var paid = VindiStandIn.NewBill(company, 200, DateTime.Today.AddDays(2));
            var late = VindiStandIn.NewBill(company, 80, DateTime.Today.AddDays(-10));
            VindiStandIn.Pay(paid);

            var vindi = IoC.Resolve<IVindiService>();
            // The three jobs copy bills, customers and subscriptions into MongoDB. The report
            // calls after them read that copy.
            vindi.GetAllBillsAndSaveToMongoDb(null, null);
            vindi.GetAllCustomersAndSaveToMongoDb();
            vindi.GetAllSubscriptionAndSaveToMongoDb();

            Assert.Contains(VindiStandIn.Rows(vindi.ListCustomersVindiReport()), i => (int)i["vindiId"] == company.VindiCompanyID && (string)i["registryCode"] == "63000004000190");
            Assert.Contains(VindiStandIn.Rows(vindi.ListSubscriptionVindiReport()), i => (int?)i["customerId"] == company.VindiCompanyID && (string)i["status"] == "active");
            double total;
            // Rows are narrowed to this company by Codigo, since other tests' companies share the
            // branch.
            var lateRows = VindiStandIn.Rows(vindi.ListBillsReport(EnumCompanyFilter.CompaniesActive, EnumBranch.Recife, EnumPaymentStatus.Late, EnumPaymentType.Boleto, null, null, null, null, 0, null, out total))
                .Where(i => (int)i["Codigo"] == company.CompanyID).ToList();
            Assert.Equal(late.Id, (int)lateRows.Single()["Fatura"]);
            // The paid report, limited to today, lists only the bill paid today.
            Assert.Equal(paid.Id, (int)VindiStandIn.Rows(vindi.ListBillsReport(EnumCompanyFilter.CompaniesActive, EnumBranch.Recife, EnumPaymentStatus.Paid, null, null, null, DateTime.Today, DateTime.Today, 0, null, out total))
                .Single(i => (int)i["Codigo"] == company.CompanyID)["Fatura"]);
            // The conciliation report groups rows under keys whose first element is the branch
            // name.
            var conciliation = VindiStandIn.Rows(vindi.ConciliationIxvetecVindiReport().Single(i => i.Key[0] == "Recife").Value).Single(i => (int)i["Codigo"] == company.CompanyID);
            Assert.Equal("Caruaru Couros Ltda", (string)conciliation["Nome_Vindi"]);
            // 298.90 is the sum of the two contracts from SyncedCompany: 199.90 for Cofre plus
            // 99.00 for NF-e.
            Assert.Equal(298.90m, (decimal)conciliation["Valor_Ixvetec"]);
        }
    }
}
