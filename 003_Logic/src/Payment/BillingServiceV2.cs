/*
 * Reads and writes payment rules and single service invoices through the injected CofreEntities
 * context, and turns readjust codes and flags into display text. The customer and Vindi services
 * come from IoC when their properties are read. The customer service is cached in a field after
 * the first lookup, while the Vindi service is resolved on every read. Saving a payment rule takes
 * two saves: the rule is stored and reloaded first, and only then is its id copied to the company.
 * The invoice lookups swallow exceptions and return null, while the NFS-e link reports a missing
 * match as false.
 */
using Logic.Data;
using Logic.Users;
using Logic.Vindi;
using System;
using System.Linq;
using Logic.Infrastructure;
using System.Collections.Generic;

namespace Logic.Payment
{
    public class BillingServiceV2 : IBillingServiceV2
    {
        /// <summary>
        /// Shared by every method here; each write calls SaveChanges at once, so nothing is left
        /// pending between calls.
        /// </summary>
        readonly CofreEntities Context;

        public BillingServiceV2(CofreEntities context)
        {
            Context = context;
        }

        /// <summary>
        /// Resolved again on each read, unlike CustomerService, which keeps its first result in
        /// customerService.
        /// </summary>
        protected IVindiService VindiService
        {
            get
            {
                return IoC.Resolve<IVindiService>();
            }
        }

        protected ICustomerService CustomerService
        {
            get
            {
                if (customerService == null)
                {
                    customerService = IoC.Resolve<ICustomerService>();
                }
                return customerService;
            }
        }

        /// <summary>
        /// Asks CustomerService on every read, so the customer is never stored in this class.
        /// </summary>
        protected Customer CurrentCustomer
        {
            get
            {
                return CustomerService.GetCurrentCustomer();
            }
        }

        ICustomerService customerService;

        #region PaymentRules
        /// <summary>
        /// An id of 0 is how SaveUpdatePaymentRule marks an unsaved rule, so it returns null
        /// without querying.
        /// </summary>
        public PaymentRule GetPaymentRule(int paymentRulesId)
        {
            if (paymentRulesId == 0)
                return null;

            return Context.PaymentRules.FirstOrDefault(i => i.PaymentRulesID == paymentRulesId);
        }

        /// <summary>
        /// Only the codes 0, 10, 20 and 30 have names; any other code, such as 15, yields an empty
        /// string.
        /// </summary>
        public string GetReadjustOptionName(int readjustOption)
        {
            if (readjustOption == 0)
                return "Nenhum";

            if (readjustOption == 10)
                return "IGPM";

            if (readjustOption == 20)
                return "Salário Mínimo";

            if (readjustOption == 30)
                return "IPCA";

            return string.Empty;
        }

        /// <summary>
        /// Each enabled flag appends its name and ", ", then the text is cut at the last comma; for
        /// example, Cofre and Sped give "Cofre, Sped". With no flag set it returns "-". paymentRule
        /// must not be null.
        /// </summary>
        public string GetReadjustPlanNames(PaymentRule paymentRule)
        {
            var readjustPlans = string.Empty;
            if (paymentRule.ReadjustCofre) readjustPlans += "Cofre, ";
            if (paymentRule.ReadjustNfe) readjustPlans += "Nfe, ";
            if (paymentRule.ReadjustFolha) readjustPlans += "Folha, ";
            if (paymentRule.ReadjustEmissor) readjustPlans += "Emissor, ";
            if (paymentRule.ReadjustSped) readjustPlans += "Sped, ";
            if (!string.IsNullOrEmpty(readjustPlans)) return readjustPlans.Remove(readjustPlans.LastIndexOf(','));
            return "-";
        }

        public bool SaveUpdatePaymentRule(int companyId, PaymentRule paymentRule)
        {
            try
            {
                // A zero id marks a new rule, which is added here; an existing rule is not
                // attached, so its edits are saved only if Context already tracks it.
                var isSaving = paymentRule.PaymentRulesID == 0;
                paymentRule.RefreshDate = DateTime.Now;

                if (isSaving)
                    Context.PaymentRules.Add(paymentRule);

                Context.SaveChanges();
                // Refreshes the rule from the database so its id is current before it is copied to
                // the company.
                Context.Entry(paymentRule).Reload();

                // First throws when no company has companyId; the catch turns that into false,
                // even though the rule was already saved above.
                var company = Context.Companies.First(i => i.CompanyID == companyId);
                company.PaymentRulesId = paymentRule.PaymentRulesID;
                Context.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void UpdateOnlyInternalObs(Company company, string vindiObs)
        {
            // Does nothing when the company's PaymentRulesId matches no rule.
            var paymentRule = Context.PaymentRules.FirstOrDefault(i => i.PaymentRulesID == company.PaymentRulesId);
            if (paymentRule == null) return;

            paymentRule.VindObs = vindiObs;
            Context.SaveChanges();
        }
        #endregion

        #region SingleServiceInvoice
        /// <summary>
        /// Returns the same instance it was given, after the save.
        /// </summary>
        public SingleServiceInvoice SaveServiceInvoice(SingleServiceInvoice serviceInvoice)
        {
            Context.SingleServiceInvoices.Add(serviceInvoice);
            Context.SaveChanges();
            return serviceInvoice;
        }

        /// <summary>
        /// Returns null on a query failure, while an empty list means the company has no invoices.
        /// </summary>
        public List<SingleServiceInvoice> ListServiceInvoiceByCompId(int companyId)
        {
            try
            {
                return Context.SingleServiceInvoices.Where(i => i.CompanyID == companyId).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Null means either no matching bill or a failed query.
        /// </summary>
        public SingleServiceInvoice ListServiceInvoiceByBillId(int billId)
        {
            try
            {
                return Context.SingleServiceInvoices.FirstOrDefault(i => i.VindiBillingId == billId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public SingleServiceInvoice ListServiceInvoiceByNfseId(string nfseId)
        {
            try
            {
                return Context.SingleServiceInvoices.FirstOrDefault(i => i.NfseIdNfeIo == nfseId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Links the first invoice with this NFS-e id to the billing id and returns false when none
        /// matches.
        /// </summary>
        public bool SaveNfseId(string nfseIdNfeIo, int vindiBillingId)
        {
            var serviceInvoice = Context.SingleServiceInvoices.FirstOrDefault(i => i.NfseIdNfeIo == nfseIdNfeIo);
            if (serviceInvoice != null)
            {
                serviceInvoice.VindiBillingId = vindiBillingId;
                Context.SaveChanges();
                return true;
            }
            return false;
        }
        #endregion
    }
}
