/*
 * Manages companies and their addresses, uploaded contract files, activity logs, sales
 * representatives and billing-sync fields, and builds the report and readjustment queries over
 * them. Every read and write goes through the single CofreEntities context given to the
 * constructor; update methods load the row, change fields and call SaveChanges, usually doing
 * nothing when the row is missing. Validation failures are reported through an out status string
 * whose text comes from settings, and null is returned. AccountVerification caches the error code
 * per plan type and customer for four minutes. On a cache miss it delegates to
 * AccountVerificationVerify, which runs ordered company, customer, contract and module checks
 * through CheckLimitDate.
 */
using Logic.Data;
using XmlLib;
using XmlLib.Fazenda;
using Logic.Utils;
using Logic.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Payment.API;
using Payment.API.Vindi.Data.Issue;
using Logic.Plan;
using Logic.Contract;
using Logic.Cache;
using Payment;
using Logic.Payment;
using Logic.Vindi;
using Logic.Amazon;
using Logic.Setting;

namespace Logic.Users
{
    using Address = Logic.Data.Address;

    /// <summary>
    /// Implements ICompanyService over one CofreEntities context. Apart from that context an
    /// instance holds no state; the random generator is static and shared by every instance.
    /// </summary>
    public class CompanyService : ICompanyService
    {
        /// <summary>
        /// Prefix for the account-verification cache keys built in AccountVerification and
        /// ClearAccountVerificationCache; ListCustomerCache reuses it as well.
        /// </summary>
        private const string ACCOUNT_VERIFY_CACHE_KEY = "Cofre.acc.verf.";
        /// <summary>
        /// Key under which GetAllCompaniesCache stores its query in CofreStaticCache.
        /// </summary>
        private const string COMPANY_CACHE_KEY = "Cofre.all.companies";
        /// <summary>
        /// Shared by every method here, so a SaveChanges call in any of them commits all pending
        /// changes tracked by this context, not just the ones that method made.
        /// </summary>
        private readonly CofreEntities Context;

        /// <summary>
        /// Returns a constant true, so every cache read and write branch below is taken.
        /// </summary>
        public bool CacheEnabled { get { return true; } }

        private const string COMPANY_REQUESTED = "Cofre.Company";

        /// <summary>
        /// Backing field for RandomNumber, created lazily on first use and shared across all
        /// CompanyService instances.
        /// </summary>
        static private System.Random random;

        /// <summary>
        /// Resolved from the IoC container on every access rather than stored, so each call gets
        /// whatever the container returns at that moment.
        /// </summary>
        static private IVindiService VindiService
        {
            get
            {
                return IoC.Resolve<IVindiService>();
            }
        }

        public IAWSnMongoDBFactory AWSFactory
        {
            get { return IoC.Resolve<IAWSnMongoDBFactory>(); }
        }

        public ICacheManager cacheManager
        {
            get
            {
                return IoC.Resolve<ICacheManager>();
            }
        }

        /// <summary>
        /// Resolved on each access; SaveAddress, UpdateAddress, the private SaveCompany and
        /// PreparingAddress read their error texts for the out status parameter through it.
        /// </summary>
        public ISettingService settingService
        {
            get
            {
                return IoC.Resolve<ISettingService>();
            }
        }

        /// <summary>
        /// The caller owns the context and its lifetime; this service only stores the reference.
        /// </summary>
        public CompanyService(CofreEntities context)
        {
            Context = context;
        }

		/// <summary>
		/// Returns the company's uploaded files that are not soft-deleted (see DeleteContractPdf);
		/// any exception during the query yields an empty list instead of propagating.
		/// </summary>
		public List<FileUpload> GetAllFilesCompanyById(int companyID)
        {
            try {
                return Context.FileUploads.Where(i => (i.CompanyID == companyID) && (!i.Deleted)).ToList();
            }
            catch (Exception) {
                return new List<FileUpload>();
            }
        }

        /// <summary>
        /// Report rows for companies that are active, not cancelled, billed on the console and
        /// linked to a payment rule, optionally limited to one branch.
        /// </summary>
        public IEnumerable<Object> ListCompanyReportManualNfse(EnumBranch? branch)
        {
            var companys = Context.Companies.Where(i => i.Active && !i.Cancelled && i.BillingManagedOnConsole && i.PaymentRulesId != null);
            if (branch != null) companys = companys.Where(i => i.BranchID == (int?)branch);

            // Inner join, so a company whose PaymentRulesId has no matching PaymentRules row is
            // dropped. Only rules that need an invoice and have a positive number of days before
            // invoice creation remain.
            return companys.Join(Context.PaymentRules,
                                         comp => comp.PaymentRulesId,
                                         pay => pay.PaymentRulesID,
                                         (comp, pay) => new { comp, pay })
                            .Where(h => h.pay.NeedsInvoice && h.pay.DaysBeforInvoiceCreation > 0)
                            .Select(all => new
                            {
                                all.comp,
                                all.pay
                            })
                            .ToList()
                            .Select(all => new
                            {
                                Codigo = all.comp.CompanyID,
                                NomeFantasy = all.comp.FantasyName,
                                RazaoSocial = all.comp.SocialName,
                                Filial = BranchHelper.BranchName(all.comp.BranchID),
                                CNPJ_Faturar = all.comp.CNPJorCPFForBilling ?? all.comp.CNPJorCPF,
                                Obs = all.pay.VindObs,
                                DiaEmissaoPara = all.pay.DaysBeforInvoiceCreation
                            });
        }

        /// <summary>
        /// Same base filter and join as ListCompanyReportManualNfse, but this one keeps the
        /// companies whose payment rule is marked as bank deposit and reports the bill-creation and
        /// pay days.
        /// </summary>
        public IEnumerable<Object> ListCompanyReportPaymentInBankDeposit(EnumBranch? branch)
        {

            var companys = Context.Companies.Where(i => i.Active && !i.Cancelled && i.BillingManagedOnConsole && i.PaymentRulesId != null);
            if (branch != null) companys = companys.Where(i => i.BranchID == (int?)branch);

            return companys.Join(Context.PaymentRules,
                                         comp => comp.PaymentRulesId,
                                         pay => pay.PaymentRulesID,
                                         (comp, pay) => new { comp, pay })
                            .Where(h => h.pay.IsBankDeposit == true)
                            .Select(all => new
                            {
                                all.comp,
                                all.pay
                            })
                            .ToList()
                            .Select(all => new
                            {
                                Codigo = all.comp.CompanyID,
                                NomeFantasy = all.comp.FantasyName,
                                RazaoSocial = all.comp.SocialName,
                                Filial = BranchHelper.BranchName(all.comp.BranchID),
                                CNPJ_Faturar = all.comp.CNPJorCPFForBilling ?? all.comp.CNPJorCPF,
                                Obs = all.pay.VindObs,
                                DiaEmissao = all.pay.DayOfBillCreation,
                                DiaPagamento = all.pay.PayDay
                            });
        }

