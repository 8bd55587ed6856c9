/*
 * Wraps several endpoints of a remote billing REST API: movements, payment profiles, payment
 * methods, periods and plans. Each call builds an absolute URL from BaseUrl, creates its own
 * HttpClient and request, passes both through PrepareRequest, then sends and buffers the whole
 * response. The numeric status code picks the outcome: a deserialized typed result, a
 * VindException carrying the status and raw bytes, or null. Most public methods forward to a
 * private overload with CancellationToken.None, while VerifydAsync and BillAsync also expose the
 * token overload publicly. Most calls also copy the response text into the shared ResponseStr
 * property, so on one instance the last call to finish decides what it holds.
 */
namespace Payment.API.Vindi.Services
{
    using Payment.API.Vindi.Data.Payment;
    using Payment.API.Vindi.Data.PaymentProfiles;
    using Payment.API.Vindi.Data.Periods;
    using Payment.API.Vindi.Data.Plan;
    using Payment.API.Vindi.Data.Transactions;
    using Payment.API.Vindi.Data.Movements;
    using Payment.API.Vindi.Data.Subscriptions;
    using Payment.API.Vindi.Exception;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    public partial class SystemPaymentVindi :  ISystemPaymentVindi
    {
        /// <param name="item">Recurso utilizado para lançamentos e créditos.</param>
        /// <returns>Lançamento criado com sucesso.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        private async Task<MovementsSingleResource> PostMovementsAsync(Payment.API.Vindi.Data.Movements.MovementsResource item, System.Threading.CancellationToken cancellationToken)
        {
            // The endpoint path is appended to BaseUrl as plain text. The resulting string is then
            // handed to PrepareRequest by reference, so it can still change before it becomes the
            // request URI.
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/movements";

            // A new HttpClient and request message are created for every call. The using
            // declarations dispose them, the response and the request's attached content when the
            // method exits, whether it returns or throws.
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            // PrepareRequest runs before the body, method and URI are set, and receives baseUrl by
            // reference. Whatever it sets on the client or writes into baseUrl therefore applies
            // to this request, because the Uri is built from baseUrl only afterwards.
            this.PrepareRequest(client_, ref baseUrl);

            // The item is serialized with Newtonsoft's default settings. StringContent starts as
            // text/plain with a UTF-8 charset, and the next line changes only the media type, so
            // the header becomes application/json with that charset kept.
            var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            // ResponseContentRead makes SendAsync complete only once the whole body is buffered,
            // so the byte read below works on data already in memory. ConfigureAwait(false) lets
            // the continuation run without the caller's synchronization context.
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            // The status is compared as the decimal text of the numeric code, so
            // HttpStatusCode.Created becomes "201" and an unusual code such as 429 becomes "429".
            string status_ = ((int)response_.StatusCode).ToString();

            // The raw UTF-8 text is stored before the status is examined, so it is available for
            // both success and error responses. A caller catching VindException can read the
            // server's error details here, but concurrent calls on one instance overwrite each
            // other's value.
            ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);

            // For creating a movement, only 201 is treated as success. A 200 therefore goes to the
            // else branch and ends as null rather than a parsed resource.
            if (status_ == "201")
            {
                MovementsSingleResource result_ = null;
                try
                {
                    // A 201 with an empty body skips deserialization and returns null. Callers
                    // must handle null even on success.
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<MovementsSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    // Any failure while parsing the body is wrapped with the status and raw bytes,
                    // and the original exception is kept as the inner exception.
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                // 400 and 422 each get a fixed message, and the server's own detail stays in the
                // raw bytes passed to the exception.
                if (status_ == "400")
                {
                    throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
                }

                if (status_ == "422")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                // Every other status apart from 200 and 204 raises the generic error. For example,
                // a 404 produces "The HTTP status code of the response was not expected (404)."
                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }

            // Reached only for a 200 or 204 response, which returns null without raising an error.
            return null;
        }

        /// <param name="query">Filtro para as informações que se deseja obter no objeto retornado.</param>
        /// <returns>Retorna uma coleção de perfil de pagamentos.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<PaymentProfileCollectionResource> GetAllPaymentProfileAsync(string query = "")
        {
            // The public entry point passes CancellationToken.None, so callers of this overload
            // cannot cancel the request.
            return this.GetAllPaymentProfileAsync(query, System.Threading.CancellationToken.None);
        }

        /// <param name="query">Filtro para as informações que se deseja obter no objeto retornado.</param>
        /// <returns>Retorna uma coleção de perfil de pagamentos.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        private async Task<PaymentProfileCollectionResource> GetAllPaymentProfileAsync(string query, System.Threading.CancellationToken cancellationToken)
        {
            // Same URL assembly as the other methods; the filter is added only after
            // PrepareRequest has run.
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/payment_profiles";

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);

            // per_page=1000 is always sent, and the query text is appended exactly as given. For
            // example, query "status=active" adds "?per_page=1000&query=status=active" to whatever
            // PrepareRequest left in baseUrl, and a null query concatenates as an empty string.
            baseUrl += "?per_page=1000&query=" + query;
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            string status_ = ((int)response_.StatusCode).ToString();

            ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);

