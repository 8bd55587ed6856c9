/*
 * Covers contract approval and automatic contracts. The first test sets up a local SMTP server, an
 * email account and a welcome template, then stores an approved proposal and approves it. It
 * checks that the company and its director's customer were created, that the welcome mail arrived
 * with the contract attached, and that a local contracts endpoint got the approval notice. The
 * second test contracts extra and automatic plans for the current customer through
 * AutoContractHelper and applies a discount coupon. It then saves an auto contract, confirms it
 * and counts the contract log entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Logic.CompanyContractEmission;
using Logic.Contract;
using Logic.Contract.AutoContract;
using Logic.Contract.Data;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Logging;
using Logic.Message;
using Logic.Plan;
using Logic.Users;
using Xunit;
using ReportContract = Logic.Contract.ReportContract;

namespace Logic.Tests
{
    public class ContractTests
    {
        [SkippableFact]
        public void ApprovedProposalCreatesTheCompanyAndMailsTheContract()
        {
            LogicEnvironment.Start();
            int port;
            // StartSmtp gives back the port to use and a function that returns the text the server
            // has received.
            var smtp = LogicEnvironment.StartSmtp(out port);
            var messages = IoC.Resolve<IMessageService>();
            var account = messages.SaveEmailAccount("contratos@cofre.test", "Cofre Contratos", "127.0.0.1", port.ToString(), null, null, false, false);
            // The template is saved under the message type for welcome mails with contracts
            // attached, the mail that approval is expected to send.
            messages.SaveMessageTemplate("Boas-vindas", null, "Bem-vindo, %Company.Name%", "Olá %Director.Name%, segue o contrato.", true,
                account.EmailAccountID, (int)EnumMessageType.WelcomeWithContractsInAttachment);

            var cnpj = "45723174000110";
            var proposal = new CompanyContractEmissionObj
            {
                Company = new Company { SocialName = "Padaria Pão Bom Ltda", FantasyName = "Pão Bom", PortMongoDB = 27000 },
                CofrePlan = new CofrePlan { Active = true, Value = 99m, UserLimit = 3, ContractedDate = DateTime.Now, RefreshDate = DateTime.Now, LastReadjust = DateTime.Now },
                files = new List<FileUpload> { new FileUpload { FileName = "contrato.pdf", File = Encoding.ASCII.GetBytes("%PDF-1.4 contrato"), CnpjOrCpf = cnpj } }
            };
            // The customer's approval is already set. DirectorEmail and FinancialEmail are where
            // the mail below is sent, as To and Cc.
            Assert.True(IoC.Resolve<IPlanService>().SaveCompanyContractEmission(new Data.CompanyContractEmission
            {
                CompanyCnpj = cnpj, ContractMethod = "digital", SoftwareErp = "Dominio", DirectorName = "Dora", DirectorEmail = "dora@paobom.test",
                FinancialEmail = "fin@paobom.test", ContractApprovedByCustomer = true, CustomerSalesManId = 1,
                CompanyContractEmissionObj = CompanyContractEmissionObj.CompanyContractEmissionObjToByteArray(proposal)
            }));

            string status;
            Assert.True(IoC.Resolve<ICompanyContractEmissionService>().AprovedContractFinancialCommercial(cnpj, true, true, out status));
            Assert.EndsWith("Empresa Criada com sucesso.", status);

            var company = IoC.Resolve<ICompanyService>().GetCompanyByCNPJorCPF(cnpj);
            Assert.Equal("Pão Bom", company.FantasyName);
            // The director becomes the company's only customer.
            Assert.Equal("dora@paobom.test", IoC.Resolve<ICustomerService>().GetCustomersInCompany(company.CompanyID).Single().Email);
            Assert.True(IoC.Resolve<IPlanService>().GetContractExistCNPJorCPF(cnpj));

            // Polls every 100 ms, up to 100 times (ten seconds), until the received text holds END
            // MESSAGE. The checks then run on whatever has arrived.
            for (var i = 0; i < 100 && !smtp().Contains("END MESSAGE"); i++)
                System.Threading.Thread.Sleep(100);
            var mail = smtp();
            // Only the Subject line is searched for the greeting.
            Assert.Contains("Bem-vindo,", mail.Split('\n').First(l => l.Contains("Subject: ")));
            Assert.Contains("To: dora@paobom.test", mail);
            Assert.Contains("Cc: fin@paobom.test", mail);
            Assert.Contains("filename=contrato.pdf", mail);
            // The attachment is checked by its Base64 form, which is how the file's bytes appear
            // in the mail text.
            Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF-1.4 contrato")), mail);

            // The approval notice is read from the local contracts endpoint as UTF-8. It names the
            // CNPJ, the ERP and the director.
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                Assert.Contains("Contrato aprovado: " + cnpj + " (Dominio), diretor Dora", client.DownloadString(LogicEnvironment.StandIns + "slack/contracts"));
        }

        [SkippableFact]
        public void ExtraAndAutoContractsAreStoredAndPriced()
        {
            LogicEnvironment.Start();
            var customer = LogicEnvironment.NewCurrentCustomer("45723174000111");
            var company = IoC.Resolve<ICompanyService>().GetCompanyByID(customer.CompanyID);
            var plans = IoC.Resolve<IPlanService>();
            plans.ContractNfePlan(company, true, "1000", "1", "150,00", null, null, DateTime.Now);

            AutoContractHelper.ContractFactory();
            // ContractReport returns the price it charged. The stored report contract must hold
            // that price and 12 months of retention.
            var reportPrice = AutoContractHelper.ContractReport(company, customer, null, 12, 150, 1000);
            // The contracted plans are read in a new request to get the ExtraContractId that the
            // report contract was saved under.
            var contracted = LogicEnvironment.InNewRequest(() => IoC.Resolve<IPlanService>().GetCompanyContracted(company.CompanyID));
            var report = (ReportContract)IoC.Resolve<IExtraContractService>().GetExtraContract(contracted.ExtraContractId.Value, EnumExtraContractType.Report);
            Assert.Equal(12, report.RetentionMonths);
            Assert.Equal((decimal)reportPrice, report.Value);
            // The report is the only active extra contract.
            Assert.Single(IoC.Resolve<IExtraContractService>().ListOnlyActiveExtraContract(contracted.ExtraContractId));

            Assert.True(AutoContractHelper.SaveDiscountCoupon(1, company.CompanyID, 0, new List<ModuleDiscount> { ModuleDiscount.CreateModuleDiscount("Folha", 0, 10, 0) }));
            var coupon = AutoContractHelper.GetDiscountCoupon(company.CompanyID);
            // With the coupon applied, the Folha contract is priced at 89.1. The Folha plan stored
            // next holds the same value.
            Assert.Equal(89.1, AutoContractHelper.ContractFolha(company, customer, coupon), 6);
            Assert.Equal(89.1m, plans.GetFolhaPlanById(plans.GetCompanyContracted(company.CompanyID).FolhaPlanID.Value).Value);
            Assert.Equal(150, AutoContractHelper.ContractRural(company, customer, null, 800));
            // After ContractRural, the NFe plan's Obs is tagged as rural and as an automatic
            // contract.
            Assert.Equal("{Rural} [Auto-Contrato]", plans.GetNfePlanById(contracted.NfePlanID.Value).Obs);
            AutoContractHelper.SuccessfullyUsedCoupon(company);
            // Once the coupon is marked as used, GetDiscountCoupon returns null for the company.
            Assert.Null(AutoContractHelper.GetDiscountCoupon(company.CompanyID));

            // 239.1 is the two prices just contracted added together: 89.1 for Folha + 150 for
            // Rural.
            var autoContract = new AutoContracts(company.CompanyID, customer.CustomerID, coupon.DiscountCouponId, 239.1, "Folha, Rural", coupon.GetCouponObsText());
            autoContract.SaveUpdate();
            AutoContracts.ConfirmOrDeclineContract(autoContract.AutoContractId, customer.CustomerID, true, "ok");
            Assert.True(AutoContracts.Get(autoContract.AutoContractId).ConfirmAutoContract);

            // Three contract log entries are expected for the company once all these contracts are
            // in place.
            Assert.Equal(3, IoC.Resolve<ICompanyContractLogService>().ListCompanyContractLog(company.CompanyID, null).Count());
        }
    }
}
