/*
 * Wraps the Vindi REST API's bill-item, bill and charge endpoints as async calls. Each public
 * method forwards to an overload that takes a CancellationToken, passing CancellationToken.None.
 * Every call builds its URL from BaseUrl, escapes any id into the path, creates its own HttpClient
 * and request, lets PrepareRequest adjust both, then sends the request and buffers the whole body
 * as bytes. The decoded body is written to ResponseStr before the status is checked, so that
 * member holds the text of whichever call assigned it last, including failed calls. The success
 * status is deserialized with Newtonsoft.Json, or read through TextResult for the two
 * string-returning calls; listed error statuses throw VindException with their own messages, other
 * statuses throw a generic VindException, and statuses excluded from the final check, such as 204,
 * return null.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.BillsItems;
using Payment.API.Vindi.Exception;
using System;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Charges;

namespace Payment.API.Vindi.Services
{
    public partial class SystemPaymentVindi : ISystemPaymentVindi
    {
        /// <summary>Consultar item da fatura</summary>
        /// <param name="id">id do item</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<BillsItemsSingleResource> GetBillsItemsAsync(string id)
        {
            // No cancellation is possible through this overload, because the token-taking overload
            // is private and always receives CancellationToken.None.
            return GetBillsItemsAsync(id, System.Threading.CancellationToken.None);
        }

        /// <summary>Consultar item da fatura</summary>
        /// <param name="id">id do item</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        private async Task<BillsItemsSingleResource> GetBillsItemsAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            // The {id} placeholder is replaced only after the null check, so a null id throws
            // ArgumentNullException before any HTTP work. EscapeDataString keeps reserved
            // characters out of the path, for example "ab/1" becomes "ab%2F1".
            var url_ = BaseUrl + "/api/v1/bill_items/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            // A fresh HttpClient is created on each call and disposed when the method exits,
            // because of the using declaration, so no connection state is shared between calls.
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // PrepareRequest receives the client and the URL by ref, so it may change both, and it
            // must run before RequestUri is built from url_. Any headers needed for the API are
            // therefore expected to come from it, since none are set here.
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("GET");
            // RelativeOrAbsolute accepts whatever form of URL PrepareRequest and BaseUrl produced,
            // instead of requiring an absolute one.
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            // ResponseContentRead makes SendAsync complete only after the whole body is buffered.
            // The cancellation token is passed here only, so the byte read that follows cannot be
            // cancelled through it.
            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            // The body is read once as bytes and the same array is reused for ResponseStr, for
            // deserialization and for any exception, so the body never has to be read a second
            // time.
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            // The numeric status is turned into text, so 404 becomes "404", and every branch below
            // compares strings rather than HttpStatusCode values.
            var status_ = ((int)response_.StatusCode).ToString();
            // Set before any status check, so ResponseStr still holds the raw body when a
            // VindException is thrown below, and each call overwrites the value left by the
            // previous one.
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            // Only 200 leads to deserialization; every other status is either thrown below or
            // falls through to return null.
            if (status_ == "200")
            {
                BillsItemsSingleResource result_ = null;
                try
                {
                    // An empty body yields null instead of passing an empty string to JsonConvert.
                    result_ = responseData_.Length == 0 ? null : JsonConvert.DeserializeObject<BillsItemsSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    // Any deserialization failure is rethrown as VindException carrying the status
                    // text, the raw bytes and the original exception as the inner error.
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                // The 400, 404 and 422 statuses each get their own message; they are mutually
                // exclusive, so the order of these checks does not change the outcome.
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new VindException("Item da fatura não encontrado.", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // Catch-all for statuses not named above, such as 401 or 500. Because 204 is
                // excluded here, it never throws.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only when the status is 204, which returns null without reading the body.
            return null;
        }

        /// <summary>Listar faturas</summary>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<BillsCollectionResource> GetAllBillsAsync(int page = 1, string query = "")
        {
            // The defaults request page 1 with an empty query.
            return GetAllBillsAsync(page, query, System.Threading.CancellationToken.None);
        }

        /// <summary>Listar faturas</summary>
        /// <exception cref="VindException">A server side error occurred.</exception>
        private async Task<BillsCollectionResource> GetAllBillsAsync(int page, string query, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = BaseUrl + "/api/v1/bills";

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // PrepareRequest runs before the query string is appended, so it sees only the bare
            // path.
            PrepareRequest(client_, ref url_);

            // Page size and order are fixed here. For example, page 2 with query "status:paid"
            // produces "/api/v1/bills?page=2&per_page=50&sort_order=desc&query=status:paid". The
            // query is appended without escaping, so any &, = or # it contains keeps its usual URL
            // meaning.
            url_ += string.Format("?page={0}&per_page=50&sort_order=desc&query={1}", page, query);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // The status is read after ResponseStr in this method; the order makes no difference
            // because both come from the same response.
            if (status_ == "200")
            {
                BillsCollectionResource result_ = null;
                try
                {
                    // Empty body gives null; otherwise the page of bills is parsed into
                    // BillsCollectionResource.
                    result_ = responseData_.Length == 0 ? null : JsonConvert.DeserializeObject<BillsCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                // For this endpoint a 400 is reported as a JSON syntax error, while the
                // single-item lookups report it as an invalid parameter.
                throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // Unlisted statuses, including 401 and 404, land here for the listing call.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204.
            return null;
        }

        /// <summary>Criar fatura</summary>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<BillsSingleResource> PostBillsAsync(BillsResourcePost item)
        {
            // The bill body is serialized as given; a null item is sent as the JSON text "null".
            return PostBillsAsync(item, System.Threading.CancellationToken.None);
        }

        /// <summary>Criar fatura</summary>
        /// <exception cref="VindException">A server side error occurred.</exception>
        private async Task<BillsSingleResource> PostBillsAsync(BillsResourcePost item, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = BaseUrl + "/api/v1/bills";

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            PrepareRequest(client_, ref url_);

            // StringContent defaults to text/plain with UTF-8; the next line changes only the
            // media type, so the header becomes application/json with the UTF-8 charset kept.
            request_.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(item));
            request_.Content.Headers.ContentType.MediaType = "application/json";
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            // Creation succeeds only on 201. A 200 matches neither this branch nor the final
            // check, so it returns null without parsing the body.
            if (status_ == "201")
            {
                BillsSingleResource result_ = null;
                try
                {
                    // An empty 201 body yields null rather than a deserialization error.
                    result_ = responseData_.Length == 0 ? null : JsonConvert.DeserializeObject<BillsSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                // A 400 from creation is reported as a JSON syntax error in the request body.
                throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // Unlisted statuses such as 401 and 404 throw the generic message here.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached on 200 or 204, both of which return null.
            return null;
        }

        /// <summary>Consultar fatura</summary>
        /// <param name="id">id da fatura</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<BillsSingleResource> GetBillsAsync(string id)
        {
            // Forwards with CancellationToken.None, like the other lookups.
            return GetBillsAsync(id, System.Threading.CancellationToken.None);
        }

        /// <summary>Consultar fatura</summary>
        /// <param name="id">id da fatura</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        private async Task<BillsSingleResource> GetBillsAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            // Same null check and escaping of the id as the bill-item lookup.
            var url_ = BaseUrl + "/api/v1/bills/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // PrepareRequest may rewrite url_ after the id has been placed in it.
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                BillsSingleResource result_ = null;
                try
                {
                    // On 200 the single bill is parsed; an empty body gives null.
                    result_ = responseData_.Length == 0 ? null : JsonConvert.DeserializeObject<BillsSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                // Unlike the bill-item lookup and the listings, this lookup names 401 explicitly,
                // so an invalid key gets its own message here rather than the generic one.
                throw new VindException("API Key da conta não é valida", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // The generic branch covers 404 for this lookup, because 404 is not listed above.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204.
            return null;
        }

        /// <summary>Editar fatura</summary>
        /// <param name="id">identificador</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<BillsSingleResource> PutBillsAsync(string id, BillsResourcePost item)
        {
            // The edit sends the same BillsResourcePost type that creation uses.
            return PutBillsAsync(id, item, System.Threading.CancellationToken.None);
        }

        /// <summary>Editar fatura</summary>
        /// <param name="id">identificador</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        private async Task<BillsSingleResource> PutBillsAsync(string id, BillsResourcePost item, System.Threading.CancellationToken cancellationToken)
        {
            // A null id throws before the body is serialized or any request is built.
            var url_ = BaseUrl + "/api/v1/bills/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            PrepareRequest(client_, ref url_);

            // Serialized and labelled as application/json in the same way as creation.
            request_.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(item));
            request_.Content.Headers.ContentType.MediaType = "application/json";
            request_.Method = new HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            // Editing expects 200, whereas creation expects 201.
            if (status_ == "200")
            {
                BillsSingleResource result_ = null;
                try
                {
                    result_ = responseData_.Length == 0 ? null : JsonConvert.DeserializeObject<BillsSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                // The listed 400, 401 and 404 statuses throw with their own messages; 422 is not
                // listed and reaches the generic branch.
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new VindException("API Key da conta não é valida", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new VindException("Cliente não encontrado", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // A 422 from the edit lands here with the generic message.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204.
            return null;
        }

        /// <summary>Excluir fatura</summary>
        /// <param name="id">ID da fatura de acordo com o banco da Vindi.</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<object> DeleteBillsAsync(string id, string comments)
        {
            // Both id and comments are required; either being null throws before any request is
            // built.
            return DeleteBillsAsync(id, comments, System.Threading.CancellationToken.None);
        }

        /// <summary>Excluir fatura</summary>
        /// <param name="id">ID da fatura de acordo com o banco da Vindi.</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        private async Task<object> DeleteBillsAsync(string id, string comments, System.Threading.CancellationToken cancellationToken)
        {
            // Both placeholders sit in one template and are filled in separately, each value
            // escaped on its own.
            var url_ = BaseUrl + "/api/v1/bills/{id}?comments={comments}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id));
            // An empty comments string is accepted. For example, id "12" with comments "a b" gives
            // "/api/v1/bills/12?comments=a%20b".
            if (comments == null)
                throw new System.ArgumentNullException("comments");
            else
                url_ = url_.Replace("{comments}", System.Uri.EscapeDataString(comments));

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            PrepareRequest(client_, ref url_);

            // The DELETE carries no body; the comments travel only in the query string.
            request_.Method = new HttpMethod("DELETE");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            if (status_ == "200")
            {
                object result_ = null;
                try
                {
                    // Deserializing to object gives a Newtonsoft JToken tree for a JSON object or
                    // array, and a plain CLR value for a JSON primitive.
                    result_ = responseData_.Length == 0 ? null : JsonConvert.DeserializeObject<object>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                // A 404 here throws with its own message instead of returning null.
                throw new VindException("empresa não foi encontrada", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // Statuses such as 401 or 201 reach this generic branch.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204.
            return null;
        }

        /// <summary>Consolidar validação</summary>
        /// <param name="id">id da fatura</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<string> ValidatedBillsAsync(string id)
        {
            // Unlike most methods in this class, the overload that takes a CancellationToken is
            // public for this call, so callers can cancel the approval.
            return ValidatedBillsAsync(id, System.Threading.CancellationToken.None);
        }

        /// <summary>Consolidar validação</summary>
        /// <param name="id">id da fatura</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public async Task<string> ValidatedBillsAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            // The approval path is the bill id followed by "/approve", escaped like the other ids.
            var url_ = BaseUrl + "/api/v1/bills/{id}/approve";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // PrepareRequest runs before the content is attached, and it receives only the client
            // and the URL, not the request.
            PrepareRequest(client_, ref url_);

            // An empty multipart form is sent as the POST body; no fields are added to it.
            request_.Content = new System.Net.Http.MultipartFormDataContent();

            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            // Approval counts as success on 200 and 201. A JSON object or array body is returned as
            // its JSON text, any other value is read as a JSON string value, and an empty body
            // yields null. A 204 falls through to return null.
            if (status_ == "200" || status_ == "201")
            {
                string result_ = null;
                try
                {
                    result_ = TextResult(responseData_);
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    // Any failure inside TextResult is wrapped with the status text and the raw
                    // bytes, just like a deserialization failure elsewhere.
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                throw new VindException("Algum parametro informado não é válido.", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                // The 400, 404 and 422 statuses each throw with their own messages before the
                // generic check is reached.
                throw new VindException("Empresa não foi encontrada", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // A 401 or any 5xx status throws the generic message.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204.
            return null;
        }

        /// <summary>Antecipar cobrança</summary>
        /// <param name="id">id da fatura</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<string> AntecipateChargeBillsAsync(string id, ChargePost item)
        {
            // As with approval, the overload that takes a CancellationToken is public.
            return AntecipateChargeBillsAsync(id, item, System.Threading.CancellationToken.None);
        }

        /// <summary>Antecipar cobrança</summary>
        /// <param name="id">id da fatura</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public async Task<string> AntecipateChargeBillsAsync(string id, ChargePost item, System.Threading.CancellationToken cancellationToken)
        {
            // A null id throws before the charge body is serialized.
            var url_ = BaseUrl + "/api/v1/bills/{id}/charge";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            PrepareRequest(client_, ref url_);

            // The content type is not changed here, so StringContent's default text/plain with
            // UTF-8 is sent, unlike the bill and charge create and edit calls, which set
            // application/json.
            request_.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(item));

            // The charge is sent as a POST to the bill's "/charge" path.
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            // Early charging treats 200 as success, while approval above also takes 201. A JSON object
            // or array body is returned as its JSON text, any other value is read as a JSON string
            // value, and a body that cannot be parsed is reported as the deserialize error.
            if (status_ == "200")
            {
                string result_ = null;
                try
                {
                    result_ = TextResult(responseData_);
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                // Error messages and statuses match the approval call: 400, 404 and 422 are
                // listed.
                throw new VindException("Algum parametro informado não é válido.", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new VindException("Empresa não foi encontrada", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // A 201 is not treated as success here, so it throws the generic message.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204.
            return null;
        }

        /// <summary>Listar cobranças</summary>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<ChargesCollectionResource> GetAllChargesAsync(string query = "")
        {
            // The default empty query sends "query=" with no value.
            return GetAllChargesAsync(query, System.Threading.CancellationToken.None);
        }

        /// <summary>Listar cobranças</summary>
        /// <exception cref="VindException">A server side error occurred.</exception>
        private async Task<ChargesCollectionResource> GetAllChargesAsync(string query, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = BaseUrl + "/api/v1/charges";

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // PrepareRequest sees the bare "/api/v1/charges" path because the query string is
            // added afterwards.
            PrepareRequest(client_, ref url_);
            // The page size is fixed at 100 and no page parameter is sent, so the server's default
            // page applies. For example, query "status:paid" gives
            // "/api/v1/charges?per_page=100&query=status:paid"; the query is appended without
            // escaping.
            url_ = url_ + "?per_page=100&query=" + query;

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            if (status_ == "200")
            {
                ChargesCollectionResource result_ = null;
                try
                {
                    // On 200 the page of charges is parsed into ChargesCollectionResource, and an
                    // empty body gives null.
                    result_ = responseData_.Length == 0 ? null : JsonConvert.DeserializeObject<ChargesCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                // A 400 from the charge listing is reported as a JSON syntax error, the same as
                // the bill listing.
                throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // Statuses such as 401 or 404 reach this generic branch for the charge listing.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204.
            return null;
        }


        /// <summary>Consultar cobrança</summary>
        /// <param name="id">id da cobrança</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<ChargesSingleResource> GetChargesAsync(string id)
        {
            // Forwards with CancellationToken.None, like the other lookups.
            return GetChargesAsync(id, System.Threading.CancellationToken.None);
        }

        /// <summary>Consultar cobrança</summary>
        /// <param name="id">id da cobrança</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        private async Task<ChargesSingleResource> GetChargesAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            // The charge id is escaped into the path after the null check, as with bills.
            var url_ = BaseUrl + "/api/v1/charges/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            if (status_ == "200")
            {
                ChargesSingleResource result_ = null;
                try
                {
                    // On 200 the single charge is parsed; an empty body gives null.
                    result_ = responseData_.Length == 0 ? null : JsonConvert.DeserializeObject<ChargesSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                // A 404 gets its own message here rather than falling into the generic branch.
                throw new VindException("Cobrança não encontrada.", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // A 401 is not listed for the charge lookup and throws the generic message here.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204.
            return null;
        }

        /// <summary>Editar cobrança</summary>
        /// <param name="id">identificador</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        public Task<ChargesSingleResource> PutChargesAsync(string id, ChargesResourcePost item)
        {
            // The edit body is a ChargesResourcePost, serialized with Newtonsoft as given.
            return PutChargesAsync(id, item, System.Threading.CancellationToken.None);
        }

        /// <summary>Editar cobrança</summary>
        /// <param name="id">identificador</param>
        /// <exception cref="VindException">A server side error occurred.</exception>
        private async Task<ChargesSingleResource> PutChargesAsync(string id, ChargesResourcePost item, System.Threading.CancellationToken cancellationToken)
        {
            // A null id throws before the body is built.
            var url_ = BaseUrl + "/api/v1/charges/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            PrepareRequest(client_, ref url_);

            // Labelled application/json with the UTF-8 charset kept from StringContent, as in the
            // bill edit.
            request_.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(item));
            request_.Content.Headers.ContentType.MediaType = "application/json";
            request_.Method = new HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            this.ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);
            // Only 200 is parsed as the edited charge.
            if (status_ == "200")
            {
                ChargesSingleResource result_ = null;
                try
                {
                    result_ = responseData_.Length == 0 ? null : JsonConvert.DeserializeObject<ChargesSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result_;
                }
                catch (System.Exception exception_)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception_);
                }
            }
            else
            if (status_ == "400")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
            if (status_ == "422")
            {
                // 422 and 404 are checked in that order; the statuses are exclusive, so the order
                // does not change which message is thrown.
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new VindException("Cliente não encontrado", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                // A 401 is not listed for the charge edit and lands in this generic branch.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204, which returns null without parsing the body.
            return null;
        }
    }
}
