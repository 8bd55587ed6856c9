/*
 * Opens the Cofre database as an Entity Framework 6 context over SQLite, so every service reads
 * and writes the Cofre tables through this one class. Each DbSet maps one entity class to its
 * table. The context runs on a connection built by SqliteConfiguration and owns that connection. A
 * null initializer is set once per AppDomain, so EF never creates, migrates or checks the schema
 * and uses the tables as they already are.
 */
using System.Data.Entity;

namespace Logic.Data
{
    /// <summary>
    /// The Cofre database. The tables are made by Data/schema.sql, not by EF.
    /// </summary>
    [DbConfigurationType(typeof(SqliteConfiguration))]
    public partial class CofreEntities : DbContext
    {
        /// <summary>
        /// The static constructor runs once, before the first context is built, so the initializer
        /// setting applies to every instance.
        /// </summary>
        static CofreEntities()
        {
            // A null initializer turns off EF's database creation and model-compatibility check.
            // Without it, EF would try to create or verify the database on first use.
            Database.SetInitializer<CofreEntities>(null);
        }

        // The one public constructor: Unity builds the context with it for every service that takes one.
        public CofreEntities() : base(SqliteConfiguration.CreateConnection("CofreEntities"), true) { }

        /// <summary>
        /// Each set is virtual, so a derived or mocked context can override it. The table each set
        /// maps to follows EF's conventions for the entity type, unless the entity's attributes say
        /// otherwise.
        /// </summary>
        public virtual DbSet<Company> Companies { get; set; }
        public virtual DbSet<Address> Addresses { get; set; }
        public virtual DbSet<Customer> Customers { get; set; }
        public virtual DbSet<RestrictAccess> RestrictAccesses { get; set; }
        public virtual DbSet<Role> Roles { get; set; }
        public virtual DbSet<Device> Devices { get; set; }
        public virtual DbSet<SessionGUID> SessionGUIDs { get; set; }
        public virtual DbSet<CompanyLog> CompanyLogs { get; set; }
        public virtual DbSet<FileUpload> FileUploads { get; set; }
        /// <summary>
        /// CertificateService reads and writes this set, and marks rows Deleted instead of removing
        /// them.
        /// </summary>
        public virtual DbSet<Certificate> Certificates { get; set; }
        public virtual DbSet<CompanyContractPlan> CompanyContractPlans { get; set; }
        public virtual DbSet<CofrePlan> CofrePlans { get; set; }
        public virtual DbSet<NfePlan> NfePlans { get; set; }
        public virtual DbSet<FolhaPlan> FolhaPlans { get; set; }
        public virtual DbSet<EmissorPlan> EmissorPlans { get; set; }
        public virtual DbSet<SpedPlan> SpedPlans { get; set; }
        public virtual DbSet<ExtraContractPlan> ExtraContractPlans { get; set; }
        public virtual DbSet<ContractedPlan> ContractedPlans { get; set; }
        public virtual DbSet<Plan> Plans { get; set; }
        public virtual DbSet<DownloadPlan> DownloadPlans { get; set; }
        public virtual DbSet<ProposalPending> ProposalPendings { get; set; }
        public virtual DbSet<PaymentRule> PaymentRules { get; set; }
        public virtual DbSet<SingleServiceInvoice> SingleServiceInvoices { get; set; }
        public virtual DbSet<Billing> Billings { get; set; }
        public virtual DbSet<NFSe> NFSes { get; set; }
        public virtual DbSet<NFSeMunicipioCode> NFSeMunicipioCodes { get; set; }
        public virtual DbSet<PaymentBankCheckSaved> PaymentBankCheckSaveds { get; set; }
        public virtual DbSet<CompanyCancellation> CompanyCancellations { get; set; }
        public virtual DbSet<AccountingFirmClient> AccountingFirmClients { get; set; }
        public virtual DbSet<SalesManClient> SalesManClients { get; set; }
        public virtual DbSet<CompanyContractEmission> CompanyContractEmissions { get; set; }
        public virtual DbSet<CompanyImplantation> CompanyImplantations { get; set; }
        public virtual DbSet<ImplantationEvaluation> ImplantationEvaluations { get; set; }
        public virtual DbSet<PageHelp> PageHelps { get; set; }
        public virtual DbSet<Topic> Topics { get; set; }
        public virtual DbSet<UsageByMonth> UsageByMonths { get; set; }
        public virtual DbSet<CompanyContractLog> CompanyContractLogs { get; set; }
        public virtual DbSet<CompanyPostSale> CompanyPostSales { get; set; }
        public virtual DbSet<Log> Logs { get; set; }
        public virtual DbSet<EmailAccount> EmailAccounts { get; set; }
        public virtual DbSet<MessageTemplate> MessageTemplates { get; set; }
        public virtual DbSet<QueuedEmail> QueuedEmails { get; set; }
        public virtual DbSet<BlockedSmtpEmail> BlockedSmtpEmails { get; set; }
        public virtual DbSet<NewsletterEmail> NewsletterEmails { get; set; }
    }
}