        /// <summary>
        /// Collects billing issues from the Vindi service for every branch that IsSpVindiBranch
        /// rejects, optionally only the requested branch, then matches each issue to a local
        /// company by Vindi customer ID.
        /// </summary>
        public IEnumerable<Object> ListIssuesForOperationsMode(EnumBranch? branch, String mode)
        {
            List<IssueResource> issues = new List<IssueResource>();
            foreach (EnumBranch comp in BranchHelper.ListOfBranchs())
            {
                if (!BranchHelper.IsSpVindiBranch(comp))
                {
                    // With a branch given, all other branches are skipped, so at most one branch
                    // is queried.
                    if (branch != null && comp != branch) continue;

                    string query = String.Empty;
                    // Mode "10" asks for overpaid charges and "20" for underpaid ones. Any other
                    // mode leaves the query empty, and that empty query is still sent for each
                    // branch.
                    switch (mode)
                    {
                        case "10":
                            query = string.Format("query=issue_type%3D{0}", "charge_overpay");
                            break;
                        case "20":
                            query = string.Format("query=issue_type%3D{0}", "charge_underpay");
                            break;
                    }

                    issues.AddRange(VindiService.BillsIssuesByQuery(query, (int)comp));
                }

            }

            // In-memory inner join: an issue whose customer ID matches no company's VindiCompanyID
            // is dropped.
            return issues.Join(Context.Companies,
                                        issue => issue.Customer.Id,
                                        comp => comp.VindiCompanyID,
                                        (issue, comp) => new
                                        {
                                            Codigo = comp.CompanyID,
                                            CIdVindi = comp.VindiCompanyID,
                                            Branch = comp.BranchID,
                                            Cliente = issue.Customer.Name,
                                            Tipo = issue.IssueType == "charge_overpay" ? "Crédito" : "Débito",
                                            Status = issue.Status,
                                            Data_de_Criacao = Convert.ToDateTime(issue.CreatedAt),
                                            Valor = Convert.ToDouble(issue.DataNode.ExpectedAmount.Replace(".", ",")),
                                            Valor_Pago = Convert.ToDouble(issue.DataNode.TransactionAmount.Replace(".", ",")),
                                            Valor_a_acertar = String.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:N}", (Convert.ToDouble(issue.DataNode.TransactionAmount.Replace(".", ",")) - Convert.ToDouble(issue.DataNode.ExpectedAmount.Replace(".", ",")))),
                                            Data_alterado = Convert.ToDateTime(issue.UpdatedAt).ToShortDateString()
                                        })
                        .OrderByDescending(i => i.Data_de_Criacao)
                        .ToList();
        }

        /// <summary>
        /// Returns an unexecuted query over every company, including cancelled and inactive ones;
        /// callers can keep adding filters that run in SQL.
        /// </summary>
        public IQueryable<Company> GetAllCompanies()
        {
            return Context.Companies.Select(comp => comp);
        }

        public IQueryable<Company> GetAllActiveCompanies()
        {
            return Context.Companies.Where(i => i.Active && !i.Cancelled);
        }

        /// <summary>
        /// Caches the companies query in CofreStaticCache with an expiry five minutes ahead in UTC.
        /// A later call within that window returns the cached object instead of building a new one.
        /// </summary>
        public IQueryable<Company> GetAllCompaniesCache()
        {
            var cacheKey = COMPANY_CACHE_KEY;
            object companyCache = CofreStaticCache.Get(cacheKey);

            if (CacheEnabled && companyCache != null)
                return (IQueryable<Company>)companyCache;

            var result = Context.Companies.Select(comp => comp);
           
            if (CacheEnabled)
                CofreStaticCache.Max(cacheKey, result, null, DateTime.UtcNow.AddMinutes(5));

            return result;
        }

        /// <summary>
        /// Each boolean flag only narrows the result when set. For example, hideCancelled=false
        /// keeps cancelled and non-cancelled companies alike, while hideCancelled=true keeps only
        /// non-cancelled ones. The registration date window is inclusive at both ends.
        /// </summary>
        public List<Company> ListAllCompanies(int companyResaleId, bool hideCancelled, bool hideInactive, bool onlyAccountingFirm, string cnpj, string fantasyNameOrSocialName,
            DateTime from, DateTime to, bool onlyExceedLimits, bool billingManagedOnConsole, string obs, bool notYetSyncVindi)
        {
            // Strips non-digits so a formatted CNPJ such as "12.345.678/0001-90" compares against
            // the stored digits; the filter matches the main or the billing document.
            cnpj = Common.EnsureNumericOnly(cnpj);

            var companies = Context.Companies.Where(i =>
                (i.IsAccountingFirm == onlyAccountingFirm || !onlyAccountingFirm) &&
                (i.FantasyName.Contains(fantasyNameOrSocialName) || i.SocialName.Contains(fantasyNameOrSocialName)) &&
                (i.CNPJorCPF.Contains(cnpj) || i.CNPJorCPFForBilling.Contains(cnpj)) && (i.Cancelled == !hideCancelled || hideCancelled == false) &&
                (i.Active || !hideInactive) && (i.RegistrationDate >= from && i.RegistrationDate <= to) && (i.ExceedLimits == onlyExceedLimits || !onlyExceedLimits)
                && (i.BillingManagedOnConsole || !billingManagedOnConsole));

            if (!String.IsNullOrEmpty(obs))
                companies = companies.Where(i => i.Obs.Contains(obs));

            // A companyResaleId of 0 or 11 skips the representative filter; any other value keeps
            // only companies represented by that ID.
            if (companyResaleId != 11 && companyResaleId != 0)
                companies = companies.Where(i => i.CompanyRepresentId == companyResaleId);

            // Keeps console-billed companies that have no Vindi customer ID yet.
            if (notYetSyncVindi)
                companies = companies.Where(i => i.BillingManagedOnConsole && i.VindiCompanyID == null);          

            return companies.ToList();
        }

        /// <summary>
        /// Like ListAllCompanies, but also requires the company's main document to be one of
        /// listCnpj (translated into an IN list), matches cnpj only against the main document, and
        /// has no Vindi sync filter.
        /// </summary>
        public List<Company> ListAllCompaniesTest(int companyResaleId, bool hideCancelled, bool hideInactive, bool onlyAccountingFirm, List<string> listCnpj, string cnpj, string fantasyNameOrSocialName,
           DateTime from, DateTime to, bool onlyExceedLimits, bool billingManagedOnConsole, string obs)
        {
            cnpj = Common.EnsureNumericOnly(cnpj);

            var companies = Context.Companies.Where(i =>
               (i.IsAccountingFirm == onlyAccountingFirm || !onlyAccountingFirm) &&
               (i.FantasyName.Contains(fantasyNameOrSocialName) || i.SocialName.Contains(fantasyNameOrSocialName)) &&
               listCnpj.Contains(i.CNPJorCPF) && (i.CNPJorCPF.Contains(cnpj)) && (i.Cancelled == !hideCancelled || hideCancelled == false) &&
               (i.Active || !hideInactive) && (i.RegistrationDate >= from && i.RegistrationDate <= to) && (i.ExceedLimits == onlyExceedLimits || !onlyExceedLimits)
               && (i.BillingManagedOnConsole || !billingManagedOnConsole));

            if (!String.IsNullOrEmpty(obs))
                companies = companies.Where(i => i.Obs.Contains(obs));

            if (companyResaleId != 11 && companyResaleId != 0)
                companies = companies.Where(i => i.CompanyRepresentId == companyResaleId);

            return companies.ToList();
        }



        /// <summary>
        /// Reads the comma-separated "Sales.Companies" setting into company IDs. An entry that
        /// fails to parse becomes 0, so "12,7,x" gives 12, 7 and 0. A null setting throws inside
        /// the try and yields an empty list.
        /// </summary>
        public List<int> SalesCompanies()
        {
            List<int> response = new List<int>();

            String settings = IoC.Resolve<ISettingService>().GetSettingValue("Sales.Companies");

            try
            {
                String[] array = settings.Split(',');

                for (int i = 0; i < array.Count(); i++)
                {
                    int salesMen = 0;
                    int.TryParse(array[i], out salesMen);
                    response.Add(salesMen);
                }
            }
            catch (Exception) { }
            return response;
        }

