/*
 * Wraps the invoice, issue, merchant, message and movement endpoints found under BaseUrl as async
 * methods of the partial SystemPaymentVindi class. Each public method without a token forwards to
 * an overload with CancellationToken.None. Every overload follows the same path: build the URL,
 * pass a new HttpClient and the URL to PrepareRequest, add the verb, query or JSON body, send,
 * buffer the body, and copy it as text into ResponseStr. The status code then picks one outcome: a
 * deserialized result, null, or a VindException. ResponseStr is the only instance state written
 * here, and each response overwrites it.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Payment.API.Vindi.Data.Merchant;
using Payment.API.Vindi.Data.Messages;
using Payment.API.Vindi.Data.Product;
using Payment.API.Vindi.Data.Movements;

namespace Payment.API.Vindi.Services
{
    using System = global::System;

    public partial class SystemPaymentVindi : ISystemPaymentVindi {

        /// <param name="query">Regras de filtragem das faturas</param>
        /// <returns>Faturas listadas com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Invoices.InvoicesCollectionResource> GetAllInvoicesAsync(int page, String query, System.Threading.CancellationToken cancellationToken)
        {
            // The path is appended to BaseUrl. This method builds no separator, so any slash
            // between the two must come from BaseUrl.
            var url_ = BaseUrl + "/api/v1/invoices";
            // A fresh client and request are made for every call. The using declarations dispose
            // both when the method returns or throws.
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            // PrepareRequest gets the client and the URL by ref before the query string is added.
            // Whatever it writes into url_ therefore comes before "?page=...".
            PrepareRequest(client_, ref url_);
            // Example: page 2 and query "status=pending" give
            // ".../api/v1/invoices?page=2&per_page=50&query=status=pending", assuming
            // PrepareRequest leaves url_ unchanged. The query text is inserted verbatim with no
            // escaping, and the page size is fixed at 50.
            url_ += string.Format("?page={0}&per_page=50&query={1}", page, query); 
            request_.Method = new System.Net.Http.HttpMethod("GET");
            // RelativeOrAbsolute accepts both forms, so an absolute BaseUrl yields an absolute URI
            // and a relative one stays relative.
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            // ResponseContentRead makes SendAsync wait until the whole body is buffered. The
            // cancellation token covers only the send, not the byte read on the next line.
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            // The numeric status is turned into text and compared as a string in the branches
            // below. For example, HttpStatusCode.OK becomes "200".
            var status_ = ((int)response_.StatusCode).ToString();
            // ResponseStr is set before any status check. It therefore holds the body of a failed
            // call as well, including the error body behind a 400 or 422 exception.
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Only 200 counts as success for this listing; each other code goes to the branches
            // below.
            if (status_ == "200")
            {
                try
                {
                    Data.Invoices.InvoicesCollectionResource result = null;
                    // An empty success body skips deserialization, so the caller receives null
                    // rather than an exception.
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Invoices.InvoicesCollectionResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    // Any failure while decoding or deserializing a 200 body is wrapped. The
                    // status and raw bytes are kept and the original exception is passed as the
                    // inner exception.
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                // A 400 is reported with a fixed message; the server's own error text stays in the
                // raw bytes and in ResponseStr.
                throw new Payment.API.Vindi.Exception.VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            {
                // In this branch the status can never be "200". A 204 passes the check and the
                // method returns null, while any other code throws; for example, 500 gives "The
                // HTTP status code of the response was not expected (500).".
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only when a 204 falls through the else branch.
            return null;
        }

        /// <returns>Fatura gerada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Invoices.InvoicesSingleResource> PostInvoicesAsync(Data.Invoices.InvoicesResourcePost item) {
            // The public entry point cannot be cancelled, because it always passes
            // CancellationToken.None.
            return PostInvoicesAsync(item, System.Threading.CancellationToken.None);
        }

        /// <returns>Fatura gerada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Invoices.InvoicesSingleResource> PostInvoicesAsync(Data.Invoices.InvoicesResourcePost item, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = BaseUrl + "/api/v1/invoices";
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);
            // The item is serialized with Newtonsoft default settings. StringContent starts as
            // text/plain with UTF-8 charset, and the next line replaces only the media type, so
            // the charset parameter stays.
            var content_ = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            // POST to the collection URL creates an invoice; this method adds no query string.
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Creation succeeds only on 201. A 200 or a 204 from the server falls through the else
            // branch without throwing and ends in a null return.
            if (status_ == "201")
            {
                try
                {
                    Data.Invoices.InvoicesSingleResource result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Invoices.InvoicesSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    // As in the other methods, a malformed 201 body becomes a VindException that
                    // carries the original exception.
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                throw new Payment.API.Vindi.Exception.VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                // A 422 means the server rejected the field values. Its details are only in the
                // raw bytes and ResponseStr.
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            {
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached for 200 or 204, since neither code is handled as success here.
            return null;
        }


        /// <param name="id">ID da fatura</param>
        /// <returns>Fatura encontrada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Invoices.InvoicesSingleResource> GetInvoicesAsync(string id) {
            // Delegates with an uncancellable token; a null id still throws ArgumentNullException
            // from the overload.
            return GetInvoicesAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">ID da fatura</param>
        /// <returns>Fatura encontrada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Invoices.InvoicesSingleResource> GetInvoicesAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            // "{id}" is a placeholder that the next lines replace, so the null check runs before
            // any client is created.
            var url_ = BaseUrl + "/api/v1/invoices/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // A 200 returns the single invoice, or null if the body is empty.
            if (status_ == "200")
            {
                try
                {
                    Data.Invoices.InvoicesSingleResource result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Invoices.InvoicesSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));

                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                // Here a 400 gets the invalid-parameter message instead of the JSON-syntax message
                // used by the list and create calls.
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else if (status_ == "404")
            {
                // A 404 is turned into its own exception so callers can tell a missing record from
                // a bad request by the status field.
                throw new Payment.API.Vindi.Exception.VindException("Nota fiscal não encontrada.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            {
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this return.
            return null;
        }

        /// <param name="id">ID da fatura a ser reprocessada</param>
        /// <returns>Reprocessamento realizado</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<string> RetryInvoicesdAsync(string id) {
            // Forwards with CancellationToken.None to the overload below, which is public and can
            // also be called directly with a token.
            return RetryInvoicesdAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">ID da fatura a ser reprocessada</param>
        /// <returns>Reprocessamento realizado</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public async Task<string> RetryInvoicesdAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            // The retry action is a POST to the invoice's "/retry" sub-path; the id is inserted in
            // place of "{id}" after the null check.
            var url_ = BaseUrl + "/api/v1/invoices/{id}/retry";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);
            // The request carries an empty multipart form body, so all the data for the retry
            // travels in the URL.
            var content_ = new System.Net.Http.MultipartFormDataContent();
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Success is 200 here even though this is a POST.
            if (status_ == "200")
            {
                try
                {
                    string result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                // This 422 message tells the caller to check the error in the response, which is
                // available in ResponseStr.
                throw new Payment.API.Vindi.Exception.VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else
            {
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this return.
            return null;
        }


        /// <param name="id">Regras de filtragem de pendências</param>
        /// <returns>Pendências listadas com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Issue.IssueCollectionResource> GetAllIssueAsync(string id = "") {
            // With the default empty id, the overload's URL ends in "sort_order=desc&" with
            // nothing after the ampersand. The value is used as a raw query fragment, not as an
            // id.
            return GetAllIssueAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">ID da pendência</param>
        /// <returns>Pendência encontrada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Issue.IssueSingleResource> GetIssueAsync(string id) {
            // Forwards with CancellationToken.None; a null id throws ArgumentNullException from
            // the overload.
            return GetIssueAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">ID da pendência</param>
        /// <returns>Pendência atualizada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Issue.IssueSingleResource> PutIssueAsync(string id, Data.Issue.IssueResource item) {
            // Forwards with CancellationToken.None; the item is serialized as the PUT body by the
            // overload.
            return PutIssueAsync(id, item, System.Threading.CancellationToken.None);
        }

        /// <param name="query">Regras de filtragem de pendências</param>
        /// <returns>Pendências listadas com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Issue.IssueCollectionResource> GetAllIssueAsync(string query, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = BaseUrl + "/api/v1/issues";
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);

            // Page 1, sorted by id in descending order, is fixed. The caller's text follows an
            // ampersand unchanged; for example, "status=open" gives
            // ".../issues?page=1&sort_by=id&sort_order=desc&status=open" when PrepareRequest
            // leaves url_ unchanged.
            url_ = url_ + "?page=1&sort_by=id&sort_order=desc&" + query;
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Only 200 is success; an empty body returns null.
            if (status_ == "200")
            {
                try
                {
                    Data.Issue.IssueCollectionResource result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Issue.IssueCollectionResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                // A 400 reuses the JSON-syntax message, although this GET sends no body.
                throw new Payment.API.Vindi.Exception.VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            {
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this return.
            return null;
        }

        /// <param name="id">ID da pendência</param>
        /// <returns>Pendência encontrada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Issue.IssueSingleResource> GetIssueAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            // The id is checked and escaped before any network object exists, in the same way as
            // the invoice lookup.
            var url_ = BaseUrl + "/api/v1/issues/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // A 200 returns one issue, or null if the body is empty.
            if (status_ == "200")
            {
                try
                {
                    Data.Issue.IssueSingleResource result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Issue.IssueSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else if (status_ == "404")
            {
                // A 404 has its own message so a missing issue can be told apart from invalid
                // input.
                throw new Payment.API.Vindi.Exception.VindException("Pendência não encontrada.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            {
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this return.
            return null;
        }

        /// <param name="id">ID da pendência</param>
        /// <returns>Pendência atualizada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Issue.IssueSingleResource> PutIssueAsync(string id, Data.Issue.IssueResource item, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = BaseUrl + "/api/v1/issues/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);
            // The whole item is serialized as JSON and the media type is switched to
            // application/json while the UTF-8 charset is kept.
            var content_ = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            // PUT to the single-issue URL sends the update.
            request_.Method = new System.Net.Http.HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Success is 200 here, unlike the 201 expected by the POST methods.
            if (status_ == "200")
            {
                try
                {
                    Data.Issue.IssueSingleResource result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Issue.IssueSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                // A 400 reports invalid parameters; the server's details are in ResponseStr.
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else if (status_ == "404")
            {
                // The first 404 branch matches and throws with this message.
                throw new Payment.API.Vindi.Exception.VindException("Pendência não encontrada.", status_, responseData_, null);
            }
            else if (status_ == "404")
            {
                throw new Payment.API.Vindi.Exception.VindException("Cliente não encontrado", status_, responseData_, null);
            }
            else
            {
                // Codes this method does not list separately, such as 422, end here with the
                // generic unexpected-status exception; a 204 passes and returns null.
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }



        /// <returns>Dados da empresa encontrados com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Merchant.MerchantSingleResource> GetMerchantAsync() {
            // Takes no arguments and forwards with CancellationToken.None.
            return GetMerchantAsync(System.Threading.CancellationToken.None);
        }

        /// <returns>Dados da empresa encontrados com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Merchant.MerchantSingleResource> GetMerchantAsync(System.Threading.CancellationToken cancellationToken)
        {
            // The merchant endpoint takes neither id nor query, so the URL is the fixed path after
            // PrepareRequest.
            var url_ = BaseUrl + "/api/v1/merchant";
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // A 200 yields the merchant record, or null on an empty body.
            if (status_ == "200")
            {
                try
                {
                    Data.Merchant.MerchantSingleResource result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Merchant.MerchantSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                throw new Payment.API.Vindi.Exception.VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            {
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this return.
            return null;
        }



        /// <param name="id">ID do cliente</param>
        /// <returns>Mensagens listadas com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Messages.MessagesCollectionResource> GetAllMessagesAsync(string id = "") {
            // The default empty id still sends the filter, with an empty value after
            // "customer_id%3D".
            return GetAllMessagesAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">ID do cliente</param>
        /// <returns>Mensagens listadas com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Messages.MessagesCollectionResource> GetAllMessagesAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = BaseUrl + "/api/v1/messages";
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);

            // "%3D" is the percent-encoded "=", so the server sees query=customer_id=<id>. For
            // example, id "42" gives "...?per_page=100&query=customer_id%3D42". The id is appended
            // without escaping and only the first 100 results are requested.
            url_ = url_ + "?per_page=100&query=customer_id%3D" + id;
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Only 200 is success; the collection is deserialized whole from the buffered body.
            if (status_ == "200")
            {
                try
                {
                    Data.Messages.MessagesCollectionResource result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Messages.MessagesCollectionResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                throw new Payment.API.Vindi.Exception.VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            {
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this return.
            return null;
        }

        /// <returns>Mensagem agendada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Messages.MessagesSingleResource> PostMessagesAsync(Data.Messages.MessagesResource item) {
            // Forwards with CancellationToken.None to the overload that posts the message.
            return PostMessagesAsync(item, System.Threading.CancellationToken.None);
        }

        /// <returns>Mensagem agendada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Messages.MessagesSingleResource> PostMessagesAsync(Data.Messages.MessagesResource item, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = BaseUrl + "/api/v1/messages";
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);
            // The message item becomes the JSON body; the media type is replaced and the charset
            // kept.
            var content_ = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Only 201 counts as success; a 200 or 204 falls through and returns null.
            if (status_ == "201")
            {
                try
                {
                    Data.Messages.MessagesSingleResource result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Messages.MessagesSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                throw new Payment.API.Vindi.Exception.VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            {
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached for 200 or 204.
            return null;
        }


        /// <param name="id">ID da mensagem</param>
        /// <returns>Mensagem encontrada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Messages.MessagesSingleResource> GetMessagesAsync(string id) {
            // Forwards with CancellationToken.None; a null id throws ArgumentNullException from
            // the overload.
            return GetMessagesAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">ID da mensagem</param>
        /// <returns>Mensagem encontrada com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        private async Task<Data.Messages.MessagesSingleResource> GetMessagesAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            // The id is checked for null, then escaped with EscapeDataString in place of "{id}".
            var url_ = BaseUrl + "/api/v1/messages/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            PrepareRequest(client_, ref url_);
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // A 200 returns the single message, or null on an empty body.
            if (status_ == "200")
            {
                try
                {
                    Data.Messages.MessagesSingleResource result = null;
                    if (responseData_.Length > 0)
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Data.Messages.MessagesSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new Payment.API.Vindi.Exception.VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else if (status_ == "400")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else if (status_ == "404")
            {
                // A 404 gets its own message, following the same pattern as invoices and issues.
                throw new Payment.API.Vindi.Exception.VindException("Mensagem não encontrada.", status_, responseData_, null);
            }
            else if (status_ == "422")
            {
                throw new Payment.API.Vindi.Exception.VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            {
                if (status_ != "200" && status_ != "204")
                    throw new Payment.API.Vindi.Exception.VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this return.
            return null;
        }
    
        /// <returns>Lançamento realizado com sucesso</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">A server side error occurred.</exception>
        public Task<Data.Movements.MovementsSingleResource> PostMovementsAsync(Data.Movements.MovementsResource item) {
            // Forwards the movement item with CancellationToken.None, so this entry point cannot
            // be cancelled.
            return PostMovementsAsync(item, System.Threading.CancellationToken.None);
        }
    }
}
