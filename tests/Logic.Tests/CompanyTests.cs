/*
 * Tests ICompanyService, ICustomerService and the plan, log and cancellation services, all
 * resolved from IoC after LogicEnvironment.Start. The tests cover registering a company with its
 * address and plans, listing and filtering, account checks against plan dates, customer lookup and
 * login, roles, company and contract logs, and the billing reports by branch. Register and
 * NewCustomer are the shared setup: each asserts an empty status, so a failed save stops the test
 * there. Each test registers its own CNPJ, so CNPJ filters in one test do not pick up another
 * test's companies in the same database.
 */
using System;
using System.Linq;
using Logic.Cancellation;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Logging;
using Logic.Payment;
using Logic.Plan;
using Logic.Users;
using Newtonsoft.Json;
using Xunit;

namespace Logic.Tests
{
    public class CompanyTests
    {
        private static Company Register(string cnpj, string name)
        {
            string status;
            // SaveCompany reports problems through status, and an empty status means the company
            // was saved. The CEP is passed with a hyphen.
            var company = IoC.Resolve<ICompanyService>().SaveCompany(name + " Ltda", name, cnpj, "123456789", "(81) 3333-4444", null, "obs " + name, false,
                new Data.Address { ZipCode = "50030-230", Street1 = "Avenida Marquês de Olinda", Number = "100", Neighborhood = "Recife", City = "Recife", State = "PE" }, out status);
            Assert.Equal(string.Empty, status);
            return company;
        }

        private static Customer NewCustomer(Company company, string email)
        {
            string status;
            var customer = IoC.Resolve<ICustomerService>().SaveCustomer("Cliente", null, null, null, null, email, "secret", new DateTime(1990, 1, 1), true, company.CompanyID, 3, out status);
            // A null status is treated the same as an empty one.
            Assert.Equal(string.Empty, status ?? string.Empty);
            return customer;
        }

        [SkippableFact]
        public void CompanyIsRegisteredWithAddressAndPlansThenListedAndFiltered()
        {
            LogicEnvironment.Start();
            var company = Register("61.000.001/0001-20", "Alfa Ferragens");
            var plans = IoC.Resolve<IPlanService>();
            // Amounts go in as text with a comma decimal separator; "199,90" is read back below as
            // 199.90.
            plans.ContractCofrePlan(company, true, "3", "2", "10000", "199,90", null, null, DateTime.Now);
            plans.ContractNfePlan(company, true, "500", "1", "99,00", null, null, DateTime.Now);

            var service = IoC.Resolve<ICompanyService>();
            // The CEP given as "50030-230" is stored without its hyphen.
            Assert.Equal("50030230", service.GetAddressesByCompanyID(company.CompanyID).Single().ZipCode);
            var contracted = plans.GetCompanyContracted(company.CompanyID);
            // The contracted Cofre plan is expected to report 2048 MB of file storage.
            Assert.Equal(2048, plans.GetCofrePlanById(contracted.CofrePlanID.Value).FileStorageMB);
            Assert.Equal(199.90m, plans.GetCofrePlanById(contracted.CofrePlanID.Value).Value);

            var from = DateTime.Today.AddDays(-1);
            var to = DateTime.Today.AddDays(1);
            // Filters by a CNPJ prefix without punctuation and by name, within a registration
            // window from yesterday to tomorrow. A matching name returns only this company,
            // another name returns none, and empty filters still include it.
            Assert.Equal(new[] { company.CompanyID }, service.ListAllCompanies(0, false, false, false, "61000001", "Alfa", from, to, false, false, null, false).Select(i => i.CompanyID));
            Assert.Empty(service.ListAllCompanies(0, false, false, false, "61000001", "Beta", from, to, false, false, null, false));
            Assert.Contains(company.CompanyID, service.ListAllCompanies(0, false, false, false, "", "", from, to, false, false, null, false).Select(i => i.CompanyID));
            // With these boolean filters set, the same CNPJ prefix no longer returns this company.
            Assert.Empty(service.ListAllCompanies(0, true, true, false, "61000001", "", from, to, true, false, null, false));
            // Lookup by CNPJ accepts the punctuated form.
            Assert.Equal(company.CompanyID, service.GetCompanyByCNPJorCPF("61.000.001/0001-20").CompanyID);

            string status;
            // This CNPJ fails validation, so SaveCompany returns null and puts the reason in
            // status.
            Assert.Null(service.SaveCompany("X", "X", "61000001000121", "1", "8133334444", null, null, false, new Data.Address(), out status));
            Assert.Equal("CNPJ ou CPF inválido.", status);

            // A company without a state registration is registered.
            Assert.NotNull(service.SaveCompany("Delta Ltda", "Delta", "61000021000100", "", "8133334444", null, null, false,
                new Data.Address { ZipCode = "50030-230", Street1 = "Avenida Marquês de Olinda", Number = "100", Neighborhood = "Recife", City = "Recife", State = "PE" }, out status));

            // The address is changed.
            var addressId = service.GetAddressesByCompanyID(company.CompanyID).Single().AddressID;
            // UpdateAddress finds the address by AddressID. The new street is read back in a new
            // request, so it comes from the database.
            Assert.NotNull(service.UpdateAddress(new Data.Address { AddressID = addressId, ZipCode = "50050-000", Street1 = "Rua da Aurora", Number = "200", Neighborhood = "Boa Vista", City = "Recife", State = "PE" }, out status));
            Assert.Equal("Rua da Aurora", LogicEnvironment.InNewRequest(() => IoC.Resolve<ICompanyService>().GetAddressesByCompanyID(company.CompanyID).Single().Street1));
        }

