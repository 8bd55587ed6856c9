/*
 * Keeps a company's commercial records in the database through one shared CofreEntities context.
 * These are pending proposals keyed by digits-only CNPJ, contract emissions whose proposal is
 * stored as bytes and rebuilt as a CompanyContractEmissionObj, the per-module plans, and cheque
 * and deposit payments. Every plan reaches its company through a single CompanyContractPlan row:
 * Contracted creates it on demand, and the Contract* methods fill its nullable plan ids after
 * saving each new plan to get its key. CreateFullCompanyFromCompanyContractEmission turns a stored
 * proposal into a company with its plans, files and customers. Settings, logging, customers and
 * contract logs are resolved from the IoC container at call time, and most methods call
 * SaveChanges several times, so a failure midway leaves the earlier steps stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Logging;
using Logic.Message;
using Logic.Setting;
using Logic.Users;
using Logic.Utils;
using Newtonsoft.Json;

namespace Logic.Plan
{
    /// <summary>
    /// The plans a company contracts (one per module, linked by its CompanyContractPlan), the sales proposals and
    /// contracts (CompanyContractEmission, with the proposal binary-serialized) and the bank cheques and deposits.
    /// </summary>
    public class PlanService : IPlanService
    {
        /// <summary>
        /// Shared by every method, so an entity loaded or added in one call stays tracked and is
        /// written by the next SaveChanges, whichever method issues it.
        /// </summary>
        private readonly CofreEntities context;

        public PlanService(CofreEntities Context)
        {
            context = Context;
        }

        /// <summary>
        /// Resolved anew on each access rather than held in a field.
        /// </summary>
        private static ISettingService SettingService => IoC.Resolve<ISettingService>();

        #region Proposals
        public bool SaveProposal(ProposalPending contract)
        {
            // CNPJs are stored digits only, so a formatted CNPJ and a plain one reach the same
            // row.
            contract.Cnpj = contract.Cnpj.EnsureNumericOnly();
            // Removes any earlier proposal of that CNPJ first, with its own SaveChanges, which
            // keeps at most one proposal per CNPJ; the new proposal then gets a fresh CreatedOn.
            DeleteProposal(contract.Cnpj);
            contract.CreatedOn = DateTime.Now;
            context.ProposalPendings.Add(contract);
            // True when at least one row was written.
            return context.SaveChanges() > 0;
        }

        public ProposalPending GetProposalPending(string cnpj)
        {
            cnpj = cnpj.EnsureNumericOnly();
            // Null when the CNPJ has no proposal.
            return context.ProposalPendings.FirstOrDefault(i => i.Cnpj == cnpj);
        }

        /// <summary>
        /// The salesman's proposals, the latest first; 0 lists every salesman's.
        /// </summary>
        public List<ProposalPending> ListProposalsPendings(int saleMan)
        {
            // The saleMan == 0 test runs inside the query, so listing everyone needs no separate
            // branch.
            return context.ProposalPendings.Where(i => saleMan == 0 || i.SalesManId == saleMan).OrderByDescending(i => i.CreatedOn).ToList();
        }

        public bool DeleteProposal(string cnpj)
        {
            cnpj = cnpj.EnsureNumericOnly();
            // Every match is removed, not just the first; the method returns false when none
            // existed, after a SaveChanges with nothing to write.
            var proposals = context.ProposalPendings.Where(i => i.Cnpj == cnpj).ToList();
            context.ProposalPendings.RemoveRange(proposals);
            context.SaveChanges();
            return proposals.Count > 0;
        }
        #endregion

        #region Contracts
        /// <summary>
        /// Stores the three approvals of the contract; true when all three are given.
        /// </summary>
        public bool CompanyContractApproved(string cnpj, bool confirmByCustomer, bool confirmByFinancial, bool confirmBySales)
        {
            // The CNPJ is matched as given, without EnsureNumericOnly, and only among contracts
            // that are not canceled; when none is found nothing is stored and the result is false.
            var contract = context.CompanyContractEmissions.FirstOrDefault(i => i.CompanyCnpj == cnpj && !i.Canceled);
            if (contract == null)
                return false;

            contract.ContractApprovedByCustomer = confirmByCustomer;
            contract.ContractApprovedByFinancial = confirmByFinancial;
            contract.ContractApprovedBySales = confirmBySales;
            context.SaveChanges();
            // Reports the approvals just written, not earlier ones: for example true, true, false
            // stores all three flags and returns false.
            return confirmByCustomer && confirmByFinancial && confirmBySales;
        }

        /// <summary>
        /// Posts the contract's news to the Slack incoming webhook of the setting Slack.Webhook.Contracts. A failed
        /// post is logged, not thrown.
        /// </summary>
        public void SendMessageContractSlack(Data.CompanyContractEmission companyContract, EnumSlackTypeMessage typeMessage)
        {
            // Only these four types have a title; any other type throws KeyNotFoundException at
            // the lookup below, before the try, so that failure is not logged.
            var titles = new Dictionary<EnumSlackTypeMessage, string>
            {
                { EnumSlackTypeMessage.ContractForApproval, "Contrato aguardando aprovação" },
                { EnumSlackTypeMessage.ContractApproved, "Contrato aprovado" },
                { EnumSlackTypeMessage.AutoContractForApproval, "Auto-contrato aguardando aprovação" },
                { EnumSlackTypeMessage.AutoContractApproved, "Auto-contrato aprovado" }
            };
            // The text is the title, then the CNPJ, the ERP software in brackets and the
            // director's name, in that order.
            var text = string.Format("{0}: {1} ({2}), diretor {3}", titles[typeMessage], companyContract.CompanyCnpj, companyContract.SoftwareErp, companyContract.DirectorName);
            try
            {
                using (var client = new HttpClient())
                {
                    // Slack incoming webhooks take a JSON body with a text field, and the
                    // anonymous object { text } serializes to exactly that.
                    var content = new StringContent(JsonConvert.SerializeObject(new { text }), Encoding.UTF8, "application/json");
                    // .Result blocks until the post completes. A non-success status throws through
                    // EnsureSuccessStatusCode and reaches the catch, just as a network failure
                    // does.
                    client.PostAsync(SettingService.GetSettingValue("Slack.Webhook.Contracts"), content).Result.EnsureSuccessStatusCode();
                }
            }
            catch (Exception ex)
            {
                // The log entry keeps the text that was not delivered.
                IoC.Resolve<ILogService>().InsertLog(LogTypeEnum.ErrorGeneral, "Slack: " + text, ex);
            }
        }

        public bool SaveCompanyContractEmission(Data.CompanyContractEmission companyContractEmission)
        {
            // An id of 0 means a new row, and CreatedOn is set only here, on insert.
            if (companyContractEmission.CompanyContractEmissionID == 0)
            {
                companyContractEmission.CreatedOn = DateTime.Now;
                context.CompanyContractEmissions.Add(companyContractEmission);
            }
            else if (context.Entry(companyContractEmission).State == System.Data.Entity.EntityState.Detached)
            {
                // A detached entity with an id is attached as Modified, so every column is written
                // from it; an entity the context already tracks is saved through its own change
                // tracking.
                context.Entry(companyContractEmission).State = System.Data.Entity.EntityState.Modified;
            }
            // False when nothing changed, for example a tracked entity with no edits.
            return context.SaveChanges() > 0;
        }

        public CompanyContractEmissionObj GetCompanyContractEmissionByEmailDirector(string emailDirector, out Data.CompanyContractEmission companyContract)
        {
            // Picks the latest contract of that director that is not canceled. The out parameter
            // gives the entity for later updates, and the return value is its deserialized
            // proposal.
            companyContract = context.CompanyContractEmissions.Where(i => i.DirectorEmail == emailDirector && !i.Canceled).OrderByDescending(i => i.CreatedOn).FirstOrDefault();
            return ToObj(companyContract);
        }

        public CompanyContractEmissionObj GetCompanyContractEmissionByCnpj(string cnpj, out Data.CompanyContractEmission companyContract)
        {
            companyContract = context.CompanyContractEmissions.Where(i => i.CompanyCnpj == cnpj && !i.Canceled).OrderByDescending(i => i.CreatedOn).FirstOrDefault();
            return ToObj(companyContract);
        }

        public CompanyContractEmissionObj GetCompanyContractEmissionByCnpjOrEmail(string cnpj, string email, out Data.CompanyContractEmission contract)
        {
            // A null or empty CNPJ chooses the lookup by director e-mail.
            return string.IsNullOrEmpty(cnpj) ? GetCompanyContractEmissionByEmailDirector(email, out contract) : GetCompanyContractEmissionByCnpj(cnpj, out contract);
        }

        public bool GetContractExistCNPJorCPF(string CNPJorCPF)
        {
            // Test contracts, flagged CompanyTest, are counted only by the Test variant below, and
            // canceled contracts by neither.
            return context.CompanyContractEmissions.Any(i => i.CompanyCnpj == CNPJorCPF && !i.Canceled && !i.CompanyTest);
        }

        public bool GetContractExistCNPJorCPFTest(string CNPJorCPF)
        {
            return context.CompanyContractEmissions.Any(i => i.CompanyCnpj == CNPJorCPF && !i.Canceled && i.CompanyTest);
        }

        /// <summary>
        /// Creates, from the approved contract's proposal, the company with its addresses, payment rule, plans,
        /// customers (else the director as administrator) and contract files, and marks the contract registered.
        /// False when there is no proposal or the company exists.
        /// </summary>
        public bool CreateFullCompanyFromCompanyContractEmission(string cnpj)
        {
            Data.CompanyContractEmission contract;
            // contract is the tracked entity that is marked registered at the end; obj is the
            // proposal rebuilt from its bytes.
            var obj = GetCompanyContractEmissionByCnpj(cnpj, out contract);
            // obj is null when there is no contract or no stored proposal. An existing company
            // with that CNPJ also stops creation, so a repeated call creates nothing.
            if (obj?.Company == null || context.Companies.Any(i => i.CNPJorCPF == cnpj))
                return false;

            var company = obj.Company;
            // Zeroed so the insert takes a new generated key instead of the id carried in the
            // proposal.
            company.CompanyID = 0;
            company.CNPJorCPF = cnpj;
            company.RegistrationDate = DateTime.Now;
            company.Active = true;
            // Emptied so plan rows in the deserialized graph are not inserted along with the
            // company; the plans are linked below through one CompanyContractPlan.
            company.CompanyContractPlans = new List<CompanyContractPlan>();
            company.ContractedPlans = new List<ContractedPlan>();
            if (obj.PaymentRule != null)
            {
                obj.PaymentRule.PaymentRulesID = 0;
                obj.PaymentRule.RefreshDate = DateTime.Now;
                context.PaymentRules.Add(obj.PaymentRule);
                // Saved first so its generated PaymentRulesID exists for the company's foreign
                // key.
                context.SaveChanges();
                company.PaymentRulesId = obj.PaymentRule.PaymentRulesID;
            }
            context.Companies.Add(company);
            // Saves the company to get the CompanyID that the plan link, files and customers below
            // need.
            context.SaveChanges();

            var contracted = new CompanyContractPlan { CompanyID = company.CompanyID, GeneralObs = obj.GeneralObs, GeneralLimitDate = obj.GeneralLimitDate };
            // Each plan is saved on its own to get its generated id before the link row records
            // it.
            if (obj.CofrePlan != null) { context.CofrePlans.Add(obj.CofrePlan); context.SaveChanges(); contracted.CofrePlanID = obj.CofrePlan.CofrePlanID; }
            if (obj.NfePlan != null) { context.NfePlans.Add(obj.NfePlan); context.SaveChanges(); contracted.NfePlanID = obj.NfePlan.NfePlanID; }
            if (obj.FolhaPlan != null) { context.FolhaPlans.Add(obj.FolhaPlan); context.SaveChanges(); contracted.FolhaPlanID = obj.FolhaPlan.FolhaPlanID; }
            if (obj.EmissorPlan != null) { context.EmissorPlans.Add(obj.EmissorPlan); context.SaveChanges(); contracted.EmissorPlanID = obj.EmissorPlan.EmissorPlanID; }
            if (obj.SpedPlan != null) { context.SpedPlans.Add(obj.SpedPlan); context.SaveChanges(); contracted.SpedPlanID = obj.SpedPlan.SpedPlanID; }
            context.CompanyContractPlans.Add(contracted);

            // A null file list or customer list counts as empty.
            foreach (var file in obj.files ?? new List<FileUpload>())
            {
                file.CompanyID = company.CompanyID;
                context.FileUploads.Add(file);
            }
            foreach (var customer in obj.Customers ?? new List<Customer>())
            {
                customer.CompanyID = company.CompanyID;
                // Clearing the navigation keeps Add from inserting the deserialized company a
                // second time; the link goes through CompanyID only.
                customer.Company = null;
                customer.CreatedOn = DateTime.Now;
                context.Customers.Add(customer);
            }
            contract.CompanyRegister = true;
            // One save writes the link row, the files, the customers and the contract's
            // CompanyRegister flag.
            context.SaveChanges();

            if (obj.Customers == null || obj.Customers.Count == 0)
                IoC.Resolve<ICustomerService>().CreateCustomerByContractEmissionCNPJ(cnpj);
            return true;
        }
        #endregion

        #region Plans
        /// <summary>
        /// Each lookup returns null when the id has no row.
        /// </summary>
        public EmissorPlan GetEmissorPlanById(int emissorPlanId) => context.EmissorPlans.FirstOrDefault(i => i.EmissorPlanID == emissorPlanId);
        public CofrePlan GetCofrePlanById(int cofrePlanId) => context.CofrePlans.FirstOrDefault(i => i.CofrePlanID == cofrePlanId);
        public NfePlan GetNfePlanById(int nfePlanId) => context.NfePlans.FirstOrDefault(i => i.NfePlanID == nfePlanId);
        public SpedPlan GetSpedPlanById(int spedPlanId) => context.SpedPlans.FirstOrDefault(i => i.SpedPlanID == spedPlanId);
        public FolhaPlan GetFolhaPlanById(int folhaPlanId) => context.FolhaPlans.FirstOrDefault(i => i.FolhaPlanID == folhaPlanId);

        public CompanyContractPlan GetCompanyContracted(int companyID)
        {
            // Null when the company has no link row yet; Contracted creates one when it is needed.
            return context.CompanyContractPlans.FirstOrDefault(i => i.CompanyID == companyID);
        }

        public EmissorPlan ContractEmissorPlan(Company company, bool active, bool recurrentPayment, string userNumber,
                                           string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust)
        {
            // Gets or creates the link row. A new plan is made when the link has no Emissor id or
            // that id finds no row.
            var contracted = Contracted(company);
            var plan = contracted.EmissorPlanID == null ? null : GetEmissorPlanById(contracted.EmissorPlanID.Value);
            // DbSet.Add returns the added entity, so a new plan goes through Fill the same way as
            // an existing one; ContractedDate is set only on creation.
            plan = Fill(plan ?? context.EmissorPlans.Add(new EmissorPlan { ContractedDate = DateTime.Now }), active, valMonthly, limitUseDate, lastReadjust);
            plan.RecurrentPayment = recurrentPayment;
            // An empty user number counts as 0.
            plan.UserNumber = ToInt(userNumber);
            plan.Obs = obs;
            // The first save gives a new plan its EmissorPlanID, and the second stores that id on
            // the link row.
            context.SaveChanges();
            contracted.EmissorPlanID = plan.EmissorPlanID;
            context.SaveChanges();
            return plan;
        }

        /// <summary>
        /// The file storage comes in GB and is kept in MB.
        /// </summary>
        public CofrePlan ContractCofrePlan(Company company, bool active, string userLimit, string fileStorageGb, string xmlStorage,
                                           string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust)
        {
            var contracted = Contracted(company);
            var plan = contracted.CofrePlanID == null ? null : GetCofrePlanById(contracted.CofrePlanID.Value);
            plan = Fill(plan ?? context.CofrePlans.Add(new CofrePlan { ContractedDate = DateTime.Now }), active, valMonthly, limitUseDate, lastReadjust);
            plan.UserLimit = ToInt(userLimit);
            // For example, "5" GB becomes 5 * 1024 = 5120 MB.
            plan.FileStorageMB = ToInt(fileStorageGb) * 1024;
            plan.XmlStorage = ToInt(xmlStorage);
            plan.Obs = obs;
            context.SaveChanges();
            contracted.CofrePlanID = plan.CofrePlanID;
            context.SaveChanges();
            return plan;
        }

        public void EditObsNfePlan(Company company, string obs, double ruralPrice)
        {
            // Unlike the Contract* methods, this creates neither the link row nor the plan:
            // without an NFe plan nothing changes.
            var contracted = GetCompanyContracted(company.CompanyID);
            var plan = contracted?.NfePlanID == null ? null : GetNfePlanById(contracted.NfePlanID.Value);
            if (plan == null)
                return;

            plan.Obs = obs;
            plan.RuralPrice = ruralPrice;
            plan.RefreshDate = DateTime.Now;
            context.SaveChanges();
        }

        public NfePlan ContractNfePlan(Company company, bool active, string xmlQuantity, string certificateNumber,
                                      string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust)
        {
            // Follows the same get-or-create and two-save order as ContractEmissorPlan.
            var contracted = Contracted(company);
            var plan = contracted.NfePlanID == null ? null : GetNfePlanById(contracted.NfePlanID.Value);
            plan = Fill(plan ?? context.NfePlans.Add(new NfePlan { ContractedDate = DateTime.Now }), active, valMonthly, limitUseDate, lastReadjust);
            plan.XmlQuantity = ToInt(xmlQuantity);
            plan.CertificateNumber = ToInt(certificateNumber);
            plan.Obs = obs;
            context.SaveChanges();
            contracted.NfePlanID = plan.NfePlanID;
            context.SaveChanges();
            return plan;
        }

        public FolhaPlan ContractFolhaPlan(Company company, bool active, string eldeRenErpName,
                                       string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust)
        {
            var contracted = Contracted(company);
            var plan = contracted.FolhaPlanID == null ? null : GetFolhaPlanById(contracted.FolhaPlanID.Value);
            plan = Fill(plan ?? context.FolhaPlans.Add(new FolhaPlan { ContractedDate = DateTime.Now }), active, valMonthly, limitUseDate, lastReadjust);
            plan.EldeRenERPName = eldeRenErpName;
            plan.Obs = obs;
            context.SaveChanges();
            contracted.FolhaPlanID = plan.FolhaPlanID;
            context.SaveChanges();
            return plan;
        }

        public SpedPlan ContractSpedPlan(Company company, bool active, string cnpjNumber,
                                       string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust)
        {
            var contracted = Contracted(company);
            var plan = contracted.SpedPlanID == null ? null : GetSpedPlanById(contracted.SpedPlanID.Value);
            plan = Fill(plan ?? context.SpedPlans.Add(new SpedPlan { ContractedDate = DateTime.Now }), active, valMonthly, limitUseDate, lastReadjust);
            plan.CnpjNumber = ToInt(cnpjNumber);
            plan.Obs = obs;
            context.SaveChanges();
            contracted.SpedPlanID = plan.SpedPlanID;
            context.SaveChanges();
            return plan;
        }

        public void UpdateGeneralObsAndLimitDate(Company company, string obs, DateTime? limitUseDate)
        {
            // Creates the link row when it is missing, so the general note and date can be set
            // before any plan exists.
            var contracted = Contracted(company);
            contracted.GeneralObs = obs;
            contracted.GeneralLimitDate = limitUseDate;
            context.SaveChanges();
        }

        public void DesactivatingPlan(Company company, EnumPlanType planType)
        {
            var contracted = GetCompanyContracted(company.CompanyID);
            if (contracted == null)
                return;

            // dynamic lets one code path set Active and RefreshDate on whichever plan type the
            // switch finds.
            dynamic plan = null;
            switch (planType)
            {
                case EnumPlanType.Cofre: plan = contracted.CofrePlanID == null ? null : GetCofrePlanById(contracted.CofrePlanID.Value); break;
                case EnumPlanType.Nfe: plan = contracted.NfePlanID == null ? null : GetNfePlanById(contracted.NfePlanID.Value); break;
                case EnumPlanType.Folha: plan = contracted.FolhaPlanID == null ? null : GetFolhaPlanById(contracted.FolhaPlanID.Value); break;
                case EnumPlanType.Emissor: plan = contracted.EmissorPlanID == null ? null : GetEmissorPlanById(contracted.EmissorPlanID.Value); break;
                case EnumPlanType.Sped: plan = contracted.SpedPlanID == null ? null : GetSpedPlanById(contracted.SpedPlanID.Value); break;
            }
            // An unknown planType, a missing plan id or a missing row all end here without any
            // change.
            if (plan == null)
                return;

            plan.Active = false;
            plan.RefreshDate = DateTime.Now;
            context.SaveChanges();
        }

        /// <summary>
        /// A plan id with no row passes null, which Readjust ignores.
        /// </summary>
        public void ReadjustCofrePlan(int cofrePlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId) => Readjust(GetCofrePlanById(cofrePlanId), "Cofre", newValue, currentCustomer, readjustCompanyId);
        public void ReadjustNfePlan(int nfePlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId) => Readjust(GetNfePlanById(nfePlanId), "Nfe", newValue, currentCustomer, readjustCompanyId);
        public void ReadjustFolhaPlan(int folhaPlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId) => Readjust(GetFolhaPlanById(folhaPlanId), "Folha", newValue, currentCustomer, readjustCompanyId);
        public void ReadjustEmissorPlan(int emissorPlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId) => Readjust(GetEmissorPlanById(emissorPlanId), "Emissor", newValue, currentCustomer, readjustCompanyId);
        public void ReadjustSpedPlan(int spedPlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId) => Readjust(GetSpedPlanById(spedPlanId), "Sped", newValue, currentCustomer, readjustCompanyId);

        /// <summary>
        /// The plan takes the new value from now, and the company's contract log tells who changed it from what.
        /// </summary>
        private void Readjust(dynamic plan, string module, decimal newValue, Customer currentCustomer, int readjustCompanyId)
        {
            if (plan == null)
                return;

            // Read before the overwrite so the log can show both values.
            decimal oldValue = plan.Value;
            plan.Value = newValue;
            plan.LastReadjust = DateTime.Now;
            plan.RefreshDate = DateTime.Now;
            context.SaveChanges();
            // Written only after the plan is saved, under readjustCompanyId. The line is in
            // Portuguese and holds the customer's name, empty for a null customer, plus both
            // values with two decimals in the current culture.
            IoC.Resolve<ICompanyContractLogService>().AddCompanyContractLog(readjustCompanyId,
                string.Format("{0}: reajuste do plano {1} de {2:0.00} para {3:0.00}", currentCustomer?.Name, module, oldValue, newValue));
        }

        private CompanyContractPlan Contracted(Company company)
        {
            var contracted = GetCompanyContracted(company.CompanyID);
            if (contracted == null)
            {
                contracted = context.CompanyContractPlans.Add(new CompanyContractPlan { CompanyID = company.CompanyID });
                // Saved at once so the new row exists and later lookups by CompanyID find it.
                context.SaveChanges();
            }
            return contracted;
        }

        private static T Fill<T>(T plan, bool active, string valMonthly, DateTime? limitUseDate, DateTime lastReadjust) where T : class
        {
            // Any T passed must have Active, Value, LimitDate, LastReadjust and RefreshDate; if
            // one is missing, the call fails at run time with a binder exception, not at compile
            // time.
            dynamic p = plan;
            p.Active = active;
            p.Value = ToDecimal(valMonthly);
            p.LimitDate = limitUseDate;
            p.LastReadjust = lastReadjust;
            p.RefreshDate = DateTime.Now;
            return plan;
        }

        /// <summary>
        /// A value written as the screens do, in pt-BR ("1.234,50"); empty is 0.
        /// </summary>
        private static decimal ToDecimal(string value)
        {
            // For example, "R$ 1.234,50" loses the R$ prefix and the spaces, and pt-BR parsing
            // reads the dot as the thousands separator and the comma as the decimal point, giving
            // 1234.50; a non-number throws FormatException.
            return string.IsNullOrWhiteSpace(value) ? 0 : decimal.Parse(value.Replace("R$", "").Trim(), NumberStyles.Number, new CultureInfo("pt-BR"));
        }

        private static int ToInt(string value)
        {
            // Non-digits are stripped before conversion, and empty or whitespace input gives 0.
            return string.IsNullOrWhiteSpace(value) ? 0 : Convert.ToInt32(value.EnsureNumericOnly());
        }

        private static CompanyContractEmissionObj ToObj(Data.CompanyContractEmission contract)
        {
            // Null when there is no contract or it holds no stored proposal.
            return contract?.CompanyContractEmissionObj == null ? null : CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(contract.CompanyContractEmissionObj);
        }
        #endregion

        #region Bank cheques and deposits
        public PaymentBankCheckSaved SaveBankCheck(PaymentBankCheckSaved bankCheck)
        {
            // Returns the same object, which carries its generated id after the save.
            context.PaymentBankCheckSaveds.Add(bankCheck);
            context.SaveChanges();
            return bankCheck;
        }

        public void EditBankCheck(PaymentBankCheckSaved check)
        {
            // Follows the same attach-as-Modified rule as SaveCompanyContractEmission.
            if (context.Entry(check).State == System.Data.Entity.EntityState.Detached)
                context.Entry(check).State = System.Data.Entity.EntityState.Modified;
            context.SaveChanges();
        }

        /// <summary>
        /// The cheque of that id when it belongs to the company of that CNPJ (main or billing).
        /// </summary>
        public PaymentBankCheckSaved GetBankCheck(int id, string cnpj)
        {
            cnpj = cnpj.EnsureNumericOnly();
            // The join to Companies keeps only cheques of a company whose main or billing CNPJ
            // equals the digits-only value; otherwise the result is null, even when the id exists.
            return context.PaymentBankCheckSaveds.Join(context.Companies, c => c.CompanyID, comp => comp.CompanyID, (c, comp) => new { c, comp })
                .Where(i => i.c.PaymentBankCheckSavedID == id && (i.comp.CNPJorCPF == cnpj || i.comp.CNPJorCPFForBilling == cnpj))
                .Select(i => i.c).FirstOrDefault();
        }

        /// <summary>
        /// Clearing marks the cheque paid now; a bounce leaves it unpaid.
        /// </summary>
        public void ClearingOrBounceCheck(int bankCheckId, bool clearing)
        {
            var check = context.PaymentBankCheckSaveds.FirstOrDefault(i => i.PaymentBankCheckSavedID == bankCheckId);
            if (check == null)
                return;

            // An unknown id is ignored, and a bounce also clears the paid date of a cheque that
            // was cleared before.
            check.PaidDate = clearing ? DateTime.Now : (DateTime?)null;
            context.SaveChanges();
        }

        public IEnumerable<object> ListBankCheck(DateTime? dateStart, DateTime? endDate, DateTime? paidDateStart,
            DateTime? paidDateEnd, int companyId, bool? refMonthlyFee, Logic.Payment.EnumBranch? branch, out decimal totalValue)
        {
            // Deleted cheques never appear. Each non-null filter narrows the query further, all
            // combined with AND, and a companyId of 0 means every company.
            var query = context.PaymentBankCheckSaveds.Where(i => !i.Deleted)
                .Join(context.Companies, c => c.CompanyID, comp => comp.CompanyID, (c, comp) => new { c, comp });
            if (dateStart != null) query = query.Where(i => i.c.PayDate >= dateStart);
            if (endDate != null) query = query.Where(i => i.c.PayDate <= endDate);
            // A null PaidDate fails these comparisons, so uncleared cheques drop out whenever a
            // paid-date bound is given.
            if (paidDateStart != null) query = query.Where(i => i.c.PaidDate >= paidDateStart);
            if (paidDateEnd != null) query = query.Where(i => i.c.PaidDate <= paidDateEnd);
            if (companyId != 0) query = query.Where(i => i.c.CompanyID == companyId);
            if (refMonthlyFee != null) query = query.Where(i => i.c.RefMonthlyFee == refMonthlyFee);
            // The branch is compared by its enum value, as an int, against BranchID.
            if (branch != null) query = query.Where(i => i.comp.BranchID == (int?)branch);

            // The rows are materialized and sorted by pay date before totalling, so the total
            // covers exactly the rows returned.
            var rows = query.OrderBy(i => i.c.PayDate).ToList();
            totalValue = rows.Sum(i => i.c.Value);
            // Each row is an anonymous object with Portuguese property names, and the caller sees
            // it only as object.
            return rows.Select(all => new
            {
                Id = all.c.PaymentBankCheckSavedID,
                Codigo = all.comp.CompanyID,
                Empresa = all.comp.SocialName,
                Filial = Logic.Payment.BranchHelper.BranchName(all.comp.BranchID),
                Tipo = all.c.IsDeposit ? "Depósito" : "Cheque",
                Descricao = all.c.Description,
                Valor = all.c.Value,
                DataPagamento = all.c.PayDate,
                Compensado = all.c.PaidDate,
                Mensalidade = all.c.RefMonthlyFee
            }).ToList();
        }
        #endregion
    }
}
