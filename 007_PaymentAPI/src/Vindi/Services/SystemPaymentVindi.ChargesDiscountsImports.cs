/*
 * Wraps a payment REST API's endpoints for charges (delete, reissue, charge, refund, fraud
 * review), discounts (get, delete, create) and import batches (list, upload, get) as async methods
 * on one partial class. Every call follows one path: build the URL from BaseUrl and a fixed path,
 * putting in an escaped id where the path has a placeholder; create a fresh HttpClient and
 * request; let PrepareRequest see the client and URL; send; read the whole body as bytes; and
 * store its UTF-8 text in ResponseStr. The status code, compared as text, then picks the outcome.
 * The method's success code deserializes the body with Newtonsoft.Json, listed error codes throw
 * VindException with a fixed message, 200 or 204 left over yield null, and any other code throws
 * as unexpected. BaseUrl must be set before any call, and ResponseStr is shared by every call on
 * the instance.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Payment.API.Vindi.Data.Charges;
using Payment.API.Vindi.Data.ImporteBatches;
using Payment.API.Vindi.Data.Invoices;
using Payment.API.Vindi.Exception;
using Payment.API.NFe.IO;
using Payment.API.Vindi;

namespace Payment.API.Vindi.Services
{
    public partial class SystemPaymentVindi : ISystemPaymentVindi
    {
        /// <summary>
        /// Prefix for every request path. It is joined to the path as it stands, so a value ending
        /// in a slash gives a doubled slash before api/v1. A null value appends nothing.
        /// </summary>
        public string BaseUrl { get; set; }

        /// <summary>
        /// Holds the UTF-8 text of the latest response body from any method here. It is written
        /// before the status is checked, so the server's error details stay readable after a
        /// VindException. Each call overwrites it, so with calls running at once on one instance it
        /// shows whichever call wrote last.
        /// </summary>
        public string ResponseStr { get; set; }

        /// <summary>
        /// Public entry for deleting a charge. The overload that takes a token is private, so
        /// outside callers always run it with CancellationToken.None.
        /// </summary>
        public Task<object> DeleteChargesAsync(string id)
        {
            return DeleteChargesAsync(id, System.Threading.CancellationToken.None);
        }

        async private System.Threading.Tasks.Task<object> DeleteChargesAsync(string id, System.Threading.CancellationToken cancellationToken)
        {



            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl).Append("/api/v1/charges/{id}");
            // The null check runs before any HTTP object exists, so a null id throws
            // ArgumentNullException without sending anything.
            if (id == null)
                throw new System.ArgumentNullException("id");
            // EscapeDataString percent-encodes reserved characters, so an id such as a/b c becomes
            // a%2Fb%20c. It stays one path segment instead of adding a level to the path.
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));


            // A new HttpClient is made for each call. The using declarations dispose it, the
            // request and the response when the method ends, including when it throws.
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            // PrepareRequest gets the URL by ref, so it can replace it. That is why the Uri is
            // built only after this call.
            PrepareRequest(client_, ref url_);
            request_.Method = new System.Net.Http.HttpMethod("DELETE");

            // RelativeOrAbsolute lets the Uri constructor accept the string whether or not BaseUrl
            // and PrepareRequest made it absolute.
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            // With ResponseContentRead, SendAsync completes only once the whole body is buffered,
            // and the token can cancel the send. A non-success status does not throw here; the
            // chain below handles it.
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            // The raw bytes are kept because every VindException receives them and the success
            // branch decodes them again to deserialize.
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            // The numeric code becomes text so the chain can compare strings. For example,
            // HttpStatusCode.NotFound casts to 404 and becomes "404".
            var status_ = ((int)response_.StatusCode).ToString();
            // Stored before any branch, so ResponseStr holds the body even when a later branch
            // throws.
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // For deleting a charge, 200 is the only code whose body is parsed.
            if (status_ == "200")
            {

                object result_ = null;
                try
                {
                    // An empty body on 200 skips deserialization and returns null, the same value
                    // a 204 gives.
                    if (responseData_.Length != 0)
                    {
                        // Deserializing to object lets Newtonsoft.Json return its generic token
                        // types, such as a JObject for a JSON object body, with no fixed shape
                        // expected.
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    // Any parse failure is wrapped together with the status text, the raw bytes
                    // and the original exception as the inner one.
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else

            if (status_ == "400")
            {

                // 400 and 422 carry the same fixed message here. The server's own explanation
                // exists only in the bytes passed along and in ResponseStr.
                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);

            }
            else

            if (status_ == "404")
            {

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

                // 200 has already returned above, so this test lets only 204 through. Any other
                // code, such as 401 or 500, throws with the number in the message.
                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            // Reached only for 204, which means success with nothing to return.
            return null;
        }

        /// <summary>
        /// Reissue wrapper that passes CancellationToken.None. Callers that need cancellation can
        /// call the public overload below directly.
        /// </summary>
        public Task<string> ReissueChargesAsync(string id, ChargesResource item)
        {
            return ReissueChargesAsync(id, item, System.Threading.CancellationToken.None);
        }
        async public System.Threading.Tasks.Task<string> ReissueChargesAsync(string id, ChargesResource item, System.Threading.CancellationToken cancellationToken)
        {


            var urlBuilder_ = new StringBuilder();
            // The path ends in /reissue after the escaped id, so for id 12 the request goes to
            // BaseUrl followed by /api/v1/charges/12/reissue.
            urlBuilder_.Append(BaseUrl).Append("/api/v1/charges/{id}/reissue");
            if (id == null)
                throw new System.ArgumentNullException("id");
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);
            // The item is serialized even when null, which sends the JSON text null. StringContent
            // built from a string defaults to text/plain with UTF-8, and no other content type is
            // set here.
            var content_ = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // Reissue treats 201 as success. 200 and 204 pass every test in the chain and return
            // null without reading the body.
            if (status_ == "201")
            {

                string result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        // The body is read as a JSON string. A quoted value like "ok" gives ok,
                        // but a JSON object body cannot convert to string, so it lands in the
                        // catch below.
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

            if (status_ == "404")
            {

                // There is no 400 branch for reissue, so a 400 reaches the final test and throws
                // the unexpected-status message with 400 in it.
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

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            // Reached for 200 or 204, neither of which is parsed here.
            return null;
        }

        /// <summary>
        /// Charge wrapper that passes CancellationToken.None to the public overload below.
        /// </summary>
        public Task<ChargesSingleResource> ChargeAsync(string id, ChargesResource item)
        {
            return ChargeAsync(id, item, System.Threading.CancellationToken.None);
        }

        async public System.Threading.Tasks.Task<ChargesSingleResource> ChargeAsync(string id, ChargesResource item, System.Threading.CancellationToken cancellationToken)
        {

            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl).Append("/api/v1/charges/{id}/charge");
            if (id == null)
                throw new System.ArgumentNullException("id");
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));


            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);
            // Unlike the other charge POSTs, a null item here sends no body at all rather than the
            // text null.
            if (item != null)
            {
                var content_ = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
                request_.Content = content_;
            }
            request_.Method = new System.Net.Http.HttpMethod("POST");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);


            // 201 is the parsed success case and maps the body to ChargesSingleResource. An empty
            // 201 body returns null.
            if (status_ == "201")
            {

                ChargesSingleResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        // Newtonsoft.Json fills ChargesSingleResource by its default member-name
                        // matching. JSON members with no matching property are ignored rather than
                        // causing a failure.
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargesSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else

            if (status_ == "400")
            {

                // Charge's table: 400, 404 and 422 each throw a fixed message, 200 and 204 fall
                // through to null, and every other code throws as unexpected.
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

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            return null;
        }

        /// <summary>
        /// Refund wrapper that passes CancellationToken.None.
        /// </summary>
        public Task<string> RefundChargeAsync(string id, ChargesResource item)
        {
            return RefundChargeAsync(id, item, System.Threading.CancellationToken.None);
        }
        async public System.Threading.Tasks.Task<string> RefundChargeAsync(string id, ChargesResource item, System.Threading.CancellationToken cancellationToken)
        {

            var urlBuilder_ = new StringBuilder();
            // Refund posts to /refund under the escaped id. The item is always serialized, so null
            // becomes the text null.
            urlBuilder_.Append(BaseUrl).Append("/api/v1/charges/{id}/refund");
            if (id == null)
                throw new System.ArgumentNullException("id");
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);
            var content_ = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // Unlike charge and reissue, refund expects 200 as its success code. A 201 here
            // matches no branch and throws as unexpected.
            if (status_ == "200")
            {

                string result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        // Same string reading as reissue: a JSON object body ends in the
                        // deserialize VindException rather than a returned value.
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

            if (status_ == "400")
            {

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

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            // Only a 204 reaches this return.
            return null;
        }

        /// <summary>
        /// Fraud-review wrapper that passes CancellationToken.None.
        /// </summary>
        public Task<string> FraudChargeAsync(string id, ChargesResource item)
        {
            return FraudChargeAsync(id, item, System.Threading.CancellationToken.None);
        }

        async public System.Threading.Tasks.Task<string> FraudChargeAsync(string id, ChargesResource item, System.Threading.CancellationToken cancellationToken)
        {


            var urlBuilder_ = new StringBuilder();
            // Posts the serialized item, null included, to the fraud_review sub-path of the
            // escaped charge id.
            urlBuilder_.Append(BaseUrl).Append("/api/v1/charges/{id}/fraud_review");
            if (id == null)
                throw new System.ArgumentNullException("id");
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));


            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);
            var content_ = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // As with refund, success is 200 with a JSON-string body, and 400, 404 and 422 each
            // have their own branch.
            if (status_ == "200")
            {

                string result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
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

            if (status_ == "400")
            {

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

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            // Only a 204 reaches this return.
            return null;
        }







        /// <summary>
        /// GetDiscount forwards to GetDicount with CancellationToken.None. The two have different
        /// names, so a caller with a token calls GetDicount.
        /// </summary>
        public Task<Payment.API.Vindi.Data.Discounts.DiscountSingleSource> GetDiscount(int discount_id)
        {
            return GetDicount(discount_id, System.Threading.CancellationToken.None);
        }


        async public System.Threading.Tasks.Task<Payment.API.Vindi.Data.Discounts.DiscountSingleSource> GetDicount(int discount_id, System.Threading.CancellationToken cancellationToken)
        {


            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl).Append("/api/v1/discounts/{discount_id}");

            // discount_id is an int, so there is no null check like the string ids have, and its
            // digits need no escaping; id 42 gives /api/v1/discounts/42.
            urlBuilder_.Replace("{discount_id}", System.Uri.EscapeDataString(discount_id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);

            request_.Method = new System.Net.Http.HttpMethod("GET");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // Success is 200, mapped to DiscountSingleSource. 404, 422 and 400 each throw their
            // own fixed message.
            if (status_ == "200")
            {

                Payment.API.Vindi.Data.Discounts.DiscountSingleSource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<Payment.API.Vindi.Data.Discounts.DiscountSingleSource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else

            if (status_ == "404")
            {

                throw new VindException("Desconto não encontrado.", status_, responseData_, null);

            }
            else

            if (status_ == "422")
            {

                throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);

            }
            else

            if (status_ == "400")
            {

                throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);

            }
            else

            if (status_ != "200" && status_ != "204")
            {

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            // Only a 204 returns null here.
            return null;
        }

        /// <summary>
        /// Both overloads are public and named DeleteDiscount; the extra token argument tells them
        /// apart.
        /// </summary>
        public Task<object> DeleteDiscount(int discount_id)
        {
            return DeleteDiscount(discount_id, System.Threading.CancellationToken.None);
        }


        async public System.Threading.Tasks.Task<object> DeleteDiscount(int discount_id, System.Threading.CancellationToken cancellationToken)
        {


            var urlBuilder_ = new StringBuilder();
            // Same path as GetDicount; only the DELETE method differs.
            urlBuilder_.Append(BaseUrl).Append("/api/v1/discounts/{discount_id}");

            urlBuilder_.Replace("{discount_id}", System.Uri.EscapeDataString(discount_id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);

            request_.Method = new System.Net.Http.HttpMethod("DELETE");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // A 200 with a body gives a Newtonsoft.Json token as object. An empty 200 or a 204
            // gives null.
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

            if (status_ == "404")
            {

                throw new VindException("Desconto não encontrado", status_, responseData_, null);

            }
            else

            if (status_ == "422")
            {

                throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);

            }
            else

            if (status_ == "400")
            {

                throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);

            }
            else

            if (status_ != "200" && status_ != "204")
            {

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            return null;
        }



        /// <summary>
        /// Create-discount wrapper that passes CancellationToken.None.
        /// </summary>
        public Task<Payment.API.Vindi.Data.Discounts.DiscountSingleSource> PostDiscount(Payment.API.Vindi.Data.Discounts.DiscountResourcePost item)
        {
            return PostDiscount(item, System.Threading.CancellationToken.None);
        }


        async public System.Threading.Tasks.Task<Payment.API.Vindi.Data.Discounts.DiscountSingleSource> PostDiscount(Payment.API.Vindi.Data.Discounts.DiscountResourcePost item, System.Threading.CancellationToken cancellationToken)
        {


            var urlBuilder_ = new StringBuilder();
            // No id is in the path; the posted item alone describes the new discount.
            urlBuilder_.Append(BaseUrl).Append("/api/v1/discounts");


            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);
            // StringContent starts as text/plain with charset utf-8. Changing only the media type
            // leaves the header as application/json with charset utf-8.
            var content_ = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            content_.Headers.ContentType.MediaType = "application/json";
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // 201 is the created case, parsed into DiscountSingleSource. There is no 404 branch,
            // so a 404 throws as unexpected.
            if (status_ == "201")
            {

                Payment.API.Vindi.Data.Discounts.DiscountSingleSource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<Payment.API.Vindi.Data.Discounts.DiscountSingleSource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else

            if (status_ == "422")
            {

                throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);

            }
            else

            if (status_ == "400")
            {

                throw new VindException("Erro de sintaxe JSON no corpo do request.", status_, responseData_, null);

            }
            else

            if (status_ != "200" && status_ != "204")
            {

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            return null;
        }





        /// <summary>
        /// query defaults to empty, which still sends ?query= with no value.
        /// </summary>
        public Task<ImportBatchesCollectionResource> GetAllImportBatchesAsync(string query = "")
        {
            return GetAllImportBatchesAsync(query, System.Threading.CancellationToken.None);
        }
        async private System.Threading.Tasks.Task<ImportBatchesCollectionResource> GetAllImportBatchesAsync(string query, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl).Append("/api/v1/import_batches");
            // The query is appended as given, without escaping. A caller who wants reserved
            // characters such as & kept inside the value must encode them before the call.
            urlBuilder_.Append("?query=").Append(query);

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);

            request_.Method = new System.Net.Http.HttpMethod("GET");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // 200 parses an ImportBatchesCollectionResource, and 400 and 422 throw fixed messages.
            // A 404 has no branch and throws as unexpected.
            if (status_ == "200")
            {

                ImportBatchesCollectionResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<ImportBatchesCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new VindException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else

            if (status_ == "400")
            {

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

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            return null;

        }


        /// <summary>
        /// Upload wrapper that passes CancellationToken.None.
        /// </summary>
        public Task<string> PaymentCodeUploadAsync(string id, FileParameter file, string paymentCode)
        {
            return PaymentCodeUploadAsync(id, file, paymentCode, System.Threading.CancellationToken.None);
        }
        async public System.Threading.Tasks.Task<string> PaymentCodeUploadAsync(string id, FileParameter file, string paymentCode, System.Threading.CancellationToken cancellationToken)
        {

            var urlBuilder_ = new StringBuilder();
            // Uploads go to the import_batches collection path, which ends in a slash.
            urlBuilder_.Append(BaseUrl).Append("/api/v1/import_batches/");
            if (id == null)
                throw new System.ArgumentNullException("id");
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);
            // The multipart form carries two parts: the file under the name file, and the
            // payment_company_code text field.
            var content_ = new System.Net.Http.MultipartFormDataContent();
            {
                // These null checks run after the client and request exist; the using declarations
                // still dispose them when the ArgumentNullException leaves the method.
                if (file == null)
                    throw new System.ArgumentNullException("file");
                // When FileName is null, the part's filename falls back to the literal file.
                content_.Add(new System.Net.Http.StreamContent(file.Data), "file", file.FileName != null ? file.FileName : "file");
            }
            {
                // The exception names the form field payment_company_code rather than the
                // parameter paymentCode.
                if (paymentCode == null)
                    throw new System.ArgumentNullException("payment_company_code");
                content_.Add(new System.Net.Http.StringContent(paymentCode.ToString()), "payment_company_code");
            }
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // 201 is success with a JSON-string body. 400 and 422 throw fixed messages, and 200 or
            // 204 return null.
            if (status_ == "201")
            {

                string result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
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

            if (status_ == "400")
            {

                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);

            }
            else

            if (status_ == "422")
            {

                throw new VindException("Parâmetros inválidos. Verificar erro na resposta.", status_, responseData_, null);

            }
            else

            if (status_ != "200" && status_ != "204")
            {

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            return null;
        }




        /// <summary>
        /// Public entry for one import batch. Its token overload is private, so it always runs with
        /// CancellationToken.None.
        /// </summary>
        public Task<ImportBatchesSingleResource> GetImportBatchesAsync(string id)
        {
            return GetImportBatchesAsync(id, System.Threading.CancellationToken.None);
        }
        async private System.Threading.Tasks.Task<ImportBatchesSingleResource> GetImportBatchesAsync(string id, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(BaseUrl).Append("/api/v1/import_batches/{id}");
            if (id == null)
                throw new System.ArgumentNullException("id");
            // For id 7 the request goes to BaseUrl followed by /api/v1/import_batches/7.
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));


            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();

            var url_ = urlBuilder_.ToString();
            PrepareRequest(client_, ref url_);

            request_.Method = new System.Net.Http.HttpMethod("GET");

            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            ResponseStr = Encoding.UTF8.GetString(responseData_);

            // 200 parses an ImportBatchesSingleResource. 404 has its own message, while 400 and
            // 422 share one.
            if (status_ == "200")
            {

                ImportBatchesSingleResource result_ = null;
                try
                {
                    if (responseData_.Length != 0)
                    {
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<ImportBatchesSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    }
                    return result_;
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

                throw new VindException("Lote de importação não encontrado.", status_, responseData_, null);

            }
            else
            if (status_ == "422")
            {

                throw new VindException("Algum parametro informado não é válido", status_, responseData_, null);

            }
            else

            if (status_ != "200" && status_ != "204")
            {

                throw new VindException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);

            }
            // Only a 204 returns null.
            return null;
        }

        /// <summary>
        /// Forwards page and query with CancellationToken.None to the overload that takes a token.
        /// page defaults to 1 and query to empty.
        /// </summary>
        public Task<InvoicesCollectionResource> GetAllInvoicesAsync(int page = 1, string query = "")
        {
            return GetAllInvoicesAsync(page, query, System.Threading.CancellationToken.None);
        }
    }
}