        [SkippableFact]
        public void AccountIsVerifiedAgainstItsPlanAndItsLimits()
        {
            LogicEnvironment.Start();
            var service = IoC.Resolve<ICompanyService>();
            var plans = IoC.Resolve<IPlanService>();
            var company = Register("61000002000175", "Beta Móveis");
            // The two plans differ in their date argument: ten days ahead for Cofre and two days
            // back for NFe. The results below follow those dates.
            plans.ContractCofrePlan(company, true, "3", "1", "1000", "99,00", null, DateTime.Today.AddDays(10), DateTime.Now);
            plans.ContractNfePlan(company, true, "500", "1", "99,00", null, DateTime.Today.AddDays(-2), DateTime.Now);
            var db = new CofreEntities();
            // RegistrationDate is moved 30 days back through a separate context, so the check sees
            // a company registered a month ago.
            db.Companies.First(i => i.CompanyID == company.CompanyID).RegistrationDate = DateTime.Now.AddDays(-30);
            db.SaveChanges();
            var customer = NewCustomer(company, "bia@betamoveis.test");
            // The customer is read back by id, so AccountVerification gets the stored customer
            // rather than the object SaveCustomer returned.
            customer = IoC.Resolve<ICustomerService>().GetCustomerByID(customer.CustomerID);

            EnumAccountError error;
            // Cofre passes with compisok, NFe fails with testisover, and Folha, which was never
            // contracted, gives modulonotactive.
            Assert.True(service.AccountVerification(customer, out error, EnumPlanType.Cofre, null));
            Assert.Equal(EnumAccountError.compisok, error);
            Assert.False(service.AccountVerification(customer, out error, EnumPlanType.Nfe, null));
            Assert.Equal(EnumAccountError.testisover, error);
            Assert.False(service.AccountVerification(customer, out error, EnumPlanType.Folha, null));
            Assert.Equal(EnumAccountError.modulonotactive, error);

            // The verdict is kept four minutes; the same question gets it again.
            Assert.False(service.AccountVerification(customer, out error, EnumPlanType.Nfe, null));
            Assert.Equal(EnumAccountError.testisover, error);
        }

