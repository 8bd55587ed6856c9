/*
 * Wraps the remote billing API's product, product item, transaction, usage and subscription
 * endpoints as async methods on the partial SystemPaymentVindi class. Each public method passes
 * CancellationToken.None to a private overload. That overload builds the URL from BaseUrl and
 * escapes any id into the path. It then lets PrepareRequest adjust the client and URL, and only
 * after that appends any query string. The buffered response body is stored in the shared
 * ResponseStr property and matched by status code: the expected success code deserializes the JSON
 * with Newtonsoft, while 400, 404, 422 and any code other than 200 or 204 raise VindException with
 * the status and raw bytes. Codes that reach the end of a method return null.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Product;
using Payment.API.Vindi.Data.ProductItems;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Data.Transactions;
using Payment.API.Vindi.Data.Usages;
using Payment.API.Vindi.Exception;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Payment.API.Vindi.Services
{
    public partial class SystemPaymentVindi : ISystemPaymentVindi
    {
        /// <summary>
        /// The default empty queryId sends an empty filter. This path cannot be cancelled because
        /// the private overload receives CancellationToken.None.
        /// </summary>
        public Task<ProductCollectionResource> GetAllProductAsync(string queryId = "")
        {
            return GetAllProductAsync(queryId, CancellationToken.None);
        }

        /// <summary>
        /// Lists products, up to 100, with the filter given as is.
        /// </summary>
        async Task<ProductCollectionResource> GetAllProductAsync(string queryId, CancellationToken cancellationToken)
        {
            // Every call creates its own client, request and response through using declarations
            // and disposes them when the method returns. By then the body has already been copied
            // into a byte array, so nothing returned depends on the disposed objects.
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/products";
            // PrepareRequest gets the client and the URL by reference, so it may change either
            // one. It runs before the query string is appended, so it only ever sees the bare
            // path.
            PrepareRequest(client_, ref url_);
            // queryId is concatenated as typed: "code:abc" gives
            // /api/v1/products?per_page=100&query=code:abc. No page parameter is sent, so a single
            // page of at most 100 products is requested.
            url_ += "?per_page=100&query=" + queryId;

            request_.Method = new HttpMethod("GET");
            // RelativeOrAbsolute makes the constructor accept the URL whether or not BaseUrl
            // carries a scheme and host. A relative result only works if the client has a base
            // address when SendAsync runs.
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            // ResponseContentRead makes SendAsync finish only after the whole body is buffered.
            // The read that follows therefore comes from memory and takes no token; cancellation
            // covers only sending and buffering.
            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            // ResponseStr is overwritten before the status is checked, so after a VindException it
            // still holds the error body. When several calls share one instance, it holds
            // whichever body was stored last.
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            // The numeric status is compared as text. HttpStatusCode.OK casts to 200 and becomes
            // "200", while an unlisted code such as 500 becomes "500" and ends in the last branch.
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                ProductCollectionResource result;
                try
                {
                    // An empty body yields default, which is null, instead of a parse error. A
                    // body that is the JSON literal null also ends as null. The UTF-8 decode
                    // repeats the one already stored in ResponseStr.
                    result = responseData_.Length == 0 ? default(ProductCollectionResource) : JsonConvert.DeserializeObject<ProductCollectionResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    return result;
                }
                catch (System.Exception exception)
                {
                    // A parse failure is rethrown with status "200" and the raw bytes, keeping the
                    // Newtonsoft exception as the inner one so the bad payload can be inspected.
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
               if (status_ == "400")
            {
                // 400 and 422 get fixed Portuguese messages. The server's details live only in the
                // bytes passed along here and in ResponseStr.
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                // Since 200 was handled above, only 204 passes the test before this line and
                // avoids the throw. Every other code, for example 401 or 500, throws with its
                // number in the message.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Reached only on 204, so the caller sees null exactly as it would for an empty 200
            // body.
            return null;
        }

        /// <summary>
        /// Creates the product without cancellation support, delegating to the private overload
        /// that takes a token.
        /// </summary>
        public Task<ProductSingleResource> PostProductAsync(ProductResourcePost item)
        {
            return PostProductAsync(item, CancellationToken.None);
        }

        /// <summary>
        /// Creates a product and expects 201.
        /// </summary>
        async Task<ProductSingleResource> PostProductAsync(ProductResourcePost item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/products";
            PrepareRequest(client_, ref url_);

            // Newtonsoft serializes the item with default settings. Property names follow the
            // class and any JsonProperty attributes, null properties are written as null, and a
            // null item becomes the body text null.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            // StringContent starts as text/plain with charset utf-8. Changing only MediaType keeps
            // the charset, so the header sent is application/json; charset=utf-8.
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // Success here is 201 because the request creates a resource. A 200 skips this branch,
            // passes the final check as an accepted code, and the method returns null without
            // parsing the body.
            if (status_ == "201")
            {
                ProductSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(ProductSingleResource) : JsonConvert.DeserializeObject<ProductSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                // Only codes other than 201, 400, 422, 200 and 204 get here; a 409, for instance,
                // throws with "(409)" in its message.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Returned for 200 and 204. A caller of a create must therefore handle null even when
            // the server did not report an error.
            return null;
        }

        /// <summary>
        /// product_id may not be null; the private overload checks this before any request is sent.
        /// </summary>
        public Task<ProductSingleResource> GetProductAsync(string product_id)
        {
            return GetProductAsync(product_id, CancellationToken.None);
        }

        /// <summary>
        /// Reads one product by id.
        /// </summary>
        async Task<ProductSingleResource> GetProductAsync(string product_id, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/products/{product_id}";
            // The check must come before the Replace below, which calls ToString on the id and
            // would otherwise fail with a NullReferenceException instead of a named argument
            // error.
            if (product_id == null)
                throw new System.ArgumentNullException("product_id");
            // EscapeDataString keeps the id inside one path segment: "ab/c d" becomes
            // "ab%2Fc%20d", giving /api/v1/products/ab%2Fc%20d. An empty id passes the null check
            // and leaves the URL ending in /products/.
            url_ = url_.Replace("{product_id}", System.Uri.EscapeDataString(product_id.ToString()));
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                ProductSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(ProductSingleResource) : JsonConvert.DeserializeObject<ProductSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
                throw new VindException("Produto não encontrado.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// The edit takes a ProductResource, a different type from the ProductResourcePost used for
        /// creation, so the body sent follows that class's shape.
        /// </summary>
        public Task<ProductSingleResource> PutProductAsync(string product_id, ProductResource item)
        {
            return PutProductAsync(product_id, item, CancellationToken.None);
        }

        /// <summary>
        /// Edits a product.
        /// </summary>
        async Task<ProductSingleResource> PutProductAsync(string product_id, ProductResource item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/products/{product_id}";
            if (product_id == null)
                throw new System.ArgumentNullException("product_id");
            // The path is finished before PrepareRequest runs, so PrepareRequest sees the escaped
            // id already in place.
            url_ = url_.Replace("{product_id}", System.Uri.EscapeDataString(product_id.ToString()));
            PrepareRequest(client_, ref url_);

            // PUT sends the whole serialized ProductResource. Under default settings, properties
            // left null are written as null rather than omitted.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // An edit answers 200, and the updated product from the body is what the caller
            // receives; 204 instead yields null at the end.
            if (status_ == "200")
            {
                ProductSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(ProductSingleResource) : JsonConvert.DeserializeObject<ProductSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
                throw new VindException("Produto não encontrado.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// Posts a new product item without cancellation; the private overload below does the work.
        /// </summary>
        public Task<ProdItemsSingleResource> PostProdItemsAsync(ProdItemsResourcePost item)
        {
            return PostProdItemsAsync(item, CancellationToken.None);
        }

        /// <summary>
        /// Adds a product item to a subscription and expects 201.
        /// </summary>
        async Task<ProdItemsSingleResource> PostProdItemsAsync(ProdItemsResourcePost item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            // No id appears in this path, so everything the server needs to place the item comes
            // from the serialized ProdItemsResourcePost body.
            var url_ = BaseUrl + "/api/v1/product_items";
            PrepareRequest(client_, ref url_);

            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // 201 is the only code that returns a parsed item; 200 and 204 both fall through to
            // the null return.
            if (status_ == "201")
            {
                ProdItemsSingleResource result;
                try
                {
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
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// Edits a product item: status, quantity and price.
        /// </summary>
        async Task<ProdItemsSingleResource> PutProdItemsAsync(string id, ProdItemsResourcePut item, CancellationToken cancellationToken)
        {
            // This overload is private and takes the token directly, so only code inside
            // SystemPaymentVindi can call it, supplying its own cancellation token.
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/product_items/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            // The id is escaped into the {id} placeholder, so "7" gives /api/v1/product_items/7.
            // The JSON body is then built from ProdItemsResourcePut.
            url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            PrepareRequest(client_, ref url_);

            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                ProdItemsSingleResource result;
                try
                {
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
                // A missing product item gives a message about an item, distinct from the product
                // message used by the product endpoints.
                throw new VindException("Item não encontrado.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// Returns Task&lt;object&gt; because the delete response has no typed model here; the
        /// caller gets whatever Newtonsoft builds from the body.
        /// </summary>
        public Task<object> DeleteProdItemsAsync(string id)
        {
            return DeleteProdItemsAsync(id, CancellationToken.None);
        }

        /// <summary>
        /// Removes a product item.
        /// </summary>
        async Task<object> DeleteProdItemsAsync(string id, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/product_items/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            PrepareRequest(client_, ref url_);

            // DELETE carries no content here, so no Content-Type header is set and no
            // serialization happens.
            request_.Method = new HttpMethod("DELETE");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                object result;
                try
                {
                    // DeserializeObject<object> yields a JObject for a JSON object, a JArray for
                    // an array, or a plain value for a primitive. An empty body gives null.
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
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this line. A null result from the delete therefore follows a 204,
            // not an error, which always throws.
            return null;
        }

        /// <summary>
        /// The default empty queryId sends an empty filter; cancellation is not available through
        /// this wrapper.
        /// </summary>
        public Task<TransactionsCollectionResource> GetAllTransactionAsync(string queryId = "")
        {
            return GetAllTransactionAsync(queryId, CancellationToken.None);
        }

        /// <summary>
        /// Lists transactions, up to 100, with the filter given as is.
        /// </summary>
        async Task<TransactionsCollectionResource> GetAllTransactionAsync(string queryId, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/transactions";
            PrepareRequest(client_, ref url_);
            // With the default empty queryId the URL ends in ?per_page=100&query=, sending an
            // empty filter value. As in the product list, the text is added after PrepareRequest.
            url_ += "?per_page=100&query=" + queryId;

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                TransactionsCollectionResource result;
                try
                {
                    // A 200 with an empty body returns null rather than an empty collection, so
                    // callers should check for null before reading the list inside.
                    result = responseData_.Length == 0 ? default(TransactionsCollectionResource) : JsonConvert.DeserializeObject<TransactionsCollectionResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// Two public PostTransactionAsync overloads differ only by argument type. The compiler
        /// picks this one when the static type is TransactionsResource, and a bare null argument is
        /// ambiguous without a cast.
        /// </summary>
        public Task<TransactionsSingleResource> PostTransactionAsync(TransactionsResource item)
        {
            return PostTransactionAsync(item, CancellationToken.None);
        }

        /// <summary>
        /// Creates a transaction from a full transaction resource and expects 201.
        /// </summary>
        async Task<TransactionsSingleResource> PostTransactionAsync(TransactionsResource item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/transactions";
            PrepareRequest(client_, ref url_);

            // Both overloads post to the same /api/v1/transactions URL; only the serialized shape
            // of the body differs between TransactionsResource and TransactionsResourcePost.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // 201 signals a created transaction. Both overloads return the same
            // TransactionsSingleResource model.
            if (status_ == "201")
            {
                TransactionsSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(TransactionsSingleResource) : JsonConvert.DeserializeObject<TransactionsSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// Selected when the argument's static type is TransactionsResourcePost. Like its sibling,
        /// it adds only CancellationToken.None before delegating.
        /// </summary>
        public Task<TransactionsSingleResource> PostTransactionAsync(TransactionsResourcePost item)
        {
            return PostTransactionAsync(item, CancellationToken.None);
        }

        /// <summary>
        /// Registers a payment of a charge (for example "cash" paid outside the gateway) and expects 201.
        /// </summary>
        async Task<TransactionsSingleResource> PostTransactionAsync(TransactionsResourcePost item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/transactions";
            PrepareRequest(client_, ref url_);

            // The whole TransactionsResourcePost is serialized with default settings, so null
            // properties appear as null in the JSON sent.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // As with the other creates, only 201 is parsed; 200 and 204 fall to the final null.
            if (status_ == "201")
            {
                TransactionsSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(TransactionsSingleResource) : JsonConvert.DeserializeObject<TransactionsSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // A null here carries no transaction even though no exception was raised, so callers
            // must not assume the payment record came back.
            return null;
        }

        /// <summary>
        /// id must not be null; the private overload throws ArgumentNullException before any
        /// request is sent.
        /// </summary>
        public Task<TransactionsSingleResource> GetTransactionAsync(string id)
        {
            return GetTransactionAsync(id, CancellationToken.None);
        }

        /// <summary>
        /// Reads one transaction by id.
        /// </summary>
        async Task<TransactionsSingleResource> GetTransactionAsync(string id, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/transactions/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            // Transaction ids are escaped like the others. An empty id passes the null check and
            // leaves the URL ending in /api/v1/transactions/, which no longer names a single
            // transaction.
            url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                TransactionsSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(TransactionsSingleResource) : JsonConvert.DeserializeObject<TransactionsSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
                // 404 is reported with a transaction-specific message. 400 and 422 keep the shared
                // wording used across all the endpoints.
                throw new VindException("Transação não encontrada.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// The edit uses the same TransactionsResource type that the first create overload sends.
        /// </summary>
        public Task<TransactionsSingleResource> PutTransactionAsync(string id, TransactionsResource item)
        {
            return PutTransactionAsync(id, item, CancellationToken.None);
        }

        /// <summary>
        /// Edits a transaction.
        /// </summary>
        async Task<TransactionsSingleResource> PutTransactionAsync(string id, TransactionsResource item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/transactions/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            PrepareRequest(client_, ref url_);

            // The body is the full serialized TransactionsResource, while the id travels only in
            // the path.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // The updated transaction from a 200 body is returned; 204 ends in null, and 201 is
            // not treated as success here and throws.
            if (status_ == "200")
            {
                TransactionsSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(TransactionsSingleResource) : JsonConvert.DeserializeObject<TransactionsSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
                throw new VindException("Transação não encontrada.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// The same UsagesSingleResource type is sent as the request and read back as the response.
        /// </summary>
        public Task<UsagesSingleResource> PostUsagesAsync(UsagesSingleResource item)
        {
            return PostUsagesAsync(item, CancellationToken.None);
        }

        /// <summary>
        /// Posts a usage of a subscription product item and expects 201.
        /// </summary>
        async Task<UsagesSingleResource> PostUsagesAsync(UsagesSingleResource item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/usages";
            PrepareRequest(client_, ref url_);

            // The item is serialized whole, so the JSON body has the shape of UsagesSingleResource
            // itself, whatever wrapper properties that class declares.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // 201 returns the stored usage; 200 or 204 returns null.
            if (status_ == "201")
            {
                UsagesSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(UsagesSingleResource) : JsonConvert.DeserializeObject<UsagesSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// Removes a usage without cancellation support; a null id throws ArgumentNullException in
        /// the private overload.
        /// </summary>
        public Task<object> DeleteUsagesAsync(string id)
        {
            return DeleteUsagesAsync(id, CancellationToken.None);
        }

        /// <summary>
        /// Removes a usage.
        /// </summary>
        async Task<object> DeleteUsagesAsync(string id, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/usages/{id}";
            if (id == null)
                throw new System.ArgumentNullException("id");
            // "15" gives /api/v1/usages/15. Escaping keeps characters such as '/' or '?' from
            // altering the path or starting a query.
            url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("DELETE");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                object result;
                try
                {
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
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
               if (status_ == "404")
            {
                // 404 here carries a usage-specific message. Apart from that, the branches match
                // the product item delete.
                throw new VindException("Uso não encontrado.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this line, so null means a successful delete without a body.
            return null;
        }

        /// <summary>
        /// page defaults to 1 and query to an empty string. Both reach the URL through
        /// string.Format in the private overload.
        /// </summary>
        public Task<SubscriptionsCollectionResource> GetAllSubscriptionAsync(int page = 1, string query = "")
        {
            return GetAllSubscriptionAsync(page, query, CancellationToken.None);
        }

        /// <summary>
        /// Lists the subscriptions of one customer, 50 per page. The callers pass the customer id, which
        /// goes into the filter as customer_id; an empty id leaves the filter without a value.
        /// </summary>
        async Task<SubscriptionsCollectionResource> GetAllSubscriptionAsync(int page, string query, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/subscriptions";
            PrepareRequest(client_, ref url_);
            // page 2 and query "123" give ?page=2&per_page=50&query=customer_id%3D123, where %3D
            // is the percent-encoded '=' so the server reads customer_id=123. query is inserted as
            // typed, and page is written as a plain integer, so 0 or negative values go out
            // unchanged.
            url_ += string.Format("?page={0}&per_page=50&query=customer_id%3D{1}", page, query);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                SubscriptionsCollectionResource result;
                try
                {
                    // The method fetches a single page of up to 50 subscriptions. Reading more
                    // than that needs further calls with a higher page number, and an empty 200
                    // body gives null.
                    result = responseData_.Length == 0 ? default(SubscriptionsCollectionResource) : JsonConvert.DeserializeObject<SubscriptionsCollectionResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// Creates the subscription without cancellation, delegating to the token overload.
        /// </summary>
        public Task<SubscriptionsSingleResource> PostSubscriptionAsync(SubscriptionsResourcePost item)
        {
            return PostSubscriptionAsync(item, CancellationToken.None);
        }

        /// <summary>
        /// Creates a subscription with its product items and expects 201.
        /// </summary>
        async Task<SubscriptionsSingleResource> PostSubscriptionAsync(SubscriptionsResourcePost item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/subscriptions";
            PrepareRequest(client_, ref url_);

            // The SubscriptionsResourcePost, with whatever product items it holds, is serialized
            // into one JSON body in a single request.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // 201 returns the created subscription; a 200 or 204 yields null at the end.
            if (status_ == "201")
            {
                SubscriptionsSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(SubscriptionsSingleResource) : JsonConvert.DeserializeObject<SubscriptionsSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// subscriptions_id must not be null; it is escaped into the path by the private overload.
        /// </summary>
        public Task<SubscriptionsSingleResource> GetSubscriptionAsync(string subscriptions_id)
        {
            return GetSubscriptionAsync(subscriptions_id, CancellationToken.None);
        }

        /// <summary>
        /// Reads one subscription by id.
        /// </summary>
        async Task<SubscriptionsSingleResource> GetSubscriptionAsync(string subscriptions_id, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/subscriptions/{subscriptions_id}";
            if (subscriptions_id == null)
                throw new System.ArgumentNullException("subscriptions_id");
            // "42" gives /api/v1/subscriptions/42. The same escape-then-prepare order is used by
            // the edit, cancel and reactivate calls.
            url_ = url_.Replace("{subscriptions_id}", System.Uri.EscapeDataString(subscriptions_id.ToString()));
            PrepareRequest(client_, ref url_);

            request_.Method = new HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                SubscriptionsSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(SubscriptionsSingleResource) : JsonConvert.DeserializeObject<SubscriptionsSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
                // The subscription-specific 404 message is shared by the read, edit, cancel and
                // reactivate calls.
                throw new VindException("Assinatura não encontrada.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// The edit takes SubscriptionsResourcePut, a type separate from the one used to create a
        /// subscription.
        /// </summary>
        public Task<SubscriptionsSingleResource> PutSubscriptionAsync(string subscriptions_id, SubscriptionsResourcePut item)
        {
            return PutSubscriptionAsync(subscriptions_id, item, CancellationToken.None);
        }

        /// <summary>
        /// Edits a subscription.
        /// </summary>
        async Task<SubscriptionsSingleResource> PutSubscriptionAsync(string subscriptions_id, SubscriptionsResourcePut item, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/subscriptions/{subscriptions_id}";
            if (subscriptions_id == null)
                throw new System.ArgumentNullException("subscriptions_id");
            url_ = url_.Replace("{subscriptions_id}", System.Uri.EscapeDataString(subscriptions_id.ToString()));
            PrepareRequest(client_, ref url_);

            // Only the fields serialized from SubscriptionsResourcePut form the body, with nulls
            // written as null under default settings.
            var content_ = new StringContent(JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // The updated subscription from a 200 is returned; 204 yields null and 201 throws as
            // unexpected.
            if (status_ == "200")
            {
                SubscriptionsSingleResource result;
                try
                {
                    result = responseData_.Length == 0 ? default(SubscriptionsSingleResource) : JsonConvert.DeserializeObject<SubscriptionsSingleResource>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
                throw new VindException("Assinatura não encontrada.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        /// <summary>
        /// comments defaults to empty, but cancel_bills has no default, so every caller has to pass
        /// it explicitly.
        /// </summary>
        public Task<object> DeleteSubscriptionAsync(string subscriptions_id, bool cancel_bills, string comments = "")
        {
            return DeleteSubscriptionAsync(subscriptions_id, cancel_bills, comments, CancellationToken.None);
        }

        /// <summary>
        /// Cancels a subscription; cancel_bills also cancels its pending bills.
        /// </summary>
        async Task<object> DeleteSubscriptionAsync(string subscriptions_id, bool cancel_bills, string comments, CancellationToken cancellationToken)
        {
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/subscriptions/{subscriptions_id}";
            if (subscriptions_id == null)
                throw new System.ArgumentNullException("subscriptions_id");
            url_ = url_.Replace("{subscriptions_id}", System.Uri.EscapeDataString(subscriptions_id.ToString()));
            PrepareRequest(client_, ref url_);
            // id "42", cancel_bills true and comments "fim do contrato" give
            // /api/v1/subscriptions/42?cancel_bills=true&comments=fim%20do%20contrato. The bool is
            // written by hand in lowercase because bool.ToString would give True or False. A null
            // comment becomes an empty value.
            url_ += string.Format("?cancel_bills={0}&comments={1}", cancel_bills ? "true" : "false", System.Uri.EscapeDataString(comments ?? string.Empty));

            request_.Method = new HttpMethod("DELETE");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            // 200 returns the body as a loose object, a JObject for a JSON object, while 204
            // returns null through the final branch.
            if (status_ == "200")
            {
                object result;
                try
                {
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
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);
            }
            else
               if (status_ == "404")
            {
                throw new VindException("Assinatura não encontrada.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return null;
        }

        public Task<string> ReactivateAsync(string subscriptions_id)
        {
            return ReactivateAsync(subscriptions_id, CancellationToken.None);
        }

        /// <summary>
        /// Reactivates a subscription canceled for lack of payment. The body is read as a JSON string.
        /// </summary>
        public async Task<string> ReactivateAsync(string subscriptions_id, CancellationToken cancellationToken)
        {
            // Unlike the other token overloads this one is public, so callers can cancel a
            // reactivation directly.
            using var client_ = new HttpClient();
            using var request_ = new HttpRequestMessage();
            var url_ = BaseUrl + "/api/v1/subscriptions/{subscriptions_id}/reactivate";
            if (subscriptions_id == null)
                throw new System.ArgumentNullException("subscriptions_id");
            url_ = url_.Replace("{subscriptions_id}", System.Uri.EscapeDataString(subscriptions_id.ToString()));
            PrepareRequest(client_, ref url_);

            // The POST carries no content, so the request has no body and no Content-Type header.
            request_.Method = new HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

            using var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            ResponseStr = Encoding.UTF8.GetString(responseData_);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                string result;
                try
                {
                    // DeserializeObject<string> accepts a JSON string or the null literal; for
                    // example, a body of "ok" in quotes becomes ok without the quotes. A JSON
                    // object or array body fails and is rethrown as VindException with status 200,
                    // while ResponseStr still holds the text.
                    result = responseData_.Length == 0 ? default(string) : JsonConvert.DeserializeObject<string>(Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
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
                throw new VindException("Assinatura não encontrada.", status_, responseData_, null);
            }
            else
               if (status_ == "422")
            {
                throw new VindException("Parametros inválidos. Verificar erro na resposta.", status_, responseData_, null);
            }
            else if (status_ != "200" && status_ != "204")
            {
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            // Only a 204 reaches this line, so the method returns null for a reactivation answered
            // without a body.
            return null;
        }
    }
}
