/*
 * Sends the plan, customer and product item requests over HTTP and turns each reply into a typed
 * resource or an exception. Every call follows the same path: build the URL from BaseUrl and a
 * path, let PrepareRequest adjust the client and URL, send with a fresh HttpClient, buffer the
 * body and store it as text in ResponseStr, then branch on the status code. The success code
 * deserializes with Json.NET, listed error codes throw VindException carrying the status and raw
 * bytes, and the leftover success codes return null. ResponseStr is shared by all calls and holds
 * only the latest reply.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Plan;
using Payment.API.Vindi.Data.ProductItems;
using Payment.API.Vindi.Exception;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;



namespace Payment.API.Vindi.Services
{
    public partial class SystemPaymentVindi : ISystemPaymentVindi
    {
        /// <summary>
        /// Lists plans with a single request of up to 100 entries, filtered by the given id. A 200
        /// response is deserialized, 204 yields null, and any other status throws VindException.
        /// </summary>
        async Task<PlansCollectionResource> GetAllPlanAsync(string queryId, CancellationToken cancellationToken)
        {
            // Each call creates and disposes its own client and request. The using declarations
            // release them, along with the response, when the method returns or throws.
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/plans";
            // url_ is passed by reference, so PrepareRequest may replace the string, and whatever
            // it leaves is what the query gets appended to.
            PrepareRequest(client_, ref url_);

            // The query is appended only after PrepareRequest has run, so that call sees the bare
            // path. The '=' inside the filter is sent encoded as %3D. For example, queryId "42"
            // gives "?per_page=100&query=customer_id%3D42".
            url_ += "?per_page=100&query=customer_id%3D" + queryId;

            // A null queryId concatenates as empty, giving "?per_page=100&query=customer_id%3D"
            // with nothing after the filter.
            request_.Method = new HttpMethod("GET");
            // UriKind.RelativeOrAbsolute lets the Uri constructor accept the string whether or not
            // it carries a scheme and host.
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            // ResponseContentRead makes SendAsync complete only once the whole body is buffered,
            // so the read below comes from memory. The token is passed to SendAsync only, not to
            // the byte read.
            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            // An empty body gives an empty array, which the 200 branch below turns into a null
            // result instead of a parse.
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            // The raw body is stored before the status is checked, so ResponseStr holds the last
            // server reply even when the method goes on to throw.
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // The status is compared as a decimal string such as "200", not as the enum value.
            var status_ = ((int)response_.StatusCode).ToString();
            // Only this branch returns a parsed collection. Every other status either throws below
            // or, for 204, falls through to the null return.
            if (status_ == "200")
            {
                PlansCollectionResource result;
                try
                {
                    // A 200 response with an empty body returns null instead of calling the
                    // deserializer.
                    result = responseData_.Length == 0 ? default(PlansCollectionResource) : JsonConvert.DeserializeObject<PlansCollectionResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    // The original parse error is kept as the inner exception, together with the
                    // status and raw bytes, so the caller can inspect the payload.
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
               if (status_ == "400")
            {
                // A 400 throws at once with a fixed message and no inner exception. The status
                // string and raw body bytes travel with the exception instead.
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                // The 422 message points the reader at the response body for details, and that
                // body is in the exception's raw bytes and in ResponseStr.
                throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                // Any status not matched above, other than 200 or 204, ends here. The numeric code
                // is put into the message.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this point, so callers must handle a null result.
            return null;
        }

        /// <summary>
        /// The overload taking a token has no access modifier and is therefore private, so outside
        /// callers always go through this one with CancellationToken.None.
        /// </summary>
        public Task<PlansSingleResource> PostPlanAsync(PlansResourcePost item)
        {
            return PostPlanAsync(item, CancellationToken.None);
        }

        /// <summary>
        /// Creates a plan. Only 201 is treated as success with a body. A 200 or 204 falls through
        /// every check and returns null.
        /// </summary>
        async Task<PlansSingleResource> PostPlanAsync(PlansResourcePost item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // The item is serialized with Json.NET defaults, so member names follow the resource
            // class's attributes.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            // Creation posts to the collection path, while read and update address /api/v1/plans/
            // followed by the escaped id.
            var url_ = BaseUrl + "/api/v1/plans";
            // PrepareRequest runs before the content type is set and before the request gets its
            // method and URI, so it works only with the client and the URL.
            PrepareRequest(client_, ref url_);

            // StringContent starts out with a text/plain content type. Only the media type is
            // swapped here, and the UTF-8 charset it already carries is kept.
            content_.Headers.ContentType.MediaType = "application/json"; ;
            request_.Content = content_;
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            // Here the status string is computed before ResponseStr is set. Both happen before any
            // branch, so ResponseStr still holds this reply when a branch throws.
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Creation is confirmed by 201, unlike the read and update calls, which expect 200.
            if (status_ == "201")
            {
                PlansSingleResource result;
                try
                {
                    // A 201 with an empty body returns null, the same as the fall-through at the
                    // end.
                    result = responseData_.Length == 0 ? default(PlansSingleResource) : JsonConvert.DeserializeObject<PlansSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    // A parse failure on a 201 throws even though the server has already answered
                    // with a created status.
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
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
                throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // A 200 or 204 lands here because the last check excludes both, so a create answered
            // with 200 yields null even if the body holds the new plan.
            return null;
        }

        /// <summary>
        /// Passes CancellationToken.None to the private overload below, so a plan read started here
        /// cannot be cancelled.
        /// </summary>
        public Task<PlansSingleResource> GetPlanAsync(string plan_id)
        {
            return GetPlanAsync(plan_id, CancellationToken.None);
        }

        /// <summary>
        /// Reads one plan by id. A null id throws ArgumentNullException before any request is
        /// built. A 404 is reported as a missing plan.
        /// </summary>
        async Task<PlansSingleResource> GetPlanAsync(string plan_id, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/plans/{client_id}";
            if (plan_id == null)
                throw new System.ArgumentNullException("client_id");
            // The id is escaped as a single path segment, so "a b" becomes "a%20b" and a '/'
            // cannot add path levels.
            url_ = url_.Replace("{client_id}", System.Uri.EscapeDataString(plan_id.ToString()));
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Status handling: 200 parses a single plan, 400, 404 and 422 throw with their own
            // messages, 204 returns null, and any other code throws the generic error. For
            // example, a 404 skips the 200 and 400 branches and throws with the plan-not-found
            // message and status "404".
            if (status_ == "200")
            {
                PlansSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(PlansSingleResource) : JsonConvert.DeserializeObject<PlansSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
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
                // This 404 message has no trailing period, unlike the one in PutPlanAsync, so code
                // that matches message text must allow for both.
                throw new VindException("Plano não encontrado", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // A null result means either 204 or a 200 with an empty body.
            return null;
        }

        /// <summary>
        /// Supplies CancellationToken.None to the public overload that takes a token.
        /// </summary>
        public Task<PlansSingleResource> PutPlanAsync(string plan_id, PlansResource item)
        {
            return PutPlanAsync(plan_id, item, CancellationToken.None);
        }

        /// <summary>
        /// This overload takes a token and is public, unlike the other token overloads in this
        /// class. It sends the whole PlansResource with PUT and expects 200.
        /// </summary>
        public async Task<PlansSingleResource> PutPlanAsync(string plan_id, PlansResource item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // The body is serialized before the plan_id null check, so a serialization failure
            // surfaces ahead of ArgumentNullException.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            var url_ = BaseUrl + "/api/v1/plans/{plan_id}";
            if (plan_id == null)
                throw new System.ArgumentNullException("plan_id");
            // The escaping happens before PrepareRequest, so that call receives the final path.
            url_ = url_.Replace("{plan_id}", System.Uri.EscapeDataString(plan_id.ToString()));
            PrepareRequest(client_, ref url_);

            content_.Headers.ContentType.MediaType = "application/json"; ;
            request_.Content = content_;
            request_.Method = new HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // Update success is 200. A 201 passes every listed branch and reaches the last check,
            // where "201" is neither 200 nor 204, so it throws with a message ending in "(201).".
            if (status_ == "200")
            {
                PlansSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(PlansSingleResource) : JsonConvert.DeserializeObject<PlansSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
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
                throw new VindException("Plano não encontrado.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }


        /// <summary>
        /// page defaults to 1 and query to empty. Both are passed into the URL as they are.
        /// </summary>
        public Task<ClientCollectionResource> GetAllCustomerAsync(int page = 1, string query = "")
        {
            // string.Format turns a null query into an empty string, so passing null produces the
            // same URL as the default "".
            return GetAllCustomerAsync(page, query, CancellationToken.None);
        }

        /// <summary>
        /// Lists customers one page at a time, 50 per page, newest first by the server's sort
        /// order.
        /// </summary>
        async Task<ClientCollectionResource> GetAllCustomerAsync(int page, string query, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // The listing path is fixed. Paging and filtering reach the server only through the
            // query string appended below.
            var url_ = BaseUrl + "/api/v1/customers";
            PrepareRequest(client_, ref url_);

            // For example, page 2 with an empty query gives
            // "?page=2&per_page=50&sort_order=desc&query=".
            url_ += string.Format("?page={0}&per_page=50&sort_order=desc&query={1}", page, query);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData);
            var status = ((int)response.StatusCode).ToString();
            // Each call makes a single request for one page of 50 customers. Further pages need
            // further calls with a higher page number.
            if (status == "200")
            {
                ClientCollectionResource result;
                try
                {
                    result = responseData.Length == 0 ? default(ClientCollectionResource) : JsonConvert.DeserializeObject<ClientCollectionResource>(Encoding.UTF8.GetString(responseData, 0, responseData.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status, responseData, exception);
                }
            }
            else
               if (status == "400")
            {
                // For this endpoint 400 is reported as a JSON syntax error and 422 as an invalid
                // parameter. This is the reverse of the plan messages.
                throw new VindException("Erro de sintaxe JSON no corpo do request.", status, responseData, null);
            }
            else
               if (status == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status, responseData, null);
            }
            else if (status != "200" && status != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response.StatusCode + ").", status, responseData, null);
            }
            // A 204 returns null, as does a 200 with an empty body.
            return null;
        }

        public Task<ClientSingleResource> PostCustomerAsync(ClientResourcePost item)
        {
            // Outside callers reach the private token overload only through this method, which
            // passes CancellationToken.None.
            return PostCustomerAsync(item, CancellationToken.None);
        }

        /// <summary>
        /// Creates a customer and expects 201. The serialized item is also written to the console
        /// before it is sent.
        /// </summary>
        async Task<ClientSingleResource> PostCustomerAsync(ClientResourcePost item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // The item is serialized twice: once for the request body and once for the console
            // output below.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            var str = JsonConvert.SerializeObject(item);
            // The console line is written before PrepareRequest and the send, so it appears even
            // when the request later fails or is cancelled, and it contains the whole serialized
            // customer.
            Console.WriteLine(str);
            var url_ = BaseUrl + "/api/v1/customers";
            PrepareRequest(client_, ref url_);

            content_.Headers.ContentType.MediaType = "application/json"; ;
            request_.Content = content_;
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // 201 marks a created customer. A 200 or 204 skips every throwing branch and returns
            // null at the end.
            if (status_ == "201")
            {
                ClientSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(ClientSingleResource) : JsonConvert.DeserializeObject<ClientSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    // A parse failure here throws even though the server has already reported the
                    // customer as created.
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
               if (status_ == "400")
            {
                // These 400 and 422 messages match the customer listing rather than the plan
                // calls.
                throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        public Task<ClientSingleResource> GetCustomerAsync(string client_id)
        {
            // Passes CancellationToken.None, because the token overload is private.
            return GetCustomerAsync(client_id, CancellationToken.None);
        }

        /// <summary>
        /// Reads one customer. This is the only read here that gives 401 its own message about an
        /// invalid API key.
        /// </summary>
        async Task<ClientSingleResource> GetCustomerAsync(string client_id, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/customers/{client_id}";
            if (client_id == null)
                throw new System.ArgumentNullException("client_id");
            // The id is escaped as one path segment before PrepareRequest, so an id such as "a/b"
            // becomes "a%2Fb".
            url_ = url_.Replace("{client_id}", System.Uri.EscapeDataString(client_id));
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData);
            var status = ((int)response.StatusCode).ToString();
            if (status == "200")
            {
                ClientSingleResource result;
                try
                {
                    result = responseData.Length == 0 ? default(ClientSingleResource) : JsonConvert.DeserializeObject<ClientSingleResource>(Encoding.UTF8.GetString(responseData, 0, responseData.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status, responseData, exception);
                }
            }
            else
               if (status == "400")
            {
                // 400 and 422 share the same message here, so only the status carried by the
                // exception tells them apart.
                throw new VindException("Algum parametro informado não é válido", status, responseData, null);
            }
            else
               if (status == "401")
            {
                throw new VindException("API Key da conta não é valida", status, responseData, null);
            }
            else
               if (status == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status, responseData, null);
            }
            else if (status != "200" && status != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response.StatusCode + ").", status, responseData, null);
            }
            // A 204, or a 200 with an empty body, returns null, so callers must check the result
            // before using it.
            return null;
        }

        public Task<ClientSingleResource> PutCustomerAsync(string customer_id, ClientResourcePut item)
        {
            return PutCustomerAsync(customer_id, item, CancellationToken.None);
        }

        /// <summary>
        /// Updates a customer with PUT. A 422 has no dedicated branch here and reaches the generic
        /// unexpected-status error.
        /// </summary>
        async Task<ClientSingleResource> PutCustomerAsync(string customer_id, ClientResourcePut item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // As in PutPlanAsync, the body is serialized before the customer_id null check.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            var url_ = BaseUrl + "/api/v1/customers/{customer_id}";
            if (customer_id == null)
                throw new System.ArgumentNullException("customer_id");
            url_ = url_.Replace("{customer_id}", System.Uri.EscapeDataString(customer_id));
            PrepareRequest(client_, ref url_);

            content_.Headers.ContentType.MediaType = "application/json"; ;
            request_.Content = content_;
            request_.Method = new HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // Status handling: 200 parses the updated customer, and 400, 401 and 404 throw their
            // own messages. A 422, for instance, yields the generic message ending in "(422).".
            if (status_ == "200")
            {
                ClientSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(ClientSingleResource) : JsonConvert.DeserializeObject<ClientSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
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
                // 401 gets the same invalid API key message as in GetCustomerAsync.
                throw new VindException("API Key da conta não é valida", status_, responseData_, null);
            }
            else
               if (status_ == "404")
            {
                throw new VindException("Cliente não encontrado", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        public Task<object> DeleteCustomerAsync(string customer_id)
        {
            return DeleteCustomerAsync(customer_id, CancellationToken.None);
        }

        /// <summary>
        /// Deletes a customer. The reply body has no fixed type, so it is returned as a loosely
        /// typed object.
        /// </summary>
        async Task<object> DeleteCustomerAsync(string customer_id, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // DELETE goes to the same path as the customer read and update.
            var url_ = BaseUrl + "/api/v1/customers/{customer_id}";
            if (customer_id == null)
                throw new System.ArgumentNullException("customer_id");
            // ToString on a string returns the same string, so the escaping matches the other
            // customer calls.
            url_ = url_.Replace("{customer_id}", System.Uri.EscapeDataString(customer_id.ToString()));
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("DELETE");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // Only 200 is parsed. A null result means either 204 or an empty 200 body, and the
            // returned value alone cannot tell them apart.
            if (status_ == "200")
            {
                object result;
                try
                {
                    // With a target type of object, Json.NET returns its own token objects, for
                    // example a JObject for a JSON object body.
                    result = responseData_.Length == 0 ? default(object) : JsonConvert.DeserializeObject<object>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
               if (status_ == "400")
            {
                // 400 and 422 share one message here, as in GetCustomerAsync.
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
               if (status_ == "404")
            {
                // The 404 message here refers to a company, not to the customer.
                throw new VindException("empresa não foi encontrada", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        public Task<ProdItemsSingleResource> GetProdItemsAsync(string id)
        {
            return GetProdItemsAsync(id, CancellationToken.None);
        }

        /// <summary>
        /// Reads one product item by id. The null check and path escaping follow the same rules as
        /// the plan and customer reads.
        /// </summary>
        async Task<ProdItemsSingleResource> GetProdItemsAsync(string id, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/product_items/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // 200 parses an envelope whose ProductItems holds the item under the JSON key
            // product_item. 400, 404 and 422 throw, and 204 returns null.
            if (status_ == "200")
            {
                ProdItemsSingleResource result;
                try
                {
                    // ProdItemsSingleResource starts with a fresh ProdItemsResource, so a body
                    // without the product_item key still yields a non-null ProductItems.
                    result = responseData_.Length == 0 ? default(ProdItemsSingleResource) : JsonConvert.DeserializeObject<ProdItemsSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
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
                throw new VindException("Item não encontrado.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Null here means a 204 or an empty 200 body, never a missing item, because a 404
            // throws above.
            return null;
        }

        /// <summary>
        /// Passes CancellationToken.None to the overload that takes a token.
        /// </summary>
        public Task<ProdItemsSingleResource> PutProdItemsAsync(string id, ProdItemsResourcePut item)
        {
            // Returns the same envelope type as GetProdItemsAsync, with the item under the JSON
            // key product_item.
            return PutProdItemsAsync(id, item, CancellationToken.None);
        }
    }

}