        [SkippableFact]
        public void CustomersAreFoundByIdEmailAndSession()
        {
            LogicEnvironment.Start();
            var company = Register("61000003000110", "Gama Tecidos");
            var customer = NewCustomer(company, "gil@gamatecidos.test");
            var customers = IoC.Resolve<ICustomerService>();

            Assert.Equal("gil@gamatecidos.test", customers.GetCustomerByID(customer.CustomerID).Email);
            Assert.Equal(customer.CustomerID, customers.GetCustomerByEmail("gil@gamatecidos.test").CustomerID);
            Assert.Equal("Gama Tecidos", customers.GetCustomerByEmail("gil@gamatecidos.test").Company.FantasyName);
            // A successful LoginCustomer sets the customer that GetCurrentCustomer returns. A
            // wrong password returns false.
            Assert.True(customers.LoginCustomer("gil@gamatecidos.test", "secret"));
            Assert.Equal(customer.CustomerID, customers.GetCurrentCustomer().CustomerID);
            Assert.False(customers.LoginCustomer("gil@gamatecidos.test", "wrong"));

            string status;
            // A second customer with an email already in use is refused: the method returns null
            // and status says why.
            Assert.Null(customers.SaveCustomer("Outro", null, null, null, null, "gil@gamatecidos.test", "x", DateTime.Today, false, company.CompanyID, 3, out status));
            Assert.Equal("Já existe um usuário com este e-mail ou CPF.", status);
        }

        [SkippableFact]
        public void CustomersRoleIsChangedToOneOfTheSchemasRoles()
        {
            LogicEnvironment.Start();
            var customer = NewCustomer(Register("61000011000166", "Zeta Calçados"), "zeca@zetacalcados.test");
            var customers = IoC.Resolve<ICustomerService>();
            // Only roles 2, 3 and 4 are listed, which is why ChangeRole to 1 is refused below.
            Assert.Equal(new[] { 2, 3, 4 }, customers.GetAllRoles().Select(i => i.RoleID));

            string status;
            customers.ChangeRole(customer.CustomerID, (int)EnumRoles.NormalUser, out status);
            Assert.Equal(string.Empty, status);
            Assert.Equal("NormalUser", customers.GetCustomerRole(customer.CustomerID).Name);
            // Role 1 is not among the listed roles, so ChangeRole leaves the role as it was and
            // puts an error message in status.
            customers.ChangeRole(customer.CustomerID, 1, out status);
            Assert.Equal("Usuário não encontrado.", status);
        }

        [SkippableFact]
        public void CompanyAndContractLogsAreKept()
        {
            LogicEnvironment.Start();
            var company = Register("61000004000164", "Delta Pães");
            var service = IoC.Resolve<ICompanyService>();
            service.UpdatingCompanyLog("Ana", "plano alterado", company.CompanyID);
            service.UpdatingCompanyLog("Bia", "e-mail alterado", company.CompanyID);
            var log = service.GetCompanyLog(company.CompanyID);
            // Each entry is a <p> holding a date and time in the form 00/00/0000 00:00:00, the
            // author and the text. Entries are appended in call order with no separator between
            // them.
            Assert.Matches(@"^<p>\d\d/\d\d/\d{4} \d\d:\d\d:\d\d - Ana: plano alterado</p><p>.* - Bia: e-mail alterado</p>$", log);

            var contractLogs = IoC.Resolve<ICompanyContractLogService>();
            contractLogs.AddCompanyContractLog(company.CompanyID, "Cofre contratado");
            // The date limits the list: now finds the new entry, while a date one month back finds
            // none.
            Assert.Equal("Cofre contratado", contractLogs.ListCompanyContractLog(company.CompanyID, DateTime.Now).Single().LogText);
            Assert.Empty(contractLogs.ListCompanyContractLog(company.CompanyID, DateTime.Now.AddMonths(-1)));
            // The contract log service renders its entries as <p> lines too, each ending with the
            // entry's text.
            Assert.EndsWith(" - Cofre contratado</p>", contractLogs.GetCompanyLog(company.CompanyID));
        }

