using System.Threading.Tasks;


namespace Payment.API.NFe.IO.Service
{
    #pragma warning disable // Disable all warnings

    public interface ISystemNfeIO
    {
        /// <summary>Obtém ou define a chave de autenticação pela NfeIO</summary>
        string AuthorizationKeyNfeIo { get; set; }

        /// <summary>Obtém ou define a url base da api da NfeIO</summary>
        string BaseUrlNfeIo { get; set; }

        /// <summary>Send a file to register company certificate.</summary>
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<string> CertificateUploadAsync(string company_id, FileParameter file, string password);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<object> DeleteCompaniesAsync(string company_id);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<string> DeleteInvoicesAsync(string company_id, string id);
    
        /// <returns>OK</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<object> DeleteWebhooksAsync(int hook_id);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CompanyCollectionResource> GetAllCompaniesAsync();
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceInvoiceCollectionResource> GetAllInvoicesAsync(string company_id, int? pageCount, int? pageIndex);
    
        /// <summary>Returns a list of all legal people</summary>
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<LegalPersonCollectionResource> GetAllLegalPeopleAsync(string company_id);
    
        /// <summary>Returns a list of all natural people</summary>
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<NaturalPersonCollectionResource> GetAllNaturalPeopleAsync(string company_id);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WebhookCollectionResource> GetAllWebhooksAsync();
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CompanySingleResource> GetCompaniesAsync(string company_id_or_tax_number);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CompanySingleResource> GetCompaniesAsync(string company_id, CompanyResource item);
    
        /// <param name="id">Invoice id</param>
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<byte[]> GetDocumentPdfInvoicesAsync(string company_id, string id);
    
        /// <param name="id">Invoice id</param>
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<byte[]> GetDocumentXmlInvoicesAsync(string company_id, string id);
    
        /// <param name="id">Invoice id</param>
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceInvoiceResource> GetInvoicesAsync(string company_id, string id);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<LegalPersonSingleResource> GetLegalPeopleAsync(string company_id, string id);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<NaturalPersonResource> GetNaturalPeopleAsync(string company_id, string id);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WebhookSingleResource> GetWebhooksAsync(int hook_id);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CompanySingleResource> PostCompaniesAsync(CompanyResource item);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ServiceInvoiceResource> PostInvoicesAsync(string company_id, ServiceInvoiceIssueMessage item);
    
        /// <returns>OK</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WebhookSingleResource> PostWebhooksAsync(WebhookResource item);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<string> PullProcessInvoicesAsync(string company_id, DateRange dateRange);
    
        /// <param name="hook_id">Webhook id</param>
        /// <returns>OK</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WebhookSingleResource> PutWebhooksAsync(int hook_id, WebhookResource item);
    
        /// <returns>Ok</returns>
        /// <exception cref="Payment.API.NFe.IO.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<string> SendEmailInvoicesAsync(string company_id, string id);
    }

}
