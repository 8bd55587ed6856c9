/*
 * Declares the plain entity classes EF maps for companies, their addresses, users, access
 * restrictions, logs, uploaded files and certificates. Every class is partial and [Serializable],
 * so other files can add members and instances can be binary-serialized. Most rows point to their
 * company only through an int CompanyID. Customer alone has a navigation property back to Company,
 * tied to that key by [ForeignKey], and it also holds the rule for reading its ';'-separated
 * extra-contract list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Logic.Contract;

namespace Logic.Data
{
    // Entities of the Cofre database (CofreEntities), with the members the services use.
    [Serializable]
    public partial class Company
    {
        /// <summary>
        /// This is the key by EF's class-name-plus-ID convention, and the other entities refer to a
        /// company by this value.
        /// </summary>
        public int CompanyID { get; set; }
        public string SocialName { get; set; }
        public string FantasyName { get; set; }
        /// <summary>
        /// NFeDownloadService matches this against digits-only CNPJs. It also passes the value as
        /// the company key when it queries the company's MongoDB documents.
        /// </summary>
        public string CNPJorCPF { get; set; }
        public string CNPJorCPFForBilling { get; set; }
        public string InscState { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Obs { get; set; }
        public string EmailReceiver { get; set; }
        public string BillingEmail { get; set; }
        public string SimpleDBDomain { get; set; }
        public string EldeRenERPName { get; set; }
        public string LastVindiSyncStatus { get; set; }
        public string ReasonCancelled { get; set; }
        public string SalesManEmail { get; set; }
        public string CustomersIdsThatHaveAccessToEldeRen { get; set; }
        /// <summary>
        /// Active, Cancelled and Deleted are independent flags. The hourly and daily download
        /// totals count only companies that are Active and not Deleted, whatever Cancelled holds.
        /// </summary>
        public bool Active { get; set; }
        public bool Cancelled { get; set; }
        public bool Deleted { get; set; }
        public bool IsAccountingFirm { get; set; }
        public bool IsPersonalCompany { get; set; }
        public bool ExceedLimits { get; set; }
        public bool BillingManagedOnConsole { get; set; }
        public bool NeedNFe { get; set; }
        public bool FasterCaptcha { get; set; }
        public bool DownloadXmlActive { get; set; }
        public bool EldeRenActive { get; set; }
        public int? BranchID { get; set; }
        public int? PaymentRulesId { get; set; }
        public int? VindiCompanyID { get; set; }
        public int? VindiCurrentPaymentProfileID { get; set; }
        public int? CompanyRepresentId { get; set; }
        /// <summary>
        /// NFeDownloadService turns this port into the company's MongoDB connection URL, so
        /// companies with different ports are reached at different URLs.
        /// </summary>
        public int PortMongoDB { get; set; }
        public DateTime RegistrationDate { get; set; }
        public DateTime? CancelledDate { get; set; }
        public DateTime? VindiContractSync { get; set; }
        public DateTime? LimitDownloadDate { get; set; }
        public DateTime? EldeRenLimitTestDate { get; set; }
        public DateTime? OnlyUploadXmlsThatDateIsMoreThan { get; set; }

        /// <summary>
        /// The collections start as empty HashSets, so children can be added to a new Company
        /// before EF loads or attaches it. Being virtual, they can be replaced by EF lazy-loading
        /// proxies.
        /// </summary>
        public virtual ICollection<Address> Addresses { get; set; } = new HashSet<Address>();
        public virtual ICollection<CompanyContractPlan> CompanyContractPlans { get; set; } = new HashSet<CompanyContractPlan>();
        public virtual ICollection<ContractedPlan> ContractedPlans { get; set; } = new HashSet<ContractedPlan>();
    }

    [Serializable]
    public partial class Address
    {
        public int AddressID { get; set; }
        public int CompanyID { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string Number { get; set; }
        public string Neighborhood { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    [Serializable]
    public partial class Customer
    {
        public int CustomerID { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// This is the id of a Role row, with no navigation property, so the role must be loaded
        /// separately.
        /// </summary>
        public int RoleID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string CPF { get; set; }
        public string Phone { get; set; }
        public string CellPhone1 { get; set; }
        public string CellPhone2 { get; set; }
        public string Password { get; set; }
        public string Obs { get; set; }
        public string PasswordRecoveryToken { get; set; }
        public string ExternalAuthToken { get; set; }
        public DateTime DateOfBirth { get; set; }
        public bool IsWebService { get; set; }
        public bool Active { get; set; }
        public bool Deleted { get; set; }
        public bool IsAdmin { get; set; }
        public bool CanAccessCofre { get; set; }
        public bool CanAccessNfe { get; set; }
        public bool CanAccessFolha { get; set; }
        public bool CanAccessEmissor { get; set; }
        public bool CanAccessSped { get; set; }
        /// <summary>Names of the extra contracts (EnumExtraContractType) the customer may use, separated by ';'.</summary>
        public string CanAccessExtraContracts { get; set; }
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// [ForeignKey] ties this navigation to the CompanyID column above, so both describe one
        /// relationship and EF adds no second key column.
        /// </summary>
        [ForeignKey("CompanyID")]
        public virtual Company Company { get; set; }

        /// <summary>
        /// Splits the stored list on ';' and compares each part with the enum member's name,
        /// exactly and case-sensitively. A member named X matches "X;Y", but not "x;Y" or " X;Y".
        /// </summary>
        public bool GetAccessExtraContract(EnumExtraContractType extraContractType)
        {
            // A null list becomes an empty string, whose split yields a single empty entry, so no
            // member matches and the result is false.
            return (CanAccessExtraContracts ?? string.Empty).Split(';').Contains(extraContractType.ToString());
        }
    }

    [Serializable]
    public partial class RestrictAccess
    {
        public int RestrictAccessID { get; set; }
        public int CustomerID { get; set; }
        public string RestrictsCNPJs { get; set; }
        public string FilePath { get; set; }
    }

    [Serializable]
    public partial class CompanyLog
    {
        public int CompanyLogID { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// The property is called CompanyLog1 because C# forbids a member named like its own class;
        /// [Column] maps it back to the CompanyLog column.
        /// </summary>
        [Column("CompanyLog")]
        public string CompanyLog1 { get; set; }
    }

    [Serializable]
    public partial class FileUpload
    {
        public int FileUploadId { get; set; }
        /// <summary>
        /// CompanyID is nullable, so an upload row can exist with no company.
        /// </summary>
        public int? CompanyID { get; set; }
        public string FileName { get; set; }
        public string Comments { get; set; }
        public string CnpjOrCpf { get; set; }
        /// <summary>
        /// The whole file content is kept in the row, so loading a FileUpload reads the entire file
        /// into memory.
        /// </summary>
        public byte[] File { get; set; }
        public bool Deleted { get; set; }
    }

    [Serializable]
    public partial class Certificate
    {
        public int CertificateID { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// CertificateService looks certificates up by this registering customer together with the
        /// CNPJ, not by company alone.
        /// </summary>
        public int RegisterByCustomerID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// CNPJ is kept digits-only, because CertificateService strips other characters on every
        /// save, edit and lookup.
        /// </summary>
        public string CNPJ { get; set; }
        public string FantasyName { get; set; }
        /// <summary>The certificate file (pfx) in Base64, with its password encrypted by IEncryption.</summary>
        public string BinaryText { get; set; }
        /// <summary>
        /// The field-based SaveCertificate stores the IEncryption output here. The overload that
        /// takes a Certificate stores whatever value it is given.
        /// </summary>
        public string Password { get; set; }
        public bool Active { get; set; }
        public bool Deleted { get; set; }
        /// <summary>
        /// ExpirationDate is nullable. The field-based SaveCertificate fills it from the
        /// certificate's NotAfter, and EditCertificate overwrites it with any date it is passed.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