        [SkippableFact]
        public void CompanyReportsListTheirCompanies()
        {
            LogicEnvironment.Start();
            var db = new CofreEntities();
            // One rule needs a manual invoice and readjusts the Cofre plan by IGPM; the other is
            // paid by bank deposit.
            var manual = new PaymentRule { NeedsInvoice = true, DaysBeforInvoiceCreation = 5, VindObs = "manual", ReadjustOption = (int)EnumReadjust.IGPM, ReadjustCofre = true, FirstBillingMonth = DateTime.Today };
            var deposit = new PaymentRule { IsBankDeposit = true, DayOfBillCreation = 1, PayDay = 10, FirstBillingMonth = DateTime.Today };
            db.PaymentRules.Add(manual);
            db.PaymentRules.Add(deposit);
            db.SaveChanges();
            var first = Register("61000005000109", "Epsilon Gás");
            var second = Register("61000006000153", "Zeta Água");
            var cancelled = Register("61000007000106", "Eta Luz");
            // All three companies are moved to the Bahia branch and billed on the console. Only
            // the second gets the deposit rule.
            foreach (var company in db.Companies.Where(i => i.CompanyID == first.CompanyID || i.CompanyID == second.CompanyID || i.CompanyID == cancelled.CompanyID))
            {
                company.BillingManagedOnConsole = true;
                company.BranchID = (int)EnumBranch.Bahia;
                company.PaymentRulesId = company.CompanyID == second.CompanyID ? deposit.PaymentRulesID : manual.PaymentRulesID;
            }
            db.SaveChanges();
            // The first company's Cofre plan is contracted 13 months back, which decides the
            // readjust checks below.
            IoC.Resolve<IPlanService>().ContractCofrePlan(first, true, "1", "1", "100", "50,00", null, null, DateTime.Now.AddMonths(-13));
            string comments;
            // The cancellation is recorded in the cancellation center and also on the company row
            // itself.
            IoC.Resolve<ICancellationCenterService>().SaveOrUpdateCompanyCancellation(new CompanyCancellation { CompanyID = cancelled.CompanyID, ReasonCancelled = "Mudança de ramo", Status = 20, LastUpdated = DateTime.Now }, out comments);
            var gone = db.Companies.First(i => i.CompanyID == cancelled.CompanyID);
            gone.Cancelled = true;
            gone.CancelledDate = DateTime.Now;
            gone.ReasonCancelled = "Mudança de ramo";
            db.SaveChanges();

            var service = LogicEnvironment.InNewRequest(() => IoC.Resolve<ICompanyService>());
            // Each row is serialized to JSON and its NomeFantasy field is read back, so rows of
            // any type can be compared by name. Names are joined with commas in the order the
            // service returns them.
            string Names(System.Collections.Generic.IEnumerable<object> rows) => string.Join(",", rows.Select(r => (string)JsonConvert.DeserializeObject<dynamic>(JsonConvert.SerializeObject(r)).NomeFantasy));
            LogicEnvironment.InNewRequest(() =>
            {
                Assert.Equal("Epsilon Gás", Names(service.ListCompanyReportManualNfse(EnumBranch.Bahia)));
                Assert.Equal("Zeta Água", Names(service.ListCompanyReportPaymentInBankDeposit(EnumBranch.Bahia)));
                // Active console-billed companies in Bahia are the first two; the cancelled one is
                // left out.
                Assert.Equal("Epsilon Gás,Zeta Água", Names(service.ListCompanyReport(0, EnumCompanyFilter.CompaniesActive, EnumCompanyBillingManageFilter.BillingByConsoleIxvetec, DateTime.Today, null, null, null, EnumBranch.Bahia)));
                Assert.Equal("Eta Luz", Names(service.ListCompanyReport(0, EnumCompanyFilter.CompaniesCancelled, EnumCompanyBillingManageFilter.CompaniesAll, null, null, DateTime.Today, null, EnumBranch.Bahia)));
                // Asked with IGPM and 12 months, the list includes the company whose plan is 13
                // months old. With 14 months, it does not.
                Assert.Contains("Epsilon Gás Ltda", JsonConvert.SerializeObject(service.CompaniesToReadjust(EnumReadjust.IGPM, 12, EnumPlanType.Cofre).ToList()));
                Assert.DoesNotContain("Epsilon Gás Ltda", JsonConvert.SerializeObject(service.CompaniesToReadjust(EnumReadjust.IGPM, 14, EnumPlanType.Cofre).ToList()));
                // One Bahia company was cancelled with this reason.
                Assert.Equal(1, service.CountCompanysCancelledByType(DateTime.Now, EnumBranch.Bahia, "Mudança de ramo"));
                return 0;
            });
        }
    }
}
