/*
 * Exercises BillingServiceV2 on its own CofreEntities context. A payment rule is saved, linked to
 * its company, read and then updated in place. Service invoices are saved, listed by company,
 * linked to a bill and found by bill and NFS-e id. Reads through a second BillingServiceV2 on a
 * new context check that the changes reached the database and not only the first context's cache.
 */
using System;
using System.Linq;
using Logic.Data;
using Logic.Payment;
using Xunit;

namespace Logic.Tests
{
    public class BillingServiceV2Tests
    {
        [SkippableFact]
        public void PaymentRuleIsSavedOnItsCompanyReadAndUpdated()
        {
            LogicDatabase.Ensure();
            var db = new CofreEntities();
            var company = new Company { SocialName = "Billing rules", CNPJorCPF = "90333444000100", RegistrationDate = DateTime.Now };
            db.Companies.Add(company);
            db.SaveChanges();
            var service = new BillingServiceV2(new CofreEntities());

            var rule = new PaymentRule { PayDay = 10, NeedsInvoice = true, ReadjustCofre = true, ReadjustSped = true, FirstBillingMonth = DateTime.Today };
            Assert.True(service.SaveUpdatePaymentRule(company.CompanyID, rule));
            // Saving fills in the new rule's id and stores it on the company as PaymentRulesId.
            Assert.NotEqual(0, rule.PaymentRulesID);
            Assert.Equal(rule.PaymentRulesID, new CofreEntities().Companies.First(i => i.CompanyID == company.CompanyID).PaymentRulesId);

            var stored = service.GetPaymentRule(rule.PaymentRulesID);
            Assert.Equal(10, stored.PayDay);
            // With ReadjustCofre and ReadjustSped both set, the plan names come back joined by a
            // comma and a space.
            Assert.Equal("Cofre, Sped", service.GetReadjustPlanNames(stored));
            Assert.Equal("IPCA", service.GetReadjustOptionName((int)EnumReadjust.IPCA));

            stored.PayDay = 20;
            // A rule that already has an id is updated: a new context then reads PayDay 20.
            Assert.True(service.SaveUpdatePaymentRule(company.CompanyID, stored));
            Assert.Equal(20, new BillingServiceV2(new CofreEntities()).GetPaymentRule(rule.PaymentRulesID).PayDay);
            // Id 0 finds no rule. The next line shows that a save for company id -1 returns false
            // instead of throwing.
            Assert.Null(service.GetPaymentRule(0));
            Assert.False(service.SaveUpdatePaymentRule(-1, new PaymentRule { FirstBillingMonth = DateTime.Today }));
        }

        [SkippableFact]
        public void ServiceInvoicesAreSavedListedAndLinkedToABill()
        {
            LogicDatabase.Ensure();
            var service = new BillingServiceV2(new CofreEntities());
            // Both invoices belong to company 7001; only the second already carries a bill id, 55.
            service.SaveServiceInvoice(new SingleServiceInvoice { CompanyID = 7001, NfseIdNfeIo = "nfse-a", CreatedOn = DateTime.Now });
            service.SaveServiceInvoice(new SingleServiceInvoice { CompanyID = 7001, NfseIdNfeIo = "nfse-b", VindiBillingId = 55, CreatedOn = DateTime.Now });

            // Sorted so the check does not depend on the order the service returns them in.
            Assert.Equal(new[] { "nfse-a", "nfse-b" }, service.ListServiceInvoiceByCompId(7001).Select(i => i.NfseIdNfeIo).OrderBy(i => i));
            // SaveNfseId links the invoice with that NFS-e id to bill 77, which a new context then
            // finds by bill id. An unknown NFS-e id makes it return false.
            Assert.True(service.SaveNfseId("nfse-a", 77));
            Assert.Equal("nfse-a", new BillingServiceV2(new CofreEntities()).ListServiceInvoiceByBillId(77).NfseIdNfeIo);
            Assert.Equal(55, service.ListServiceInvoiceByNfseId("nfse-b").VindiBillingId);
            Assert.False(service.SaveNfseId("missing", 1));
        }
    }
}