        /// <summary>
        /// skip arrives as a 1-based page number and is turned into a row offset with 50 rows per
        /// page: page 1 gives 0 and page 3 gives 100.
        /// </summary>
        public IEnumerable<Object> GetAllCertificates(int companyId, int customerId, int roleId, int skip)
        {
            skip = (skip - 1) * 50;

            // Administrators see every active, non-deleted, unexpired certificate of the company;
            // other roles see only the ones they registered themselves. A null expiration date
            // counts as unexpired. Ordering happens before Skip/Take so that paging is stable.
            var certificates = (roleId == (int)EnumRoles.Administrator) ? Context.Certificates.Where(i => i.CompanyID == companyId && i.Active && !i.Deleted && (i.ExpirationDate > DateTime.Now || i.ExpirationDate == null)).OrderBy(x => x.ExpirationDate).Skip(skip).Take(50) : Context.Certificates.Where(i => i.CompanyID == companyId && i.RegisterByCustomerID == customerId && i.Active && !i.Deleted && (i.ExpirationDate > DateTime.Now || i.ExpirationDate == null)).OrderBy(x => x.ExpirationDate).Skip(skip).Take(50);

            return certificates;
        }

        /// <summary>
        /// Metodo para buscar todos os usuarios administradores de uma empresa pelo seu id.
        /// </summary>
        /// <returns></returns>

        public List<Customer> GetListOfAdministrationCustomersInCompany(int companyId)
        {
            // Only active, non-deleted admin customers of the company are kept; if there are none,
            // an empty list is returned.
            var customers = Context.Customers.Where(i => i.Active == true && i.CompanyID == companyId && i.IsAdmin == true && i.Deleted == false);
            if (customers == null) return null;
            return customers.ToList();
        }

        /// <summary>
        /// Cache para lista de customers
        /// </summary>
        /// <returns></returns>
        public List<Customer> ListCustomerCache()
        {
            // Builds the key from the account-verification prefix plus ".ListCustomer", which
            // gives "Cofre.acc.verf..ListCustomer".
            var cacheKey = ACCOUNT_VERIFY_CACHE_KEY + ".ListCustomer";
            object customerCache = CofreStaticCache.Get(cacheKey);

            if (CacheEnabled && customerCache != null)
                return (List<Customer>)customerCache;

            // Loads every customer row into memory on each cache miss.
            var result = Context.Customers.ToList();

            if (!CacheEnabled)
                return result;

            // The stale entry is removed before the new list is stored, with an expiry three
            // minutes ahead in UTC.
            CofreStaticCache.Remove(cacheKey);
            CofreStaticCache.Max(cacheKey, result, null, DateTime.UtcNow.AddMinutes(3));

            return result;
        }

        /// <summary>
        /// Returns the first company with that Vindi customer ID, or null when none has it.
        /// </summary>
        public Company GetCompanyByIDVindi(int vindiID)
        {
            var company = Context.Companies.FirstOrDefault(i => i.VindiCompanyID == vindiID);
            return company;
        }

        public void UpdateVindiCompanyId(int compId, int idVindi)
        {
            var comp = Context.Companies.FirstOrDefault(i => i.CompanyID == compId);
            if (comp != null)
            {
                comp.VindiCompanyID = idVindi;
                Context.SaveChanges();
            }
        }

        /// <summary>
        /// Stores the last Vindi sync error text on the company; UpdateDateRefreshVindi clears it
        /// again after a successful sync.
        /// </summary>
        public void SaveStatusErroVindiSync(int compId, string messageError)
        {
            var comp = Context.Companies.FirstOrDefault(i => i.CompanyID == compId);
            if (comp != null)
            {
                comp.LastVindiSyncStatus = messageError;
                Context.SaveChanges();
            }
        }

        /// <summary>
        /// Records the time of a successful contract sync and clears any earlier error status in
        /// the same save.
        /// </summary>
        public void UpdateDateRefreshVindi(DateTime date, int compId)
        {
            var comp = Context.Companies.FirstOrDefault(i => i.CompanyID == compId);
            if (comp != null)
            {
                comp.VindiContractSync = date;
                comp.LastVindiSyncStatus = null;
                Context.SaveChanges();
            }
        }

        /// <summary>
        /// Stores the payment type's enum integer value as the current payment profile ID; an
        /// unknown company is silently ignored.
        /// </summary>
        public void UpdateVindiProfilePayment(int compId, EnumPaymentType paymentType)
        {
            var company = Context.Companies.FirstOrDefault(i => i.CompanyID == compId);
            if (company == null) return;
            company.VindiCurrentPaymentProfileID = (int)paymentType;
            Context.SaveChanges();
        }

        /// <summary>
        /// Metodo para salvar o endereco, sendo eles cadastro de parceiro/Empresa
        /// </summary>
        /// <param name="companyID">ID da empresa que você esta salvando</param>
        /// <param name="address">Modelo de adreço  que vai ser cadastrado</param>
        /// <param name="status">Se der errado a mensagem de erro</param>
        public Address SaveAddress(int companyID, Address address, out string status)
        {
            // Uses the first address found for the company, so this method keeps at most one
            // address per company by updating it in place.
            var hasValue = Context.Addresses.FirstOrDefault(i => i.CompanyID == companyID);

            // Validation and normalisation run before anything is changed. On failure status holds
            // the message, null is returned and nothing is written.
            if (PreparingAddress(address, out status) == null)
                return null;

            bool addState = (hasValue == null);
            if (hasValue == null)
                hasValue = new Address();

            // CreatedOn comes from PreparingAddress, which has just set it to the current time, so
            // an update also moves the creation time.
            hasValue.CreatedOn = address.CreatedOn;
            hasValue.Neighborhood = address.Neighborhood;
            hasValue.Number = address.Number;
            hasValue.State = address.State;
            hasValue.ZipCode = address.ZipCode;
            hasValue.Street1 = address.Street1;
            hasValue.Street2 = address.Street2;
            hasValue.City = address.City;
            hasValue.CompanyID = companyID;

            // A new Address is only added to the context when none existed; an existing one is
            // already tracked and saved through SaveChanges.
            if (addState)
            {
                Context.Addresses.Add(hasValue);
            }
            Context.SaveChanges();

            // Returns the prepared input object, not the tracked entity that was saved.
            return address;
        }

		/// <summary>
		/// Looks the address up by its own AddressID. Only street, number, neighbourhood, city,
		/// state and zip are copied; CreatedOn and CompanyID keep their stored values.
		/// </summary>
		public Address UpdateAddress(Address address, out string status)
        {
            status = "";

            Address adr = GetAddressByID(address.AddressID);

            if (adr != null)
            {
                // The incoming address is validated and normalised, and its values are copied
                // onto adr before SaveChanges.
                if (PreparingAddress(address, out status) == null)
                    return null;
                adr.Neighborhood = address.Neighborhood;
                adr.Number = address.Number;
                adr.State = address.State;
                adr.ZipCode = address.ZipCode;
                adr.Street1 = address.Street1;
                adr.Street2 = address.Street2;
                adr.City = address.City;
                Context.SaveChanges();
                return adr;
            }
            else
            {
                // An unknown AddressID gives the "Company.Error.AddressDosentExists" setting text
                // as status and returns null.
                status = settingService.GetSettingValue("Company.Error.AddressDosentExists");
                return null;
            }
        }

		/// <summary>
		/// Returns null, not an empty list, when the company has no address; callers must check for
		/// null.
		/// </summary>
		public List<Address> GetAddressesByCompanyID(int companyID)
        {
            if (Context.Addresses.Any(i => i.CompanyID == companyID))
                return Context.Addresses.Where(i => i.CompanyID == companyID).ToList();
            else
                return null;
        }

        /// <summary>
        /// Normalises the document first. A result of 11 characters marks a personal (CPF) company;
        /// any other length is treated as a business. The private overload then creates the company
        /// as active, not cancelled, registered now and without NFe.
        /// </summary>
        public Company SaveCompany(string SocialName, string FantasyName, string CNPJorCPF, string InscState,
            string Phone1, string Phone2, string obs, bool IsAccountingFirm, Address Address, out string status)
        {
            CNPJorCPF = Common.IsValidCPFCNPJ(CNPJorCPF);
            bool IsPersonal = false;
            if (CNPJorCPF.Length == 11)
                IsPersonal = true;
            return SaveCompany(SocialName, FantasyName, CNPJorCPF, InscState, Phone1, Phone2, true, false, obs, DateTime.Now, false, IsAccountingFirm, Address, IsPersonal, out status);
        }

