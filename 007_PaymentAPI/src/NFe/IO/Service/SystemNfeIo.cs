namespace Payment.API.NFe.IO.Service
{
    /// <summary>
    /// APIs para NFe
    /// Somente aceita requisições com o content-type application/json.
    /// 
    /// ## Links
    /// 
    /// Abaixo os diversos links para diferentes urls:
    /// 
    /// * [API](https://api.nfe.io)
    /// * [APP](https://app.nfe.io)
    /// * [SUPPORT](https://nfe.io/suporte)
    /// * [STATUS](https://status.nfe.io)
    /// 
    /// ## Autenticação
    /// A maioria das recursos da API só são acessíveis com se existir um API Key de uma empresa. A autenticação é através de um header `Authorization`.
    /// 
    /// Existe duas API Keys, um para produção e outra para desenvolvimento. Utilizar a API Key de desenvolvimento em produção o retorno será HTTP 404.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "8.0.6186.17339")]
    public class SystemNfeIo : ISystemNfeIO
    {
        /// <summary>Get companies</summary>
        /// <returns>Get all companies</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<CompanyCollectionResource> GetAllCompaniesAsync()
        {
            return GetAllCompaniesAsync(System.Threading.CancellationToken.None);
        }
        
        /// <summary>Get companies</summary>
        /// <returns>Get all companies</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<CompanyCollectionResource> GetAllCompaniesAsync(System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies?" + AuthorizationKeyNfeIo);
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                CompanyCollectionResource result_ = default(CompanyCollectionResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<CompanyCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(CompanyCollectionResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(CompanyCollectionResource);
        }
        
        /// <summary>Add company</summary>
        /// <param name="item">Instância de company</param>
        /// <returns>Company created</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<CompanySingleResource> PostCompaniesAsync(CompanyResource item)
        {
            return PostCompaniesAsync(item, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Add company</summary>
        /// <param name="item">Instância de company</param>
        /// <returns>Company created</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<CompanySingleResource> PostCompaniesAsync(CompanyResource item, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies?" + AuthorizationKeyNfeIo);
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            request_.Content.Headers.ContentType.MediaType = "application/json";
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "201")
            {
                CompanySingleResource result_ = default(CompanySingleResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<CompanySingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(CompanySingleResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "409")
            {
                throw new SwaggerException("Já existe uma empresa com o CNPJ informado", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(CompanySingleResource);
        }
        
        /// <summary>Get company</summary>
        /// <param name="company_id_or_tax_number">id or tax number</param>
        /// <returns>Get companies by id</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<CompanySingleResource> GetCompaniesAsync(string company_id_or_tax_number)
        {
            return GetCompaniesAsync(company_id_or_tax_number, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Get company</summary>
        /// <param name="company_id_or_tax_number">id or tax number</param>
        /// <returns>Get companies by id</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<CompanySingleResource> GetCompaniesAsync(string company_id_or_tax_number, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id_or_tax_number}?" + AuthorizationKeyNfeIo);
            if (company_id_or_tax_number == null)
                throw new System.ArgumentNullException("company_id_or_tax_number");
            else
                url_ = url_.Replace("{company_id_or_tax_number}", System.Uri.EscapeDataString(company_id_or_tax_number.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                CompanySingleResource result_ = default(CompanySingleResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<CompanySingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(CompanySingleResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(CompanySingleResource);
        }
        
        /// <summary>Update company</summary>
        /// <param name="company_id">Company id</param>
        /// <param name="item">Instância de company</param>
        /// <returns>Company updated</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<CompanySingleResource> GetCompaniesAsync(string company_id, CompanyResource item)
        {
            return GetCompaniesAsync(company_id, item, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Update company</summary>
        /// <param name="company_id">Company id</param>
        /// <param name="item">Instância de company</param>
        /// <returns>Company updated</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<CompanySingleResource> GetCompaniesAsync(string company_id, CompanyResource item, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            request_.Content.Headers.ContentType.MediaType = "application/json";
            request_.Method = new System.Net.Http.HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                CompanySingleResource result_ = default(CompanySingleResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<CompanySingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(CompanySingleResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(CompanySingleResource);
        }
        
        /// <summary>Remove company</summary>
        /// <param name="company_id">Company id</param>
        /// <returns>Company deleted</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<object> DeleteCompaniesAsync(string company_id)
        {
            return DeleteCompaniesAsync(company_id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Remove company</summary>
        /// <param name="company_id">Company id</param>
        /// <returns>Company deleted</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<object> DeleteCompaniesAsync(string company_id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("DELETE");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                object result_ = default(object);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(object);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new SwaggerException("empresa n\u00E3o foi encontrada", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(object);
        }
        
        /// <summary>Upload de certificado</summary>
        /// <param name="company_id">Company id</param>
        /// <param name="file">Arquivo .pfx ou p12</param>
        /// <param name="password">Senha do arquivo .pfx</param>
        /// <returns>Certificado válido até</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<string> CertificateUploadAsync(string company_id, FileParameter file, string password)
        {
            return CertificateUploadAsync(company_id, file, password, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Upload de certificado</summary>
        /// <param name="company_id">Company id</param>
        /// <param name="file">Arquivo .pfx ou p12</param>
        /// <param name="password">Senha do arquivo .pfx</param>
        /// <returns>Certificado válido até</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<string> CertificateUploadAsync(string company_id, FileParameter file, string password, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/certificate?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            var content_ = new System.Net.Http.MultipartFormDataContent();
            if (file == null)
                throw new System.ArgumentNullException("file");
            else
                content_.Add(new System.Net.Http.StreamContent(file.Data), "file", file.FileName ?? "file");
            if (password == null)
                throw new System.ArgumentNullException("password");
            else
                content_.Add(new System.Net.Http.StringContent(password.ToString()), "password");
            request_.Content = content_;
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                string result_ = default(string);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(string);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new SwaggerException("Empresa n\u00E3o foi encontrada", status_, responseData_, null);
            }
            else
            if (status_ == "415")
            {
                throw new SwaggerException("Nenhum arquivo foi encontrado na requisi\u00E7\u00E3o", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(string);
        }
        
        /// <summary>Get all legal people</summary>
        /// <param name="company_id">The company_id</param>
        /// <returns>Get all legal people</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<LegalPersonCollectionResource> GetAllLegalPeopleAsync(string company_id)
        {
            return GetAllLegalPeopleAsync(company_id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Get all legal people</summary>
        /// <param name="company_id">The company_id</param>
        /// <returns>Get all legal people</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<LegalPersonCollectionResource> GetAllLegalPeopleAsync(string company_id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/legalpeople?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                LegalPersonCollectionResource result_ = default(LegalPersonCollectionResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<LegalPersonCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(LegalPersonCollectionResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(LegalPersonCollectionResource);
        }
        
        /// <summary>Get legal person</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>Get legal person</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<LegalPersonSingleResource> GetLegalPeopleAsync(string company_id, string id)
        {
            return GetLegalPeopleAsync(company_id, id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Get legal person</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>Get legal person</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<LegalPersonSingleResource> GetLegalPeopleAsync(string company_id, string id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/legalpeople/{id}?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                LegalPersonSingleResource result_ = default(LegalPersonSingleResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<LegalPersonSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(LegalPersonSingleResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(LegalPersonSingleResource);
        }
        
        /// <summary>Get all natural people</summary>
        /// <param name="company_id">The company_id</param>
        /// <returns>Get all natural people</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<NaturalPersonCollectionResource> GetAllNaturalPeopleAsync(string company_id)
        {
            return GetAllNaturalPeopleAsync(company_id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Get all natural people</summary>
        /// <param name="company_id">The company_id</param>
        /// <returns>Get all natural people</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<NaturalPersonCollectionResource> GetAllNaturalPeopleAsync(string company_id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/naturalpeople?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                NaturalPersonCollectionResource result_ = default(NaturalPersonCollectionResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<NaturalPersonCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(NaturalPersonCollectionResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(NaturalPersonCollectionResource);
        }
        
        /// <summary>Get natural people</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>Get natural people</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<NaturalPersonResource> GetNaturalPeopleAsync(string company_id, string id)
        {
            return GetNaturalPeopleAsync(company_id, id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Get natural people</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>Get natural people</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<NaturalPersonResource> GetNaturalPeopleAsync(string company_id, string id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/naturalpeople/{id}?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                NaturalPersonResource result_ = default(NaturalPersonResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<NaturalPersonResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(NaturalPersonResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(NaturalPersonResource);
        }
        
        /// <summary>Search service Invoices</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="pageCount">Tamanho da página. Limite: 50</param>
        /// <param name="pageIndex">Qual página deseja solicitar (Default: 0)</param>
        /// <returns>Get service Invoices by filters</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<ServiceInvoiceCollectionResource> GetAllInvoicesAsync(string company_id, int? pageCount, int? pageIndex)
        {
            return GetAllInvoicesAsync(company_id, pageCount, pageIndex, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Search service Invoices</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="pageCount">Tamanho da página. Limite: 50</param>
        /// <param name="pageIndex">Qual página deseja solicitar (Default: 0)</param>
        /// <returns>Get service Invoices by filters</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<ServiceInvoiceCollectionResource> GetAllInvoicesAsync(string company_id, int? pageCount, int? pageIndex, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/serviceinvoices?" + AuthorizationKeyNfeIo + "&" + AuthorizationKeyNfeIo + "&");
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            if (pageCount != null)
            {
                url_ += string.Format("pageCount={0}&", System.Uri.EscapeDataString(pageCount.Value.ToString()));
            }

            if (pageIndex != null)
            {
                url_ += string.Format("pageIndex={0}&", System.Uri.EscapeDataString(pageIndex.Value.ToString()));
            }

            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                ServiceInvoiceCollectionResource result_ = default(ServiceInvoiceCollectionResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceInvoiceCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length).Replace("Undefined, LegalPerson, Company", "Company").Replace("Undefined, LegalPerson", "Company").Replace("Undefined, NaturalPerson", "NaturalPerson"));
                    else
                        result_ = default(ServiceInvoiceCollectionResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(ServiceInvoiceCollectionResource);
        }
        
        /// <summary>Issue service Invoice</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="item">Instância de NFSe</param>
        /// <returns>Accepted to processs NFSe</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<ServiceInvoiceResource> PostInvoicesAsync(string company_id, ServiceInvoiceIssueMessage item)
        {
            return PostInvoicesAsync(company_id, item, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Issue service Invoice</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="item">Instância de NFSe</param>
        /// <returns>Accepted to processs NFSe</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<ServiceInvoiceResource> PostInvoicesAsync(string company_id, ServiceInvoiceIssueMessage item, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/serviceinvoices?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            request_.Content.Headers.ContentType.MediaType = "application/json";
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "202")
            {
                ServiceInvoiceResource result_ = default(ServiceInvoiceResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceInvoiceResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length).Replace("Undefined, LegalPerson, Company", "Company").Replace("Undefined, LegalPerson", "Company").Replace("Undefined, NaturalPerson", "NaturalPerson"));
                    else
                        result_ = default(ServiceInvoiceResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "408")
            {
                throw new SwaggerException("Tempo de reposta do servidor excedeu o limite", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(ServiceInvoiceResource);
        }
        
        /// <summary>Get service Invoice</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>Get service Invoice by id</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<ServiceInvoiceResource> GetInvoicesAsync(string company_id, string id)
        {
            return GetInvoicesAsync(company_id, id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Get service Invoice</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>Get service Invoice by id</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<ServiceInvoiceResource> GetInvoicesAsync(string company_id, string id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/serviceinvoices/{id}?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                ServiceInvoiceResource result_ = default(ServiceInvoiceResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceInvoiceResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length).Replace("Undefined, LegalPerson, Company", "Company").Replace("Undefined, LegalPerson", "Company").Replace("Undefined, NaturalPerson", "NaturalPerson"));
                    else
                        result_ = default(ServiceInvoiceResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(ServiceInvoiceResource);
        }
        
        /// <summary>Cancel service Invoice</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>Cancel service Invoice</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<string> DeleteInvoicesAsync(string company_id, string id)
        {
            return DeleteInvoicesAsync(company_id, id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Cancel service Invoice</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>Cancel service Invoice</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<string> DeleteInvoicesAsync(string company_id, string id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/serviceinvoices/{id}?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("DELETE");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200" || status_ == "202")
            {
                string result_ = default(string);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(string);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "408")
            {
                throw new SwaggerException("Tempo de reposta do servidor excedeu o limite", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(string);
        }
        
        /// <summary>Enviar e-mail</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">Id</param>
        /// <returns>Email enviado com sucesso</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<string> SendEmailInvoicesAsync(string company_id, string id)
        {
            return SendEmailInvoicesAsync(company_id, id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Enviar e-mail</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">Id</param>
        /// <returns>Email enviado com sucesso</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<string> SendEmailInvoicesAsync(string company_id, string id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/serviceinvoices/{id}/sendemail?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Content = new System.Net.Http.StringContent(string.Empty);
            request_.Method = new System.Net.Http.HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                string result_ = default(string);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(string);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "408")
            {
                throw new SwaggerException("Tempo de reposta do servidor excedeu o limite", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(string);
        }
        
        /// <summary>Obter documento service Invoice em PDF</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>PDF obtido com sucesso</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<byte[]> GetDocumentPdfInvoicesAsync(string company_id, string id)
        {
            return GetDocumentPdfInvoicesAsync(company_id, id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Obter documento service Invoice em PDF</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>PDF obtido com sucesso</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<byte[]> GetDocumentPdfInvoicesAsync(string company_id, string id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/serviceinvoices/{id}/pdf?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                byte[] result_ = default(byte[]);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = responseData_;
                    else
                        result_ = default(byte[]);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new SwaggerException("N\u00E3o foi possivel o download", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "408")
            {
                throw new SwaggerException("Tempo de reposta do servidor excedeu o limite", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(byte[]);
        }
        
        /// <summary>Obter documento service Invoice em XML</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>XML obtido com sucesso</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<byte[]> GetDocumentXmlInvoicesAsync(string company_id, string id)
        {
            return GetDocumentXmlInvoicesAsync(company_id, id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Obter documento service Invoice em XML</summary>
        /// <param name="company_id">The company_id</param>
        /// <param name="id">The id</param>
        /// <returns>XML obtido com sucesso</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<byte[]> GetDocumentXmlInvoicesAsync(string company_id, string id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/serviceinvoices/{id}/xml?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            if (id == null)
                throw new System.ArgumentNullException("id");
            else
                url_ = url_.Replace("{id}", System.Uri.EscapeDataString(id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                byte[] result_ = default(byte[]);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = responseData_;
                    else
                        result_ = default(byte[]);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new SwaggerException("N\u00E3o foi possivel o download", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "408")
            {
                throw new SwaggerException("Tempo de reposta do servidor excedeu o limite", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(byte[]);
        }
        
        /// <summary>Pull NF da Prefeitura</summary>
        /// <param name="company_id">Company id</param>
        /// <param name="dateRange">The dateRange</param>
        /// <returns>Processando a requisição</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<string> PullProcessInvoicesAsync(string company_id, DateRange dateRange)
        {
            return PullProcessInvoicesAsync(company_id, dateRange, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Pull NF da Prefeitura</summary>
        /// <param name="company_id">Company id</param>
        /// <param name="dateRange">The dateRange</param>
        /// <returns>Processando a requisição</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<string> PullProcessInvoicesAsync(string company_id, DateRange dateRange, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/companies/{company_id}/serviceinvoices/pull?" + AuthorizationKeyNfeIo);
            if (company_id == null)
                throw new System.ArgumentNullException("company_id");
            else
                url_ = url_.Replace("{company_id}", System.Uri.EscapeDataString(company_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(dateRange));
            request_.Content.Headers.ContentType.MediaType = "application/json";
            request_.Method = new System.Net.Http.HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                string result_ = default(string);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(string);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(string);
        }
        
        /// <summary>Get AuthorizationKeyNfeIo</summary>
        public string AuthorizationKeyNfeIo { get; set; }
        
        /// <summary>Get BaseUrlNfeIo</summary>
        public string BaseUrlNfeIo { get; set; }
        
        /// <summary>Get registered webhooks</summary>
        /// <returns>Webhooks returned</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<WebhookCollectionResource> GetAllWebhooksAsync()
        {
            return GetAllWebhooksAsync(System.Threading.CancellationToken.None);
        }
        
        /// <summary>Get registered webhooks</summary>
        /// <returns>Webhooks returned</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<WebhookCollectionResource> GetAllWebhooksAsync(System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/hooks?" + AuthorizationKeyNfeIo);
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                WebhookCollectionResource result_ = default(WebhookCollectionResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<WebhookCollectionResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(WebhookCollectionResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da conta n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(WebhookCollectionResource);
        }
        
        /// <summary>Add webhook</summary>
        /// <param name="item">Instância de webhook</param>
        /// <returns>Webhook created</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<WebhookSingleResource> PostWebhooksAsync(WebhookResource item)
        {
            return PostWebhooksAsync(item, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Add webhook</summary>
        /// <param name="item">Instância de webhook</param>
        /// <returns>Webhook created</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<WebhookSingleResource> PostWebhooksAsync(WebhookResource item, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/hooks?" + AuthorizationKeyNfeIo);
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            request_.Content.Headers.ContentType.MediaType = "application/json";
            request_.Method = new System.Net.Http.HttpMethod("POST");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                WebhookSingleResource result_ = default(WebhookSingleResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<WebhookSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(WebhookSingleResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da empresa n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "409")
            {
                throw new SwaggerException("Webhook duplicado", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(WebhookSingleResource);
        }
        
        /// <summary>Get webhook</summary>
        /// <param name="hook_id">The hook_id</param>
        /// <returns>Webhook returned</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<WebhookSingleResource> GetWebhooksAsync(int hook_id)
        {
            return GetWebhooksAsync(hook_id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Get webhook</summary>
        /// <param name="hook_id">The hook_id</param>
        /// <returns>Webhook returned</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<WebhookSingleResource> GetWebhooksAsync(int hook_id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/hooks/{hook_id}?" + AuthorizationKeyNfeIo);
            url_ = url_.Replace("{hook_id}", System.Uri.EscapeDataString(hook_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("GET");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                WebhookSingleResource result_ = default(WebhookSingleResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<WebhookSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(WebhookSingleResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da empresa n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new SwaggerException("Webhook n\u00E3o foi encontrada", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(WebhookSingleResource);
        }
        
        /// <summary>Update webhook</summary>
        /// <param name="hook_id">The hook_id</param>
        /// <param name="item">Instância de webhook</param>
        /// <returns>Webhook updated</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<WebhookSingleResource> PutWebhooksAsync(int hook_id, WebhookResource item)
        {
            return PutWebhooksAsync(hook_id, item, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Update webhook</summary>
        /// <param name="hook_id">The hook_id</param>
        /// <param name="item">Instância de webhook</param>
        /// <returns>Webhook updated</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<WebhookSingleResource> PutWebhooksAsync(int hook_id, WebhookResource item, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/hooks/{hook_id}?" + AuthorizationKeyNfeIo);
            url_ = url_.Replace("{hook_id}", System.Uri.EscapeDataString(hook_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(item));
            request_.Content.Headers.ContentType.MediaType = "application/json";
            request_.Method = new System.Net.Http.HttpMethod("PUT");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                WebhookSingleResource result_ = default(WebhookSingleResource);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<WebhookSingleResource>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(WebhookSingleResource);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da empresa n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new SwaggerException("Webhook ou Conta n\u00E3o foi encontrada", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(WebhookSingleResource);
        }
        
        /// <summary>Remove webhook</summary>
        /// <param name="hook_id">The hook_id</param>
        /// <returns>Webhook removed</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        public System.Threading.Tasks.Task<object> DeleteWebhooksAsync(int hook_id)
        {
            return DeleteWebhooksAsync(hook_id, System.Threading.CancellationToken.None);
        }
        
        /// <summary>Remove webhook</summary>
        /// <param name="hook_id">The hook_id</param>
        /// <returns>Webhook removed</returns>
        /// <exception cref="NFe.IO.Service.SwaggerException">Represents the base class for all exceptions in the client</exception>
        private async System.Threading.Tasks.Task<object> DeleteWebhooksAsync(int hook_id, System.Threading.CancellationToken cancellationToken)
        {
            var url_ = string.Format("{0}/{1}", BaseUrlNfeIo, "v1/hooks/{hook_id}?" + AuthorizationKeyNfeIo);
            url_ = url_.Replace("{hook_id}", System.Uri.EscapeDataString(hook_id.ToString()));
            using var client_ = new System.Net.Http.HttpClient();
            using var request_ = new System.Net.Http.HttpRequestMessage();
            request_.Method = new System.Net.Http.HttpMethod("DELETE");
            request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            using var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            var responseData_ = await response_.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var status_ = ((int)response_.StatusCode).ToString();
            if (status_ == "200")
            {
                object result_ = default(object);
                try
                {
                    if (responseData_.Length != 0)
                        result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(System.Text.Encoding.UTF8.GetString(responseData_, 0, responseData_.Length));
                    else
                        result_ = default(object);
                    return result_;
                }
                catch (System.Exception exception)
                {
                    throw new SwaggerException("Could not deserialize the response body.", status_, responseData_, exception);
                }
            }
            else
            if (status_ == "400")
            {
                throw new SwaggerException("Algum parametro informado n\u00E3o é v\u00E1lido", status_, responseData_, null);
            }
            else
            if (status_ == "401")
            {
                throw new SwaggerException("API Key da empresa n\u00E3o é valida", status_, responseData_, null);
            }
            else
            if (status_ == "404")
            {
                throw new SwaggerException("Webhook ou Conta n\u00E3o foi encontrada", status_, responseData_, null);
            }
            else
            if (status_ == "500")
            {
                throw new SwaggerException("Erro no processamento", status_, responseData_, null);
            }
            else
            if (status_ != "200" && status_ != "204")
            {
                throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, null);
            }
            return default(object);
        }
    
    }
}
