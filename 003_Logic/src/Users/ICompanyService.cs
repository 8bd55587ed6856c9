/*
 * Declares company administration: filtered company lists and untyped report rows, and saving
 * addresses, contract PDFs and company records. It also updates Vindi ids, payment rules, sales
 * staff and logs, and looks companies up by id, Vindi id or CNPJ/CPF. AccountVerification checks a
 * customer against a plan kind and has a paired ClearAccountVerificationCache for the same
 * customer, while GetAllCompaniesCache and ListCustomerCache are cached reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Data;
using Logic.Payment;
using Logic.Plan;
using Logic.Contract;

namespace Logic.Users
{
    using Address = Logic.Data.Address;

    public interface ICompanyService
    {
        /// <summary>
        /// Many filters combine here: resale id, hide flags, CNPJ and name text, a required from/to
        /// date range, and flags for exceeded limits, console billing, observation text and
        /// companies not yet synced with Vindi.
        /// </summary>
        List<Company> ListAllCompanies(int companyResaleId, bool hideCancelled, bool hideInactive,
            bool onlyAccountingFirm, string cnpj, string fantasyNameOrSocialName, DateTime from, DateTime to, bool onlyExceedLimits,
            bool billingManagedOnConsole, string obs, bool notYetSyncVindi);
        /// <summary>
        /// Uses the same filters as ListAllCompanies, but also takes a list of CNPJs and has no
        /// Vindi sync flag.
        /// </summary>
        List<Company> ListAllCompaniesTest(int companyResaleId, bool hideCancelled, bool hideInactive,
            bool onlyAccountingFirm, List<string> listCnpj, string cnpj, string fantasyNameOrSocialName, DateTime from, DateTime to, bool onlyExceedLimits,
            bool billingManagedOnConsole, string obs);

        /// <summary>
        /// Report methods return IEnumerable&lt;object&gt;, so the rows are untyped and a caller
        /// must know their shape. branch is nullable.
        /// </summary>
        IEnumerable<object> ListCompanyReportManualNfse(EnumBranch? branch);
        IEnumerable<object> ListCompanyReportPaymentInBankDeposit(EnumBranch? branch);
        IEnumerable<object> ListIssuesForOperationsMode(EnumBranch? branch, string mode);  
        IEnumerable<object> ListCompanyReport(int salesManSearch, EnumCompanyFilter companyFilter,
            EnumCompanyBillingManageFilter companyBillingManageFilter,
            DateTime? registerFrom, DateTime? registerTo, DateTime? cancelledDateFrom,
            DateTime? cancelledDateTo, EnumBranch? branch);
        IEnumerable<object> GetAllCertificates(int companyId, int customerId, int roleId, int skip);
        List<FileUpload> GetAllFilesCompanyById(int companyID);
        List<int> SalesCompanies();
        /// <summary>
        /// IQueryable results let callers add LINQ operators that run when the query is enumerated.
        /// </summary>
        IQueryable<Company> GetAllCompanies();
        IQueryable<Company> GetAllActiveCompanies();

        IQueryable<Company> GetAllCompaniesCache();      
        List<Customer> GetListOfAdministrationCustomersInCompany(int companyId);
        List<Customer> ListCustomerCache();

        /// <summary>
        /// Save and update return the address and report problems as text through the out status.
        /// </summary>
        Address SaveAddress(int companyID, Address address, out string status);
        Address UpdateAddress(Address address, out string status);
        List<Address> GetAddressesByCompanyID(int companyID);

        /// <summary>
        /// There are three SaveCompany overloads. One builds a company from separate fields and
        /// returns it, one persists a given entity, and one also takes two phones, an observation
        /// and an Address and reports status.
        /// </summary>
        Company SaveCompany(bool isAccountingFirm, string socialName, string fantasyName, string cnpj,string phone,string inscState, bool isPersonalCompany);
        void SaveCompany(Company comp);
        bool SaveContractPdf(int? compId, byte[] file, string fileName, string comments, string cnpj);
        void DeleteContractPdf(int fileId, int compId);
        Company SaveCompany(string SocialName, string FantasyName, string CNPJorCPF, string InscState,
            string Phone1, string Phone2, string obs, bool IsAccountingFirm, Address Address, out string status);
        bool SaveCompanyEmailReceiver(int companyID, string emailReceiver);
        void UpdateCompanyRepresentantId(int compId, int companyRepresentantId);
        void UpdateVindiCompanyId(int compId, int idVindi);
        void SaveStatusErroVindiSync(int compId, string messageError);
        void UpdateDateRefreshVindi(DateTime date, int compId);
        void UpdateCompanyPaymentRulesId(int companyId, int idPaymentRules);
        void UpdateVindiProfilePayment(int compId, EnumPaymentType paymentType);
        void UpdatingCompanyLog(string userName, string logText, int compId);
        void UpdateCompanyWithSalesManId(int companyId, Customer salesMan);
        void UpdateBillingEmail(int companyId, string billingEmail);

        CofreEntities GetCofreEntities();
        Company GetCompanyByID(int companyID);     
        Company GetCompanyByIDVindi(int vindiID);
        Company GetCompanyByCNPJorCPF(string CNPJorCPF);
        string GetCompanyLog(int compId);
        Customer SalesManByEmail(string email);
        FileUpload GetFileById(int fileId, int compId);
        bool GetCompanyExistByCNPJorCPF(string CNPJorCPF);

        /// <summary>
        /// Returns a bool and sets errorCode to an EnumAccountError. The check is scoped to a plan
        /// kind and an optional extra contract type.
        /// </summary>
        bool AccountVerification(Customer customer, out EnumAccountError errorCode, EnumPlanType planType, EnumExtraContractType? extraContractType);

        void ClearAccountVerificationCache(Customer customer);

        int CompanyMunicipioCode(string city, string UF);
        /// <summary>
        /// Selects companies by readjust kind, a months-since-last-readjust count and plan kind,
        /// returning an untyped query.
        /// </summary>
        IQueryable<object> CompaniesToReadjust(EnumReadjust enumReadjust, int monthsSinceLastReadjust, EnumPlanType planType);
        void RefreshCompanyByCnpjCard(int companyId, XmlLib.Fazenda.CNPJCard cnpjCard);
        /// <summary>
        /// Either year or month may be null.
        /// </summary>
        long GetAllCompaniesCount(int? year, int? month);
        int CountCompanysCancelledByType(DateTime month, EnumBranch? branch, string type);
    }
}
