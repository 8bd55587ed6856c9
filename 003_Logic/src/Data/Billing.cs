/*
 * Plain serializable records for billing. They cover a payment rule with bill and pay days,
 * readjust flags and contact slots, as well as invoices, billing totals, issued NFS-e and
 * municipality codes. They also hold payments by check or deposit, cancellations, and links from
 * companies to accounting firms and salesmen. None of them holds logic; they carry values keyed by
 * integer IDs, and CompanyID ties most of them to a company.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Logic.Data
{
    // Billing rules, invoices and payments of the companies.
    [Serializable]
    public partial class PaymentRule
    {
        /// <summary>
        /// [Key] marks this as the key because its name, PaymentRulesID, is not the class name plus
        /// ID that the other records here follow.
        /// </summary>
        [Key]
        public int PaymentRulesID { get; set; }
        public string ExternalCode { get; set; }
        public string VindObs { get; set; }
        /// <summary>
        /// The four e-mail slots and three phone slots are separate properties rather than a list,
        /// so a further address needs a new property.
        /// </summary>
        public string VindiEmails1 { get; set; }
        public string VindiEmails2 { get; set; }
        public string VindiEmails3 { get; set; }
        public string VindiEmails4 { get; set; }
        public string VindiPhones1 { get; set; }
        public string VindiPhones2 { get; set; }
        public string VindiPhones3 { get; set; }
        public int DayOfBillCreation { get; set; }
        public int PayDay { get; set; }
        public int DaysBeforInvoiceCreation { get; set; }
        /// <summary>
        /// Each nullable DifferentPayDay shares its suffix (Cofre, Nfe, Folha, Emissor, Sped) with
        /// a Readjust flag below; null means no day is set for that suffix.
        /// </summary>
        public int? DifferentPayDayCofre { get; set; }
        public int? DifferentPayDayNfe { get; set; }
        public int? DifferentPayDayFolha { get; set; }
        public int? DifferentPayDayEmissor { get; set; }
        public int? DifferentPayDaySped { get; set; }
        public bool NeedsInvoice { get; set; }
        public bool IsBankDeposit { get; set; }
        public bool ReadjustCofre { get; set; }
        public bool ReadjustNfe { get; set; }
        public bool ReadjustFolha { get; set; }
        public bool ReadjustEmissor { get; set; }
        public bool ReadjustSped { get; set; }
        /// <summary>The readjust index, an EnumReadjust value (0 none, 10 IGPM, 20 minimum salary, 30 IPCA).</summary>
        public int ReadjustOption { get; set; }
        public DateTime FirstBillingMonth { get; set; }
        public DateTime RefreshDate { get; set; }
    }

    [Serializable]
    public partial class SingleServiceInvoice
    {
        public int SingleServiceInvoiceID { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// VindiBillingId is nullable, so an invoice row can exist with it unset, while CreatedOn
        /// is always present.
        /// </summary>
        public int? VindiBillingId { get; set; }
        public string NfseIdNfeIo { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    [Serializable]
    public partial class Billing
    {
        public int BillingID { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// BillingTotal and Value are decimal, so sums of amounts stay exact in base ten without
        /// binary rounding.
        /// </summary>
        public decimal BillingTotal { get; set; }
    }

    [Serializable]
    public partial class NFSe
    {
        public int NfseID { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// BillingID ties each NFSe to a Billing row as well as to its company.
        /// </summary>
        public int BillingID { get; set; }
        public int NumNfse { get; set; }
        public int Status { get; set; }
        public string VerificationCode { get; set; }
        public string NfseXml { get; set; }
        public DateTime EmissionDate { get; set; }
    }

    [Serializable]
    public partial class NFSeMunicipioCode
    {
        public int NFSeMunicipioCodeID { get; set; }
        public string Name { get; set; }
        public string UF { get; set; }
        public int CodMunicipio { get; set; }
    }

    [Serializable]
    public partial class PaymentBankCheckSaved
    {
        public int PaymentBankCheckSavedID { get; set; }
        public int CompanyID { get; set; }
        public bool Deleted { get; set; }
        public bool RefMonthlyFee { get; set; }
        public bool IsDeposit { get; set; }
        public decimal Value { get; set; }
        /// <summary>
        /// PayDate is never null, while PaidDate may be null.
        /// </summary>
        public DateTime PayDate { get; set; }
        public DateTime? PaidDate { get; set; }
        public string Description { get; set; }
    }

    [Serializable]
    public partial class CompanyCancellation
    {
        public int CompanyCancellationID { get; set; }
        public int CompanyID { get; set; }
        public string ReasonCancelled { get; set; }
        public string ObsReasonCancelled { get; set; }
        public string CancellationContact { get; set; }
        public int Status { get; set; }
        public DateTime LastUpdated { get; set; }
    }

    [Serializable]
    public partial class AccountingFirmClient
    {
        /// <summary>
        /// [Key] is needed here for the same reason as PaymentRulesID: the name is not
        /// AccountingFirmClient plus ID.
        /// </summary>
        [Key]
        public int AccountingClientID { get; set; }
        /// <summary>
        /// AccountingCompanyID and CompanyClientID are both company IDs, the firm and its client.
        /// Nothing here limits a company to one row on either side.
        /// </summary>
        public int AccountingCompanyID { get; set; }
        public int CompanyClientID { get; set; }
        public int InitialContractedPlanID { get; set; }
        public DateTime ContractedDate { get; set; }
    }

    [Serializable]
    public partial class SalesManClient
    {
        public int SalesManClientID { get; set; }
        public int CompanyID { get; set; }
    }
}
