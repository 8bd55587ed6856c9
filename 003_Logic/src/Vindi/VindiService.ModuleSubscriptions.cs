/*
 * Keeps the module items of payment subscriptions in step with a company's contracted plans (Sped,
 * Cofre, Folha, NF-e, Emissor and extra contracts), using blocking calls to the payment API. The
 * Update methods change an existing product item by id, and AddNewItemsInSubiscription posts items
 * that the subscription's item-name string does not yet mention. The CreateSubscription methods
 * fill a caller-supplied subscription request with billing-day fields and one module item, then
 * post it as its own subscription. Every call picks its client from the per-branch setting
 * "Contract.Vindi.IntegrationCode.Branch.{BranchID}" and waits on the task with Task.WaitAll
 * before going on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Payment.API.Vindi;
using Logic.Plan;
using Payment.API.Vindi.Data.Plan;
using Payment.API.Vindi.Data.Product;
using Payment.API.Vindi.Data.ProductItems;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Services;
using Logic.Setting;
using Payment.API.Vindi.Data.Customers;
using Logic.Data;
using Logic.Contract;
using Logic.Infrastructure;

namespace Logic.Vindi
{
	public partial class VindiService : IVindiService
	{
	    #region [ Métodos Privados ]

	    /// <summary>
	    /// Updates the existing Sped product item `id` on a subscription. It either deactivates the
	    /// item or reactivates it at the current Sped plan price. planName tells the two callers'
	    /// cases apart: when it is empty and Sped has its own pay day, the item is turned off here,
	    /// since Sped is then billed by the separate subscription that CreateSubscriptionSped
	    /// builds.
	    /// </summary>
	    private void UpdateDataProdItemSped(Data.Company company, int id, CompanyContractPlan solutionsContracted, PaymentRule payment, string planName = "")
	    {
	        // With no Sped plan on the contract the item is left untouched; it is neither
	        // deactivated nor repriced.
	        if (solutionsContracted.SpedPlanID != null)
	        {
	            var SpedPlan = PlanService.GetSpedPlanById((int) solutionsContracted.SpedPlanID);
	            // Deactivation is chosen if any one of three cases holds: Sped has a different pay
	            // day while no plan name was given, the plan is no longer Active, or
	            // ModuleOnLimitDate rejects the contract against the plan's LimitDate. For
	            // example, an Active plan whose contract has DifferentPayDaySped = 10 and planName
	            // "" is still deactivated.
	            if ((payment.DifferentPayDaySped != null && string.IsNullOrEmpty(planName)) || !SpedPlan.Active ||
	                !ModuleOnLimitDate(solutionsContracted, SpedPlan.LimitDate))
	            {
	                // Deactivation sends only the status and a quantity of 1 and no pricing
	                // schema, so the item keeps whatever price it had.
	                var desativar = new ProdItemsResourcePut
	                {
	                    Quantity = 1,
	                    Status = "inactive"
	                };
	                // The client is chosen by the company's branch, so the item id must belong to
	                // a subscription in that same branch's account.
	                var desativarRequest =
	                    VindiPayment(
	                            SettingService.GetSettingValue(
	                                $"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}"))
	                        .PutProdItemsAsync(id.ToString(), desativar);
	                // WaitAll blocks until the PUT finishes; a failed request surfaces here as an
	                // AggregateException, and the method does not go on to the update below.
	                Task.WaitAll(desativarRequest);
	                // The return keeps the active-price update below from undoing the deactivation
	                // just sent.
	                return;
	            }
	            // Atualiza Sped
	            var atualizarSped = new ProdItemsResourcePut
	            {
	                Status = "active",
	                Quantity = 1,
	                PricingSchema = new PricingSchemaPost
	                {
	                    Price = Convert.ToDouble(SpedPlan.Value)
	                }
	            };
	            // Reactivates the item in case it was turned off earlier and sets its price to the
	            // plan's Value converted to double.
	            var atualizarSpedRequest =
	                VindiPayment(
	                        SettingService.GetSettingValue(
	                            $"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}"))
	                    .PutProdItemsAsync(id.ToString(), atualizarSped);
	            Task.WaitAll(atualizarSpedRequest);
	        }
	    }

	    /// <summary>
	    /// Keeps the "Outros" item on an existing subscription priced at the sum of the active
	    /// extra contracts, as AddNewItemsInSubiscription adds it. It does nothing without them.
	    /// </summary>
	    private void UpdateDataProdItemOutros(Data.Company company, int id, CompanyContractPlan solutionsContracted)
	    {
	        // The extra contract id is a key used to list the active extra contracts; without one
	        // the item keeps its current state and price.
	        if (solutionsContracted.ExtraContractId != null)
	        {
	            var ltsExtraContract = IoC.Resolve<IExtraContractService>()
	                .ListOnlyActiveExtraContract((int)solutionsContracted.ExtraContractId);
	            // A list that is not null but empty still passes this check. Sum then yields 0 and
	            // the item is set active at price 0.
	            if (ltsExtraContract != null)
	            {
	                // The price is the total of the active contracts' Value fields. For example,
	                // two active contracts worth 50 and 30 give one item with quantity 1 priced at
	                // 80.
	                var atualizarOutros = new ProdItemsResourcePut
	                {
	                    Status = "active",
	                    Quantity = 1,
	                    PricingSchema = new PricingSchemaPost
	                    {
	                        Price = Convert.ToDouble(ltsExtraContract.Sum(i => i.Value))
	                    }
	                };
	                var atualizarOutrosRequest =
	                    VindiPayment(
	                            SettingService.GetSettingValue(
	                                $"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}"))
	                        .PutProdItemsAsync(id.ToString(), atualizarOutros);
	                Task.WaitAll(atualizarOutrosRequest);
	            }
	        }
	    }

	    /// <summary>
	    /// Posts a new product item to subscription idSubscription for each contracted, active
	    /// module whose name is not already in listItemsExists. The six blocks are independent and
	    /// run in a fixed order: Cofre, Folha, NF-e, Emissor, Sped, Outros. Each posts and waits
	    /// before the next starts, so a failure part way through leaves the earlier items already
	    /// added. listItemsExists must not be null, because string.Contains throws on a null
	    /// receiver.
	    /// </summary>
	    private void AddNewItemsInSubiscription(Data.Company company, string listItemsExists, int idSubscription, CompanyContractPlan solutionsContracted)
	    {
	        // The test is an ordinal, case-sensitive substring match. With listItemsExists "Folha,
	        // Sped", the Folha and Sped blocks are skipped and the other four are tried; "cofre"
	        // in lower case would not count as present.
	        if (!listItemsExists.Contains("Cofre"))
	        {
	            if (solutionsContracted.CofrePlanID != null)
	            {
	                var CofrePlan = PlanService.GetCofrePlanById((int) solutionsContracted.CofrePlanID);
	                // Only the Active flag is checked here. Unlike the CreateSubscription methods,
	                // no limit date is tested before adding the item.
	                if (CofrePlan.Active)
	                {
	                    // The product id comes from a per-branch setting. Convert.ToInt32 throws
	                    // FormatException on non-numeric text and returns 0 if the setting comes
	                    // back null.
	                    var idProdvindi = Convert.ToInt32(SettingService.GetSettingValue(
	                        $"Contract.Vindi.CofreIxvetecID.{company.BranchID}"));

	                    // Cycles = null is sent for the item, and the price is taken from the plan
	                    // at the time of the call. No SchemaType is set, unlike the items built in
	                    // the CreateSubscription methods.
	                    var reqAddItemSubscription = new ProdItemsResourcePost
	                    {
	                        ProductId = idProdvindi,
	                        Cycles = null,
	                        SubscriptionId = idSubscription,
	                        Quantity = 1,
	                        PricingSchema = new PricingSchemaPost
	                        {
	                            Price = Convert.ToDouble(CofrePlan.Value)
	                        }
	                    };

	                    var reqAddItemSubscriptionRequest =
	                        VindiPayment(
	                                SettingService.GetSettingValue(
	                                    $"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}"))
	                            .PostProdItemsAsync(reqAddItemSubscription);
	                    // Blocking here keeps the posts in sequence; an exception from this post
	                    // stops the remaining modules from being added.
	                    Task.WaitAll(reqAddItemSubscriptionRequest);
	                }
	            }
	        }
	        // Same pattern as Cofre, using the Folha plan and the product id from the "EldeRenID"
	        // branch setting.
	        if (!listItemsExists.Contains("Folha"))
	        {
	            if (solutionsContracted.FolhaPlanID != null)
	            {
	                var FolhaPlan = PlanService.GetFolhaPlanById((int) solutionsContracted.FolhaPlanID);
	                if (FolhaPlan.Active)
	                {
	                    var idProdvindi = Convert.ToInt32(SettingService.GetSettingValue(
	                        $"Contract.Vindi.EldeRenID.{company.BranchID}"));

	                    var reqAddItemSubscription = new ProdItemsResourcePost
	                    {
	                        ProductId = idProdvindi,
	                        Cycles = null,
	                        SubscriptionId = idSubscription,
	                        Quantity = 1,
	                        PricingSchema = new PricingSchemaPost
	                        {
	                            Price = Convert.ToDouble(FolhaPlan.Value)
	                        }
	                    };

	                    var reqAddItemSubscriptionRequest =
	                        VindiPayment(
	                                SettingService.GetSettingValue(
	                                    $"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}"))
	                            .PostProdItemsAsync(reqAddItemSubscription);
	                    Task.WaitAll(reqAddItemSubscriptionRequest);
	                }
	            }
	        }
	        // Same pattern, keyed on the substring "NF-e", using the NF-e plan and its branch
	        // product id.
	        if (!listItemsExists.Contains("NF-e"))
	        {
	            if (solutionsContracted.NfePlanID != null)
	            {
	                var NfePlan = PlanService.GetNfePlanById((int) solutionsContracted.NfePlanID);
	                if (NfePlan.Active)
	                {
	                    var idProdvindi = Convert.ToInt32(SettingService.GetSettingValue(
	                        $"Contract.Vindi.NFeIxvetecID.{company.BranchID}"));

	                    var reqAddItemSubscription = new ProdItemsResourcePost
	                    {
	                        ProductId = idProdvindi,
	                        Cycles = null,
	                        SubscriptionId = idSubscription,
	                        Quantity = 1,
	                        PricingSchema = new PricingSchemaPost
	                        {
	                            Price = Convert.ToDouble(NfePlan.Value)
	                        }
	                    };

	                    var reqAddItemSubscriptionRequest =
	                        VindiPayment(
	                                SettingService.GetSettingValue(
	                                    $"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}"))
	                            .PostProdItemsAsync(reqAddItemSubscription);
	                    Task.WaitAll(reqAddItemSubscriptionRequest);
	                }
	            }
	        }
	        // Same pattern for the Emissor plan and its branch product id.
	        if (!listItemsExists.Contains("Emissor"))
	        {
	            if (solutionsContracted.EmissorPlanID != null)
	            {
	                var EmissorPlan = PlanService.GetEmissorPlanById((int) solutionsContracted.EmissorPlanID);
	                if (EmissorPlan.Active)
	                {
	                    var idProdvindi = Convert.ToInt32(SettingService.GetSettingValue(
	                        $"Contract.Vindi.EmissorIxvetecID.{company.BranchID}"));

	                    var reqAddItemSubscription = new ProdItemsResourcePost
	                    {
	                        ProductId = idProdvindi,
	                        Cycles = null,
	                        SubscriptionId = idSubscription,
	                        Quantity = 1,
	                        PricingSchema = new PricingSchemaPost
	                        {
	                            Price = Convert.ToDouble(EmissorPlan.Value)
	                        }
	                    };

	                    var reqAddItemSubscriptionRequest =
	                        VindiPayment(
	                                SettingService.GetSettingValue(
	                                    $"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}"))
	                            .PostProdItemsAsync(reqAddItemSubscription);
	                    Task.WaitAll(reqAddItemSubscriptionRequest);
	                }
	            }
	        }
	        // Same pattern for the Sped plan. UpdateDataProdItemSped later handles an existing
	        // Sped item, including turning it off.
	        if (!listItemsExists.Contains("Sped"))
	        {
	            if (solutionsContracted.SpedPlanID != null)
	            {
	                var SpedPlan = PlanService.GetSpedPlanById((int) solutionsContracted.SpedPlanID);
	                if (SpedPlan.Active)
	                {
	                    var idProdvindi = Convert.ToInt32(SettingService.GetSettingValue(
	                        $"Contract.Vindi.SpedIxvetecID.{company.BranchID}"));

	                    var reqAddItemSubscription = new ProdItemsResourcePost
	                    {
	                        ProductId = idProdvindi,
	                        Cycles = null,
	                        SubscriptionId = idSubscription,
	                        Quantity = 1,
	                        PricingSchema = new PricingSchemaPost
	                        {
	                            Price = Convert.ToDouble(SpedPlan.Value)
	                        }
	                    };

	                    var reqAddItemSubscriptionRequest =
	                        VindiPayment(
	                                SettingService.GetSettingValue(
	                                    $"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}"))
	                            .PostProdItemsAsync(reqAddItemSubscription);
	                    Task.WaitAll(reqAddItemSubscriptionRequest);
	                }
	            }
	        }
            // The extra contracts are added as one combined "Outros" item, not one item per
            // contract. UpdateDataProdItemOutros later keeps that item priced at the same total.
            if (!listItemsExists.Contains("Outros"))
            {
                if (solutionsContracted.ExtraContractId != null)
                {
                    var extraContractService = IoC.Resolve<IExtraContractService>();

                    var ltsExtraContract =
                        extraContractService.ListOnlyActiveExtraContract((int)solutionsContracted.ExtraContractId);
                    // As in UpdateDataProdItemOutros, an empty list is not skipped; it posts an
                    // item priced at 0.
                    if (ltsExtraContract != null)
                    {
                        // Sums the Value of every active extra contract. For example, contracts of
                        // 120 and 35 give a single item priced at 155.
                        var valorTotal = ltsExtraContract.Sum(i => i.Value);

                        var idProdvindi = System.Convert.ToInt32(SettingService.GetSettingValue(
                            $"Contract.Vindi.ExtraContractsID.{company.BranchID}"));

                        var reqAddItemSubscription = new ProdItemsResourcePost
                        {
                            ProductId = idProdvindi,
                            Cycles = null,
                            SubscriptionId = idSubscription,
                            Quantity = 1,
                            PricingSchema = new PricingSchemaPost
                            {
                                Price = Convert.ToDouble(valorTotal)
                            }
                        };

                        var reqAddItemSubscriptionRequest =
                            VindiPayment(
                                    SettingService.GetSettingValue(
                                        $"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}"))
                                .PostProdItemsAsync(reqAddItemSubscription);
                        Task.WaitAll(reqAddItemSubscriptionRequest);
                    }
                }
            }

        }
        /// <summary>
        /// Cria a assinatura do plano Nota Fiscal Eletrônica (NF-e)
        /// </summary>
        /// <param name="company"></param>
        /// <param name="solutionsContracted"></param>
        /// <param name="paymentRules"></param>
        /// <param name="subscriptions"></param>
        private void CreateSubscriptionNfe(Data.Company company, CompanyContractPlan solutionsContracted, PaymentRule paymentRules,
            SubscriptionsResourcePost subscriptions)
        {
            // With no separate pay day for NF-e, the module is not given its own subscription and
            // the method returns before touching the request.
            if (paymentRules.DifferentPayDayNfe == null)
                return;

            // The caller's request object is the template for the new subscription; with none,
            // nothing is built.
            if (subscriptions == null)
                return;

            // From here on, the header fields are written into the caller's object even if a later
            // check returns without posting, so the caller sees them changed either way.
            // ExternalCode falls back to an empty string so the metadata field is never null.
            subscriptions.Metadata = new SystemPaymentVindi.Metadata { DescNfse = paymentRules.ExternalCode ?? string.Empty};
            // The trigger day comes from BillDaysSeparated, based on the payment rules and the
            // NF-e pay day. The value is cast from nullable, which is safe after the null check
            // above.
            subscriptions.BillingTriggerDay = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDayNfe);
            subscriptions.BillingTriggerType = "day_of_month";
            // The start date comes from VerifyDateStartAt, based on the rules' FirstBillingMonth.
            subscriptions.StartAt = VerifyDateStartAt(paymentRules.FirstBillingMonth);

            if (solutionsContracted.NfePlanID == null)
                return;
            // The contract's general limit date stops the subscription only if it is strictly
            // before today's local date. A limit of yesterday returns here, while a limit of today
            // still goes on. A null limit means no limit: the lifted < comparison is already false
            // for null.
            if (solutionsContracted.GeneralLimitDate < DateTime.Now.Date &&
                solutionsContracted.GeneralLimitDate != null)
                return;

            // The plan must be both Active and within its own LimitDate, using the same
            // strictly-before-today rule as the contract.
            var NfePlan = PlanService.GetNfePlanById((int)solutionsContracted.NfePlanID);
            if (!NfePlan.Active)
                return;
            if (NfePlan.LimitDate < DateTime.Now.Date && NfePlan.LimitDate != null)
                return;

            // ProductItems is replaced by a one-item list, so any items already on the caller's
            // request are dropped and the subscription carries only NF-e.
            var SubList = new List<ProductResourcePost>();
            var NFe = new ProductResourcePost();
            var valueNFe = new PricingSchemaPost();

            NFe.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.NFeIxvetecID.{company.BranchID}"));
            NFe.Cycles = null;
            NFe.Quantity = 1;
            valueNFe.Price = Convert.ToDouble(NfePlan.Value);
            // NF-e is priced "per_unit" at the plan's Value with quantity 1, so it bills one unit
            // at that price.
            valueNFe.SchemaType = "per_unit";

            SubList.Add(NFe);
            NFe.PricingSchema = valueNFe;
            subscriptions.ProductItems = SubList;

            // Posts a new subscription, not an item on an existing one, through the branch's
            // client, and blocks until it finishes; failures surface as an AggregateException.
            var subscriptionRequest =
                VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PostSubscriptionAsync(subscriptions);
            Task.WaitAll(subscriptionRequest);
        }

        /// <summary>
        /// Cria a assinatura do plano de Armazenamento Seguro da Nota Fiscal Eletrônica (NF-e)
        /// </summary>
        /// <param name="company"></param>
        /// <param name="solutionsContracted"></param>
        /// <param name="paymentRules"></param>
        /// <param name="subscriptions"></param>
        private void CreateSubscriptionCofre(Data.Company company, CompanyContractPlan solutionsContracted, PaymentRule paymentRules,
            SubscriptionsResourcePost subscriptions)
        {
            // Same flow as CreateSubscriptionNfe, gated on the Cofre pay day. Here the billing
            // fields are set before the metadata, but the order has no effect on the result.
            if (paymentRules.DifferentPayDayCofre == null)
                return;

            if (subscriptions == null)
                return;

            subscriptions.BillingTriggerDay = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDayCofre);
            subscriptions.StartAt = VerifyDateStartAt(paymentRules.FirstBillingMonth);
            subscriptions.BillingTriggerType = "day_of_month";
            subscriptions.Metadata = new SystemPaymentVindi.Metadata { DescNfse = paymentRules.ExternalCode ?? string.Empty};

            // The header fields above stay on the caller's object even when the contract has no
            // Cofre plan and nothing is posted.
            if (solutionsContracted.CofrePlanID == null)
                return;
            if (solutionsContracted.GeneralLimitDate < DateTime.Now.Date &&
                solutionsContracted.GeneralLimitDate != null)
                return;

            // The plan must be Active and its LimitDate must be null, today or later.
            var CofrePlan = PlanService.GetCofrePlanById((int)solutionsContracted.CofrePlanID);
            if (!CofrePlan.Active)
                return;
            if (CofrePlan.LimitDate < DateTime.Now.Date && CofrePlan.LimitDate != null)
                return;

            // The request ends up holding only the Cofre item, priced "per_unit" at the plan
            // Value, which replaces any earlier ProductItems.
            var SubList = new List<ProductResourcePost>();
            var Cofre = new ProductResourcePost();
            var valueCofre = new PricingSchemaPost();

            Cofre.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.CofreIxvetecID.{company.BranchID}"));
            Cofre.Cycles = null;
            Cofre.Quantity = 1;
            valueCofre.Price = Convert.ToDouble(CofrePlan.Value);
            valueCofre.SchemaType = "per_unit";

            SubList.Add(Cofre);
            Cofre.PricingSchema = valueCofre;
            subscriptions.ProductItems = SubList;

            // A separate Cofre subscription is created for the branch, and the call blocks until
            // the post completes.
            var subscriptionRequest =
                VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PostSubscriptionAsync(subscriptions);
            Task.WaitAll(subscriptionRequest);
        }

        /// <summary>
        /// Cria a assinatura do plano do Emissor de Nota Fiscal Eletrônica (NF-e)
        /// </summary>
        /// <param name="company"></param>
        /// <param name="solutionsContracted"></param>
        /// <param name="paymentRules"></param>
        /// <param name="subscriptions"></param>
        private void CreateSubscriptionEmissor(Data.Company company, CompanyContractPlan solutionsContracted, PaymentRule paymentRules,
            SubscriptionsResourcePost subscriptions)
        {
            // Same flow, gated on the Emissor pay day.
            if (paymentRules.DifferentPayDayEmissor == null)
                return;

            if (subscriptions == null)
                return;

            subscriptions.BillingTriggerDay = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDayEmissor);
            subscriptions.StartAt = VerifyDateStartAt(paymentRules.FirstBillingMonth);
            subscriptions.BillingTriggerType = "day_of_month";
            subscriptions.Metadata = new SystemPaymentVindi.Metadata { DescNfse = paymentRules.ExternalCode ?? string.Empty };

            // The contract's general limit and the plan's own Active flag and LimitDate are all
            // checked before anything is posted.
            if (solutionsContracted.EmissorPlanID == null)
                return;
            if (solutionsContracted.GeneralLimitDate < DateTime.Now.Date &&
                solutionsContracted.GeneralLimitDate != null)
                return;

            var EmissorPlan = PlanService.GetEmissorPlanById((int)solutionsContracted.EmissorPlanID);
            if (!EmissorPlan.Active)
                return;
            if (EmissorPlan.LimitDate < DateTime.Now.Date && EmissorPlan.LimitDate != null)
                return;

            var SubList = new List<ProductResourcePost>();
            var Emissor = new ProductResourcePost();
            var valueEmissor = new PricingSchemaPost();

            Emissor.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.EmissorIxvetecID.{company.BranchID}"));
            Emissor.Cycles = null;
            Emissor.Quantity = 1;
            valueEmissor.Price = Convert.ToDouble(EmissorPlan.Value);
            // Emissor alone uses the "flat" schema; every other module created here uses
            // "per_unit". With quantity 1, both bill the plan Value.
            valueEmissor.SchemaType = "flat";
            SubList.Add(Emissor);
            Emissor.PricingSchema = valueEmissor;
            subscriptions.ProductItems = SubList;

            // Posts the Emissor-only subscription for the branch and blocks until it is done.
            var subscriptionRequest =
                VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PostSubscriptionAsync(subscriptions);
            Task.WaitAll(subscriptionRequest);
        }


        /// <summary>
        /// Cria a assinatura do plano Folha de Pagamento Eletrônica
        /// </summary>
        /// <param name="company"></param>
        /// <param name="solutionsContracted"></param>
        /// <param name="paymentRules"></param>
        /// <param name="subscriptions"></param>
        private void CreateSubscriptionFolha(Data.Company company, CompanyContractPlan solutionsContracted, PaymentRule paymentRules,
            SubscriptionsResourcePost subscriptions)
        {
            // Same flow, gated on the Folha pay day.
            if (paymentRules.DifferentPayDayFolha == null)
                return;

            if (subscriptions == null)
                return;

            subscriptions.BillingTriggerDay = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDayFolha);
            subscriptions.StartAt = VerifyDateStartAt(paymentRules.FirstBillingMonth);
            subscriptions.BillingTriggerType = "day_of_month";
            subscriptions.Metadata = new SystemPaymentVindi.Metadata { DescNfse = paymentRules.ExternalCode ?? string.Empty};

            // Returning here after the header fields were set leaves the caller's object changed
            // but unposted.
            if (solutionsContracted.FolhaPlanID == null)
                return;
            if (solutionsContracted.GeneralLimitDate < DateTime.Now.Date &&
                solutionsContracted.GeneralLimitDate != null)
                return;

            // The Folha plan must be Active, and its LimitDate must not be strictly before today.
            var FolhaPlan = PlanService.GetFolhaPlanById((int)solutionsContracted.FolhaPlanID);
            if (!FolhaPlan.Active)
                return;
            if (FolhaPlan.LimitDate < DateTime.Now.Date && FolhaPlan.LimitDate != null)
                return;

            var SubList = new List<ProductResourcePost>();
            var Folha = new ProductResourcePost();
            var valueFolha = new PricingSchemaPost();

            // The Folha product id is read from the "EldeRenID" branch setting, and the item is
            // priced "per_unit" at the plan Value.
            Folha.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.EldeRenID.{company.BranchID}"));
            Folha.Cycles = null;
            Folha.Quantity = 1;
            valueFolha.Price = Convert.ToDouble(FolhaPlan.Value);
            valueFolha.SchemaType = "per_unit";
            Folha.PricingSchema = valueFolha;
            SubList.Add(Folha);
            subscriptions.ProductItems = SubList;

            // Posts the Folha-only subscription and blocks until it completes.
            var subscriptionRequest =
                VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PostSubscriptionAsync(subscriptions);
            Task.WaitAll(subscriptionRequest);
        }

        /// <summary>
        /// Cria a assinatura do plano Sped
        /// </summary>
        /// <param name="company"></param>
        /// <param name="solutionsContracted"></param>
        /// <param name="paymentRules"></param>
        /// <param name="subscriptions"></param>
        private void CreateSubscriptionSped(Data.Company company, CompanyContractPlan solutionsContracted, PaymentRule paymentRules,
            SubscriptionsResourcePost subscriptions)
        {

            // Same flow, gated on the Sped pay day. This is the case where UpdateDataProdItemSped
            // deactivates the Sped item on the main subscription.
            if (paymentRules.DifferentPayDaySped == null)
                return;

            if (subscriptions == null)
                return;

            subscriptions.BillingTriggerDay = BillDaysSeparated(paymentRules, (int)paymentRules.DifferentPayDaySped);
            subscriptions.StartAt = VerifyDateStartAt(paymentRules.FirstBillingMonth);
            subscriptions.BillingTriggerType = "day_of_month";
            subscriptions.Metadata = new SystemPaymentVindi.Metadata { DescNfse = paymentRules.ExternalCode ?? string.Empty };

            // The list is created before the plan checks, but it is only attached to the request
            // if every check passes.
            var SubList = new List<ProductResourcePost>();

            // A missing plan, an expired general limit, an inactive plan or an expired plan
            // LimitDate each end the method without a post.
            if (solutionsContracted.SpedPlanID == null)
                return;
            if (solutionsContracted.GeneralLimitDate < DateTime.Now.Date &&
                solutionsContracted.GeneralLimitDate != null)
                return;

            var SpedPlan = PlanService.GetSpedPlanById((int) solutionsContracted.SpedPlanID);
            if (!SpedPlan.Active)
                return;
            if (SpedPlan.LimitDate < DateTime.Now.Date && SpedPlan.LimitDate != null)
                return;

            var Sped = new ProductResourcePost();
            var valueSped = new PricingSchemaPost();

            Sped.ProductId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.SpedIxvetecID.{company.BranchID}"));
            Sped.Cycles = null;
            Sped.Quantity = 1;
            valueSped.Price = Convert.ToDouble(SpedPlan.Value);
            valueSped.SchemaType = "per_unit";
            SubList.Add(Sped);
            Sped.PricingSchema = valueSped;
            // The attached list holds the single Sped item, so it replaces any earlier
            // ProductItems on the request.
            subscriptions.ProductItems = SubList;
            

            // Posts the Sped-only subscription for the branch and blocks until the request
            // finishes.
            var subscriptionRequest =
                VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PostSubscriptionAsync(subscriptions);
            Task.WaitAll(subscriptionRequest);
	    }

	    /// <summary>
	    /// Busca de acordo com o parametro se existe alguma empresa
	    /// </summary>
	    /// <param name="branchId"></param>
	    /// <param name="query"></param>
	    /// <returns></returns>
	    private Task<ClientCollectionResource> GetCompanyByQuery(int branchId, string query)
        {
            // Looks up customers through the branch's client, asking for page 1 only with the
            // given query string. Any matches the API returns on later pages are not read here.
            var taskClient = VindiPayment(
                    SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}"))
                .GetAllCustomerAsync(1, query);
            // Waits for the lookup, so the returned task has already finished. Reading its Result
            // will not block, and it rethrows any failure as an AggregateException.
            Task.WaitAll(taskClient);
            return taskClient;
        }
	    #endregion
	}
}
