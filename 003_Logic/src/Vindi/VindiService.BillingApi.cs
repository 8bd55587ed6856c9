/*
 * Wraps the Vindi billing API for one branch at a time. Each call reads the branch's integration
 * code from the setting "Contract.Vindi.IntegrationCode.Branch.{id}", passes it to VindiPayment,
 * and blocks on the returned task with Task.WaitAll before reading its Result. Bills and invoice
 * wrappers are mirrored in a MongoDB store keyed by branch and bill id. Reads use that copy unless
 * asked to go to Vindi, and writes upsert whatever Vindi returns. The private helpers compute
 * billing-day offsets, default subscription payloads, Portuguese status labels, lateness and the
 * total of active plan modules for the public methods.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Logic.Amazon;
using Payment.API.Vindi;
using Payment.API.Vindi.Data;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Charges;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Invoices;
using Payment.API.Vindi.Data.PaymentProfiles;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Data.Transactions;
using Metadata = Payment.API.Vindi.Services.SystemPaymentVindi.Metadata;
using Logic.Data;
using Logic.Payment;
using Logic.Setting;
using Logic.Infrastructure;

namespace Logic.Vindi
{
    public partial class VindiService
    {
        #region Private methods

        /// <summary>
        /// Blocks until the customer lookup finishes and returns the completed task. A faulted task
        /// makes Task.WaitAll throw an AggregateException here rather than at the caller's Result
        /// access.
        /// </summary>
        private Task<ClientSingleResource> GetCompanyByVindiId(int branchId, string id)
        {
            Task<ClientSingleResource> task = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).GetCustomerAsync(id);
            Task.WaitAll(task);

            return task;
        }

        /// <summary>
        /// Counts the days from the bill-creation day to the pay day, wrapping into the next month
        /// by the current month's length. For example, creation on day 25 and pay day 5 in a 30-day
        /// month gives 30 - 25 + 5 = 10; creation on day 5 and pay day 10 gives 5; equal days give
        /// 0.
        /// </summary>
        private int BillDays(PaymentRule paymentRules)
        {
            int daySolution = paymentRules.DayOfBillCreation;
            int payDay = paymentRules.PayDay;
            int billDays = 0;
            if (daySolution == payDay)
            {
                billDays = 0;
            }

            if (daySolution > payDay)
            {
                var date = DateTime.Now;
                billDays = DateTime.DaysInMonth(date.Year, date.Month) - daySolution + payDay;
            }

            if (daySolution < payDay)
            {
                billDays = payDay - daySolution;
            }

            return billDays;
        }

        /// <summary>
        /// Steps back from a module-specific pay day by the gap BillDays computes to find that
        /// module's creation day. For example, pay day 3 with a gap of 10 gives -7, which the wrap
        /// below turns into 23 in a 30-day month.
        /// </summary>
        private int BillDaysSeparated(PaymentRule paymentRules, int daySolution)
        {
            int billDays = daySolution - BillDays(paymentRules);

            // A result of zero or below means the creation day falls in the previous month, so it
            // is wrapped by the current month's length.
            if (billDays <= 0)
            {
                var date = DateTime.Now;
                billDays = DateTime.DaysInMonth(date.Year, date.Month) + billDays;
            }

            return billDays;
        }

        /// <summary>
        /// Builds a subscription payload for the company's Vindi customer. It reads the customer id
        /// from the first result of an id query, so that query must return at least one customer.
        /// </summary>
        private SubscriptionsResourcePost InitializerSubscriptionDefault(Company company, PaymentRule paymentRules)
        {
            var subc = new SubscriptionsResourcePost();

            //Customer
            var allClientsQuery = $"id%3D{company.VindiCompanyID}";
            Task<ClientCollectionResource> singleClientsTask = GetCompanyByQuery(company.BranchID.Value,allClientsQuery);

            // The rule's ExternalCode becomes the NFS-e description in metadata, with null
            // replaced by an empty string.
            var meta = new global::Payment.API.Vindi.Services.SystemPaymentVindi.Metadata();

            meta.DescNfse = paymentRules.ExternalCode ?? string.Empty;

            subc.Metadata = meta;

            // The "u" format writes the universal sortable pattern ending in Z. It does not
            // convert the value to UTC.
            subc.StartAt = $"{paymentRules.FirstBillingMonth:u}";

            subc.CustomerId = singleClientsTask.Result.Customers[0].Id;

            // Profile id 0 takes the branch's default payment method, chosen by whether the rule
            // needs an invoice, and bills on the creation day. The branch id is appended directly
            // to the setting key, with no dot.
            if (company.VindiCurrentPaymentProfileID == 0)
            {
                subc.PaymentMethodCode = paymentRules.NeedsInvoice
                    ? SettingService.GetSettingValue(
                        $"Contract.CompanyDefault.PaymentMethod{ company.BranchID}")
                    : SettingService.GetSettingValue(
                        $"Contract.CompanyDefault.WithoutNfse.PaymentMethod{company.BranchID}");

                subc.BillingTriggerDay = paymentRules.DayOfBillCreation;
            }

            // Profile id 10 forces credit card, bills on the pay day and attaches the first active
            // payment profile found for the customer. Any other profile id leaves the payment
            // method and trigger day unset.
            if (company.VindiCurrentPaymentProfileID == 10)
            {
                subc.PaymentMethodCode = "credit_card";
                subc.BillingTriggerDay = paymentRules.PayDay;

                var query = $"customer_id%3D{company.VindiCompanyID}%20status%3Dactive";

                Task<PaymentProfileCollectionResource> paymentProfileTask =
                    GetPaymentProfileByQuery(company.BranchID.Value, query);

                if (paymentProfileTask.Result.PaymentProfiles.Count > 0)
                {
                    var paymentProfile = new PaymentProfilePost
                    {
                        Id = paymentProfileTask.Result.PaymentProfiles[0].Id
                    };

                    subc.paymentProfile = paymentProfile;
                }
            }

            subc.BillingTriggerType = "day_of_month";

            return subc;
        }

        /// <summary>
        /// Translates Vindi bill status codes to Portuguese labels. Unknown codes, and null, come
        /// back unchanged.
        /// </summary>
        private string StatusPayment(string status)
        {
            switch (status)
            {
                case "review": return "Revisar";
                case "paid": return "Pago";
                case "scheduled": return "Agendado";
                case "pending": return "Pendente";
                case "canceled": return "Cancelado";
                default: return status;
            }
        }

        private string YesNo(bool boolean)
        {
            return boolean ? "Sim" : "Não";
        }

        /// <summary>
        /// Returns "-" when there is no original due date, when the bill is paid, when it is not
        /// yet due, or when it was canceled for a reason other than the bank fee. Otherwise it
        /// returns whole days late, so a bill due ten days ago gives "10".
        /// </summary>
        private string DaysOfLate(DateTime? originalDueAt, string status, bool canceledBecauseBankFee)
        {
            if (originalDueAt == null) return "-";

            if (status == "paid") return "-";

            if (!canceledBecauseBankFee && status == "canceled") return "-";

            // The comparison uses today's date at midnight, so a due date with a time part later
            // today still counts as not due.
            if (DateTime.Now.Date < originalDueAt.Value) return "-";

            return Math.Round((DateTime.Now.Date - originalDueAt.Value).TotalDays).ToString();
        }

        /// <summary>
        /// A nonzero bill amount wins. Otherwise the amount comes from the first non-canceled
        /// charge, or from the first charge if all are canceled. A bill with no charges gives 0.
        /// </summary>
        private double GetTotalValue(BillsResource bill)
        {
            if (bill.Amount != 0) return bill.Amount;
            return bill.Charges.Any() ? (bill.Charges.FirstOrDefault(i => i.Status != "canceled") ?? bill.Charges[0]).AmountVal : 0;
        }

        /// <summary>
        /// Only the São Paulo branch is remapped, using the branch stored on the local company with
        /// this Vindi customer id. Any lookup error keeps the branch id that was passed in.
        /// </summary>
        private int BranchToPassSpRio(int brachId,int customerVindiCodeId)
        {
            var branchIdFinal = brachId;

            if (brachId != (int)EnumBranch.SaoPaulo) return branchIdFinal;

            try
            {
                var company = _context.Companies.FirstOrDefault(i => i.VindiCompanyID == customerVindiCodeId);
                if (company != null)
                {
                    if (company.BranchID != null) branchIdFinal = company.BranchID.Value;
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return branchIdFinal;
        }

        /// <summary>
        /// Deletes the bill's cached copy under every branch except its real one. Each deletion is
        /// tried separately, so a failure in one branch does not stop the others.
        /// </summary>
        private void RemoveBillsFromOthersBranchs(BillsResource bill, int realBranchId)
        {
            foreach (EnumBranch branch in BranchHelper.ListOfBranchs())
            {
                if (realBranchId == (int) branch) continue;

                try
                {
                    IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.DeleteFromVindi<BillsResource>((int) branch, bill.Id);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Same per-branch cleanup as RemoveBillsFromOthersBranchs, but for the cached invoice
        /// wrapper keyed by bill id.
        /// </summary>
        private void RemoveInvoicesFromOthersBranchs(InvoiceMongoObj invoiceMongoObj, int realBranchId)
        {
            foreach (EnumBranch branch in BranchHelper.ListOfBranchs())
            {
                if (realBranchId == (int) branch) continue;

                try
                {
                    IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.DeleteFromVindi<InvoiceMongoObj>((int) branch, invoiceMongoObj.Id);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Adds the value of each module that is non-null, active, and has no limit date or one of
        /// today or later. For example, an active module worth 50 with no limit plus one worth 30
        /// whose limit was yesterday gives 50.
        /// </summary>
        private decimal SumAllModules(CofrePlan cofre, NfePlan nfe, FolhaPlan folha, EmissorPlan emissor, SpedPlan sped)
        {
            decimal value = 0;

            if (cofre?.Active == true && (cofre?.LimitDate >= DateTime.Now.Date || cofre?.LimitDate is null))
            {
                value += cofre.Value;
            }

            if (nfe?.Active == true && (nfe?.LimitDate >= DateTime.Now.Date || nfe?.LimitDate is null))
            {
                value += nfe.Value;
            }

            if (folha?.Active == true && (folha?.LimitDate >= DateTime.Now.Date || folha?.LimitDate is null))
            {
                value += folha.Value;
            }

            if (emissor?.Active == true && (emissor?.LimitDate >= DateTime.Now.Date || emissor?.LimitDate is null))
            {
                value += emissor.Value;
            }

            if (sped?.Active == true && (sped?.LimitDate >= DateTime.Now.Date || sped?.LimitDate is null))
            {
                value += sped.Value;
            }

            return value;
        }

        /// <summary>
        /// True when any module has its own pay day above zero. A null rule makes every comparison
        /// false and gives false.
        /// </summary>
        private bool IsBillingSeparated(PaymentRule payRule)
        {
            if (payRule?.DifferentPayDayCofre > 0 ||
                payRule?.DifferentPayDayNfe > 0 ||
                payRule?.DifferentPayDayFolha > 0 ||
                payRule?.DifferentPayDayEmissor > 0 ||
                payRule?.DifferentPayDaySped > 0) return true;

            return false;
        }

        /// <summary>
        /// The module is within its limit only when both its own limit date and the contract's
        /// general limit date are null or today or later.
        /// </summary>
        private bool ModuleOnLimitDate(CompanyContractPlan contract, DateTime? limitDate)
        {
            if (limitDate >= DateTime.Now.Date || (limitDate == null))
            {
                if ((contract.GeneralLimitDate >= (DateTime.Now.Date)) || contract.GeneralLimitDate == null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Moves a start that lies in the past to the same day of the month after the current one,
        /// at midnight. The check includes the time of day, so a start earlier today also moves
        /// forward a month.
        /// </summary>
        private string VerifyDateStartAt(DateTime startAt)
        {
            if (startAt < DateTime.Now)
            {
                DateTime newStartAt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, startAt.Day).AddMonths(1);
                return $"{newStartAt:u}";
            }

            return $"{startAt:u}";
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Returns the first subscription, in list order, whose plan id matches the branch's
        /// "Contract.Vindi.PlanID" setting and whose status is active or future. It returns null
        /// when none match.
        /// </summary>
        public SubscriptionsResource GetSubscriptionsMainPlan(Company comp)
        {
            Task<SubscriptionsCollectionResource> subscription = GetAllSubscriptionsByCompVindiId(comp);
            var idPlanCardCredLatest = Convert.ToInt32(SettingService.GetSettingValue(
                $"Contract.Vindi.PlanID.{comp.BranchID}"));

            for (var i = 0; i < subscription.Result.Subscript.Count; i++)
            {
                SubscriptionsResource subscript = subscription.Result.Subscript[i];

                if (subscript.Plan.Id != idPlanCardCredLatest) continue;

                if (subscript.Status == "active" || subscript.Status == "future")
                {
                    return subscript;
                }
            }
            return null;
        }

        #endregion

        #region Get
        /// <summary>
        /// The customer is identified by the company's Vindi id as a string.
        /// </summary>
        public Task<SubscriptionsCollectionResource> GetAllSubscriptionsByCompVindiId(Company comp)
        {
            Task<SubscriptionsCollectionResource> task = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{comp.BranchID}")).GetAllSubscriptionAsync(1, (comp.VindiCompanyID.ToString()));
            Task.WaitAll(task);
            return task;
        }

        public Task<PaymentProfileCollectionResource> GetPaymentProfileByQuery(int branchId, string query)
        {
            Task<PaymentProfileCollectionResource> task =
                VindiPayment(
                    SettingService.GetSettingValue(
                        $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).GetAllPaymentProfileAsync(query);
            Task.WaitAll(task);
            return task;
        }

        /// <summary>
        /// Uses the cached invoice wrapper for the bill unless it is missing or forceGetFromVindi
        /// is set. The bill id must be numeric, because Convert.ToInt32 throws on anything else.
        /// </summary>
        public InvoicesResource GetInvoiceByIdBillId(int branchId, string strBillId, bool forceGetFromVindi)
        {
            int billId = Convert.ToInt32(strBillId.Trim());

            InvoiceMongoObj invoiceMongoObj = IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.GetFromVindiById<InvoiceMongoObj>(branchId, billId);

            if (invoiceMongoObj == null || forceGetFromVindi)
            {
                // %3D is the percent-encoded '=', giving the filter bill_id=<id>.
                var query = $"bill_id%3D{strBillId.Trim()}";
                Task<InvoicesCollectionResource> task = VindiPayment(
                    SettingService.GetSettingValue(
                        $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).GetAllInvoicesAsync(1, query);
                Task.WaitAll(task);

                // Prefers an invoice with status "success" and falls back to the first one
                // returned, or null.
                var invoice = task?.Result?.Invoices?.FirstOrDefault(i => i.Status == "success") ?? task?.Result?.Invoices?.FirstOrDefault();

                var invoiceMongo = new InvoiceMongoObj
                {
                    Id = billId,
                    InvoicesResource = invoice
                };

                // The wrapper is stored even when no invoice was found, so later unforced calls
                // return null from the cache without asking Vindi again.
                IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.UpsertFromVindi<InvoiceMongoObj>(invoiceMongo, branchId, billId);

                invoiceMongoObj = invoiceMongo;
            }

            return invoiceMongoObj?.InvoicesResource;
        }

        /// <summary>
        /// Returns the cached bill unless it is missing or forceGetFromVindi is set. With
        /// updateMongoDb false, a fresh bill is returned but not stored.
        /// </summary>
        public BillsResource GetBillById(int branchId, string id, bool forceGetFromVindi, bool updateMongoDb = true)
        {
            BillsResource bill = IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.GetFromVindiById<BillsResource>(branchId, Convert.ToInt32(id));

            if (bill != null && !forceGetFromVindi) return bill;

            Task<BillsSingleResource> task = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).GetBillsAsync(id);
            Task.WaitAll(task);

            bill = task?.Result?.Bills;

            if (bill != null & updateMongoDb)
            {
                // BranchId is set before storing because the stored bill carries its branch.
                bill.BranchId = branchId;

                IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.UpsertFromVindi<BillsResource>(bill, branchId, bill.Id);
            }

            return bill;
        }

        /// <summary>
        /// Reads only the cached bills of this branch, never Vindi. Canceled bills are kept only
        /// when they were canceled because of the bank fee, matching the rule in DaysOfLate.
        /// </summary>
        public List<BillsResource> ListBillsByVindiCompanyId(int branchId, int vindiCompanyId)
        {
            return IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.AllFromVindi<BillsResource>(branchId)
                .Where(i => i.Customer.Id == vindiCompanyId && (i.Status != "canceled" || i.CanceledBecauseBankFee)).ToList();
        }

        public Task<BillsCollectionResource> GetBillsByQuery(int branchId, string query)
        {
            Task<BillsCollectionResource> task = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).GetAllBillsAsync(1, query);
            Task.WaitAll(task);
            return task;
        }

        #endregion

        #region Put

        public void PutSubscription(string id, string branchId, SubscriptionsResourcePut putSubsc)
        {
            Task<SubscriptionsSingleResource> putSub =
                VindiPayment(SettingService.GetSettingValue(
                    $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).PutSubscriptionAsync(
                    id,
                    putSubsc);
            Task.WaitAll(putSub);
        }

        #endregion

        #region Post

        public PaymentProfileResource PostPaymentProfile(int branchId, PaymentProfileResourcePost credCard)
        {
            Task<PaymentProfileSingleResource> task = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).PostPaymentProfileAsync(credCard);
            Task.WaitAll(task);
            return task?.Result?.PaymentProfile;
        }

        /// <summary>
        /// Accepts the profile only when the verification transaction status is exactly "success";
        /// a missing transaction gives false.
        /// </summary>
        public bool VerifyPaymentProfile(int branchId, string payProfileResource)
        {
            Task<TransactionsSingleResource> task = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).VerifydAsync(payProfileResource);
            Task.WaitAll(task);

            return task?.Result?.Transactions?.Status == "success";
        }

        /// <summary>
        /// Errors are written to the console and swallowed, so the caller cannot tell whether the
        /// deletion happened.
        /// </summary>
        public void DeletePaymentProfile(int branchId, string payProfileResource)
        {
            try
            {
                Task<object> task = VindiPayment(SettingService.GetSettingValue(
                    $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).DeletePaymentProfileAsync(payProfileResource);
                Task.WaitAll(task);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// After creating the bill, it stores an empty invoice wrapper under the new bill id. Until
        /// CreateInvoices overwrites it or a forced read replaces it, GetInvoiceByIdBillId returns
        /// null from that entry.
        /// </summary>
        public Task<BillsSingleResource> CreateBills(int branchId, BillsResourcePost bills)
        {
            Task<BillsSingleResource> task = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).PostBillsAsync(bills);
            Task.WaitAll(task);

            var invoiceMongo = new InvoiceMongoObj
            {
                Id = task.Result.Bills.Id,
                InvoicesResource = null
            };

            IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.UpsertFromVindi<InvoiceMongoObj>(invoiceMongo, branchId, invoiceMongo.Id);

            return task;
        }

        public Task<InvoicesSingleResource> CreateInvoices(int branchId, InvoicesResourcePost invoice)
        {
            Task<InvoicesSingleResource> task = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).PostInvoicesAsync(invoice);
            Task.WaitAll(task);

            // The invoice is cached under the bill id from the request, the same key
            // GetInvoiceByIdBillId reads.
            InvoicesResource invoices = task.Result.Invoices;

            var invoiceMongo = new InvoiceMongoObj
            {
                Id = invoice.BillId,
                InvoicesResource = invoices
            };

            IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.UpsertFromVindi<InvoiceMongoObj>(invoiceMongo, branchId, invoiceMongo.Id);

            return task;
        }

        /// <summary>
        /// Sends a bill update carrying only the NFS-e description in metadata, then replaces the
        /// cached bill with the version Vindi returns.
        /// </summary>
        public void UpdateNfseDescriptionForBill(int branchId, string id, string descriptionNfse)
        {
            var billResourceToPut = new BillsResourcePost
            {
                Metadata = new Metadata
                {
                    DescNfse = descriptionNfse
                }
            };

            Task<BillsSingleResource> put = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).PutBillsAsync(
                id,
                billResourceToPut);
            Task.WaitAll(put);

            BillsResource billResource = put.Result.Bills;
            billResource.BranchId = branchId;

            IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.UpsertFromVindi<BillsResource>(billResource, branchId, billResource.Id);
        }

        /// <summary>
        /// Stores the flag in bill metadata as the text "True" or "False" and refreshes the cached
        /// bill from Vindi's reply.
        /// </summary>
        public void CancellBankMaintenance(int branchId, string id, bool isCancellBankMaintenance)
        {
            var billResourceToPut = new BillsResourcePost
            {
                Metadata = new Metadata
                {
                    Cancelled_bank_maintenance = isCancellBankMaintenance.ToString()
                }
            };

            Task<BillsSingleResource> put = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).PutBillsAsync(
                id,
                billResourceToPut);
            Task.WaitAll(put);

            BillsResource billResource = put.Result.Bills;
            billResource.BranchId = branchId;

            IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.UpsertFromVindi<BillsResource>(billResource, branchId, billResource.Id);
        }

        /// <summary>
        /// Records a cash payment of the given amount on one charge. Only Vindi changes here; the
        /// cached bill keeps its old status until GetBillById runs with forceGetFromVindi.
        /// </summary>
        public void MarkBillAsPaided(int branchId, int chargeId, double amount, string dateOfPaided, string comments)
        {
            var transactionPost = new TransactionsResourcePost
            {
                Amount = amount,
                ChargeId = chargeId,
                Comments = comments,
                PaidAt = dateOfPaided,
                PaymentMethodCode = "cash"
            };

            Task<TransactionsSingleResource> put = VindiPayment(SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).PostTransactionAsync(transactionPost);
            Task.WaitAll(put);
        }

        #endregion

        #region Delete
            /// <summary>
            /// Deletes the bill in Vindi, then records the bank-maintenance flag through
            /// CancellBankMaintenance, which also refreshes the cache. Any exception in either step
            /// returns null, even when the deletion itself succeeded.
            /// </summary>
            public Task<object> DeleteBillsById(int branchId, string id, string comments, bool isCancellBankMaintenance)
        {
            try
            {
                Task<object> task = VindiPayment(SettingService.GetSettingValue(
                    $"Contract.Vindi.IntegrationCode.Branch.{branchId}")).DeleteBillsAsync(id, comments);
                Task.WaitAll(task);

                CancellBankMaintenance(branchId, id, isCancellBankMaintenance);
                return task;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region UpdateDueAt
        /// <summary>
        /// Changes the due date on the bill's first non-canceled charge, or its first charge,
        /// keeping the charge's installments. The bill is read from the cache unless none is cached
        /// yet.
        /// </summary>
        public ChargesSingleResource UpdateDueAtDate(int branchId, string dueAtDate, string billId, bool putOriginalDate)
        {
            BillsResource bill = GetBillById(branchId, billId, false);
            var integrationCode = SettingService.GetSettingValue(
                $"Contract.Vindi.IntegrationCode.Branch.{branchId}");

            Charge charge = bill.Charges.FirstOrDefault(i => i.Status != "canceled") ?? bill.Charges[0];

            var chargePost = new ChargesResourcePost
            {
                DueAt = dueAtDate,
                Installments = charge.Installments
            };

            Task<ChargesSingleResource> task = VindiPayment(integrationCode).PutChargesAsync(charge.Id.ToString(), chargePost);
            Task.WaitAll(task);

            // Date_original is written once, on the first change of due date, so later
            // postponements keep the first due date. putOriginalDate overwrites it with the new
            // date instead.
            if (string.IsNullOrEmpty(bill.Metadata?.Date_original) | putOriginalDate)
            {
                // Without putOriginalDate, the saved original is the first ten characters of the
                // bill's current DueAt, read before this change.
                var dateOriginal = putOriginalDate ? dueAtDate : bill.DueAt.Substring(0, 10);

                var billResourceToPut = new BillsResourcePost
                {
                    Metadata = new Metadata
                    {
                        Date_original = dateOriginal
                    }
                };

                Task<BillsSingleResource> putDate = VindiPayment(integrationCode).PutBillsAsync(
                    billId,
                    billResourceToPut);
                Task.WaitAll(putDate);

                bill = putDate.Result.Bills;
                bill.BranchId = branchId;
            }

            // When the metadata was not rewritten, the stored bill is the one read before the
            // charge update, so its cached due date keeps the earlier value.
            IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.UpsertFromVindi<BillsResource>(bill, branchId, bill.Id);

            return task.Result;
        }
        #endregion
    }
}
