/*
 * Keeps a company's Vindi billing in step with its local payment rule and contracted plans.
 * SyncCompanyWithVindi loads the company and its payment rule and passes them to SyncDataVind.
 * That method first deletes live subscriptions held under the same registry code in other
 * branches' Vindi accounts, then creates or updates the company's Vindi customer. It walks the
 * customer's existing subscriptions to update, cancel or mark each known plan as present, and
 * creates subscriptions for plans that were not found. Remote calls are waited on synchronously,
 * through Task.WaitAll or Result, and the branch's integration key is set on one shared client by
 * VindiPayment before each call.
 */
using Logic.Contract;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Payment;
using Logic.Plan;
using Logic.Setting;
using Logic.Users;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Plan;
using Payment.API.Vindi.Data.Product;
using Payment.API.Vindi.Data.ProductItems;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Logic.Vindi
{
    using Address = Logic.Data.Address;

    public partial class VindiService : IVindiService
    {
        /// <summary>
        /// Injected through the constructor and read by the lookup methods below; all writes to
        /// company data go through CompService instead.
        /// </summary>
        private readonly CofreEntities _context;
        /// <summary>
        /// Backing field for PlanService; it stays null until the property is first read.
        /// </summary>
        private IPlanService _planService;
        /// <summary>
        /// A Resolve call is made on every access; unlike PlanService, the result is not kept in a
        /// field.
        /// </summary>
        private ICompanyService CompService => IoC.Resolve<ICompanyService>();
        /// <summary>
        /// Resolved on every access, like CompService; it supplies the base URL, per-branch plan
        /// ids, product ids and integration keys read throughout this class.
        /// </summary>
        private ISettingService SettingService => IoC.Resolve<ISettingService>();
        /// <summary>
        /// Writes the given integration key and the APIVindi.BaseUrl setting onto the single client
        /// held in vindi and returns that same client. The key therefore applies to whatever call
        /// is chained next, and a later call with another branch's key replaces it. Callers pass
        /// the key read from Contract.Vindi.IntegrationCode.Branch.{branchId}.
        /// </summary>
        public ISystemPaymentVindi VindiPayment(string authorizationKey)
        {
            vindi.AuthorizationKey = authorizationKey;
            vindi.BaseUrl = SettingService.GetSettingValue("APIVindi.BaseUrl");
            return vindi;
        }

        /// <summary>
        /// Resolves IPlanService on first access and caches it in _planService, so later reads
        /// reuse the same instance.
        /// </summary>
        protected IPlanService PlanService
        {
            get
            {
                if (_planService == null)
                {
                    _planService = IoC.Resolve<IPlanService>();
                }
                return _planService;
            }
        }

        /// <summary>
        /// A field initializer, so the client is resolved once when the service is constructed,
        /// before the constructor body runs. Every VindiPayment call on this instance then
        /// reconfigures and returns this one object.
        /// </summary>
        private ISystemPaymentVindi vindi = IoC.Resolve<ISystemPaymentVindi>();

        public VindiService(CofreEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns the first rule with the given id, or null when none matches;
        /// SyncCompanyWithVindi checks for null before using it.
        /// </summary>
        public PaymentRule GetPaymentById(int ruleId)
        {
            return _context.PaymentRules.FirstOrDefault(i => i.PaymentRulesID == ruleId);
        }

        /// <summary>
        /// Returns null when the company has no address. With several addresses no ordering is
        /// applied, so which one comes back is up to the query.
        /// </summary>
        public Address GetAdressByCompId(int id)
        {
            return _context.Addresses.FirstOrDefault(i => i.CompanyID == id);
        }

        /// <summary>
        /// Returns null when no company has the id; callers check for null.
        /// </summary>
        public Company GetCompanyByCompId(int id)
        {
            return _context.Companies.FirstOrDefault(i => i.CompanyID == id);
        }
        /// <summary>
        /// Returns true only when the company exists, is billed on the console or already has a
        /// Vindi customer id, has a payment rule, and SyncDataVind succeeds; only then is the
        /// refresh date stamped. In every other case it returns false, with status holding
        /// SyncDataVind's message, or empty when the sync never ran.
        /// </summary>
        public bool SyncCompanyWithVindi(int companyId, out string status)
        {
            status = string.Empty;
            var company = GetCompanyByCompId(companyId);
            var statusVindi = string.Empty;
            if (company != null)
            {
                if (company.BillingManagedOnConsole || company.VindiCompanyID != null)
                {
                    // A null PaymentRulesId converts to 0 here, so a company without a rule
                    // normally finds none and the method returns false.
                    var paymentRule = GetPaymentById(Convert.ToInt32(company.PaymentRulesId));
                    if (paymentRule != null)
                    {
                        if (SyncDataVind(paymentRule, company, out statusVindi))
                        {
                            CompService.UpdateDateRefreshVindi(DateTime.Now, company.CompanyID);
                            return true;
                        }
                    }
                }
            }
            // Still empty when a guard above failed, because statusVindi is only filled by
            // SyncDataVind.
            status = statusVindi;
            return false;
        }

        /// <summary>
        /// The order of steps matters. Other branches are cleaned first. The customer is then
        /// created or updated, and its Vindi id is written both to the database and to the company
        /// object, because the subscription lookup below reads it from the company. Returns true
        /// when the last update or the main creation reported success, when the rule is bank
        /// deposit or manual NFSe, or when an inactive customer has no subscriptions. Any exception
        /// is logged for the company and turns into false.
        /// </summary>
        public bool SyncDataVind(PaymentRule paymentRules, Company company, out string status)
        {
            // Runs before the customer is looked up, so subscriptions under the same registry code
            // in other branches are removed first. Errors inside it are swallowed per branch and
            // never stop this sync.
            RemoveCompanyInvalid(company);
            // The status set here is overwritten later whenever PutSubscription or
            // CreateSubscription writes to the same out parameter.
            var customerCompanyReturn = CreateOrUpdateCompany(company, paymentRules, out status);
            try
            {
                // A null task skips all syncing and the method returns false. A null Result or
                // Clients throws instead, and the catch block below handles it.
                if (!String.IsNullOrEmpty(customerCompanyReturn?.Result.Clients.Id.ToString()))
                {
                    CompService.UpdateVindiCompanyId(company.CompanyID, customerCompanyReturn.Result.Clients.Id);
                    bool result = false;
                    company.VindiCompanyID = customerCompanyReturn.Result.Clients.Id;
                    // Result is read many times below; each read waits for the same task. The same
                    // list feeds both the update loop and the cancel pass further down.
                    Task<SubscriptionsCollectionResource> getAllSubscriptionsByCompVindiId = GetAllSubscriptionsByCompVindiId(company);
                    #region BOOLS
                    // One flag per plan, set when an existing matching subscription is met in the
                    // loop. After the loop, a false flag means a subscription for that plan is
                    // requested anew.
                    bool ixvetecSubscript = false;
                    bool cofreSubscript = false;
                    bool folhaSubscript = false;
                    bool nfeSubscript = false;
                    bool emissorSubscript = false;
                    bool spedSubscript = false;
                    #endregion
                    // Holds the id of the last matching subscription seen for each plan; 0 means
                    // none was found. The cancel pass further down uses these ids to decide which
                    // duplicates to cancel.
                    int ixvetecSubscriptId = 0;
                    int cofreSubscriptId = 0;
                    int folhaSubscriptId = 0;
                    int nfeSubscriptId = 0;
                    int emissorSubscriptId = 0;
                    int spedSubscriptId = 0;
                    // Read once and shared by every item update and creation below, so all of them
                    // see the same contracted plans.
                    CompanyContractPlan solutionsContracteds = PlanService.GetCompanyContracted(company.CompanyID);
                    for (int i = 0; i < getAllSubscriptionsByCompVindiId.Result.Subscript.Count; i++)
                    {
                        SubscriptionsResource subscriptionsResource = getAllSubscriptionsByCompVindiId.Result.Subscript[i];
                        var countIxvetec = getAllSubscriptionsByCompVindiId.Result.Subscript.Count(x => x.Plan.Name == "IXVETEC");
                        // A subscription is processed if it is not canceled, or if the company has
                        // at most one IXVETEC subscription. This lets a lone canceled IXVETEC
                        // subscription still be found and updated instead of a new one being
                        // created. The count is taken over the whole list on every pass, so it is
                        // the same for each iteration.
                        if (subscriptionsResource.Status != "canceled" || countIxvetec <= 1)
                        {
                            // A subscription matches only when both its plan id equals this
                            // branch's configured id and its name is exact. For example, a company
                            // in branch 3 is compared with the setting Contract.Vindi.PlanID.3.
                            if (subscriptionsResource.Plan.Id == Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.PlanID.{company.BranchID}")) && subscriptionsResource.Plan.Name == "IXVETEC")
                            {
                                // Collects a marker for every product kind found on this
                                // subscription, each ending in "|". A subscription with Cofre and
                                // Folha items yields "Cofre|Folha|", which is passed to
                                // AddNewItemsInSubiscription below.
                                string productsItensId = string.Empty;
                                ixvetecSubscript = true;
                                ixvetecSubscriptId = subscriptionsResource.Id;
                                Task<SubscriptionsSingleResource> subscriptionsResult = GetSubscriptionsById(company, ixvetecSubscriptId.ToString());
                                // The main subscription is billed on the rule's DayOfBillCreation,
                                // while the separate plans below use a day from BillDaysSeparated.
                                result = PutSubscription(subscriptionsResource, company, paymentRules, paymentRules.DayOfBillCreation, ixvetecSubscript, out status);
                                // The name checks use Contains and are not exclusive, so an item
                                // whose name holds two of the words is updated once for each.
                                // Items matching none of them are left untouched and add no
                                // marker.
                                foreach (var item in subscriptionsResult.Result.Subscriptions.ProductItems)
                                {
                                    if (item.Product.Name.Contains("Cofre"))
                                    {
                                        // An empty plan name is passed for items on the main
                                        // subscription; the separate-plan blocks below pass their
                                        // own plan name instead.
                                        UpdateDataProdItemCofre(company, item.Id, solutionsContracteds, paymentRules, string.Empty);
                                        productsItensId += "Cofre|";
                                    }
                                    if (item.Product.Name.Contains("NF-e"))
                                    {
                                        UpdateDataProdItemNfe(company, item.Id, solutionsContracteds, paymentRules, string.Empty);
                                        productsItensId += "NF-e|";
                                    }
                                    if (item.Product.Name.Contains("Folha"))
                                    {
                                        UpdateDataProdItemFolha(company, item.Id, solutionsContracteds, paymentRules, string.Empty);
                                        productsItensId += "Folha|";
                                    }
                                    if (item.Product.Name.Contains("Emissor"))
                                    {
                                        UpdateDataProdItemEmissor(company, item.Id, solutionsContracteds, paymentRules, string.Empty);
                                        productsItensId += "Emissor|";
                                    }
                                    if (item.Product.Name.Contains("Sped"))
                                    {
                                        UpdateDataProdItemSped(company, item.Id, solutionsContracteds, paymentRules, string.Empty);
                                        productsItensId += "Sped|";
                                    }
                                    if (item.Product.Name.Contains("Outros"))
                                    {
                                        UpdateDataProdItemOutros(company, item.Id, solutionsContracteds);
                                        productsItensId += "Outros|";
                                    }
                                }

                                // Items are added only to a subscription that is still active. A
                                // canceled IXVETEC subscription let through by the check above is
                                // updated but gets no new items.
                                if (subscriptionsResult.Result.Subscriptions.Status != "canceled")
                                {
                                    AddNewItemsInSubiscription(company, productsItensId, subscriptionsResult.Result.Subscriptions.Id, solutionsContracteds);
                                }
                                // For bank deposit or manual NFSe rules, the subscription is
                                // cancelled after being updated, and result is forced to true so
                                // the sync still counts as done.
                                if (paymentRules.IsBankDepositOrManualNFSe())
                                {
                                    CancelSubscriptionsById(company, subscriptionsResult);
                                    result = true;
                                }
                            }

                            // A separate Cofre subscription is cancelled when the rule has no
                            // separate Cofre pay day or is a bank deposit. Otherwise it is updated
                            // with its own billing day and its first product item is refreshed. An
                            // empty item list throws at index 0, and the catch block turns that
                            // into a false result.
                            if (subscriptionsResource.Plan.Id == Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Cofre.PlanID.{company.BranchID}")) && subscriptionsResource.Plan.Name == "PLANO COFRE")
                            {
                                cofreSubscript = true;
                                cofreSubscriptId = subscriptionsResource.Id;
                                Task<SubscriptionsSingleResource> subscriptionsResource2 = GetSubscriptionsById(company, cofreSubscriptId.ToString());
                                if (paymentRules.DifferentPayDayCofre == null || paymentRules.IsBankDeposit)
                                {
                                    CancelSubscriptionsById(company, subscriptionsResource2);
                                }
                                else
                                {
                                    // The cast cannot meet null here, because a null
                                    // DifferentPayDayCofre took the cancel branch above.
                                    var billPayCofre = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDayCofre);
                                    result = PutSubscription(subscriptionsResource, company, paymentRules, billPayCofre, cofreSubscript, out status);
                                    UpdateDataProdItemCofre(company, subscriptionsResource2.Result.Subscriptions.ProductItems[0].Id, solutionsContracteds, paymentRules, subscriptionsResource.Plan.Name);
                                }
                            }

                            // Same pattern as the Cofre block, keyed on DifferentPayDayFolha and
                            // the Folha plan setting for the company's branch.
                            if (subscriptionsResource.Plan.Id == Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Folha.PlanID.{company.BranchID}")) && subscriptionsResource.Plan.Name == "PLANO FOLHA")
                            {
                                folhaSubscript = true;
                                folhaSubscriptId = subscriptionsResource.Id;
                                Task<SubscriptionsSingleResource> subscriptionsResource1 = GetSubscriptionsById(company, folhaSubscriptId.ToString());
                                if (paymentRules.DifferentPayDayFolha == null || paymentRules.IsBankDeposit)
                                {
                                    CancelSubscriptionsById(company, subscriptionsResource1);
                                }
                                else
                                {
                                    var billPayFolha = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDayFolha);
                                    result = PutSubscription(subscriptionsResource, company, paymentRules, billPayFolha, folhaSubscript, out status);
                                    UpdateDataProdItemFolha(company, subscriptionsResource1.Result.Subscriptions.ProductItems[0].Id, solutionsContracteds, paymentRules, subscriptionsResource.Plan.Name);
                                }
                            }
                            // Same pattern as the Cofre block, keyed on DifferentPayDayNfe and the
                            // NFe plan setting.
                            if (subscriptionsResource.Plan.Id == Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Nfe.PlanID.{company.BranchID}")) && subscriptionsResource.Plan.Name == "PLANO NFe")
                            {
                                nfeSubscript = true;
                                nfeSubscriptId = subscriptionsResource.Id;
                                var subscriptionsResource3 = GetSubscriptionsById(company, nfeSubscriptId.ToString());
                                if (paymentRules.DifferentPayDayNfe == null || paymentRules.IsBankDeposit)
                                {
                                    CancelSubscriptionsById(company, subscriptionsResource3);
                                }
                                else
                                {
                                    int billPayNfe = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDayNfe);
                                    result = PutSubscription(subscriptionsResource, company, paymentRules, billPayNfe, nfeSubscript, out status);
                                    UpdateDataProdItemNfe(company, subscriptionsResource3.Result.Subscriptions.ProductItems[0].Id, solutionsContracteds, paymentRules, subscriptionsResource.Plan.Name);
                                }
                            }
                            // Same pattern as the Cofre block, keyed on DifferentPayDayEmissor and
                            // the Emissor plan setting.
                            if (subscriptionsResource.Plan.Id == Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Emissor.PlanID.{company.BranchID}")) && subscriptionsResource.Plan.Name == "PLANO EMISSOR")
                            {
                                emissorSubscript = true;
                                emissorSubscriptId = subscriptionsResource.Id;
                                Task<SubscriptionsSingleResource> subscriptionsResource4 = GetSubscriptionsById(company, emissorSubscriptId.ToString());
                                if (paymentRules.DifferentPayDayEmissor == null || paymentRules.IsBankDeposit)
                                {
                                    CancelSubscriptionsById(company, subscriptionsResource4);
                                }
                                else
                                {
                                    var billPayEmissor = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDayEmissor);
                                    result = PutSubscription(subscriptionsResource, company, paymentRules, billPayEmissor, emissorSubscript, out status);
                                    UpdateDataProdItemEmissor(company, subscriptionsResource4.Result.Subscriptions.ProductItems[0].Id, solutionsContracteds, paymentRules, subscriptionsResource.Plan.Name);
                                }
                            }
                            // Same pattern as the Cofre block, keyed on DifferentPayDaySped and
                            // the Sped plan setting.
                            if (subscriptionsResource.Plan.Id == Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Sped.PlanID.{company.BranchID}")) && subscriptionsResource.Plan.Name == "PLANO SPED")
                            {
                                spedSubscript = true;
                                spedSubscriptId = subscriptionsResource.Id;
                                var subscriptionsResource5 = GetSubscriptionsById(company, spedSubscriptId.ToString());
                                if (paymentRules.DifferentPayDaySped == null || paymentRules.IsBankDeposit)
                                {
                                    CancelSubscriptionsById(company, subscriptionsResource5);
                                }
                                else
                                {
                                    int billPaySped = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDaySped);
                                    result = PutSubscription(subscriptionsResource, company, paymentRules, billPaySped, spedSubscript, out status);
                                    UpdateDataProdItemSped(company, subscriptionsResource5.Result.Subscriptions.ProductItems[0].Id, solutionsContracteds, paymentRules, subscriptionsResource.Plan.Name);
                                }
                            }
                        }
                    }
                    // Built once and reused by the creation blocks below; each block writes its
                    // own PlanId just before use, so a value left by an earlier block is replaced
                    // before it is sent.
                    var innitializer = InitializerSubscriptionDefault(company, paymentRules);
                    // A missing main subscription is created only for rules that are neither bank
                    // deposit nor manual NFSe. Its outcome is the only creation result stored in
                    // result.
                    if (ixvetecSubscript == false)
                    {
                        innitializer.PlanId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.PlanID.{company.BranchID}"));
                        if (!paymentRules.IsBankDepositOrManualNFSe())
                        {
                            result = CreateSubscription(company, paymentRules, out status);
                        }
                    }

                    // A missing separate-plan subscription is requested whenever none matched in
                    // the loop, with the contract and rule passed along. The return values of
                    // these creation calls are not kept, so they never change result.
                    if (cofreSubscript == false)
                    {
                        innitializer.PlanId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Cofre.PlanID.{company.BranchID}"));
                        if (!paymentRules.IsBankDepositOrManualNFSe())
                        {
                            CreateSubscriptionCofre(company, solutionsContracteds, paymentRules, innitializer);
                        }
                    }
                    if (nfeSubscript == false)
                    {
                        innitializer.PlanId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Nfe.PlanID.{company.BranchID}"));
                        if (!paymentRules.IsBankDepositOrManualNFSe())
                        {
                            CreateSubscriptionNfe(company, solutionsContracteds, paymentRules, innitializer);
                        }
                    }
                    if (folhaSubscript == false)
                    {
                        innitializer.PlanId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Folha.PlanID.{company.BranchID}"));
                        if (!paymentRules.IsBankDepositOrManualNFSe())
                        {
                            CreateSubscriptionFolha(company, solutionsContracteds, paymentRules, innitializer);
                        }
                    }
                    if (emissorSubscript == false)
                    {
                        innitializer.PlanId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Emissor.PlanID.{company.BranchID}"));
                        if (!paymentRules.IsBankDepositOrManualNFSe())
                        {
                            CreateSubscriptionEmissor(company, solutionsContracteds, paymentRules, innitializer);
                        }
                    }
                    if (spedSubscript == false)
                    {
                        innitializer.PlanId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.Sped.PlanID.{company.BranchID}"));
                        if (!paymentRules.IsBankDepositOrManualNFSe())
                        {
                            CreateSubscriptionSped(company, solutionsContracteds, paymentRules, innitializer);
                        }
                    }

                    // Skipped for bank deposit and manual NFSe rules. For the IXVETEC, Cofre, NFe,
                    // Emissor and Sped plan names, any other subscription carrying a name whose
                    // plan was matched is cancelled. For example, with IXVETEC subscriptions 10
                    // and 11 where 11 was matched last, 10 is cancelled and 11 is kept.
                    if (!paymentRules.IsBankDepositOrManualNFSe())
                    {
                        for (int i = 0; i < getAllSubscriptionsByCompVindiId.Result.Subscript.Count; i++)
                        {
                            SubscriptionsResource sr = getAllSubscriptionsByCompVindiId.Result.Subscript[i];
                            if (sr.Plan.Name == "IXVETEC" && sr.Id != ixvetecSubscriptId && ixvetecSubscriptId != 0)
                            {
                                CancelSubscriptionsById(company, sr);
                            }
                            if (sr.Plan.Name == "PLANO COFRE" && sr.Id != cofreSubscriptId && cofreSubscriptId != 0)
                            {
                                CancelSubscriptionsById(company, sr);
                            }
                            if (sr.Plan.Name == "PLANO NFe" && sr.Id != nfeSubscriptId && nfeSubscriptId != 0)
                            {
                                CancelSubscriptionsById(company, sr);
                            }
                            if (sr.Plan.Name == "PLANO EMISSOR" && sr.Id != emissorSubscriptId && emissorSubscriptId != 0)
                            {
                                CancelSubscriptionsById(company, sr);
                            }
                            if (sr.Plan.Name == "PLANO SPED" && sr.Id != spedSubscriptId && spedSubscriptId != 0)
                            {
                                CancelSubscriptionsById(company, sr);
                            }
                        }
                    }

                    // A customer that Vindi reports as inactive and that has no subscriptions at
                    // all counts as synced.
                    if (getAllSubscriptionsByCompVindiId.Result.Subscript.Count == 0 && customerCompanyReturn.Result.Clients.Status == "inactive")
                    {
                        result = true;
                    }

                    // Bank deposit and manual NFSe rules count as success whatever result holds.
                    if (result || paymentRules.IsBankDepositOrManualNFSe())
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Only the inner exception's message is stored, so an exception without one stores
                // null and status then begins with " - ". The text after the dash is the shared
                // client's ResponseStr from its last response.
                CompService.SaveStatusErroVindiSync(company.CompanyID, e.InnerException?.Message);
                status = e.InnerException?.Message + " - " + vindi.ResponseStr;
                return false;
            }
            // Reached when the customer task was null, or when none of the success conditions
            // above held.
            return false;
        }
        /// <summary>
        /// Looks up the customer by the stored Vindi id in the company's branch. If that lookup
        /// throws or returns a customer with Id 0, it searches for non-archived customers by
        /// registry code and takes the first one. A new customer is registered when nothing is
        /// found; otherwise the found one is updated. If the first lookup returns null without
        /// throwing, no search is made, because null == 0 is false, and a new customer is
        /// registered.
        /// </summary>
        private Task<ClientSingleResource> CreateOrUpdateCompany(Company company, PaymentRule paymentRules, out string status)
        {
            bool erroOnGetCompanyVindi;
            ClientResource clientRes = null;
            try
            {
                clientRes = GetCompanyByVindiId((int)company.BranchID, company.VindiCompanyID.ToString())?.Result?.Clients;
                erroOnGetCompanyVindi = clientRes?.Id == 0;
            }
            catch (Exception)
            {
                erroOnGetCompanyVindi = true;
            }
            if (erroOnGetCompanyVindi)
            {
                // The query is URL-encoded, with %3D for "=" and %20 for a space, so it reads
                // registry_code=<code> status != archived.
                var queryParams = $"registry_code%3D{company.CnpjorCpfPrimaryOrSecundary()}%20status%20!%3D%20archived";
                var byCnpjGetClient = GetCompanyByQuery((int)company.BranchID, queryParams);
                clientRes = byCnpjGetClient?.Result?.Customers?.FirstOrDefault();
            }
            if (clientRes == null)
            {
                return RegisterCompanyVindi(company, paymentRules, out status);
            }
            else
            {
                return UpdateCompanyVindi(clientRes, company, paymentRules, out status);
            }
        }

        /// <summary>
        /// Fetches page 1 of the subscriptions matching the query, using the branch's integration
        /// key. Task.WaitAll blocks, and a faulted task makes it throw an AggregateException to the
        /// caller.
        /// </summary>
        private Task<SubscriptionsCollectionResource> GetSubscriptionsByQuery(int branchId, string query)
        {
            var getAllSubscriptionsAsync = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}")).GetAllSubscriptionAsync(1, query);
            Task.WaitAll(getAllSubscriptionsAsync);
            return getAllSubscriptionsAsync;
        }

        /// <summary>
        /// Builds the product items for one subscription. For each contracted plan without a
        /// separate pay day that is active and not past its limit date, it adds one item with
        /// quantity 1, no cycle count, and the plan's value as price. Extra contracts are added as
        /// a single item. When the general limit date has passed, it returns an empty list.
        /// </summary>
        private List<ProductResourcePost> CreateListProdSubsriptionsVindi(CompanyContractPlan solutionsContracted, PaymentRule paymentRules, int branchId)
        {
            List<ProductResourcePost> listOfProductsSubscriptions = new List<ProductResourcePost>();

            // A GeneralLimitDate of yesterday returns the empty list. A date of today, a later
            // date, or null lets the plans be checked.
            if (!(solutionsContracted.GeneralLimitDate >= DateTime.Now.Date || solutionsContracted.GeneralLimitDate == null))
            {
                return listOfProductsSubscriptions;
            }
            if (solutionsContracted.NfePlanID != null && paymentRules.DifferentPayDayNfe == null)
            {
                var nfEPlan = PlanService.GetNfePlanById((int)solutionsContracted.NfePlanID);
                // A limit date equal to today still counts as valid, because the comparison is
                // made against DateTime.Now.Date.
                if (nfEPlan.Active == true && (nfEPlan.LimitDate >= DateTime.Now.Date || nfEPlan.LimitDate == null))
                {
                    var productResourcePostNFe = new ProductResourcePost();
                    PricingSchemaPost priceSchemaPostNfe = new PricingSchemaPost();
                    productResourcePostNFe.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.NFeIxvetecID.{branchId}"));
                    productResourcePostNFe.Cycles = null;
                    productResourcePostNFe.Quantity = 1;
                    priceSchemaPostNfe.Price = Convert.ToDouble(nfEPlan.Value);
                    priceSchemaPostNfe.SchemaType = "per_unit";
                    productResourcePostNFe.PricingSchema = priceSchemaPostNfe;
                    listOfProductsSubscriptions.Add(productResourcePostNFe);
                }
            }
            if (solutionsContracted.CofrePlanID != null && paymentRules.DifferentPayDayCofre == null)
            {
                var cofrePlan = PlanService.GetCofrePlanById((int)solutionsContracted.CofrePlanID);
                if (cofrePlan.Active == true && (cofrePlan.LimitDate >= DateTime.Now.Date || cofrePlan.LimitDate == null))
                {
                    var productResourcePostCofre = new ProductResourcePost();
                    PricingSchemaPost priceSchemaPostCofre = new PricingSchemaPost();
                    productResourcePostCofre.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.CofreIxvetecID.{branchId}"));
                    productResourcePostCofre.Cycles = null;
                    productResourcePostCofre.Quantity = 1;
                    priceSchemaPostCofre.Price = Convert.ToDouble(cofrePlan.Value);
                    priceSchemaPostCofre.SchemaType = "per_unit";
                    productResourcePostCofre.PricingSchema = priceSchemaPostCofre;
                    listOfProductsSubscriptions.Add(productResourcePostCofre);
                }
            }

            if (solutionsContracted.FolhaPlanID != null && paymentRules.DifferentPayDayFolha == null)
            {
                var folhaPlan = PlanService.GetFolhaPlanById((int)solutionsContracted.FolhaPlanID);
                if (folhaPlan.Active == true && (folhaPlan.LimitDate >= DateTime.Now.Date || folhaPlan.LimitDate == null))
                {
                    var productResourcePostFolha = new ProductResourcePost();
                    PricingSchemaPost priceSchemaPostFolha = new PricingSchemaPost();
                    productResourcePostFolha.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.EldeRenID.{branchId}"));
                    productResourcePostFolha.Cycles = null;
                    productResourcePostFolha.Quantity = 1;
                    priceSchemaPostFolha.Price = Convert.ToDouble(folhaPlan.Value);
                    priceSchemaPostFolha.SchemaType = "per_unit";
                    productResourcePostFolha.PricingSchema = priceSchemaPostFolha;
                    listOfProductsSubscriptions.Add(productResourcePostFolha);
                }
            }

            if (solutionsContracted.SpedPlanID != null && paymentRules.DifferentPayDaySped == null)
            {
                var spedPlan = PlanService.GetSpedPlanById((int)solutionsContracted.SpedPlanID);
                if (spedPlan.Active == true && (spedPlan.LimitDate >= DateTime.Now.Date || spedPlan.LimitDate == null))
                {
                    var productResourcePostSped = new ProductResourcePost();
                    PricingSchemaPost priceSchemaPostSped = new PricingSchemaPost();
                    productResourcePostSped.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.SpedIxvetecID.{branchId}"));
                    productResourcePostSped.Cycles = null;
                    productResourcePostSped.Quantity = 1;
                    priceSchemaPostSped.Price = Convert.ToDouble(spedPlan.Value);
                    priceSchemaPostSped.SchemaType = "per_unit";
                    productResourcePostSped.PricingSchema = priceSchemaPostSped;
                    listOfProductsSubscriptions.Add(productResourcePostSped);
                }
            }

            if (solutionsContracted.EmissorPlanID != null && paymentRules.DifferentPayDayEmissor == null)
            {
                var emissorPlan = PlanService.GetEmissorPlanById((int)solutionsContracted.EmissorPlanID);
                if (emissorPlan.Active == true && (emissorPlan.LimitDate >= DateTime.Now.Date || emissorPlan.LimitDate == null))
                {
                    var productResourcePostEmissor = new ProductResourcePost();
                    PricingSchemaPost priceSchemaPostEmissor = new PricingSchemaPost();
                    productResourcePostEmissor.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.EmissorIxvetecID.{branchId}"));
                    productResourcePostEmissor.Cycles = null;
                    productResourcePostEmissor.Quantity = 1;
                    priceSchemaPostEmissor.Price = Convert.ToDouble(emissorPlan.Value);
                    // Emissor is the only item here sent with the flat schema; every other item
                    // uses per_unit.
                    priceSchemaPostEmissor.SchemaType = "flat";
                    productResourcePostEmissor.PricingSchema = priceSchemaPostEmissor;
                    listOfProductsSubscriptions.Add(productResourcePostEmissor);
                }
            }

            if (solutionsContracted.ExtraContractId != null)
            {
                var extraContractService = IoC.Resolve<Logic.Contract.IExtraContractService>();
                var contracts = extraContractService.ListOnlyActiveExtraContract((int)solutionsContracted.ExtraContractId);
                // A non-null but empty list sums to 0, so an extra-contracts item priced 0 is
                // still added.
                if (contracts != null)
                {
                    var extraContractTotalValue = contracts.Sum(i => i.Value);
                    var productResourcePostExtraContracts = new ProductResourcePost();
                    PricingSchemaPost priceSchemaPostExtraContracts = new PricingSchemaPost();
                    productResourcePostExtraContracts.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.ExtraContractsID.{branchId}"));
                    productResourcePostExtraContracts.Cycles = null;
                    productResourcePostExtraContracts.Quantity = 1;
                    priceSchemaPostExtraContracts.Price = Convert.ToDouble(extraContractTotalValue);
                    priceSchemaPostExtraContracts.SchemaType = "per_unit";
                    productResourcePostExtraContracts.PricingSchema = priceSchemaPostExtraContracts;
                    listOfProductsSubscriptions.Add(productResourcePostExtraContracts);
                }
            }
            return listOfProductsSubscriptions;
        }

        /// <summary>
        /// For each Vindi branch other than the company's own, it searches for non-archived
        /// customers with the company's registry code and deletes every non-canceled subscription
        /// they hold there. São Paulo is also skipped when the company's branch counts as a São
        /// Paulo Vindi branch. Each branch runs in its own try block, so a failure in one branch is
        /// dropped and the next branch is still processed.
        /// </summary>
        private void RemoveCompanyInvalid(Company company)
        {
            foreach (EnumBranch item in BranchHelper.ListBranchsVindi())
            {
                try
                {
                    if ((int)item == company.BranchID) continue;
                    if (item == EnumBranch.SaoPaulo && BranchHelper.IsSpVindiBranch(BranchHelper.CastBranch(company.BranchID))) continue;
                    // The same registry-code filter as in CreateOrUpdateCompany, except that a
                    // space precedes the encoded "=".
                    var queryParams = $"registry_code%20%3D{company.CnpjorCpfPrimaryOrSecundary()}%20status%20!%3D%20archived";
                    Task<ClientCollectionResource> getCompany = GetCompanyByQuery((int)item, queryParams);
                    if (getCompany == null || !(getCompany.Result?.Customers?.Count > 0)) continue;

                    foreach (ClientResource c in getCompany.Result.Customers)
                    {
                        // The customer id is passed as the whole query, and only page 1 of the
                        // results is read.
                        foreach (SubscriptionsResource sr in GetSubscriptionsByQuery((int)item, c.Id.ToString()).Result.Subscript)
                        {
                            if (sr.Status != "canceled")
                            {
                                DeleteSubscripById((int)item, sr.Id.ToString(), string.Empty);
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Deletes the subscription with the given id through the branch's integration key, passing
        /// false and the comments to DeleteSubscriptionAsync. It blocks until the call finishes and
        /// returns the completed task; a failure surfaces as an AggregateException from
        /// Task.WaitAll.
        /// </summary>
        public Task<object> DeleteSubscripById(int branchId, string id, string comments)
        {
            var getDeleteSubscriptionAsync = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}")).DeleteSubscriptionAsync(id, false, comments);
            Task.WaitAll(getDeleteSubscriptionAsync);
            return getDeleteSubscriptionAsync;
        }
    }
}
