/*
 * Copies Vindi bills, invoices, customers and subscriptions into per-branch Mongo collections,
 * then reads those copies to build reports and overdue-bill messages for a company. It also wraps
 * single Vindi calls for discounts, issues, payment profiles and subscription payment methods.
 * Each call reads the branch's integration code from the setting
 * `Contract.Vindi.IntegrationCode.Branch.{branchId}`, calls `VindiPayment(integrationCode)` and
 * blocks with `Task.WaitAll`. The sync loops keep fetching pages until one holds fewer than 50
 * items, pausing 500 ms between pages. The message and report methods read only the Mongo copies,
 * so they see data only as fresh as the last sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Logic.Amazon;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Logging;
using Logic.Payment;
using Logic.Setting;
using Logic.Users;
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Invoices;
using Payment.API.Vindi.Data.Issue;
using Payment.API.Vindi.Data.PaymentProfiles;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Services;
using Payment.API.Vindi.Data.Discounts;
using Payment.API.Vindi.Data.ProductItems;
using Metadata = Payment.API.Vindi.Services.SystemPaymentVindi.Metadata;

namespace Logic.Vindi
{
    public partial class VindiService : IVindiService
    {
        /// <summary>
        /// Syncs bills and then invoices for every branch that `IsSpVindiBranch` rejects. The bill
        /// pass must run before the invoice pass, because invoices overwrite the placeholder
        /// documents it writes. With no dates the filter is empty and everything is fetched. When
        /// both dates are given, the `updated_at` filter replaces the `due_at` one.
        /// </summary>
        public void GetAllBillsAndSaveToMongoDb(DateTime? createdAtDate, DateTime? updatedAtDate)
        {
            var branchEnums = new List<int>();

            foreach (var e in BranchHelper.ListOfBranchs())
            {
                if (!BranchHelper.IsSpVindiBranch(e))
                {
                    branchEnums.Add((int)e);
                }
            }

            var filterQuery = string.Empty;

            if (createdAtDate != null)
                filterQuery = $"due_at>='{createdAtDate:yyyy-MM-dd}'";

            if (updatedAtDate != null)
                filterQuery = $" updated_at>='{updatedAtDate:yyyy-MM-ddTHH:mm}'";


            foreach (var branchId in branchEnums)
            {
                var page = 1;
                var integrationCode = SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}");

                // The invoice pass of the previous branch rewrote the field to `issued_at`, so
                // these replaces switch it back for this branch's bill pass. Example: a
                // createdAt-only run sends `due_at>=…` for bills, then `issued_at>=…` for
                // invoices, then `due_at>=…` again for the next branch.
                if (createdAtDate != null && updatedAtDate == null)
                    filterQuery = filterQuery.Replace("issued_at", "due_at");

                if (updatedAtDate != null)
                    filterQuery = filterQuery.Replace("issued_at", "updated_at");

                IList<BillsResource> listOfBills;

                // The loop stops on the first page with fewer than 50 bills. A last page of
                // exactly 50 costs one more request, and that request ends the loop when it comes
                // back empty.
                do
                {
                    var task = VindiPayment(integrationCode).GetAllBillsAsync(page, filterQuery);
                    // `WaitAll` blocks the calling thread. A failed request surfaces here as an
                    // `AggregateException`, which aborts the whole sync, including the remaining
                    // branches.
                    Task.WaitAll(task);
                    listOfBills = task.Result.Bills;
                    page++;

                    foreach (var bill in listOfBills)
                    {
                        // The bill is filed under the branch that `BranchToPassSpRio` picks for
                        // its customer, which can differ from the branch being paged. `BranchId`
                        // is set to that same value so the stored document matches its collection.
                        var branchPassSp = BranchToPassSpRio(branchId, bill.Customer.Id);
                        bill.BranchId = branchPassSp;
                        IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
                           .UpsertFromVindi(bill, branchPassSp,
                                bill.Id);

                        //Delete the bill if it has some on sp or rio
                        RemoveBillsFromOthersBranchs(bill, branchPassSp);

                        // A placeholder invoice with a null resource, keyed by the bill id, is
                        // written for every bill on an unfiltered run, and on a filtered run only
                        // for bills with no stored invoice yet. The invoice pass below then
                        // overwrites it for bills that have an invoice, so this step must run
                        // before that pass.
                        var invoicemongoObj = new InvoiceMongoObj
                        {
                            Id = bill.Id,
                            InvoicesResource = null
                        };
                        // On a filtered run this reads the target branch's whole invoice
                        // collection once for every bill, so the cost grows with collection size
                        // times page count.
                        if (string.IsNullOrEmpty(filterQuery) ||
                            !IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
                               .AllFromVindi<InvoiceMongoObj>(branchPassSp).Any(i => i.Id == bill.Id))
                            IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
                               .UpsertFromVindi(invoicemongoObj, branchPassSp,
                                    bill.Id);
                    }

                    // The 500 ms pause follows every page. A branch with 20 bill pages and 10
                    // invoice pages sleeps at least 15 seconds.
                    System.Threading.Thread.Sleep(500);

                } while (listOfBills.Count >= 50);


                // Invoices are paged from the first page again with the same integration code.
                page = 1;

                //faturas
                filterQuery = filterQuery.Replace("due_at", "issued_at");
                // With an empty filter both replaces do nothing, and all invoices are fetched.
                filterQuery = filterQuery.Replace("updated_at", "issued_at");
                IList<InvoicesResource> listOfInvoices;
                do
                {
                    var task = VindiPayment(integrationCode).GetAllInvoicesAsync(page, filterQuery);
                    Task.WaitAll(task);

                    listOfInvoices = task.Result.Invoices;
                    page++;
                    foreach (var invoice in listOfInvoices)
                    {
                        // The document is keyed by the invoice's bill id, so it replaces that
                        // bill's placeholder. If two invoices share one bill, the one paged later
                        // is the one that stays.
                        var invoicemongoObj = new InvoiceMongoObj
                        {
                            Id = invoice.Bill.Id,
                            InvoicesResource = invoice
                        };

                        // The branch is chosen again from the invoice's customer, so an invoice
                        // lands in the same branch collection as its bill.
                        var branchPassSp = BranchToPassSpRio(branchId, invoice.Customer.Id);
                        IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
                           .UpsertFromVindi(invoicemongoObj, branchPassSp,
                                invoicemongoObj.Id);

                        RemoveInvoicesFromOthersBranchs(invoicemongoObj, branchPassSp);
                    }

                    System.Threading.Thread.Sleep(500);


                } while (listOfInvoices.Count >= 50);
            }
        }

        /// <summary>
        /// Rebuilds each non-SP branch's customer collection from scratch. All of these collections
        /// are dropped first, before any branch is refetched, so reports run in the meantime see
        /// missing customers.
        /// </summary>
        public void GetAllCustomersAndSaveToMongoDb()
        {
            var branchEnums = new List<int>();
            foreach (var e in BranchHelper.ListOfBranchs())
            {
                if (!BranchHelper.IsSpVindiBranch(e))
                {
                    branchEnums.Add((int)e);
                    // Drop failures are swallowed, so a missing collection does not stop the
                    // rebuild.
                    try
                    {
                        IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
                           .RemoveCollection(new ClientResource(),
                                (int)e);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }

            foreach (var branchId in branchEnums)
            {
                var page = 1;
                var integrationCode = SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}");
                IList<ClientResource> listOfCustomers;
                do
                {
                    // An empty query asks for all customers. Unlike bills, customers are stored
                    // under the branch being paged, with no reassignment.
                    var task = VindiPayment(integrationCode).GetAllCustomerAsync(page, "");
                    Task.WaitAll(task);

                    listOfCustomers = task.Result.Customers;
                    page++;
                    foreach (var customer in listOfCustomers)
                    {
                        IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
                           .UpsertFromVindi(customer, branchId, customer.Id);
                    }

                    System.Threading.Thread.Sleep(500);


                } while (listOfCustomers.Count >= 50);
            }
        }

        /// <summary>
        /// Same drop-then-refill flow as the customer sync, applied to subscriptions.
        /// </summary>
        public void GetAllSubscriptionAndSaveToMongoDb()
        {
            var branchEnums = new List<int>();
            foreach (var e in BranchHelper.ListOfBranchs())
            {
                if (!BranchHelper.IsSpVindiBranch(e))
                {
                    branchEnums.Add((int)e);
                    try
                    {
                        IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
                           .RemoveCollection(new SubscriptionsResource(),
                                (int)e);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }

            foreach (var branchId in branchEnums)
            {
                var page = 1;
                var integrationCode = SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}");
                IList<SubscriptionsResource> listOfSubs;
                do
                {
                    var task = VindiPayment(integrationCode).GetAllSubscriptionAsync(page, "");
                    Task.WaitAll(task);

                    // The page comes from `Subscript`, and the same fewer-than-50 rule ends
                    // paging.
                    listOfSubs = task.Result.Subscript;
                    page++;
                    foreach (var subscription in listOfSubs)
                    {
                        IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
                           .UpsertFromVindi(subscription, branchId, subscription.Id);
                    }

                    System.Threading.Thread.Sleep(500);


                } while (listOfSubs.Count >= 50);
            }
        }

        /// <summary>
        /// Sends a PUT whose body carries only the internal note in the metadata. It then writes
        /// the returned bill into the Mongo copy under the given branch, with no
        /// `BranchToPassSpRio` reassignment. The returned task has already completed, so awaiting
        /// it yields the stored result immediately. Request failures are thrown here as
        /// `AggregateException` rather than through the task.
        /// </summary>
        public Task<BillsSingleResource> UpdateObsInternal(int branchId, string id, string obsInternal)
        {
            var bill = new BillsResourcePost
            {
                Metadata = new Metadata
                {
                    Internal_obs = obsInternal
                }
            };

            var integrationCode = SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}");
            var task = VindiPayment(integrationCode).PutBillsAsync(id, bill);
            Task.WaitAll(task);

            var result = task.Result.Bills;
            result.BranchId = branchId;

            IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
               .UpsertFromVindi(result, branchId, result.Id);

            return task;
        }

        /// <summary>
        /// Reads only the Mongo copies of every non-SP branch, so the result reflects the last
        /// customer sync. A customer stored in several branches appears once per branch. The
        /// projection is lazy and runs when the caller enumerates it.
        /// </summary>
        public IEnumerable<object> ListCustomersVindiReport()
        {
            var customers = new List<ClientResource>();
            foreach (var e in BranchHelper.ListOfBranchs())
            {
                if (BranchHelper.IsSpVindiBranch(e)) continue;

                var customersForBranch = IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.AllFromVindi<ClientResource>((int)e);
                customers.AddRange(customersForBranch);
            }

            return customers
               .Select(client =>
                    new
                    {
                        vindiId = client.Id,
                        name = client.Name,
                        registryCode = client.RegistryCode,
                        email = client.Email,
                        createdAt = client.CreatedAt,
                        updatedAt = client.UpdatedAt
                    });
        }

        /// <summary>
        /// Same flattening as the customer report. The customer fields come out null when a
        /// subscription has no embedded customer.
        /// </summary>
        public IEnumerable<object> ListSubscriptionVindiReport()
        {
            var subscriptions = new List<SubscriptionsResource>();
            foreach (var e in BranchHelper.ListOfBranchs())
            {
                if (BranchHelper.IsSpVindiBranch(e)) continue;

                var subscriptionForBranch = IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.AllFromVindi<SubscriptionsResource>((int)e);
                subscriptions.AddRange(subscriptionForBranch);
            }

            return subscriptions
               .Select(subs =>
                    new
                    {
                        subscriptionId = subs.Id,
                        status = subs.Status,
                        startAt = subs.StartAt,
                        nextBillingAt = subs.NextBillingAt,
                        triggerDay = subs.BillingTriggerDay,
                        customerName = subs.Customer?.Name ?? null,
                        customerId = subs.Customer?.Id ?? null,
                        email = subs.Customer?.Email ?? null,
                        createdAt = subs.CreatedAt,
                        updatedAt = subs.UpdatedAt
                    });
        }

        /// <summary>
        /// Finds the company's oldest overdue bill that is neither paid nor canceled. A bill
        /// canceled because of a bank fee still counts. Only the Mongo copy of the given branch is
        /// searched. Any exception returns false, leaving both outputs empty unless they were
        /// already set.
        /// </summary>
        public bool DisplaingLateBillMessage(int vindiCompanyId, int branchId, out string message, out string linkBill)
        {
            message = string.Empty;
            linkBill = string.Empty;
            try
            {
                BillsResource filterBill;

                //Try to filter a bill after 5 or more days.
                var dayOfToday = DateTime.Now.Date;
                // Example: if today is the 10th, the cutoff is the 6th, so a bill due on the 5th
                // (5 days late) qualifies and one due on the 6th does not.
                var filterDate = dayOfToday.AddDays(-4);
                try
                {
                    filterBill = IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral
                       .AllFromVindi<BillsResource>(branchId)
                       .Where(i => i.Status != "paid" && i.Customer.Id == vindiCompanyId &&
                                    (i.Status != "canceled" || i.CanceledBecauseBankFee) &&
                                    i.OriginalDueAtDate < filterDate)
                       .OrderBy(i => i.OriginalDueAtDate)
                       .FirstOrDefault();

                    if (filterBill == null)
                        return false;

                    // Because the oldest qualifying bill is taken, a company whose oldest bill is
                    // over 65 days late gets no message, even if a newer bill is also late.
                    var diffDays = Math.Round((DateTime.Now.Date - filterBill.OriginalDueAtDate.Value).TotalDays);
                    if (diffDays > 65) return false;


                    // From 5 to 19 days late uses the first setting text and from 20 to 65 the
                    // second. In both, the original due date fills placeholder `{0}`. If
                    // `string.Format` throws, `message` stays empty and the catch returns false.
                    message = diffDays < 20 ? string.Format(SettingService.GetSettingValue("Contract.MessageConsole.First"), filterBill.OriginalDueAtDate.Value) : string.Format(SettingService.GetSettingValue("Contract.MessageConsole.Second"), filterBill.OriginalDueAtDate.Value);
                    linkBill = filterBill.LinkConsoleIxvetec;

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Looks for an unpaid, uncanceled bill whose original due date equals today at midnight.
        /// The equality is exact, so a due date stored with a time of day never matches. When
        /// several bills qualify, the first one Mongo returns is used, with no ordering.
        /// </summary>
        public bool DisplaingBillMessage(int vindiCompanyId, int branchId, out string message, out string linkBill)
        {
            message = string.Empty;
            linkBill = string.Empty;
            try
            {
                BillsResource filterBill;

                var dayOfToday = DateTime.Now.Date;
                try
                {
                    filterBill = IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.AllFromVindi<BillsResource>(branchId)
                       .Where(i => i.Status != "paid" && i.Customer.Id == vindiCompanyId && i.Status != "canceled" && i.OriginalDueAtDate == dayOfToday)
                       .FirstOrDefault();

                    if (filterBill == null)
                        return false;


                    // The on-date text is used as stored; unlike the late messages, it is not
                    // formatted with a date.
                    message = SettingService.GetSettingValue("Contract.MessageConsole.OnDate");
                    linkBill = filterBill.LinkConsoleIxvetec;
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Pushes every non-cancelled company whose `CompanyRepresentId` is 11 or null to Vindi,
        /// one at a time. An exception for one company is logged and the loop moves on.
        /// </summary>
        public void SyncAllCompanies()
        {
            foreach (var c in _context.Companies.Where(i => (i.CompanyRepresentId == 11 || i.CompanyRepresentId == null) && !i.Cancelled))
            {
                try
                {
                    var sended = SyncCompanyWithVindi(c.CompanyID, out var message);
                    Console.WriteLine(c.CompanyID);
                    if (sended)
                    {
                        string msg = $"{DateTime.Now} - {c.CompanyID}, Task:" +
                            $"Sucesso ao sincronizar informações com o VINDI.";
                        IoC.Resolve<ICompanyContractLogService>().AddCompanyContractLog(c.CompanyID, msg);

                        // Waits 9 seconds after a success and 11 after a failure that returned a
                        // message. A false result with an empty message logs nothing and does not
                        // wait.
                        System.Threading.Thread.Sleep(9000);

                    }
                    else if (!string.IsNullOrEmpty(message))
                    {
                        string msg = $"{DateTime.Now} - {c.CompanyID}, Task:" +
                            $"Erro ao sincronizar informações com o VINDI.";
                        IoC.Resolve<ICompanyContractLogService>().AddCompanyContractLog(c.CompanyID, msg);

                        System.Threading.Thread.Sleep(11000);

                    }
                }
                catch (Exception ex)
                {
                    var msg = $"Error Task SyncAllCompanies: Company Name: {c.SocialName}, CompanyId: {c.CompanyID}, Message: {ex.Message}";
                    IoC.Resolve<ILogService>().InsertLog(LogTypeEnum.ErrorGeneral, msg, ex);
                }
            }
        }

        /// <summary>
        /// Requires exactly one non-canceled subscription for the company. It attaches the discount
        /// to the first product item whose product name contains `productName`, using a
        /// case-sensitive match. If no item matches, `First` throws `InvalidOperationException`.
        /// Example: `amount` 10, type "percentage", `cycles` 3 sends `Percentage` 10 for 3 cycles.
        /// </summary>
        public DiscountResource CreateSubscriptionDiscount(int branchId, int vindiCompanyId, string productName, double amount, int cycles, string discountType)
        {
            var listOfSubscription = GetSubscriptionsByQuery(branchId, vindiCompanyId.ToString()).Result.Subscript
               .Where(i => i.Status != "canceled");

            // The filtered sequence is lazy, so `Count`, `Any` and `First` each re-run the status
            // filter over the in-memory list.
            if (listOfSubscription.Count() > 1 || !listOfSubscription.Any())
            {
                throw new Exception(string.Format("Error: More than 1 subscription (or none) for company_id {0}. Please Contact Development", vindiCompanyId));
            }

            var subscription = listOfSubscription.First(i => i.Status != "canceled");
            var discountResource = new DiscountResourcePost();

            // Any type other than "percentage" or "amount" sets neither field but is still sent as
            // `Discount_type`.
            if (discountType == "percentage")
                discountResource.Percentage = amount;
            else if (discountType == "amount")
                discountResource.Amount = amount;

            discountResource.Cycles = cycles;
            discountResource.Discount_type = discountType;
            discountResource.ProductItemId = subscription.ProductItems.First(i => i.Product.Name.Contains(productName)).Id;

            var integrationCode = SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}");
            var task = VindiPayment(integrationCode).PostDiscount(discountResource);
            Task.WaitAll(task);

            return task.Result.Discount;
        }

        /// <summary>
        /// Gathers the discount ids from every product item of every non-canceled subscription. It
        /// then fetches each discount from Vindi with one blocking request per id, so N discounts
        /// cost N requests. If there are no subscriptions, the result is an empty list.
        /// </summary>
        public List<DiscountResource> ListDiscountForSubscription(int branchId, int vindiCompanyId)
        {
            var listOfSubscription = GetSubscriptionsByQuery(branchId, vindiCompanyId.ToString()).Result.Subscript
               .Where(i => i.Status != "canceled");

            var listDiscounts = new List<DiscountResource>();

            listOfSubscription.ToList().ForEach(i => i.ProductItems.ToList().ForEach(o => o.Discounts.ToList().ForEach(d =>
            {
                var integrationCode = SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}");
                var task = VindiPayment(integrationCode).GetDiscount(d.Id);
                Task.WaitAll(task);
                listDiscounts.Add(task.Result.Discount);
            })));


            return listDiscounts;
        }

        public List<IssueResource> BillsIssuesByQuery(string query, int branchId)
        {
            var integrationCode = SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}");
            // The query string is passed to Vindi unchanged, so the caller must supply it already
            // encoded.
            var task = VindiPayment(integrationCode).GetAllIssueAsync(query);
            Task.WaitAll(task);

            return task.Result.Issue.ToList();
        }

        /// <summary>
        /// Blocks until the delete request finishes and ignores the response body. A failed request
        /// surfaces as an exception from `WaitAll`.
        /// </summary>
        public void DesactivateDiscount(int branchId, int discountId)
        {
            var integrationCode = SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}");
            var task = VindiPayment(integrationCode).DeleteDiscount(discountId);
            Task.WaitAll(task);
        }

        /// <summary>
        /// Creates a credit-card payment profile for the company's Vindi customer, then verifies
        /// it. A profile that fails verification is deleted again, so only verified cards stay
        /// registered. `paymentProfileId` is set only on the verified path. `status` holds HTML for
        /// display.
        /// </summary>
        public bool AddingNewCreditCard(string creditName, string creditExpiration, string creditNumber, string cardCode, string creditFlag, Company currentCompany, out int? paymentProfileId, out string status)
        {
            paymentProfileId = null;
            var success = false;
            try
            {
                // A company without a branch uses branch 0 for the settings key and the Mongo
                // collection.
                var branchId = currentCompany.BranchID ?? 0;
                //CreditCard
                var paymentProfilePost = new PaymentProfileResourcePost
                {
                    Holder_name = creditName.Trim(),
                    CardExpiration = creditExpiration.Trim(),
                    CardNumber = creditNumber.Trim(),
                    CardCvv = cardCode.Trim(),
                    PaymentCompanyCode = creditFlag.Trim(),
                    PaymentMethodCode = "credit_card",
                    CustomerId = Convert.ToInt32(currentCompany.VindiCompanyID)
                };

                var profileResource = PostPaymentProfile(branchId, paymentProfilePost);

                if (profileResource != null)
                {
                    if (VerifyPaymentProfile(branchId, profileResource.Id.ToString()))
                    {
                        paymentProfileId = profileResource.Id;

                        // When `VindiCurrentPaymentProfileID` equals 10, the company's local
                        // payment type is also switched to credit card. For other values only the
                        // Vindi profile is created.
                        if (currentCompany.VindiCurrentPaymentProfileID == 10)
                        {
                            IoC.Resolve<ICompanyService>().UpdateVindiProfilePayment(currentCompany.CompanyID, Payment.EnumPaymentType.CreditCard);
                        }

                        status = "<strong>Cartão de Crédito</strong> cadastrado com Sucesso!";
                        success = true;
                    }
                    else
                    {
                        DeletePaymentProfile(branchId, profileResource.Id.ToString());
                        status = "<strong>Cartão de Crédito</strong> não cadastrado! Não foi possível validar o cartão na entidade emissora. Por favor, verifique se as informações foram preenchidas corretamente.";
                    }
                }
                else
                {
                    status = "<strong>Cartão de Crédito</strong> não cadastrado. Por favor, entre em contato com o nosso suporte.";
                }
            }

            catch (Exception ex)
            {
                // A null input field throws here via `Trim()`. Only the inner exception's message
                // is appended, so an exception without one adds nothing.
                status = "<strong>Cartão de Crédito</strong> não cadastrado. Por favor, entre em contato com o nosso suporte. " + ex.InnerException?.Message;
            }

            return success;
        }

        /// <summary>
        /// Applies one payment-method change to every subscription returned for the company. Credit
        /// card uses the fixed code `credit_card`. Otherwise the code comes from a branch setting,
        /// picked by whether the company's payment rule needs an invoice. `PaymentRulesId.Value`
        /// throws when the company has no payment rule. The method returns true unless an exception
        /// is thrown, because `PutSubscription` results are not checked.
        /// </summary>
        public bool UpdateSubscriptionPayment(Company currentCompany, bool isCreditCard, int? paymentProfileId)
        {
            var branchId = currentCompany.BranchID ?? 0;
            var subscription = GetAllSubscriptionsByCompVindiId(currentCompany).Result.Subscript;
            var paymentMethodCode = SettingService.GetSettingValue(GetPaymentById(currentCompany.PaymentRulesId.Value).NeedsInvoice
                ? $"Contract.CompanyDefault.PaymentMethod{currentCompany.BranchID}"
                : $"Contract.CompanyDefault.WithoutNfse.PaymentMethod{currentCompany.BranchID}");

            var subscriptionResourcePut = new SubscriptionsResourcePut
            {
                PaymentMethodCode = isCreditCard ? "credit_card" : paymentMethodCode
            };

            // Without a profile id the PUT carries only the payment method code.
            if (paymentProfileId.HasValue)
            {
                subscriptionResourcePut.paymentProfile = new PaymentProfilePost { Id = paymentProfileId.Value };
            }

            foreach (var sub in subscription)
            {
                PutSubscription(sub.Id.ToString(), branchId.ToString(), subscriptionResourcePut);
            }

            return true;
        }

        /// <summary>
        /// Builds the card label shown for a company. It uses the Mongo copy first, unless
        /// `forceGetFromVindi` is set. Otherwise it queries Vindi and stores any active card
        /// profile it finds, so later calls can answer from Mongo. Any exception is reported as no
        /// card registered.
        /// </summary>
        public string CreditCardLabel(Company company, bool forceGetFromVindi, out bool creditCardRegistered)
        {
            try
            {
                var branchId = company.BranchID ?? 0;

                var paymentProfileLocal = IoC.Resolve<IAWSnMongoDBFactory>()
                   .MongoDbGeneral.AllFromVindi<PaymentProfileResource>(branchId)
                   .FirstOrDefault(y => y.Customer.Id == company.VindiCompanyID && y.PaymentMethod.Code == "credit_card" &&
                                        y.Status == "active");

                if (paymentProfileLocal != null && !forceGetFromVindi)
                {
                    creditCardRegistered = true;
                    return $" Cartão Cadastrado - {paymentProfileLocal.HolderName} / **** {paymentProfileLocal.CardNumberLastFour}";
                }

                // `%3D` is the percent-encoded `=`, so the query becomes `customer_id=<id>` once
                // decoded by the API.
                var query = "customer_id%3D" + company.VindiCompanyID;
                // `.Result` blocks on the request. The null-conditional operators turn a missing
                // response or list into "not registered" instead of throwing.
                var profile = GetPaymentProfileByQuery(branchId, query).Result?.PaymentProfiles
                   ?.FirstOrDefault(y => y.PaymentMethod.Code == "credit_card" && y.Status == "active");
                if(profile != null)
                {
                    IoC.Resolve<IAWSnMongoDBFactory>()
                       .MongoDbGeneral.UpsertFromVindi(profile, branchId, profile.Id);

                    creditCardRegistered = true;
                    return $" Cartão Cadastrado - {profile.HolderName} / **** {profile.CardNumberLastFour}";
                }

                creditCardRegistered = false;
                return " Cartão não Cadastrado";
            }
            catch (Exception ex)
            {
                creditCardRegistered = false;
                return " Cartão não Cadastrado";
            }
        }
    }
}
