using System.Collections.Generic;

namespace Logic.Payment
{
    /// <summary>
    /// Contracts for payment rules and service invoices, keyed by company id, billing id or NFS-e
    /// id.
    /// </summary>
    public interface IBillingServiceV2
    {
        Data.PaymentRule GetPaymentRule(int paymentRulesId);

        /// <summary>
        /// Pass readjust option and return the option name
        /// </summary>
        string GetReadjustOptionName(int readjustOption);

        /// <summary>
        /// Pass payment rule and return a string with all plans names contracted by this payment rule
        /// </summary>
        string GetReadjustPlanNames(Data.PaymentRule paymentRule);

        bool SaveUpdatePaymentRule(int companyId, Data.PaymentRule paymentRule);

        void UpdateOnlyInternalObs(Data.Company company, string vindiObs);
        Data.SingleServiceInvoice SaveServiceInvoice(Data.SingleServiceInvoice serviceInvoice);
        List<Data.SingleServiceInvoice> ListServiceInvoiceByCompId(int companyId);
        /// <summary>
        /// Returns a single invoice, so callers get one match per bill id, not a list.
        /// </summary>
        Data.SingleServiceInvoice ListServiceInvoiceByBillId(int billId);
        Data.SingleServiceInvoice ListServiceInvoiceByNfseId(string nfseId);
        /// <summary>
        /// Takes the NFS-e id as a string and the billing id as an int.
        /// </summary>
        bool SaveNfseId(string nfseIdNfeIo, int vindiBillingId);
    }
}