            // For this listing call only 200 is success; a 200 with an empty body returns null.
            if (status_ == "200")
            {
                PaymentProfileCollectionResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<PaymentProfileCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    // Parsing errors keep status "200" and the raw body, so the cause can be seen
                    // alongside ResponseStr.
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                if (status_ == "400")
                {
                    throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
                }

                if (status_ == "422")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                // A 200 never reaches this point because the branch above handles it, so only 204
                // falls through to null here.
                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }

            return null;
        }

        /// <param name="item">Recurso utilizado para criação de perfis de pagamentos na vindi.</param>
        /// <returns>Perfil criado com sucesso.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<PaymentProfileSingleResource> PostPaymentProfileAsync(Data.PaymentProfiles.PaymentProfileResourcePost item)
        {
            // Forwards with CancellationToken.None to the private overload that performs the POST.
            return this.PostPaymentProfileAsync(item, System.Threading.CancellationToken.None);
        }

        /// <param name="item">Recurso utilizado para criação de perfis de pagamentos na vindi.</param>
        /// <returns>Perfil criado com sucesso.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        private async Task<PaymentProfileSingleResource> PostPaymentProfileAsync(Data.PaymentProfiles.PaymentProfileResourcePost item, System.Threading.CancellationToken cancellationToken)
        {
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/payment_profiles";

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);

            // The creation payload is serialized and labelled as JSON in the same way as the
            // movements request.
            var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            string status_ = ((int)response_.StatusCode).ToString();

            ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);

            // Profile creation succeeds only on 201. An empty 201 body returns null, and a 200 or
            // 204 also returns null without a parsed profile.
            if (status_ == "201")
            {
                PaymentProfileSingleResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<PaymentProfileSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                // 400 and 422 map to fixed messages; any other unlisted code except 200/204 raises
                // the generic error below.
                if (status_ == "400")
                {
                    throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
                }

                if (status_ == "422")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached for a 200 or 204 response only.
            return null;
        }

        /// <param name="id">Chave primaria do ProfilePayment que se deseja obter.</param>
        /// <returns>Retorna um objeto único de ProfilePayment.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<PaymentProfileSingleResource> GetPaymentProfileAsync(string id)
        {
            // Forwards with CancellationToken.None, so the lookup cannot be cancelled through this
            // overload.
            return this.GetPaymentProfileAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">Chave primaria do ProfilePayment que se deseja obter.</param>
        /// <returns>Retorna um objeto único de ProfilePayment.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        private async Task<PaymentProfileSingleResource> GetPaymentProfileAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/payment_profiles/{id}";
            // A null id throws ArgumentNullException before any HTTP work. Otherwise the id is
            // percent-escaped so it fills exactly one path segment, e.g. "12 3" becomes "12%203"
            // and "a/b" becomes "a%2Fb". ToString on a string returns the same string.
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                baseUrl = baseUrl.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            string status_ = ((int)response_.StatusCode).ToString();

            ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);

            // A successful lookup is 200 with a single-profile body; an empty body returns null.
            if (status_ == "200")
            {
                PaymentProfileSingleResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<PaymentProfileSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                // In this method 400 uses the invalid-parameter message rather than the
                // JSON-syntax message used by the list and create calls.
                if (status_ == "400")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                // Only this lookup gives 401 its own message; the other methods here report 401
                // through the generic unexpected-status branch.
                if (status_ == "401")
                {
                    throw new VindException("API Key da conta não é valida", status_, responseData_, null);
                }


                if (status_ == "422")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                // Only 204 can reach this check without throwing, and it leads to the null return
                // below.
                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            
            return null;
        }

        /// <param name="id">Chave primaria do ProfilePayment que se deseja deletar.</param>
        /// <returns>OK.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<object> DeletePaymentProfileAsync(string id)
        {
            // Forwards with CancellationToken.None to the private DELETE overload.
            return this.DeletePaymentProfileAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">Chave primaria do ProfilePayment que se deseja deletar.</param>
        /// <returns>OK.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        private async Task<object> DeletePaymentProfileAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/payment_profiles/{id}";
            // The same null check and escaping as the profile lookup, applied before the client is
            // created.
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                baseUrl = baseUrl.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);
            // The DELETE carries no body; the profile is identified only by the escaped id in the
            // path.
            request_.Method = new System.Net.Http.HttpMethod("DELETE");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            string status_ = ((int)response_.StatusCode).ToString();

            ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);

            // Deletion succeeds on 200. The body is parsed into object, which Newtonsoft returns
            // as a JToken such as a JObject, not a typed model.
            if (status_ == "200")
            {
                object result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                if (status_ == "400")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                // 404 gets its own message here, while 400 and 422 share the invalid-parameter
                // message.
                if (status_ == "404")
                {
                    throw new VindException("empresa não foi encontrada", status_, responseData_, null);
                }

                if (status_ == "422")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                // A 204 reply to the delete reaches the null return below instead of raising.
                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }

            return null;
        }

        /// <param name="id">Chave primaria do Payment Profiles que se deseja verificar.</param>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<TransactionsSingleResource> VerifydAsync(string id)
        {
            // Forwards with CancellationToken.None; the overload taking a token is public as well.
            return this.VerifydAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">Chave primaria do Payment Profiles que se deseja verificar.</param>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public async Task<TransactionsSingleResource> VerifydAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            var baseUrl = BaseUrl;
            // The verify action is a sub-path of the profile, so the escaped id is inserted in the
            // middle of the path.
            baseUrl += "/api/v1/payment_profiles/{id}/verify";
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                baseUrl = baseUrl.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);
            // The POST is sent with no content; the action is selected by the path alone.
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            string status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);


            // Verification succeeds on 201 and is parsed as a single transaction; an empty 201
            // body returns null.
            if (status_ == "201")
            {
                TransactionsSingleResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<TransactionsSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                // 400, 404 and 422 each map to a fixed message, and any other code except 200/204
                // raises the generic error.
                if (status_ == "400")
                {
                    throw new VindException("Algum parametro informado não é válido.", status_, responseData_, null);
                }

                if (status_ == "404")
                {
                    throw new VindException("Empresa não foi encontrada", status_, responseData_, null);
                }


                if (status_ == "422")
                {
                    throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
                }

                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }

            // Reached for 200 or 204, which return null even though the request may have been
            // accepted.
            return null;
        }

        /// <param name="query">Filtro para as informações que deseja-se obter no objeto retornado.</param>
        /// <returns>Retorna uma coleção de tipos de forma de pagamento.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<PaymentCollectionResource> GetAllPayment(string query = "")
        {
            // Forwards with CancellationToken.None; the default "" passes the null check in the
            // overload.
            return this.GetAllPayment(query, System.Threading.CancellationToken.None);
        }

        /// <param name="query">Filtro para as informações que deseja-se obter no objeto retornado.</param>
        /// <returns>Retorna uma coleção de tipos de forma de pagamento.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        private async Task<PaymentCollectionResource> GetAllPayment(string query, System.Threading.CancellationToken cancellationToken)
        {
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/payment_methods";

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);

            var content_ = new System.Net.Http.MultipartFormDataContent();
            // A null query throws ArgumentNullException before anything is sent, unlike the
            // profile listing, where null simply concatenates as empty text.
            if (query == null)
                throw new System.ArgumentNullException("query");
            else
                content_.Add(new System.Net.Http.StringContent(query), "query");

            // The request is a GET built against the payment_methods path, with the query appended.
            baseUrl += "?query=" + query;
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            // The GET carries no request content; the filter travels only in the URL built above.
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
         
            ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);

            // The status is read after ResponseStr is set. Both come from the same completed
            // response, so this order does not change the outcome.
            string status_ = ((int)response_.StatusCode).ToString();
            // Success is 200 with a collection body; an empty body returns null.
            if (status_ == "200")
            {
                PaymentCollectionResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<PaymentCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                if (status_ == "400")
                {
                    throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
                }

                // 400 and 422 map to fixed messages; other unlisted codes except 204 raise the
                // generic error.
                if (status_ == "422")
                {
                    throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);
                }

                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }

            return null;
        }

        /// <param name="payment_id">Chave primária do tipo de forma de pagamento que deseja-se obter.</param>
        /// <returns>Retorna um objeto único de forma de pagamento.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<PaymentSingleResource> GetPaymentById(string payment_id)
        {
            // Forwards with CancellationToken.None to the private lookup.
            return this.GetPaymentById(payment_id, System.Threading.CancellationToken.None);
        }

        /// <param name="payment_id">Chave primária do tipo de forma de pagamento que deseja-se obter.</param>
        /// <returns>Retorna um objeto único de forma de pagamento.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        private async Task<PaymentSingleResource> GetPaymentById(string payment_id, System.Threading.CancellationToken cancellationToken)
        {
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/payment_methods/{payment_id}";
            // A null payment_id throws ArgumentNullException. Otherwise it is escaped directly,
            // with the same effect as the id handling in the other lookups, e.g. "7/8" becomes
            // "7%2F8".
            if (payment_id == null)
                throw new System.ArgumentNullException("payment_id");
            else
                baseUrl = baseUrl.Replace("{payment_id}", System.Uri.EscapeDataString(payment_id));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            string status_ = ((int)response_.StatusCode).ToString();

            ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);

            // Success is 200 with a single payment-method body; an empty body returns null.
            if (status_ == "200")
            {
                PaymentSingleResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<PaymentSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                if (status_ == "400")
                {
                    throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
                }

                // 404 has its own not-found message here, in addition to the 400 and 422 cases.
                if (status_ == "404")
                {
                    throw new VindException("Método de pagamento não encontrado.", status_, responseData_, null);
                }

                if (status_ == "422")
                {
                    throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);
                }

                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }

            // Reached only for a 204 response.
            return null;
        }

        /// <param name="queryId">Filtro para as informações que se deseja obter no objeto retornado.</param>
        /// <returns>Retorna uma coleção de períodos.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<PeriodsCollectionResource> GetAllPeriodsAsync(string queryId = "")
        {
            // Forwards with CancellationToken.None to the private listing overload.
            return this.GetAllPeriodsAsync(queryId, System.Threading.CancellationToken.None);
        }

        /// <param name="queryId">Filtro para as informações que se deseja obter no objeto retornado.</param>
        /// <returns>Retorna uma coleção de períodos.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        private async Task<PeriodsCollectionResource> GetAllPeriodsAsync(string queryId, System.Threading.CancellationToken cancellationToken)
        {
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/periods";

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);

            // The request goes to the periods path. The value in queryId is added to the URL as
            // the query filter.
            baseUrl += "?query=" + queryId;
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            // The status is turned into text right after the body is read, as in the other
            // methods.
            string status_ = ((int)response_.StatusCode).ToString();

            ResponseStr = System.Text.Encoding.UTF8.GetString(responseData_);

            // Success is 200 with a periods collection; an empty body returns null.
            if (status_ == "200")
            {
                PeriodsCollectionResource result_ = null;

                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<PeriodsCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                if (status_ == "400")
                {
                    throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
                }

                if (status_ == "422")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                // Any status other than those already handled, except 204, raises the generic
                // error.
                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }

            return null;
        }

        /// <param name="id">Chave primária do período que se deseja obter</param>
        /// <returns>Retorna um objeto único do período.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<PeriodsSingleResource> GetPeriodsAsync(string id)
        {
            // Forwards with CancellationToken.None to the private lookup.
            return this.GetPeriodsAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">Chave primária do período que se deseja obter</param>
        /// <returns>Retorna um objeto único do período.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        private async Task<PeriodsSingleResource> GetPeriodsAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/periods/{id}";
            // A null id throws ArgumentNullException; otherwise the id is escaped into one path
            // segment.
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                baseUrl = baseUrl.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            string status_ = ((int)response_.StatusCode).ToString();

            // This method does not write ResponseStr, so after it returns that property still
            // holds the body from the previous call on the same instance.
            if (status_ == "200")
            {
                PeriodsSingleResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<PeriodsSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                if (status_ == "400")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                // 404 gets a period-not-found message; 400 and 422 share the invalid-parameter
                // message.
                if (status_ == "404")
                {
                    throw new VindException("Período não encontrado", status_, responseData_, null);
                }

                if (status_ == "422")
                {
                    throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
                }

                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }

           // Reached for a 204 response only.
           return null;
           

        }

        /// <param name="id">ID do período que será faturado.</param>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<string> BillAsync(string id)
        {
            // Forwards with CancellationToken.None; the token overload is also public.
            return this.BillAsync(id, System.Threading.CancellationToken.None);
        }

        /// <param name="id">ID do período que será faturado.</param>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public async Task<string> BillAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            var baseUrl = BaseUrl;
            baseUrl += "/api/v1/periods/{id}/bill";
            // A null id throws ArgumentNullException before the client is created; otherwise it is
            // escaped into the path before "/bill".
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                baseUrl = baseUrl.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            this.PrepareRequest(client_, ref baseUrl);

            // An empty multipart form is attached, so the POST carries a multipart/form-data
            // content type but no form fields.
            var content_ = new System.Net.Http.MultipartFormDataContent();
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(baseUrl, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            // As in the period lookup, ResponseStr is not assigned here, so it keeps the previous
            // call's text.
            string status_ = ((int)response_.StatusCode).ToString();

            // Billing succeeds on 201 with an empty body giving null.
            if (status_ == "201")
            {
                string result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        // The body is read as a JSON string value. A JSON object cannot be read as
                        // a string, so it would end up as the deserialization VindException above.
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            {
                // 400 and 422 map to fixed messages, and other codes except 200/204 raise the
                // generic error.
                if (status_ == "400")
                {
                    throw new VindException("Algum parametro informado não é válido.", status_, responseData_, null);
                }

                if (status_ == "422")
                {
                    throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
                }

                if(status_ != "200" && status_ != "204")
                    throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached for a 200 or 204 response, which return null.
            return null;
        }

        /// <param name="queryId">Filtro para as informações que deseja-se obter no objeto retornado.</param>
        /// <returns>Retorna uma coleção de Planos.</returns>
        /// <exception cref="Payment.API.Vindi.Exception.VindException">The exception ocurred.</exception>
        public Task<PlansCollectionResource> GetAllPlanAsync(string queryId = "")
        {
           // Forwards with CancellationToken.None to the overload that takes a token, using "" as
           // the default filter.
           return this.GetAllPlanAsync(queryId, System.Threading.CancellationToken.None);
        }
    }
}
