/*
 * Declares access to the NFe.io service-invoice API: the NfeIo client, async fetches of an
 * invoice's PDF and XML as bytes, and e-mailing an invoice. It also covers listing with optional
 * paging, reading, issuing and deleting invoices for a company, and a company lookup by id or tax
 * number. CreateNfSeSingle is synchronous, takes its amounts as strings, and reports status and
 * the new invoice id through out parameters.
 */
using Payment.API.NFe.IO;
using Payment.API.NFe.IO.Service;
using System;
using System.Threading.Tasks;
using Logic.Data;
using Environment = System.Environment;
using Logic.Setting;

namespace Logic.Vindi
{
    public interface INfeIoService
    {
        ISystemNfeIO NfeIo { get; }

        Task<byte[]> GetNfseDocumentPdf(string nfeIoId, string id);
        Task<byte[]> GetNfseDocumentXml(string nfeIoId, string id);
        Task<string> SendEmailInvoice(string nfeIoId, string id);

        Task<ServiceInvoiceCollectionResource> GetInvoicesByCompId(string company_id, int? pageCount, int? pageIndex);
        Task<ServiceInvoiceResource> GetInvoiceById(string companyId, string invoiceId);
        /// <summary>
        /// Returns void rather than a Task, so a caller has nothing to await for the deletion.
        /// </summary>
        void DeleteInvoiceById(string companyId, string invoiceId);
        Task<ServiceInvoiceResource> PostInvoicesById(string company_id, ServiceInvoiceIssueMessage item);
        Task<CompanySingleResource> GetCompaniesByCompIdOrCnpj(string company_id_or_tax_number);

        bool CreateNfSeSingle(Company comp, Customer currentCustomer, string nfeioId, string descriptionNfse, string valueNfse, string valueIssAmountWithHeld,
            out string status, out string singleServiceInvoiceId);
    }
}
