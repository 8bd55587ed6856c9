/*
 * Issues a service invoice through INfeIoService for a Recife company, then checks the stored
 * invoice, the mail sent for it, its PDF and XML, and its cancellation. First the issuer company
 * is registered with the invoice endpoint, and its id is the key every later service call uses.
 * The customer's address and payment rule are saved before the company is reloaded, because
 * issuing reads the city and the billing email from it. The last step shows that an unknown city
 * name makes issuing fail with a message.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Logic.Infrastructure;
using Logic.Payment;
using Logic.Users;
using Logic.Vindi;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Logic.Tests
{
    public class NfeIoServiceTests
    {
        [SkippableFact]
        public void ServiceInvoiceIsIssuedMailedDownloadedAndDeleted()
        {
            LogicEnvironment.Start();
            // The issuer's company as registered on NFe.io's own site.
            string issuer;
            // The issuer is posted to the companies endpoint under LogicEnvironment.StandIns, and
            // the id inside the reply's companies object is kept.
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                issuer = (string)JObject.Parse(client.UploadString(LogicEnvironment.StandIns + "nfeio/v1/companies?api_key=local-nfeio-key",
                    "{\"name\":\"Ixvetec Serviços Ltda\",\"federalTaxNumber\":63000009000112,\"email\":\"nfse@ixvetec.test\"}"))["companies"]["id"];
            var customer = LogicEnvironment.NewCurrentCustomer("63000005000134");
            string status;
            IoC.Resolve<ICompanyService>().SaveAddress(customer.CompanyID, new Data.Address { ZipCode = "50030-230", Street1 = "Avenida Marquês de Olinda", Number = "100", Neighborhood = "Recife", City = "Recife", State = "PE" }, out status);
            // The financial email saved here is the address the invoice mail is sent to below.
            IoC.Resolve<IBillingServiceV2>().SaveUpdatePaymentRule(customer.CompanyID, new Data.PaymentRule { VindiEmails1 = "financeiro@tintas.test", FirstBillingMonth = DateTime.Today });
            // The company is read in a fresh request so it carries the saved address; the branch
            // is set on that copy afterwards.
            var company = LogicEnvironment.InNewRequest(() => IoC.Resolve<ICompanyService>().GetCompanyByID(customer.CompanyID));
            company.BranchID = (int)EnumBranch.Recife;

            var service = IoC.Resolve<INfeIoService>();
            string invoiceId;
            // Status is the assertion message, so a failed issue shows the service's reason.
            Assert.True(service.CreateNfSeSingle(company, customer, issuer, "Implantação do Cofre", "R$ 1.350,00", "27,00", out status, out invoiceId), status);
            var invoice = service.GetInvoiceById(issuer, invoiceId).Result;
            // The text "R$ 1.350,00" comes back as 1350 and "27,00" as 27 withheld.
            Assert.Equal(1350, invoice.ServicesAmount);
            Assert.Equal(27, invoice.IssAmountWithheld);
            // The given description is prefixed with a fixed service text.
            Assert.Equal("Serviços de armazenamento de documentos fiscais - Implantação do Cofre", invoice.Description);
            // The borrower's city code is looked up from the address city.
            Assert.Equal("2611606", invoice.Borrower.Address.City.Code);
            // Issuing also stores one service invoice for the company that holds the returned id.
            Assert.Equal(invoiceId, IoC.Resolve<IBillingServiceV2>().ListServiceInvoiceByCompId(company.CompanyID).Single().NfseIdNfeIo);

            Assert.Equal("financeiro@tintas.test", service.SendEmailInvoice(issuer, invoiceId).Result);
            // Sending writes exactly one mail file into that folder, addressed to the billing
            // email.
            Assert.Contains("To: financeiro@tintas.test", File.ReadAllText(Directory.GetFiles(LogicEnvironment.Folder("standins/nfeio-mail")).Single()));
            // A PDF begins with the four bytes "%PDF".
            Assert.Equal("%PDF", Encoding.ASCII.GetString(service.GetNfseDocumentPdf(issuer, invoiceId).Result, 0, 4));
            Assert.Contains("<Discriminacao>Serviços de armazenamento de documentos fiscais - Implantação do Cofre</Discriminacao>", Encoding.UTF8.GetString(service.GetNfseDocumentXml(issuer, invoiceId).Result));

            service.DeleteInvoiceById(issuer, invoiceId);
            // Deleting cancels the invoice; it can still be read, with status Cancelled.
            Assert.Equal(global::Payment.API.NFe.IO.Enum.EnumServiceInvoiceResourceStatus.Cancelled, service.GetInvoiceById(issuer, invoiceId).Result.Status);

            // A city that is not in the municipio table stops the issue before NFe.io is called.
            company.Addresses.First().City = "Recifeee";
            Assert.False(service.CreateNfSeSingle(company, customer, issuer, "x", "10,00", "", out status, out invoiceId));
            Assert.StartsWith("Por favor verifique se o nome da cidade", status);
        }
    }
}
