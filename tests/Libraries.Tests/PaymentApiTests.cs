/*
 * Runs the payment client classes end to end against a local HTTP server process. PaymentStandIns
 * picks a free loopback port, starts Servers.exe on it (through mono when running on Mono), waits
 * until it accepts connections, hands out clients whose base URLs point at it, and kills it on
 * Dispose. xUnit builds one PaymentStandIns for all tests in PaymentApiTests, so every test shares
 * the server's data, and each test uses its own registry code and product names. Extra POST routes
 * under vindi/test/ seed products and payment methods and mark bills paid.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Payment.API.NFe.IO;
using Payment.API.NFe.IO.Service;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Charges;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Plan;
using Payment.API.Vindi.Data.Product;
using Payment.API.Vindi.Data.ProductItems;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Exception;
using Payment.API.Vindi.Services;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// Starts the stand-in servers program (stubs/Servers) in its own process on a free local port
    /// for the Vindi and NFe.io clients of 007, and stops it afterwards.
    /// </summary>
    public class PaymentStandIns : IDisposable
    {
        /// <summary>
        /// The server process, started in the constructor and killed in Dispose.
        /// </summary>
        private readonly Process server;

        public PaymentStandIns()
        {
            // Binding to port 0 lets the OS choose a free loopback port. The listener is stopped
            // at once so the server process can bind that same number. Url becomes the loopback
            // base address with that port and a trailing slash, which Vindi() and NfeIo() extend
            // with vindi and nfeio.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Servers.exe");
            // Mono.Runtime exists only under Mono. There the program is started as an argument of
            // mono with its path quoted, and the base URL follows as the server's argument in both
            // cases. UseShellExecute = false launches the executable itself rather than going
            // through the shell.
            bool mono = Type.GetType("Mono.Runtime") != null;
            server = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : string.Empty) + Url) { UseShellExecute = false });
            // Polls up to 100 times, 100 ms apart (about 10 s of sleeping), and returns from the
            // constructor on the first successful TCP connect. If none succeeds the constructor
            // still returns, and the failure shows up in the first client call.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            // Kill ends the server without a shutdown, and Dispose then frees the Process handle.
            server.Kill();
            server.Dispose();
        }

        public string Url { get; }

        /// <summary>
        /// Each call builds a new client, but all of them talk to the same server, so data made
        /// through one is visible to the others.
        /// </summary>
        public SystemPaymentVindi Vindi()
        {
            return new SystemPaymentVindi { BaseUrl = Url + "vindi", AuthorizationKey = "test-key" };
        }

        public SystemNfeIo NfeIo()
        {
            return new SystemNfeIo { BaseUrlNfeIo = Url + "nfeio", AuthorizationKeyNfeIo = "api_key=test-key" };
        }

        /// <summary>Stand-in-only routes: seeding the catalog, marking a bill paid.</summary>
        public string PostStandIn(string path, string json = "{}")
        {
            // The UTF-8 encoding keeps accented names such as Implantação intact in the request
            // body. UploadString sends a POST and returns the response body as text.
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(Url + "vindi/test/" + path, json);
            }
        }

        public int SeedProduct(string name)
        {
            // The name is placed into the JSON text as is, so it must hold no quote or backslash.
            // The reply is expected to be an object with a product member, whose id is returned.
            return Newtonsoft.Json.Linq.JObject.Parse(PostStandIn("products", "{\"name\":\"" + name + "\",\"status\":\"active\"}"))["product"].Value<int>("id");
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit create one PaymentStandIns before the first test of this class,
    /// pass it to every test instance, and dispose it after the last.
    /// </summary>
    public class PaymentApiTests : IClassFixture<PaymentStandIns>
    {
        private readonly PaymentStandIns standIns;

        public PaymentApiTests(PaymentStandIns standIns)
        {
            this.standIns = standIns;
        }

        /// <summary>
        /// Builds one product line with quantity 1 at the given per-unit price. It serves for
        /// subscription items and bill items alike.
        /// </summary>
        private static ProductResourcePost Item(int productId, double price)
        {
            return new ProductResourcePost { ProductId = productId, Quantity = 1, PricingSchema = new PricingSchemaPost { Price = price, SchemaType = "per_unit" } };
        }

        /// <summary>
        /// Creates a customer with fixed contact data and the given registry code, and returns the
        /// id the server assigns. Callers pass a registry code no other test uses, so filtered
        /// lookups find only their own customer.
        /// </summary>
        private async Task<int> NewCustomer(SystemPaymentVindi vindi, string registryCode)
        {
            ClientSingleResource customer = await vindi.PostCustomerAsync(new ClientResourcePost
            {
                Name = "Contabilidade Exemplo Ltda",
                Email = "financeiro@example.com",
                RegistryCode = registryCode,
                Address = new Payment.API.Vindi.Data.Customers.Address { Street = "Rua A", Number = "10", ZipCode = "01001000", City = "São Paulo", State = "SP", Country = "BR" },
                Phone = new System.Collections.Generic.List<PhonePost> { new PhonePost { PhoneType = "mobile", Number = "5511987654321" } },
                Metadata = new SystemPaymentVindi.Metadata { Email_cc = "dono@example.com", BankSlipDueDay = 5 }
            });
            return customer.Clients.Id;
        }

        [Fact]
        public async Task Vindi_CustomerWithSubscriptionAndProductItems_IsListedAndFetched()
        {
            SystemPaymentVindi vindi = standIns.Vindi();
            int cofre = standIns.SeedProduct("Cofre"), nfe = standIns.SeedProduct("NF-e");
            // A monthly plan billed on day 5 of each month; its name comes back later through the
            // subscription.
            PlansSingleResource plan = await vindi.PostPlanAsync(new PlansResourcePost { Name = "IXVETEC", Interval = "months", IntervalCount = 1, BillingTriggerType = "day_of_month", BillingTriggerDay = 5 });
            int customerId = await NewCustomer(vindi, "11222333000181");

            // The subscription starts with the Cofre item only. The NF-e item is attached
            // afterwards through the product-items endpoint, and the last assertion expects both,
            // in that order.
            SubscriptionsSingleResource created = await vindi.PostSubscriptionAsync(new SubscriptionsResourcePost
            {
                PlanId = plan.Plans.Id,
                CustomerId = customerId,
                PaymentMethodCode = "bank_slip",
                BillingTriggerType = "day_of_month",
                BillingTriggerDay = 5,
                ProductItems = new System.Collections.Generic.List<ProductResourcePost> { Item(cofre, 99.9) },
                Metadata = new SystemPaymentVindi.Metadata { DescNfse = "Mensalidade" }
            });
            await vindi.PostProdItemsAsync(new ProdItemsResourcePost { ProductId = nfe, SubscriptionId = created.Subscriptions.Id, Quantity = 1, PricingSchema = new PricingSchemaPost { Price = 49.9 } });

            // The filter is the URL-encoded form of registry_code=..., with %3D standing for '='.
            // Because registry codes differ per test, exactly this one customer is expected even
            // though the server is shared.
            ClientCollectionResource customers = await vindi.GetAllCustomerAsync(1, "registry_code%3D11222333000181");
            Assert.Equal(new[] { customerId }, customers.Customers.Select(c => c.Id));
            SubscriptionsCollectionResource subscriptions = await vindi.GetAllSubscriptionAsync(1, customerId.ToString());
            Assert.Equal(new[] { created.Subscriptions.Id }, subscriptions.Subscript.Select(s => s.Id));
            // Two methods are seeded so the code filter has something to exclude: only credit_card
            // may come back.
            standIns.PostStandIn("payment_methods", "{\"code\":\"bank_slip\"}");
            standIns.PostStandIn("payment_methods", "{\"code\":\"credit_card\"}");
            Assert.Equal(new[] { "credit_card" }, (await vindi.GetAllPayment("code%3Dcredit_card")).Payment.Select(p => p.Code));
            // FromJson is checked on its own to show that public_name maps to Public_name.
            Assert.Equal("Boleto", Payment.API.Vindi.Data.Payment.PaymentResource.FromJson("{\"public_name\":\"Boleto\"}").Public_name);

            ClientResource customer = (await vindi.GetCustomerAsync(customerId.ToString())).Clients;
            Assert.Equal("financeiro@example.com", customer.Email);
            // Single throws unless exactly one phone came back, namely the one sent in
            // NewCustomer.
            Assert.Equal("5511987654321", customer.Phone.Single().Number);
            SubscriptionsResource subscription = (await vindi.GetSubscriptionAsync(created.Subscriptions.Id.ToString())).Subscriptions;
            Assert.Equal("active", subscription.Status);
            Assert.Equal("IXVETEC", subscription.Plan.Name);
            Assert.Equal(customerId, subscription.Customer.Id);
            Assert.Equal("Mensalidade", subscription.Metadata.DescNfse);
            // Names come through each item's nested Product, in the order the items were added.
            Assert.Equal(new[] { "Cofre", "NF-e" }, subscription.ProductItems.Select(i => i.Product.Name));
        }

        [Fact]
        public async Task Vindi_BillAndItsCharge_AreUnpaidUntilMarkedPaid()
        {
            SystemPaymentVindi vindi = standIns.Vindi();
            int setup = standIns.SeedProduct("Implantação");
            int customerId = await NewCustomer(vindi, "44555666000172");

            BillsResource bill = (await vindi.PostBillsAsync(new BillsResourcePost
            {
                CustomerId = customerId,
                PaymentMethodCode = "bank_slip",
                BillItems = new System.Collections.Generic.List<ProductResourcePost> { Item(setup, 150) }
            })).Bills;
            // Single requires the bill to carry exactly one charge, and that charge is then
            // fetched on its own by id.
            ChargesResource charge = (await vindi.GetChargesAsync(bill.Charges.Single().Id.ToString())).Charges;

            Assert.Equal("pending", bill.Status);
            Assert.Equal("pending", charge.Status);
            // 150 is the single item's price times its quantity of 1.
            Assert.Equal(150, charge.AmountVal);
            Assert.Null((await vindi.GetBillsAsync(bill.Id.ToString())).Bills.PaidAtDate);

            standIns.PostStandIn("bills/" + bill.Id + "/pay");
            BillsResource paid = (await vindi.GetBillsAsync(bill.Id.ToString())).Bills;
            Assert.Equal("paid", paid.Status);
            // The comparison is with DateTime.Today, so the paid date must be today's date with no
            // time of day.
            Assert.Equal(DateTime.Today, paid.PaidAtDate);
        }

        [Fact]
        public async Task Vindi_BillKeepsItsOriginalDueDateAndBankFeeCancellationInMetadata()
        {
            SystemPaymentVindi vindi = standIns.Vindi();
            int setup = standIns.SeedProduct("Treinamento");
            int customerId = await NewCustomer(vindi, "77888999000155");
            BillsResource bill = (await vindi.PostBillsAsync(new BillsResourcePost
            {
                CustomerId = customerId,
                PaymentMethodCode = "bank_slip",
                DueAt = "2030-03-10",
                BillItems = new System.Collections.Generic.List<ProductResourcePost> { Item(setup, 80) }
            })).Bills;

            // Moving the charge's due date to 2030-03-20 is what the bill's DueAtDate is expected
            // to follow below. The original 2030-03-10 survives only through the Date_original
            // metadata written next.
            await vindi.PutChargesAsync(bill.Charges[0].Id.ToString(), new ChargesResourcePost { DueAt = "2030-03-20", Installments = 1 });
            await vindi.PutBillsAsync(bill.Id.ToString(), new BillsResourcePost { Metadata = new SystemPaymentVindi.Metadata { Date_original = "2030-03-10" } });
            // Deleting cancels the bill with the given reason text. The bill still exists
            // afterwards and can still be updated, as the next call relies on.
            await vindi.DeleteBillsAsync(bill.Id.ToString(), "taxa bancária");
            // true.ToString() gives the text True. This update sends only the bank-fee flag, so
            // the OriginalDueAtDate assertion requires the server to keep the Date_original
            // written earlier.
            BillsResource moved = (await vindi.PutBillsAsync(bill.Id.ToString(), new BillsResourcePost { Metadata = new SystemPaymentVindi.Metadata { Cancelled_bank_maintenance = true.ToString() } })).Bills;

            Assert.Equal(new DateTime(2030, 3, 20), moved.DueAtDate);
            Assert.Equal(new DateTime(2030, 3, 10), moved.OriginalDueAtDate);
            Assert.Equal("canceled", moved.Status);
            Assert.True(moved.CanceledBecauseBankFee);
            Assert.False(moved.IsMensal);
            // AmountCharge is the single item's price of 80.
            Assert.Equal(80, moved.AmountCharge);
        }

        [Fact]
        public async Task NfeIo_ServiceInvoice_IsIssuedFetchedDownloadedAndCancelled()
        {
            SystemNfeIo nfeIo = standIns.NfeIo();
            // The company is found again by searching on its tax number as text, which must give
            // the same id.
            string companyId = (await nfeIo.PostCompaniesAsync(new CompanyResource { Name = "Prestadora Exemplo Ltda", FederalTaxNumber = 12345678000195, Email = "nfse@example.com" })).Companies.Id;
            Assert.Equal(companyId, (await nfeIo.GetCompaniesAsync("12345678000195")).Companies.Id);

            // ServicesAmount 250.5 less IssAmountWithheld 5 gives the AmountNet of 245.5 asserted
            // below.
            var message = new ServiceInvoiceIssueMessage { CityServiceCode = "0107", Description = "Licença de uso (junho)", ServicesAmount = 250.5, IssAmountWithheld = 5 };
            // Borrower and its Address.City are set member by member, so the message must already
            // create them.
            message.Borrower.Name = "Tomadora Exemplo SA";
            message.Borrower.FederalTaxNumber = 98765432000110;
            message.Borrower.Email = "contas@example.com";
            message.Borrower.Address.City.Name = "São Paulo";
            message.Borrower.Address.City.Code = "3550308";
            ServiceInvoiceResource first = await nfeIo.PostInvoicesAsync(companyId, message);
            // The same message posted twice gives two invoices, numbered 1 and 2 for this new
            // company.
            ServiceInvoiceResource second = await nfeIo.PostInvoicesAsync(companyId, message);

            Assert.Equal(new int?[] { 1, 2 }, new[] { first.Number, second.Number });
            ServiceInvoiceResource fetched = await nfeIo.GetInvoicesAsync(companyId, first.Id);
            Assert.Equal("Tomadora Exemplo SA", fetched.Borrower.Name);
            Assert.Equal(245.5, fetched.AmountNet);
            Assert.Equal(2, (await nfeIo.GetAllInvoicesAsync(companyId, 50, 1)).ServiceInvoices.Count);

            // The XML is decoded as UTF-8, and elements are matched on LocalName so the document's
            // namespace doesn't matter.
            XDocument xml = XDocument.Parse(Encoding.UTF8.GetString(await nfeIo.GetDocumentXmlInvoicesAsync(companyId, first.Id)));
            Assert.Equal("1", xml.Descendants().First(e => e.Name.LocalName == "Numero").Value);
            Assert.Equal("Licença de uso (junho)", xml.Descendants().First(e => e.Name.LocalName == "Discriminacao").Value);
            // The PDF bytes are decoded with code page 1252, so the accented description must be
            // stored in that code page. Parentheses in PDF string literals are backslash-escaped,
            // hence the \( and \) in the expected text.
            string pdf = Encoding.GetEncoding(1252).GetString(await nfeIo.GetDocumentPdfInvoicesAsync(companyId, first.Id));
            Assert.StartsWith("%PDF-1.4", pdf);
            Assert.Contains("Licença de uso \\(junho\\)", pdf);

            // Deleting cancels the invoice rather than removing it: it can still be fetched, and
            // it then has CancelledOn set.
            await nfeIo.DeleteInvoicesAsync(companyId, first.Id);
            ServiceInvoiceResource cancelled = await nfeIo.GetInvoicesAsync(companyId, first.Id);
            Assert.Equal(Payment.API.NFe.IO.Enum.EnumServiceInvoiceResourceStatus.Cancelled, cancelled.Status);
            Assert.NotNull(cancelled.CancelledOn);
            // After cancellation, the XML's root gains an NfseCancelamento child in the same
            // namespace as the root of the XML fetched earlier.
            Assert.Contains(xml.Root.Name.Namespace + "NfseCancelamento", XDocument.Parse(Encoding.UTF8.GetString(await nfeIo.GetDocumentXmlInvoicesAsync(companyId, first.Id))).Root.Elements().Select(e => e.Name));
        }

        [Fact]
        public async Task ApiErrorAnswers_SurfaceAsTheClientsExceptions()
        {
            SystemPaymentVindi vindi = standIns.Vindi();
            // A 404 answer surfaces as VindException, with the status code as text.
            VindException notFound = await Assert.ThrowsAsync<VindException>(() => vindi.GetCustomerAsync("999999"));
            Assert.Equal("404", notFound.StatusCode);
            VindException invalid = await Assert.ThrowsAsync<VindException>(() => vindi.PostSubscriptionAsync(new SubscriptionsResourcePost { CustomerId = 999999, PlanId = 1 }));
            Assert.Equal("422", invalid.StatusCode);
            // ResponseStr on the client keeps the body of the last response. It is read right
            // after the failing call and must name the offending field.
            Assert.Contains("customer_id", vindi.ResponseStr);

            SystemNfeIo nfeIo = standIns.NfeIo();
            // The NFe.io client raises SwaggerException instead, also carrying the code as text.
            SwaggerException missing = await Assert.ThrowsAsync<SwaggerException>(() => nfeIo.GetInvoicesAsync("no-company", "no-invoice"));
            Assert.Equal("404", missing.StatusCode);
        }
    }
}
