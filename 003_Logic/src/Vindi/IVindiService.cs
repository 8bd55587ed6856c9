/*
 * Declares the billing layer over the Vindi payments API. It covers a client for an authorization
 * key and syncing companies and payment rules. It also manages subscriptions, payment profiles,
 * bills, invoices, charges, discounts and issues, many of them per branchId. Bulk methods copy
 * bills, customers and subscriptions into MongoDB, and GetBillById has flags for forcing a Vindi
 * fetch and for updating MongoDB. Report methods return untyped rows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Logic.Data;
using Logic.Payment;
using Logic.Users;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Charges;
using Payment.API.Vindi.Data.Discounts;
using Payment.API.Vindi.Data.Invoices;
using Payment.API.Vindi.Data.Issue;
using Payment.API.Vindi.Data.PaymentProfiles;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Services;
using Bills_Global = Payment.API.Vindi.Data.Bills.BillsResource;
using Charge_Global = Payment.API.Vindi.Data.Charges.ChargesResource;
using Discount = Payment.API.Vindi.Data.Discounts.Discount;
using IssueResource = Payment.API.Vindi.Data.Issue.IssueResource;
using Payment.API.NFe.IO.Service;

namespace Logic.Vindi
{
    public interface IVindiService
    {
        /// <summary>
        /// Returns an ISystemPaymentVindi for the given authorization key.
        /// </summary>
        ISystemPaymentVindi VindiPayment(string AuthorizationKey);

        Task<object> DeleteSubscripById(int branchId, string id, string comments);
        /// <summary>
        /// Both sync methods return a bool and put a status message in an out parameter.
        /// </summary>
        bool SyncCompanyWithVindi(int companyId, out string status);
        bool SyncDataVind(PaymentRule paymentRules, Company company, out string status);
        /// <summary>
        /// global:: is needed because inside Logic.Vindi a bare Payment would resolve to the
        /// Logic.Payment namespace, not the Vindi API root.
        /// </summary>
        global::Payment.API.Vindi.Data.Subscriptions.SubscriptionsResource GetSubscriptionsMainPlan(Company comp);


        PaymentRule GetPaymentById(int ruleId);
        Task<SubscriptionsCollectionResource> GetAllSubscriptionsByCompVindiId(Company comp);

        ChargesSingleResource UpdateDueAtDate(int branchId, string dueAtDate, string billId, bool putOriginalDate);

        /// <summary>
        /// Takes branchId as a string placed after the id, whereas many calls here take an int
        /// branchId first.
        /// </summary>
        void PutSubscription(string id, string branchId, SubscriptionsResourcePut putSubsc);


        PaymentProfileResource PostPaymentProfile(int branchId, PaymentProfileResourcePost credCard);
        Task<PaymentProfileCollectionResource> GetPaymentProfileByQuery(int branchId, string query);

        /// <summary>
        /// updateMongoDb defaults to true, so the implementation receives true unless a caller
        /// passes false.
        /// </summary>
        Bills_Global GetBillById(int branchId, string id, bool forceGetFromVindi, bool updateMongoDb = true);
        Task<BillsCollectionResource> GetBillsByQuery(int branchId, string query);

        InvoicesResource GetInvoiceByIdBillId(int branchId, string strBillId, bool forceGetFromVindi);
        Task<BillsSingleResource> CreateBills(int branchId, BillsResourcePost bills);
        Task<InvoicesSingleResource> CreateInvoices(int branchId, InvoicesResourcePost invoice);
        void UpdateNfseDescriptionForBill(int branchId, string id, string descriptionNfse);

        void CancellBankMaintenance(int branchId, string id, bool isCancellBankMaintenance);
        /// <summary>
        /// isCancellBankMaintenance is passed both here and to CancellBankMaintenance.
        /// </summary>
        Task<object> DeleteBillsById(int branchId, string id, string comments, bool isCancellBankMaintenance);

        /// <summary>
        /// Either date may be null.
        /// </summary>
        void GetAllBillsAndSaveToMongoDb(DateTime? createdAtDate, DateTime? updatedAtDate);
        void GetAllCustomersAndSaveToMongoDb();
        void GetAllSubscriptionAndSaveToMongoDb();
        Task<BillsSingleResource> UpdateObsInternal(int branchId, string id, string obsInternal);
        List<BillsResource> ListBillsByVindiCompanyId(int branchId, int vindiCompanyId);
        /// <summary>
        /// Most filters are nullable, but lateDays is a plain int. totalValue comes back as a
        /// double, unlike the decimal total of IPlanService.ListBankCheck.
        /// </summary>
        IEnumerable<object> ListBillsReport(EnumCompanyFilter companyFilter, EnumBranch? branch, EnumPaymentStatus paymentStatus, EnumPaymentType? paymentType,
            DateTime? dtDueAtFrom, DateTime? dtDueAtTo, DateTime? dtPaidAtFrom, DateTime? dtPaidAtTo, int lateDays, bool? refMonthlyFee, out double totalValue);
        IEnumerable<object> ListCustomersVindiReport();
        IEnumerable<object> ListSubscriptionVindiReport();
        /// <summary>
        /// The keys are string arrays, which a Dictionary compares by reference, so a new array
        /// with equal contents will not find an entry.
        /// </summary>
        Dictionary<string[], List<object>> ConciliationIxvetecVindiReport();
        /// <summary>
        /// Both message checks return a bool and hand back the message text and a bill link through
        /// out parameters.
        /// </summary>
        bool DisplaingLateBillMessage(int vindiCompanyId, int branchId, out string message, out string linkBill);

        bool DisplaingBillMessage(int vindiCompanyId, int branchId, out string message, out string linkBill);

        void SyncAllCompanies();
        /// <summary>
        /// Creates a discount on a company's subscription from a product name, an amount, a number
        /// of cycles and a discount type string.
        /// </summary>
        DiscountResource CreateSubscriptionDiscount(int branchId, int vindiCompanyId, string productName, double amount, int cycles, string discountType);
        List<DiscountResource> ListDiscountForSubscription(int branchId, int vindiCompanyId);
        List<IssueResource> BillsIssuesByQuery(string query, int branchId);
        void DesactivateDiscount(int branchId, int discountId);
        /// <summary>
        /// Takes the card fields as strings and returns success, the new payment profile id
        /// (nullable) and a status through out parameters.
        /// </summary>
        bool AddingNewCreditCard(string creditName, string creditExpiration, string creditNumber, string cardCode, string creditFlag, Company currentCompany, out int? paymentProfileId, out string status);
        bool UpdateSubscriptionPayment(Company currentCompany, bool isCreditCard, int? paymentProfileId);
        /// <summary>
        /// Returns a card label and reports through creditCardRegistered whether a card is on
        /// record.
        /// </summary>
        string CreditCardLabel(Company company, bool forceGetFromVindi, out bool creditCardRegistered);
        void TryRechargeCreditCard(int branchId, string id);
        void MarkBillAsPaided(int branchId, int chargeId, double amount, string dateOfPaided, string comments);
    }
}
