/*
 * Holds one contract line of a salesman's commission report: the company, the contract values, the
 * subscription total, payment terms and the company's earliest bills.
 */
namespace Logic.Report
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CommissionCompanyDetail
    {
        public string CompanyName { get; set; }
        public string CompanyCnpj { get; set; }
        public decimal ContractNfeValue { get; set; }
        public decimal ContractFolhaValue { get; set; }
        /// <summary>
        /// Computed on each read from the two contract values, so it never needs to be set.
        /// </summary>
        public decimal ContractTotalValue => ContractNfeValue + ContractFolhaValue;
        public decimal SubscriptionValue { get; set; }
        public string NameActivedModules { get; set; }
        public string KnowIxvetecBy { get; set; }
        public DateTime DateContracted { get; set; }
        public int PayDay { get; set; }
        public DateTime FirstMonthSubscription { get; set; }
        public string PaymentConditions { get; set; }
        /// <summary>
        /// True when at least one bill has been paid; a null or empty bill list gives false.
        /// </summary>
        public bool GoodToPayCommission
            => ListBillsDetails == null ? false : ListBillsDetails.Any(i => i.Paid);
        public List<BillsDetails> ListBillsDetails { get; set; }
    }
}
