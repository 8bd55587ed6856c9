/*
 * Tests two billing reports against IVindiService and the database. The commission test takes a
 * seller's proposal through approval to a synced company and a bill. It reads the supervisor's
 * commission report before and after the bill is paid. The resume test compares a month's totals
 * before and after two bills and a saved cheque. Every bill change is brought in through
 * GetBillById. Each report is then rebuilt inside LogicEnvironment.InNewRequest, so every reading
 * comes from a new request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Logic.CompanyContractEmission;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Payment;
using Logic.Plan;
using Logic.Report;
using Logic.Setting;
using Logic.Users;
using Logic.Vindi;
using Xunit;

namespace Logic.Tests
{
    public class BillingReportTests
    {
        [SkippableFact]
        public void CommissionIsDueOnceTheSoldCompanysBillIsPaid()
        {
            VindiStandIn.Start();
            var supervisor = LogicEnvironment.NewCurrentCustomer("63000010000147");
            var db = new CofreEntities();
            var seller = new Customer { CompanyID = supervisor.CompanyID, Name = "Sérgio", Email = "sergio@ixvetec.test", Active = true, DateOfBirth = new DateTime(1985, 1, 1), CreatedOn = DateTime.Now };
            db.Customers.Add(seller);
            db.SaveChanges();
            // The setting's key ends with the supervisor's CustomerID and its value is the
            // seller's id. The test relies on it for the seller to appear in the supervisor's
            // commission report below.
            IoC.Resolve<ISettingService>().SetParam("Contract.SalesMan.Persons." + supervisor.CustomerID, seller.CustomerID.ToString());

            // Sérgio's proposal, approved: the company is created and synced with Vindi.
            var cnpj = "63000007000123";
            // The proposal is serialized to bytes and stored on the emission record. Approval
            // builds the company from it, which is why the report below shows this plan's 199.90
            // as the subscription value.
            var proposal = new CompanyContractEmissionObj
            {
                Company = new Company
                {
                    SocialName = "Jaboatão Gráfica Ltda", FantasyName = "Jaboatão Gráfica", PortMongoDB = 27000, BranchID = VindiStandIn.Branch, BillingManagedOnConsole = true, VindiCurrentPaymentProfileID = 0,
                    Addresses = new List<Data.Address> { new Data.Address { ZipCode = "54410010", Street1 = "Rua Real da Torre", Number = "5", Neighborhood = "Piedade", City = "Recife", State = "PE" } }
                },
                PaymentRule = new PaymentRule { VindiEmails1 = "financeiro@grafica.test", DayOfBillCreation = 1, PayDay = 10, NeedsInvoice = true, FirstBillingMonth = DateTime.Today.AddMonths(1) },
                CofrePlan = new CofrePlan { Active = true, Value = 199.90m, UserLimit = 3, ContractedDate = DateTime.Now, RefreshDate = DateTime.Now, LastReadjust = DateTime.Now },
                files = new List<FileUpload> { new FileUpload { FileName = "contrato.pdf", File = Encoding.ASCII.GetBytes("%PDF-1.4 contrato"), CnpjOrCpf = cnpj } }
            };
            // ValueImplant is 350, the amount the report later gives as ContractTotalValue and the
            // amount of the bill below.
            Assert.True(IoC.Resolve<IPlanService>().SaveCompanyContractEmission(new Data.CompanyContractEmission
            {
                CompanyCnpj = cnpj, ContractMethod = "manual", DirectorName = "Dora", DirectorEmail = "dora@grafica.test", ContractApprovedByCustomer = true,
                CustomerSalesManId = seller.CustomerID, ValueImplant = 350, CompanyContractEmissionObj = CompanyContractEmissionObj.CompanyContractEmissionObjToByteArray(proposal)
            }));
            string status;
            // Both approval flags are set. The result message comes back through status and is
            // compared including its leading space.
            Assert.True(IoC.Resolve<ICompanyContractEmissionService>().AprovedContractFinancialCommercial(cnpj, true, true, out status));
            Assert.Equal(" Empresa Criada com sucesso.", status);
            // The company is read by CNPJ in a new request to get the id that approval gave it.
            var company = LogicEnvironment.InNewRequest(() => IoC.Resolve<ICompanyService>().GetCompanyByCNPJorCPF(cnpj));
            var bill = VindiStandIn.NewBill(company, 350, DateTime.Today.AddDays(5));
            // The bill is fetched by id so the report's data includes it. The same call follows
            // the payment below.
            IoC.Resolve<IVindiService>().GetBillById(VindiStandIn.Branch, bill.Id.ToString(), true);

            // A delegate rather than a value, so every assertion rebuilds the report in a new
            // request. Single fails unless the seller has exactly one company in the report.
            Func<CommissionCompanyDetail> detail = () => LogicEnvironment.InNewRequest(() => new CommissionReport().CommissionReportForAllSalesMan(supervisor.CustomerID, DateTime.Today))
                .Single(i => i.SalesManId == seller.CustomerID).ListCommissionCompanyDetails.Single();
            Assert.Equal("Jaboatão Gráfica Ltda", detail().CompanyName);
            Assert.Equal(199.90m, detail().SubscriptionValue);
            Assert.Equal(350, detail().ContractTotalValue);
            // While the bill is open, the commission is not yet due.
            Assert.False(detail().GoodToPayCommission);

            VindiStandIn.Pay(bill);
            IoC.Resolve<IVindiService>().GetBillById(VindiStandIn.Branch, bill.Id.ToString(), true);
            // After the payment is fetched, the rebuilt report marks the commission as payable.
            Assert.True(detail().GoodToPayCommission);
        }

        [SkippableFact]
        public void ResumeCountsTheMonthsBillsBilledReceivedAndNot()
        {
            VindiStandIn.Start();
            var company = VindiStandIn.SyncedCompany("63000008000178", "Goiana Sucos");
            // First day of the current month, the period the resume report is asked for.
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            bool prevision;
            Func<ResumeReportObj> resume = () => LogicEnvironment.InNewRequest(() => new ResumeReport().GenerateResumeReport(month, EnumBranch.Recife, out prevision));
            // Totals are taken before the new bills, so the checks below compare differences and
            // hold whatever the month already contains.
            var before = resume();

            var paid = VindiStandIn.NewBill(company, 100, DateTime.Today);
            var open = VindiStandIn.NewBill(company, 50, DateTime.Today);
            VindiStandIn.Pay(paid);
            // Both bills are fetched after one is paid, so one counts as received and the other as
            // not.
            foreach (var bill in new[] { paid, open })
                IoC.Resolve<IVindiService>().GetBillById(VindiStandIn.Branch, bill.Id.ToString(), true);
            var after = resume();

            Assert.Equal(month.ToString("MM/yyyy"), after.ListMonth.Last());
            // Differences are compared to six decimal places: 100 + 50 = 150 billed and counted in
            // BillsSetup, 100 received and 50 not received.
            Assert.Equal(150, after.Total - before.Total, 6);
            Assert.Equal(100, after.Received - before.Received, 6);
            Assert.Equal(50, after.NotReceived - before.NotReceived, 6);
            Assert.Equal(150, after.BillsSetup - before.BillsSetup, 6);

            // A cheque due on the first of the month.
            var db = new CofreEntities();
            db.PaymentBankCheckSaveds.Add(new PaymentBankCheckSaved { CompanyID = company.CompanyID, Value = 30, PayDate = month, Description = "Cheque" });
            db.SaveChanges();
            // The cheque dated the first of the month adds its 30 to NotReceived.
            Assert.Equal(30, resume().NotReceived - after.NotReceived, 6);
        }
    }
}
