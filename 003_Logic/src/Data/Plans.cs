/*
 * Declares the plan entities. A CompanyContractPlan row links a company to at most one plan row of
 * each module (Cofre, Nfe, Folha, Emissor, Sped) and to one extra-contract record, all through
 * nullable ids with no navigation properties. Each module plan carries its own price, limits and
 * dates. The extra contracts are stored as one serialized blob. ContractedPlan, Plan and
 * DownloadPlan form the older layout, which does use navigation properties to reach its plan rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Logic.Data
{
    // Contracted plans of a company, one table per module.
    [Serializable]
    public partial class CompanyContractPlan
    {
        /// <summary>
        /// [Key] is required because ContractedID follows neither the Id nor the class-name-plus-Id
        /// convention, so EF would find no key without it.
        /// </summary>
        [Key]
        public int ContractedID { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// Each module id is null when the company has no plan of that module. A set id must be
        /// resolved by querying that module's own table.
        /// </summary>
        public int? CofrePlanID { get; set; }
        public int? NfePlanID { get; set; }
        public int? FolhaPlanID { get; set; }
        public int? EmissorPlanID { get; set; }
        public int? SpedPlanID { get; set; }
        public int? ExtraContractId { get; set; }
        public DateTime? GeneralLimitDate { get; set; }
        public string GeneralObs { get; set; }
    }

    [Serializable]
    public partial class CofrePlan
    {
        public int CofrePlanID { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// Value is decimal, so currency amounts stay exact when added up.
        /// </summary>
        public decimal Value { get; set; }
        public int UserLimit { get; set; }
        public int FileStorageMB { get; set; }
        public int XmlStorage { get; set; }
        public string Obs { get; set; }
        /// <summary>
        /// ContractedDate, RefreshDate and LastReadjust are required in every module plan. Only
        /// LimitDate may be left empty.
        /// </summary>
        public DateTime ContractedDate { get; set; }
        public DateTime RefreshDate { get; set; }
        public DateTime LastReadjust { get; set; }
        public DateTime? LimitDate { get; set; }
    }

    [Serializable]
    public partial class NfePlan
    {
        public int NfePlanID { get; set; }
        public bool Active { get; set; }
        public decimal Value { get; set; }
        public int XmlQuantity { get; set; }
        public int CertificateNumber { get; set; }
        public string Obs { get; set; }
        public double RuralPrice { get; set; }
        public DateTime ContractedDate { get; set; }
        public DateTime RefreshDate { get; set; }
        public DateTime LastReadjust { get; set; }
        public DateTime? LimitDate { get; set; }
    }

    [Serializable]
    public partial class FolhaPlan
    {
        public int FolhaPlanID { get; set; }
        public bool Active { get; set; }
        public decimal Value { get; set; }
        public string EldeRenERPName { get; set; }
        public string Obs { get; set; }
        public DateTime ContractedDate { get; set; }
        public DateTime RefreshDate { get; set; }
        public DateTime LastReadjust { get; set; }
        public DateTime? LimitDate { get; set; }
    }

    [Serializable]
    public partial class EmissorPlan
    {
        public int EmissorPlanID { get; set; }
        public bool Active { get; set; }
        public decimal Value { get; set; }
        public int UserNumber { get; set; }
        public bool RecurrentPayment { get; set; }
        public string Obs { get; set; }
        public DateTime ContractedDate { get; set; }
        public DateTime RefreshDate { get; set; }
        public DateTime LastReadjust { get; set; }
        public DateTime? LimitDate { get; set; }
    }

    [Serializable]
    public partial class SpedPlan
    {
        public int SpedPlanID { get; set; }
        public bool Active { get; set; }
        public decimal Value { get; set; }
        public int CnpjNumber { get; set; }
        public string Obs { get; set; }
        public DateTime ContractedDate { get; set; }
        public DateTime RefreshDate { get; set; }
        public DateTime LastReadjust { get; set; }
        public DateTime? LimitDate { get; set; }
    }

    [Serializable]
    public partial class ExtraContractPlan
    {
        /// <summary>
        /// [Key] is required because ExtraContractId is not named after its class, so EF's key
        /// convention would not find it.
        /// </summary>
        [Key]
        public int ExtraContractId { get; set; }
        /// <summary>The company's extra contracts, a binary-serialized List&lt;IExtraContract&gt;.</summary>
        public byte[] ListExtraContract { get; set; }
    }

    // The plan tables before the per-module plans; read by Plan/ExportPlansOldToNew.
    [Serializable]
    public partial class ContractedPlan
    {
        /// <summary>
        /// In the old layout, each row references one Plan and one DownloadPlan by nullable ids.
        /// The virtual navigations below are matched to those ids by the PlanID and DownloadPlanID
        /// names and can be loaded lazily.
        /// </summary>
        public int ContractedPlanID { get; set; }
        public int CompanyID { get; set; }
        public int? PlanID { get; set; }
        public int? DownloadPlanID { get; set; }
        public DateTime ContractedDate { get; set; }
        public virtual Plan Plan { get; set; }
        public virtual DownloadPlan DownloadPlan { get; set; }
    }

    [Serializable]
    public partial class Plan
    {
        public int PlanID { get; set; }
        public decimal Value { get; set; }
        public int UserLimit { get; set; }
        public int FileStorageMB { get; set; }
        public int XmlStorage { get; set; }
    }

    [Serializable]
    public partial class DownloadPlan
    {
        public int DownloadPlanID { get; set; }
        public decimal Value { get; set; }
        public int XmlQuantity { get; set; }
        public int CertificateNumber { get; set; }
        public string Obs { get; set; }
    }

    [Serializable]
    public partial class ProposalPending
    {
        /// <summary>
        /// ProposalPending links a CNPJ to a salesman by id only. The CNPJ is plain text, and this
        /// entity enforces no format.
        /// </summary>
        public int ProposalPendingID { get; set; }
        public string Cnpj { get; set; }
        public int SalesManId { get; set; }
        public string Description { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