		/// <summary>
		/// Stores the raw bytes in a new FileUpload row. Returns false on any exception instead of
		/// throwing, so the caller only gets a flag.
		/// </summary>
		public bool SaveContractPdf(int? compId, byte[] file, string fileName, string comments, string cnpj)
        {
            try {
                FileUpload upload = new FileUpload();
                upload.CompanyID = compId;
                upload.File = file;
                upload.FileName = fileName;
                upload.Comments = comments;
                upload.CnpjOrCpf = cnpj;

                Context.FileUploads.Add(upload);
                Context.SaveChanges();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Metodo para salvar a empresa mas que esta nos parceiros
        /// </summary>
        /// <param name="isAccountingFirm">(False) Empresa</param>
        ///  <param name="isAccountingFirm">(True) Parceiro</param>
        /// <param name="fantasyName">Nome fantasia</param>
        /// <param name="cnpj">Cnpj</param>
        /// <param name="phone">Telefone</param>
        /// <param name="inscState">Insc estadual</param>
        public Company SaveCompany(bool isAccountingFirm, string socialName, string fantasyName, string cnpj, string phone, string inscState, bool isPersonalCompany)
        {
            // The document must have exactly 14 characters for a business or 11 for a personal
            // company; otherwise null is returned and nothing is saved.
            if (cnpj.Length != 14 && !isPersonalCompany)
                return null;

            if (cnpj.Length != 11 && isPersonalCompany)
                return null;
            

            // Created inactive and without an address, unlike the private SaveCompany, which
            // creates an active company together with its address.
            Company comp = new Company();
            comp.Active = false;
            comp.Cancelled = false;
            comp.CNPJorCPF = cnpj;
            comp.SocialName = socialName;
            comp.FantasyName = fantasyName;
            if (!String.IsNullOrEmpty(inscState))
                comp.InscState = inscState;

            comp.Phone1 = phone;
            comp.Phone2 = String.Empty;
            comp.RegistrationDate = DateTime.Now;
            comp.NeedNFe = false;
            comp.IsPersonalCompany = isPersonalCompany;
            comp.IsAccountingFirm = isAccountingFirm;
            comp.FasterCaptcha = true;
            // Random.Next excludes its upper bound, so the port is one of 27000 to 27004.
            comp.PortMongoDB = RandomNumber.Next(27000, 27005);
            comp.SimpleDBDomain = String.Empty;
            comp.EmailReceiver = String.Empty;
            comp.VindiCurrentPaymentProfileID = 0;

            Context.Companies.Add(comp);
            Context.SaveChanges();

            return comp;
        }

		/// <summary>
		/// Copies the listed fields from the detached comp onto the tracked row. Fields not listed,
		/// such as EmailReceiver, PaymentRulesId, SalesManEmail and RegistrationDate, keep their
		/// stored values. A company ID not in the database is silently ignored.
		/// </summary>
		public void SaveCompany(Company comp)
        {

            Company compSQ = Context.Companies.FirstOrDefault(i => i.CompanyID == comp.CompanyID);

            if (compSQ != null)
            {
                compSQ.CNPJorCPF = comp.CNPJorCPF;
                compSQ.SocialName = comp.SocialName;
                compSQ.FantasyName = comp.FantasyName;
                compSQ.InscState = comp.InscState;
                compSQ.IsPersonalCompany = comp.IsPersonalCompany;
                compSQ.CNPJorCPFForBilling = comp.CNPJorCPFForBilling;
                compSQ.BillingEmail = comp.BillingEmail;
                compSQ.Phone1 = comp.Phone1;
                compSQ.Phone2 = comp.Phone2;
                compSQ.Obs = comp.Obs;
                compSQ.ExceedLimits = comp.ExceedLimits;
                compSQ.Active = comp.Active;
                compSQ.Cancelled = comp.Cancelled;
                compSQ.NeedNFe = comp.NeedNFe;
                compSQ.DownloadXmlActive = comp.DownloadXmlActive;
                compSQ.LimitDownloadDate = comp.LimitDownloadDate;
                compSQ.CompanyRepresentId = comp.CompanyRepresentId;
                compSQ.FasterCaptcha = comp.FasterCaptcha;
                compSQ.OnlyUploadXmlsThatDateIsMoreThan = comp.OnlyUploadXmlsThatDateIsMoreThan;
                compSQ.EldeRenActive = comp.EldeRenActive;
                compSQ.EldeRenLimitTestDate = comp.EldeRenLimitTestDate;
                compSQ.CustomersIdsThatHaveAccessToEldeRen = comp.CustomersIdsThatHaveAccessToEldeRen;
                compSQ.EldeRenERPName = comp.EldeRenERPName;
                compSQ.PortMongoDB = comp.PortMongoDB;
                compSQ.BillingManagedOnConsole = comp.BillingManagedOnConsole;
                compSQ.BranchID = comp.BranchID;
                compSQ.VindiCompanyID = comp.VindiCompanyID;
                compSQ.VindiContractSync = comp.VindiContractSync;
                compSQ.VindiCurrentPaymentProfileID = comp.VindiCurrentPaymentProfileID;
                compSQ.CancelledDate = comp.CancelledDate;




                Context.SaveChanges();
            }
        }
        /// <summary>
        /// Metodo para jogar hardcore e salvar uma determinada empresa na nossa base ao invez de pegar pelo cnpj
        /// </summary>
        /// <param name="companyID"></param>
        /// <param name="emailReceiver"></param>
        public bool SaveCompanyEmailReceiver(int companyID, string emailReceiver)
        {
            // The email receiver must be unique over all companies: if any company already has
            // this value, this one included, false is returned without saving.
            if (Context.Companies.Any(i => i.EmailReceiver == emailReceiver))
                return false;

            var company = Context.Companies.FirstOrDefault(i => i.CompanyID == companyID);

            if (company == null)
                return false;

            company.EmailReceiver = emailReceiver;

            Context.SaveChanges();

            return true;


        }

		public void UpdateBillingEmail(int companyId, string billingEmail)
        {
            var comp = Context.Companies.FirstOrDefault(i => i.CompanyID == companyId);
            if (comp != null)
            {
                comp.BillingEmail = billingEmail;
                Context.SaveChanges();
            }
        }

        public void UpdateCompanyPaymentRulesId(int companyId, int idPaymentRules)
        {
            var comp = Context.Companies.FirstOrDefault(i => i.CompanyID == companyId);
            if (comp != null)
            {
                comp.PaymentRulesId = idPaymentRules;
                Context.SaveChanges();
            }
        }

        public void UpdateCompanyRepresentantId(int compId, int companyRepresentantId)
        {
            var comp = Context.Companies.FirstOrDefault(i => i.CompanyID == compId);
            if (comp != null)
            {
                comp.CompanyRepresentId = companyRepresentantId;
                Context.SaveChanges();
            }
        }

        /// <summary>
        /// The salesman's own company must appear in the "Sales.Companies" setting; otherwise
        /// nothing changes. On success the company's representative becomes the salesman's company
        /// ID and its salesman email is set.
        /// </summary>
        public void UpdateCompanyWithSalesManId(int companyId, Customer salesMan)
        {
            var comp = Context.Companies.FirstOrDefault(i => i.CompanyID == companyId);

            if (comp == null)
                return;

            if (!SalesCompanies().Contains(salesMan.CompanyID))
                return;

            comp.CompanyRepresentId = salesMan.CompanyID;
            comp.SalesManEmail = salesMan.Email;

            Context.SaveChanges();
        }


        public void UpdatingCompanyLog(string userName, String logText, int compId)
        {

            // Each company keeps a single log row whose text grows with every call; the row is
            // created on first use.
            var logSql = Context.CompanyLogs.FirstOrDefault(i => i.CompanyID == compId);
            bool add = false;
            if (logSql == null)
            {
                add = true;
                logSql = new CompanyLog();
                logSql.CompanyID = compId;
            }

            // Uses local time, giving entries such as "<p>dd/MM/yyyy HH:mm:ss - user: text</p>".
            string date = string.Format("{0:dd/MM/yyyy HH:mm:ss}", DateTime.Now);
            string preLog = string.Format("<p>{0} - {1}: {2}</p>", date, userName, logText);

            // When the text is still null for a new row, C# string concatenation treats null as
            // empty, so the first entry becomes the whole text.
            logSql.CompanyLog1 += preLog;

            if (add)
            {
                Context.CompanyLogs.Add(logSql);
            }

            Context.SaveChanges();

        }

        /// <summary>
        /// Soft delete: the row stays but is marked Deleted, which hides it from
        /// GetAllFilesCompanyById. The file must belong to compId. Exceptions are swallowed.
        /// </summary>
        public void DeleteContractPdf(int fileId, int compId)
        {
            try {
                var file = Context.FileUploads.FirstOrDefault(i => i.FileUploadId == fileId && i.CompanyID == compId);

                if (file != null)
                    file.Deleted = true;

                Context.SaveChanges();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Exposes the shared context, so changes made through it by a caller are committed by the
        /// next SaveChanges here.
        /// </summary>
        public CofreEntities GetCofreEntities()
        {
            return Context;
        }

        public Company GetCompanyByID(int companyID)
        {
            return Context.Companies.FirstOrDefault(i => i.CompanyID == companyID);
        }

        /// <summary>
        /// Requires the file to belong to compId, so a file ID from another company returns null.
        /// </summary>
        public FileUpload GetFileById(int fileId, int compId)
        {
            return Context.FileUploads.FirstOrDefault(i => i.FileUploadId == fileId && i.CompanyID == compId);

        }

        /// <summary>
        /// Matches either the main or the billing document, so a company can be found by its
        /// billing CNPJ too.
        /// </summary>
        public Company GetCompanyByCNPJorCPF(string CNPJorCPF)
        {
            CNPJorCPF = Common.EnsureNumericOnly(CNPJorCPF);
            return Context.Companies.FirstOrDefault(i => i.CNPJorCPF == CNPJorCPF || i.CNPJorCPFForBilling == CNPJorCPF);
        }

        /// <summary>
        /// Unlike GetCompanyByCNPJorCPF, this checks only the main document, not the billing one.
        /// </summary>
        public bool GetCompanyExistByCNPJorCPF(string CNPJorCPF)
        {
            CNPJorCPF = Common.EnsureNumericOnly(CNPJorCPF);
            var comp = Context.Companies.FirstOrDefault(i => i.CNPJorCPF == CNPJorCPF);

            if (comp != null)
                return true;

            return false;

        }

        /// <summary>
        /// Returns the accumulated HTML log text, or an empty string when the company has no log
        /// row yet.
        /// </summary>
        public String GetCompanyLog(int compId)
        {
            var compLog = Context.CompanyLogs.FirstOrDefault(i => i.CompanyID == compId);

            if (compLog == null)
                return String.Empty;

            return compLog.CompanyLog1;
        }


        /// <summary>
        /// Returns the active, non-deleted customer with that email only when their company is
        /// listed in the "Sales.Companies" setting; otherwise null.
        /// </summary>
        public Customer SalesManByEmail(string email)
        {
            var customer = Context.Customers.FirstOrDefault(i => i.Email == email && !i.Deleted && i.Active);
            if (customer == null)
                return null;

            if (!SalesCompanies().Contains(customer.CompanyID))
                return null;

            return customer;
        }

        /// <summary>
        /// Metodo para verificar se a conta do cliente esta apta a acessar a cofre
        /// </summary>
        /// <param name="customer">Objeto customer</param>
        /// <param name="errorCode">Objeto EnumAccountError faz referencia aos codigos de erro que o Metodo gera</param>
        /// <returns></returns>
        public bool AccountVerification(Customer customer, out EnumAccountError errorCode, EnumPlanType planType, EnumExtraContractType? extraContractType)
        {
            // The key part is the plan type's integer when no extra contract is requested, and the
            // extra contract type's enum name otherwise. For a plan type with value 2 and customer
            // 42 the key is "Cofre.acc.verf.2.42".
            string planTypeKey = (extraContractType == null)
                                ? ((Int32)planType).ToString()
                                : extraContractType.ToString();
            var cacheKey = ACCOUNT_VERIFY_CACHE_KEY + planTypeKey + "." + customer.CustomerID;
            object errorCodeCache = CofreStaticCache.Get(cacheKey);

            // A cache hit stores only the error code, so the boolean is rebuilt here. compisok
            // grants access, and cusnocontract still grants it during the company's first eight
            // hours, matching the grace rule in AccountVerificationVerify; any other code denies.
            if (CacheEnabled && errorCodeCache != null)
            {
                errorCode = (EnumAccountError)errorCodeCache;

                if (errorCode == EnumAccountError.compisok)
                    return true;
                if (errorCode == EnumAccountError.cusnocontract && customer.Company.RegistrationDate.AddHours(8) > DateTime.Now)
                    return true;

                return false;
            }

            var result = AccountVerificationVerify(customer, out errorCode, planType, extraContractType);

            if (CacheEnabled)
            {
                CofreStaticCache.Remove(cacheKey);
                // The error code is cached, not the result, for four minutes ahead in UTC, after
                // removing any older entry under the same key.
                CofreStaticCache.Max(cacheKey, errorCode, null, DateTime.UtcNow.AddMinutes(4));
            }

            return result;
        }

        ///<Summary>
        ///Método que limpa o cache de acesso dos clientes.
        /// </Summary>
        public void ClearAccountVerificationCache(Customer customer)
        {
            // Removes the entry stored under the prefix followed directly by the customer ID.
            var cacheKey = ACCOUNT_VERIFY_CACHE_KEY + customer.CustomerID;

            if (CacheEnabled)
            {
                CofreStaticCache.Remove(cacheKey);
            }

            return;
        }
        /// <summary>
        /// Metodo para pegar o codigo da cidade da empresa
        /// </summary>
        /// <param name="city">Nome da cidade que você esta querendo</param>
        /// <param name="UF">Estado da cidade</param>
        /// <returns></returns>
        public int CompanyMunicipioCode(string city, string UF)
        {
            var nfseMunicipioCode = Context.NFSeMunicipioCodes.FirstOrDefault(i => i.Name == city && i.UF == UF);

            if (nfseMunicipioCode == null)
                return 0;

            return nfseMunicipioCode.CodMunicipio;
        }
    
        /// <summary>
        /// Overwrites the company names and the company's first address with CNPJ card data. Both
        /// the company and an address must exist, or the method returns without changes.
        /// </summary>
        public void RefreshCompanyByCnpjCard(int companyId, CNPJCard cnpjCard)
        {
            var comp = Context.Companies.FirstOrDefault(i => i.CompanyID == companyId);
            if (comp == null) return;
            var address = Context.Addresses.FirstOrDefault(i => i.CompanyID == companyId);
            if (address == null) return;
            // The zip code must have exactly 8 digits after stripping non-digits; otherwise an
            // exception is thrown before any field is changed.
            if (Common.EnsureNumericOnly(cnpjCard.ZipCode).Length != 8) //fixar numeros no cep com 8 casas
                throw new Exception(String.Format("CEP Invalid: '{0}'", cnpjCard.ZipCode));
          

            // Each value is trimmed and cut to its column limit, for example 120 characters for
            // the names and 10 for the number.
            comp.FantasyName = cnpjCard.FantasyName.TrimAndEnsureMaximumLength(120);
            comp.SocialName = cnpjCard.SocialName.TrimAndEnsureMaximumLength(120);

            address.City = cnpjCard.City.TrimAndEnsureMaximumLength(100);
            address.ZipCode = Common.EnsureNumericOnly(cnpjCard.ZipCode);
            address.Street1 = cnpjCard.Street.TrimAndEnsureMaximumLength(120);
            address.Street2 = cnpjCard.Street2.TrimAndEnsureMaximumLength(120);
            address.Number = cnpjCard.Number.TrimAndEnsureMaximumLength(10);
            address.Neighborhood = cnpjCard.Neighboor.TrimAndEnsureMaximumLength(100);
            address.State = cnpjCard.UF.TrimAndEnsureMaximumLength(100);
            
            Context.SaveChanges();
        }

        /// <summary>
        /// Validates the document, state registration, phones and address in that order and stops
        /// at the first failure, with status set from the matching setting and null returned. Only
        /// when all pass is a company created.
        /// </summary>
        private Company SaveCompany(string SocialName, string FantasyName, string CNPJorCPF, string InscState,
            string Phone1, string Phone2, bool Active, bool Cancelled, string obs, DateTime RegistrationDate, bool NeedNFe, bool IsAccountingFirm, Address Addres, bool IsPersonalCompany, out string status)
        {
            Company comp = null;

            status = "";
            // IsValidCPFCNPJ returns null or empty for an invalid document, and that is reported
            // as InvalidCNPJorCPF.
            CNPJorCPF = Common.IsValidCPFCNPJ(CNPJorCPF);

            if (String.IsNullOrEmpty(CNPJorCPF))
            {
                status = settingService.GetSettingValue("Company.Error.InvalidCNPJorCPF");
                return comp;
            }

            // The state registration is optional, but when given it must reduce to exactly 9
            // digits; otherwise the method fails with InvalidInscState.
            if (!String.IsNullOrEmpty(InscState))
            {
                InscState = InscState.EnsureNumericOnly().EnsureHaveTheExactCaracterNumber(9);
                if (String.IsNullOrEmpty(InscState))
                {
                    status = settingService.GetSettingValue("Company.Error.InvalidInscState");
                    return comp;
                }
            }

            // The first phone is required after normalisation to digits; the second is optional
            // and only stored when non-empty.
            Phone1 = Common.preparePhone(Phone1).EnsureNumericOnly();

            if (String.IsNullOrEmpty(Phone1))
            {
                status = settingService.GetSettingValue("Company.Error.InvalidTelefone");
                return comp;
            }

            Phone2 = Common.preparePhone(Phone2).EnsureNumericOnly();

            if (!String.IsNullOrEmpty(Phone2) && String.IsNullOrEmpty(Phone2))
            {
                   status = settingService.GetSettingValue("Company.Error.InvalidTelefone");
                return comp;
            }

            // PreparingAddress edits the given Addres object in place and returns it; a null
            // result means status already holds the address error.
            Address address = PreparingAddress(Addres, out status);

            if (address == null)
                return comp;

            comp = new Company();

            comp.SocialName = SocialName.TrimAndEnsureMaximumLength(120);
            comp.FantasyName = FantasyName.TrimAndEnsureMaximumLength(120);
            comp.CNPJorCPF = CNPJorCPF;
            comp.InscState = InscState;
            comp.Phone1 = Phone1;
            if (!String.IsNullOrEmpty(Phone2))
                comp.Phone2 = Phone2;
            comp.Active = Active;
            comp.Cancelled = Cancelled;
            comp.Obs = obs.TrimAndEnsureMaximumLength(400);
            comp.RegistrationDate = RegistrationDate;
            comp.NeedNFe = NeedNFe;
            comp.IsPersonalCompany = IsPersonalCompany;
            comp.IsAccountingFirm = IsAccountingFirm;
            // Random.Next excludes its upper bound, so the port is one of 27000 to 27005.
            comp.PortMongoDB = RandomNumber.Next(27000, 27006);
            
            Context.Companies.Add(comp);
            // The company is saved first so that its database-generated CompanyID exists and can
            // be given to the address; the address is then saved in a second call.
            Context.SaveChanges();
            address.CompanyID = comp.CompanyID;
            Context.Addresses.Add(address);

            Context.SaveChanges();

            return comp;
        }


        /// <summary>
        /// Valida se o cliente pode acessar a cofre podendo ser o cofre ou modulos de cofre
        /// </summary>
        /// <param name="customer">Objeto do cliente</param>
        /// <param name="errorCode">Objeto EnumAccountError faz referencia aos codigos de erro que o Metodo gera</param>
        /// <returns>True se o cliente pode acessar, false se o cliente não tem acesso a cofre</returns>
        private bool AccountVerificationVerify(Customer customer, out EnumAccountError errorCode, EnumPlanType planType, EnumExtraContractType? extraContractType)
        {
            errorCode = EnumAccountError.compisok;

            // A cancelled company is denied before any other check, even inside the registration
            // grace period.
            if (customer.Company.Cancelled)
            {
                errorCode = EnumAccountError.compcancelled;
                return false;
            }

            // For eight hours after registration every other check is skipped and access is
            // granted. errorCode is cusnocontract when no contract plan exists yet, which
            // AccountVerification also accepts from its cache.
            if (customer.Company.RegistrationDate.AddHours(8) > DateTime.Now)
            {
                var contractPlansSQ = customer.Company.CompanyContractPlans.FirstOrDefault();

                if (contractPlansSQ == null)
                    errorCode = EnumAccountError.cusnocontract;

                return true;
            }

            // Exceeding the limits blocks only the Cofre and Nfe plan types; the other modules go
            // on to the next checks.
            if (customer.Company.ExceedLimits)
            {
                if (planType == EnumPlanType.Cofre || planType == EnumPlanType.Nfe)
                {
                    errorCode = EnumAccountError.exceedlimits;
                    return false;
                }
            }

            if (!customer.Company.Active)
            {
                errorCode = EnumAccountError.compinactive;
                return false;
            }

            if (customer.Deleted)
            {
                errorCode = EnumAccountError.cusdeleted;
                return false;
            }

            if (!customer.Active)
            {
                errorCode = EnumAccountError.cusinactive;
                return false;
            }

            // Only the company's first contract plan is checked; without one the customer has no
            // contract.
            var contractPlansSQ2 = customer.Company.CompanyContractPlans.FirstOrDefault();

            if (contractPlansSQ2 == null)
            {
                errorCode = EnumAccountError.cusnocontract;
                return false;
            }

            // The contract's general limit date applies before any module-specific one;
            // CheckLimitDate sets errorCode to testisover when it has passed.
            if (!CheckLimitDate(contractPlansSQ2.GeneralLimitDate, out errorCode))
                return false;

            // Each module block below needs a linked plan row that exists and is active, a limit
            // date that has not passed, and the customer's own access flag for that module. Only
            // the block matching planType runs.
            if (planType == EnumPlanType.Cofre)
            {
                var cofreSQ = Context.CofrePlans.FirstOrDefault(i => i.CofrePlanID == contractPlansSQ2.CofrePlanID);

                if (cofreSQ == null || contractPlansSQ2.CofrePlanID == null)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!cofreSQ.Active)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!CheckLimitDate(cofreSQ.LimitDate, out errorCode))
                    return false;

                if (!customer.CanAccessCofre)
                {
                    errorCode = EnumAccountError.cuscannotaccessthismodule;
                    return false;
                }

            }

            if (planType == EnumPlanType.Nfe)
            {
                var nfeSQ = Context.NfePlans.FirstOrDefault(i => i.NfePlanID == contractPlansSQ2.NfePlanID);

                if (nfeSQ == null || contractPlansSQ2.NfePlanID == null)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!nfeSQ.Active)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!CheckLimitDate(nfeSQ.LimitDate, out errorCode))
                    return false;

                if (!customer.CanAccessNfe)
                {
                    errorCode = EnumAccountError.cuscannotaccessthismodule;
                    return false;
                }

            }

            if (planType == EnumPlanType.Folha)
            {
                var folhaSQ = Context.FolhaPlans.FirstOrDefault(i => i.FolhaPlanID == contractPlansSQ2.FolhaPlanID);

                if (folhaSQ == null || contractPlansSQ2.FolhaPlanID == null)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!folhaSQ.Active)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!CheckLimitDate(folhaSQ.LimitDate, out errorCode))
                    return false;

