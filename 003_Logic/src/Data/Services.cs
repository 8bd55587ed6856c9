/*
 * Declares the entities for sales contract proposals and their approval flags, company
 * implantations and their evaluations, help pages and topics, monthly usage, contract and
 * post-sale notes, and the general log. None is [Serializable] and none has navigation properties.
 * Each row refers to a company, customer or salesman only by an int id, or, for contract
 * emissions, by the company's CNPJ text. Any joins must therefore be written by the code that
 * reads them.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Logic.Data
{
    // Sales contracts, onboarding, help pages and the back office's own records.
    public partial class CompanyContractEmission
    {
        /// <summary>
        /// A proposal links to its company only by the CompanyCnpj string, not by a CompanyID.
        /// </summary>
        public int CompanyContractEmissionID { get; set; }
        public string CompanyCnpj { get; set; }
        public string ContractMethod { get; set; }
        public string PaymentConditions { get; set; }
        public string SoftwareErp { get; set; }
        public string KnowIxvetecBy { get; set; }
        public string DirectorName { get; set; }
        public string DirectorEmail { get; set; }
        public string DirectorPhone { get; set; }
        public string FinancialName { get; set; }
        public string FinancialEmail { get; set; }
        public string FinancialPhone { get; set; }
        public string FiscalName { get; set; }
        public string FiscalEmail { get; set; }
        public bool Canceled { get; set; }
        public bool CompanyTest { get; set; }
        public bool CompanyRegister { get; set; }
        /// <summary>
        /// There are three separate approval flags, for customer, financial and sales. Nothing in
        /// the entity ties them to an order or makes one depend on another.
        /// </summary>
        public bool ContractApprovedByCustomer { get; set; }
        public bool ContractApprovedByFinancial { get; set; }
        public bool ContractApprovedBySales { get; set; }
        public int CustomerSalesManId { get; set; }
        /// <summary>
        /// These are two decimal implantation amounts, the second for Folha, kept apart from the
        /// module plan prices.
        /// </summary>
        public decimal ValueImplant { get; set; }
        public decimal ValueImplantFolha { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? RegisterDate { get; set; }
        /// <summary>The proposal, a binary-serialized Plan.CompanyContractEmissionObj.</summary>
        public byte[] CompanyContractEmissionObj { get; set; }
    }

    public partial class CompanyImplantation
    {
        public int CompanyImplantationID { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// Status is a plain int, and its values are set by the code that writes the row.
        /// </summary>
        public int Status { get; set; }
        public int? SuportID { get; set; }
        public DateTime? DateScheduling { get; set; }
        public DateTime? DateConclusion { get; set; }
        public string CommentScheduling { get; set; }
        public string CommentImplantation { get; set; }
        public string CommentSupervisorImplantaion { get; set; }
        /// <summary>
        /// ImplantationCustomerIds holds customer ids as one text column, not a foreign key, so the
        /// database does not check them.
        /// </summary>
        public string ImplantationCustomerIds { get; set; }
        public int? RatingSupervisorImplantation { get; set; }
        public int? RatingSupportSalesman { get; set; }
        public bool SendEmail { get; set; }
    }

    public partial class ImplantationEvaluation
    {
        public int ImplantationEvaluationID { get; set; }
        public int CompanyID { get; set; }
        public int CustomerID { get; set; }
        public int RatingImplantation { get; set; }
        public int RatingSuportImplantation { get; set; }
        public string CommentImplantation { get; set; }
        public DateTime DateSchelduling { get; set; }
    }

    public partial class PageHelp
    {
        public int PageHelpId { get; set; }
        /// <summary>
        /// Url ties a help page to the page it explains. Active and Deleted are separate flags, so
        /// readers must test both.
        /// </summary>
        public string Url { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string StepByStep { get; set; }
        public bool Active { get; set; }
        public bool Deleted { get; set; }
        public bool OpenStepByStepOnPageLoad { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public partial class Topic
    {
        public int TopicID { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
    }

    public partial class UsageByMonth
    {
        public int UsageByMonthID { get; set; }
        public int CompanyID { get; set; }
        public DateTime Month { get; set; }
        public decimal SpaceUsed { get; set; }
        public int NumOfXML { get; set; }
        public int NumOfXMLDownloaded { get; set; }
        public DateTime RefreshDate { get; set; }
    }

    public partial class CompanyContractLog
    {
        public int CompanyContractLogID { get; set; }
        public int CompanyID { get; set; }
        public string LogText { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public partial class CompanyPostSale
    {
        public int CompanyPostSaleID { get; set; }
        public int CompanyID { get; set; }
        public string PostSalesLog { get; set; }
        public string PostSalesTextOnly { get; set; }
        /// <summary>
        /// Rating is a plain int, and the entity enforces no range on it.
        /// </summary>
        public int Rating { get; set; }
        public string Obs { get; set; }
        public DateTime LastUpdated { get; set; }
    }

    public partial class Log
    {
        public int LogID { get; set; }
        /// <summary>
        /// LogTypeID and CustomerID are plain ints with no navigation or nullable marker, so every
        /// log row stores some customer id.
        /// </summary>
        public int LogTypeID { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
        public string IPAddress { get; set; }
        public int CustomerID { get; set; }
        public string PageUrl { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