                if (!customer.CanAccessFolha)
                {
                    errorCode = EnumAccountError.cuscannotaccessthismodule;
                    return false;
                }

            }

            if (planType == EnumPlanType.Emissor)
            {
                var emissorSQ = Context.EmissorPlans.FirstOrDefault(i => i.EmissorPlanID == contractPlansSQ2.EmissorPlanID);

                if (emissorSQ == null || contractPlansSQ2.EmissorPlanID == null)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!emissorSQ.Active)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!CheckLimitDate(emissorSQ.LimitDate, out errorCode))
                    return false;

                if (!customer.CanAccessEmissor)
                {
                    errorCode = EnumAccountError.cuscannotaccessthismodule;
                    return false;
                }

            }

            if (planType == EnumPlanType.Sped)
            {
                var spedSQ = Context.SpedPlans.FirstOrDefault(i => i.SpedPlanID == contractPlansSQ2.SpedPlanID);

                if (spedSQ == null || contractPlansSQ2.SpedPlanID == null)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!spedSQ.Active)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!CheckLimitDate(spedSQ.LimitDate, out errorCode))
                    return false;

                if (!customer.CanAccessSped)
                {
                    errorCode = EnumAccountError.cuscannotaccessthismodule;
                    return false;
                }

            }

            // An extra contract is checked in addition to the plan-type module, so both must pass
            // when both are requested.
            if (extraContractType != null)
            {
                if (contractPlansSQ2.ExtraContractId == null)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                // The extra contract service returns the entry for this contract and type; its
                // Active flag, limit date and the customer's access to that type are then checked
                // like a module.
                var listOfExtraContract = IoC.Resolve<IExtraContractService>().GetExtraContract(contractPlansSQ2.ExtraContractId.Value, extraContractType.Value);

                if (!listOfExtraContract.Active)
                {
                    errorCode = EnumAccountError.modulonotactive;
                    return false;
                }

                if (!CheckLimitDate(listOfExtraContract.LimitDate, out errorCode))
                    return false;

                if (!customer.GetAccessExtraContract(extraContractType.Value))
                {
                    errorCode = EnumAccountError.cuscannotaccessthismodule;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A null limit means no limit. Otherwise access ends one day after the limit: a limit of
        /// midnight on day 10 fails only after midnight on day 11. Success resets errorCode to
        /// compisok.
        /// </summary>
        private bool CheckLimitDate(DateTime? limitDate, out EnumAccountError errorCode)
        {
            errorCode = EnumAccountError.compisok;

            if (limitDate != null)
            {
                if (DateTime.Now > limitDate.Value.AddDays(1))
                {
                    errorCode = EnumAccountError.testisover;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lazily creates one Random shared by all instances; the setter lets another generator be
        /// swapped in.
        /// </summary>
        static private System.Random RandomNumber
        {
            get
            {
                if (CompanyService.random == null)
                {
                    CompanyService.random = new System.Random();
                }

                return CompanyService.random;
            }
            set
            {
                CompanyService.random = value;
            }
        }

        /// <summary>
        /// Preparando a classe address para ser salvar ou Atualizar já com algumas validações
        /// </summary>
        /// <param name="address">Objeto do address</param>
        /// <param name="status">Se der erro retorna o status do motivo do erro</param>
        private Address PreparingAddress(Address address, out string status)
        {
            status = "";

            // Strips non-digits and requires exactly 8 of them; a zip such as "01310-100" becomes
            // "01310100".
            address.ZipCode = address.ZipCode.EnsureNumericOnly().EnsureHaveTheExactCaracterNumber(8);

            if (String.IsNullOrEmpty(address.ZipCode))
            {
                status = settingService.GetSettingValue("Company.Error.InvalidCEP");
                return null;
            }

            // Street1 is rejected when EnsureBiggerThan(5) gives null or empty.
            if (String.IsNullOrEmpty(address.Street1.EnsureBiggerThan(5)))
            {
                status = settingService.GetSettingValue("Company.Error.InvalidStreet1");
                return null;
            }

            Logic.Address.States spState;
            // The state must parse, case-insensitively, to a Logic.Address.States name;
            // Enum.TryParse also accepts numeric strings.
            if (!Enum.TryParse(address.State, true, out spState))
            {
                status = settingService.GetSettingValue("Company.Error.InvalidState");
                return null;
            }

            if (String.IsNullOrEmpty(address.Neighborhood))
            {
                status = settingService.GetSettingValue("Company.Error.InvalidNeighborhood");
                return null;
            }

            if (String.IsNullOrEmpty(address.City))
            {
                status = settingService.GetSettingValue("Company.Error.InvalidStreet1");
                return null;
            }

            // Fields are trimmed and cut to their column lengths only after every check has
            // passed, and CreatedOn is set to the current local time.
            address.Street1 = address.Street1.TrimAndEnsureMaximumLength(120);
            address.Street2 = address.Street2.TrimAndEnsureMaximumLength(120);
            address.Neighborhood = address.Neighborhood.TrimAndEnsureMaximumLength(100);
            address.City = address.City.TrimAndEnsureMaximumLength(100);
            address.CreatedOn = DateTime.Now;

            return address;
        }

        /// <summary>
        /// Obter o endereco pelo addrssID
        /// </summary>
        /// <param name="addressID">Objeto address</param>
        /// <returns>Retorna o address feito SQL</returns>
        private Address GetAddressByID(int addressID)
        {
            return Context.Addresses.FirstOrDefault(i => i.AddressID == addressID);
        }

		/// <summary>
		/// Counts non-cancelled companies, optionally narrowed by registration year and/or month,
		/// with 0 meaning no filter for that part. A null argument also compares unequal to 0, so
		/// it takes the filtering branch for that part.
		/// </summary>
		public long GetAllCompaniesCount(int? year, int? month)
        {
            var _companies = Context.Companies.Where(i => !i.Cancelled);
            
            if(year != 0 && month != 0) {
                _companies = _companies.Where(i => i.RegistrationDate.Year == year && i.RegistrationDate.Month == month);
            }
            
            if(year != 0 && month == 0) {
                _companies = _companies.Where(i => i.RegistrationDate.Year == year);
            }
            
            if(year == 0 && month != 0) {
                _companies = _companies.Where(i => i.RegistrationDate.Month == month);
            }
            
            return _companies.Count();
        }
       
        /// <summary>
        /// Método para contar as empresas que cancelaram por mês por filial específica
        /// </summary>
        /// <param name="month"></param>
        /// <param name="branch"></param>
        /// <returns></returns>
        public int CountCompanysCancelledByType(DateTime month, EnumBranch? branch, string type)
        {
            var list = GetAllCompanies().Where(i => i.CancelledDate.Value.Year == month.Year && i.CancelledDate.Value.Month == month.Month && i.Cancelled);
      		
            if(branch != null)
                list = list.Where(i => i.BranchID == (int)branch);

            if(!String.IsNullOrEmpty(type))
                list = list.Where(i => i.ReasonCancelled == type);

            return list.ToList().Count();
        }

        /// <summary>
        /// Maps true to "Sim" and false to "Não".
        /// </summary>
        private string YesNo(bool boolean)
        {
            return (boolean) ? "Sim" : "Não";
        }

        /// <summary>
        /// The companies of the report filters: a salesman (customer id; 0 for all), the state (active, suspended,
        /// cancelled), who bills them, registration and cancellation windows and the branch.
        /// </summary>
        public IEnumerable<object> ListCompanyReport(int salesManSearch, EnumCompanyFilter companyFilter,
            EnumCompanyBillingManageFilter companyBillingManageFilter,
            DateTime? registerFrom, DateTime? registerTo, DateTime? cancelledDateFrom,
            DateTime? cancelledDateTo, EnumBranch? branch)
        {
            // Each filter narrows the query only when its argument is set, so passing 0, null or a
            // non-matching enum value leaves that dimension open.
            var companies = Context.Companies.AsQueryable();
            if (salesManSearch != 0)
            {
                // The salesman is given as a customer ID, but companies store the salesman's
                // email, so the ID is first turned into that email.
                var salesManEmail = Context.Customers.Where(i => i.CustomerID == salesManSearch).Select(i => i.Email).FirstOrDefault();
                companies = companies.Where(i => i.SalesManEmail == salesManEmail);
            }
            if (companyFilter == EnumCompanyFilter.CompaniesActive) companies = companies.Where(i => i.Active && !i.Cancelled);
            if (companyFilter == EnumCompanyFilter.CompaniesSuspended) companies = companies.Where(i => !i.Active && !i.Cancelled);
            if (companyFilter == EnumCompanyFilter.CompaniesCancelled) companies = companies.Where(i => i.Cancelled);
            if (companyBillingManageFilter == EnumCompanyBillingManageFilter.BillingByConsoleIxvetec) companies = companies.Where(i => i.BillingManagedOnConsole);
            if (companyBillingManageFilter == EnumCompanyBillingManageFilter.ExternalBilling) companies = companies.Where(i => !i.BillingManagedOnConsole);
            if (registerFrom != null) companies = companies.Where(i => i.RegistrationDate >= registerFrom);
            if (registerTo != null) companies = companies.Where(i => i.RegistrationDate <= registerTo);
            if (cancelledDateFrom != null) companies = companies.Where(i => i.CancelledDate >= cancelledDateFrom);
            if (cancelledDateTo != null) companies = companies.Where(i => i.CancelledDate <= cancelledDateTo);
            if (branch != null) companies = companies.Where(i => i.BranchID == (int?)branch);

            // Sorted by social name in SQL, then materialised so that BranchHelper.BranchName and
            // the string formatting run in memory.
            return companies.OrderBy(i => i.SocialName).ToList()
                            .Select(comp => new
                            {
                                Codigo = comp.CompanyID,
                                NomeFantasy = comp.FantasyName,
                                RazaoSocial = comp.SocialName,
                                CNPJ = comp.CNPJorCPF,
                                Filial = BranchHelper.BranchName(comp.BranchID),
                                Vendedor = comp.SalesManEmail,
                                Situacao = comp.Cancelled ? "Cancelada" : comp.Active ? "Ativa" : "Suspensa",
                                DataCadastro = String.Format("{0:dd/MM/yyyy}", comp.RegistrationDate),
                                DataCancelamento = comp.CancelledDate == null ? "-" : String.Format("{0:dd/MM/yyyy}", comp.CancelledDate)
                            });
        }

        /// <summary>
        /// Active companies billed on the console whose payment rule readjusts the plan type's module by that index
        /// and whose plan was last readjusted at least monthsSinceLastReadjust months ago.
        /// </summary>
        public IQueryable<object> CompaniesToReadjust(EnumReadjust enumReadjust, int monthsSinceLastReadjust, EnumPlanType planType)
        {
            // The cut-off date: with 12 months a plan last readjusted 13 months ago is included
            // and one readjusted 11 months ago is not.
            var limit = DateTime.Now.AddMonths(-monthsSinceLastReadjust);
            var readjust = (int)enumReadjust;
            // All joins are inner, so a company without a matching payment rule or contract plan
            // row never appears.
            var companies = Context.Companies.Where(i => i.Active && !i.Cancelled && i.BillingManagedOnConsole)
                .Join(Context.PaymentRules, comp => comp.PaymentRulesId, pay => pay.PaymentRulesID, (comp, pay) => new { comp, pay })
                .Where(i => i.pay.ReadjustOption == readjust)
                .Join(Context.CompanyContractPlans, all => all.comp.CompanyID, plan => plan.CompanyID, (all, plan) => new { all.comp, all.pay, plan });

            // Each case keeps companies whose payment rule readjusts that module, joins the
            // module's plan and keeps active plans at or before the cut-off. The query is returned
            // unexecuted.
            switch (planType)
            {
                case EnumPlanType.Cofre:
                    return companies.Where(i => i.pay.ReadjustCofre).Join(Context.CofrePlans, i => i.plan.CofrePlanID, p => p.CofrePlanID, (i, p) => new { i.comp, PlanId = p.CofrePlanID, p.Active, p.Value, p.LastReadjust })
                        .Where(i => i.Active && i.LastReadjust <= limit).Select(i => new { CompanyId = i.comp.CompanyID, Nome_Empresa = i.comp.SocialName, i.PlanId, i.Value, i.LastReadjust });
                case EnumPlanType.Nfe:
                    return companies.Where(i => i.pay.ReadjustNfe).Join(Context.NfePlans, i => i.plan.NfePlanID, p => p.NfePlanID, (i, p) => new { i.comp, PlanId = p.NfePlanID, p.Active, p.Value, p.LastReadjust })
                        .Where(i => i.Active && i.LastReadjust <= limit).Select(i => new { CompanyId = i.comp.CompanyID, Nome_Empresa = i.comp.SocialName, i.PlanId, i.Value, i.LastReadjust });
                case EnumPlanType.Folha:
                    return companies.Where(i => i.pay.ReadjustFolha).Join(Context.FolhaPlans, i => i.plan.FolhaPlanID, p => p.FolhaPlanID, (i, p) => new { i.comp, PlanId = p.FolhaPlanID, p.Active, p.Value, p.LastReadjust })
                        .Where(i => i.Active && i.LastReadjust <= limit).Select(i => new { CompanyId = i.comp.CompanyID, Nome_Empresa = i.comp.SocialName, i.PlanId, i.Value, i.LastReadjust });
                case EnumPlanType.Emissor:
                    return companies.Where(i => i.pay.ReadjustEmissor).Join(Context.EmissorPlans, i => i.plan.EmissorPlanID, p => p.EmissorPlanID, (i, p) => new { i.comp, PlanId = p.EmissorPlanID, p.Active, p.Value, p.LastReadjust })
                        .Where(i => i.Active && i.LastReadjust <= limit).Select(i => new { CompanyId = i.comp.CompanyID, Nome_Empresa = i.comp.SocialName, i.PlanId, i.Value, i.LastReadjust });
                case EnumPlanType.Sped:
                    return companies.Where(i => i.pay.ReadjustSped).Join(Context.SpedPlans, i => i.plan.SpedPlanID, p => p.SpedPlanID, (i, p) => new { i.comp, PlanId = p.SpedPlanID, p.Active, p.Value, p.LastReadjust })
                        .Where(i => i.Active && i.LastReadjust <= limit).Select(i => new { CompanyId = i.comp.CompanyID, Nome_Empresa = i.comp.SocialName, i.PlanId, i.Value, i.LastReadjust });
                default:
                    // Plan types without a readjust module give an empty queryable instead of
                    // throwing.
                    return Enumerable.Empty<object>().AsQueryable();
            }
        }
    }
}
