/*
 * Wraps an NFe.IO client that is taken from the IoC container and given its base URL and
 * authorization key from settings on first use. Each wrapper starts an async client call, blocks
 * on it with Task.WaitAll and returns the task, which has already finished. CreateNfSeSingle
 * builds an NFS-e issue message from a company's tax number, first address, payment rule and
 * branch-specific settings, sends it through PostInvoicesById, saves a SingleServiceInvoice record
 * and writes a contract log entry. It returns false, with a log entry or a status message, when a
 * step fails.
 */
using Payment.API.NFe.IO;
using Payment.API.NFe.IO.Service;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Logic.Vindi
{
    class NfeIoService : INfeIoService
    {
        /// <summary>
        /// Resolved from the container again on every access rather than cached.
        /// </summary>
        Setting.ISettingService SettingService { get { return Infrastructure.IoC.Resolve<Setting.ISettingService>(); } }

        #region NfeIO

        /// <summary>
        /// Stays null until NfeIo is first read; after that the same configured instance is reused.
        /// </summary>
        private ISystemNfeIO _nfeio;

        public ISystemNfeIO NfeIo
        {
            get
            {
                if (_nfeio == null)
                {
                    _nfeio = Infrastructure.IoC.Resolve<ISystemNfeIO>();
                    // Settings are read only when the client is created, so later setting changes
                    // do not reach this instance.
                    _nfeio.BaseUrlNfeIo = SettingService.GetSettingValue("NfeIO.BaseURL");
                    _nfeio.AuthorizationKeyNfeIo = SettingService.GetSettingValue("NfeIO.AuthorizationKey");
                }

                return _nfeio;
            }
        }


        /// <summary>
        /// Blocks until the download ends; if the call fails, Task.WaitAll throws an
        /// AggregateException instead of returning a faulted task.
        /// </summary>
        public Task<byte[]> GetNfseDocumentPdf(string nfeIoId, string id)
        {
            Task<byte[]> _tStatus = null;
            _tStatus = NfeIo.GetDocumentPdfInvoicesAsync(nfeIoId, id);
            Task.WaitAll(_tStatus);
            return _tStatus;
        }

        public Task<byte[]> GetNfseDocumentXml(string nfeIoId, string id)
        {
            Task<byte[]> _tStatus = null;
            _tStatus = NfeIo.GetDocumentXmlInvoicesAsync(nfeIoId, id);
            Task.WaitAll(_tStatus);
            return _tStatus;
        }

        public Task<string> SendEmailInvoice(string nfeIoId, string id)
        {
            Task<string> _tStatus = null;
            _tStatus = NfeIo.SendEmailInvoicesAsync(nfeIoId, id);
            Task.WaitAll(_tStatus);
            return _tStatus;
        }

        public Task<ServiceInvoiceCollectionResource> GetInvoicesByCompId(string company_id, int? pageCount, int? pageIndex)
        {
            Task<ServiceInvoiceCollectionResource> _tStatus = null;
            _tStatus = NfeIo.GetAllInvoicesAsync(company_id, pageCount, pageIndex);
            Task.WaitAll(_tStatus);
            return _tStatus;
        }

        public Task<ServiceInvoiceResource> GetInvoiceById(string companyId, string invoiceId)
        {
            Task<ServiceInvoiceResource> _tStatus = null;
            _tStatus = NfeIo.GetInvoicesAsync(companyId, invoiceId);
            Task.WaitAll(_tStatus);
            return _tStatus;
        }

        public void DeleteInvoiceById(string companyId, string invoiceId)
        {
            // Returns nothing; the method only returns after the delete call has finished.
            Task.WaitAll(NfeIo.DeleteInvoicesAsync(companyId, invoiceId));
        }

        //n-fse
        public bool CreateNfSeSingle(Data.Company comp, Data.Customer currentCustomer, string nfeioId, string descriptionNfse, string valueNfse, string valueIssAmountWithHeld, out string status, out string singleServiceInvoiceId)
        {
            singleServiceInvoiceId = string.Empty;
            status = string.Empty;

            Task<ServiceInvoiceResource> _tStatus = null;

            try
            {
                ServiceInvoiceIssueMessage message = new ServiceInvoiceIssueMessage();

                message.Borrower.Name = comp.SocialName;

                // The billing tax number is preferred, and the company's CNPJorCPF is used when it
                // is null or empty.
                string cnpj = (string.IsNullOrEmpty(comp.CNPJorCPFForBilling) ? comp.CNPJorCPF : comp.CNPJorCPFForBilling);

                // The tax number is turned into a double, so it must be digits only; punctuation
                // such as dots or slashes throws, which lands in the catch block and returns
                // false.
                message.Borrower.FederalTaxNumber = Convert.ToDouble(cnpj);
                // Only the first address is used; a company with no addresses throws here and ends
                // in the catch block.
                var address = comp.Addresses.First();
                var municipioCode = Logic.Infrastructure.IoC.Resolve<Users.ICompanyService>().CompanyMunicipioCode(address.City, address.State);
                // A code of zero means the city and state pair did not match, so this returns
                // early with a status message, before any invoice is sent.
                if (municipioCode == 0)
                {
                    status = "Por favor verifique se o nome da cidade está correto (com acentos) e se está na UF certa.";
                    return false;
                }

                message.Borrower.Address.City.Name = address.City;
                message.Borrower.Address.City.Code = municipioCode.ToString();
                message.Borrower.Address.AdditionalInformation = address.Street2;
                message.Borrower.Address.Country = "BRA";
                message.Borrower.Address.District = address.Neighborhood;
                message.Borrower.Address.Number = address.Number;
                message.Borrower.Address.PostalCode = address.ZipCode;
                message.Borrower.Address.State = address.State;
                message.Borrower.Address.Street = address.Street1;
                message.Borrower.MunicipalTaxNumber = string.Empty;

                var pay = Logic.Infrastructure.IoC.Resolve<Logic.Payment.IBillingServiceV2>().GetPaymentRule((int)comp.PaymentRulesId);
                message.Borrower.Email = pay.VindiEmails1;
                message.IssuedOn = DateTime.Now;
                // The settings key is built from the branch, e.g. BranchID 3 reads
                // "Contract.Vindi.ServiceCode.Branch.3"; the description prefix below follows the
                // same pattern.
                message.CityServiceCode = SettingService.GetSettingValue(string.Format("Contract.Vindi.ServiceCode.Branch.{0}", comp.BranchID));

                message.Description = SettingService.GetSettingValue(string.Format("Contract.Vindi.DescriptionPrefix.Branch.{0}", comp.BranchID)) + descriptionNfse;
                double amount;
                // Turns Brazilian currency text into a number: "R$ 1.234,56" loses spaces, "R$"
                // and thousands dots to give "1234,56", then the comma becomes a dot, giving
                // 1234.56. Text that does not parse throws and is handled by the catch block.
                amount = double.Parse(valueNfse.Replace(" ", string.Empty).Replace("R$", string.Empty).Replace(".", string.Empty).Replace(",", "."), CultureInfo.InvariantCulture);

                message.ServicesAmount = amount;

                string valueIssAmountWithHeldResult = valueIssAmountWithHeld.Replace(" ", string.Empty).Replace("R$", string.Empty).Replace(".", string.Empty).Replace(",", ".");
                double retorno = 0;
                // Parsed leniently, and ISS withholding is set only for a positive value; "R$
                // 0,00" or text that does not parse leaves it unset.
                if (double.TryParse(valueIssAmountWithHeldResult, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out retorno))
                {
                    if (retorno > 0)
                    {
                        message.IssAmountWithheld = retorno;
                    }
                }


                // Blocks until the invoice is posted; the returned resource's Id becomes the
                // stored NFS-e id.
                _tStatus = PostInvoicesById(nfeioId, message);

                //salvar na tabela - SingleServiceInvoice
                var ssi = new Data.SingleServiceInvoice()
                {
                    CompanyID = comp.CompanyID,
                    VindiBillingId = null,
                    CreatedOn = DateTime.Now,
                    NfseIdNfeIo = _tStatus.Result.Id

                };

                // The saved record has no Vindi billing id, and the id returned through the out
                // parameter is read from the saved record.
                var insert = Logic.Infrastructure.IoC.Resolve<Logic.Payment.IBillingServiceV2>().SaveServiceInvoice(ssi);
                singleServiceInvoiceId = insert.NfseIdNfeIo;

                //gravar log
                var logMessage = string.Format("{0} - {1}, {2}: ", DateTime.Now, comp.CompanyID, currentCustomer.Name)
                    + string.Format("NFS-e Criada (NFS-e: {0}) - ", _tStatus.Result.Id);

                if (_tStatus.Exception != null)
                {
                    logMessage += string.Format("Exception: {0}", _tStatus.Exception.Message);
                }

                // The company id is converted to int because the contract log is keyed by an
                // integer id.
                Logic.Infrastructure.IoC.Resolve<Logic.Logging.ICompanyContractLogService>().AddCompanyContractLog(Convert.ToInt32(comp.CompanyID), logMessage);

                // On success status stays empty; only the municipality check fills it.
                return true;
            }
            catch (Exception e)
            {
                // Failures are reported only through this log entry; the caller gets false with an
                // empty status.
                var errorMessage = string.Format("{0} - {1}, {2}: ", DateTime.Now, comp.CompanyID, currentCustomer.Name)
                    + string.Format("Erro NFS-e (NFS-e: {0}) - ", _tStatus != null ? _tStatus.Result.Id : string.Empty)
                    + e.Message;

                Logic.Infrastructure.IoC.Resolve<Logic.Logging.ICompanyContractLogService>().AddCompanyContractLog(Convert.ToInt32(comp.CompanyID), errorMessage);

                return false;
            }
        }

        /// <summary>
        /// company_id is the NFe.IO company that issues the invoice, not the local CompanyID.
        /// </summary>
        public Task<ServiceInvoiceResource> PostInvoicesById(string company_id, ServiceInvoiceIssueMessage item)
        {
            Task<ServiceInvoiceResource> _tStatus = null;
            _tStatus = NfeIo.PostInvoicesAsync(company_id, item);
            Task.WaitAll(_tStatus);
            return _tStatus;
        }

        //prefeituras
        public Task<CompanySingleResource> GetCompaniesByCompIdOrCnpj(string company_id_or_tax_number)
        {
            // The single argument is passed to the client unchanged, whether it holds a company id
            // or a tax number.
            Task<CompanySingleResource> _tStatus = null;
            _tStatus = NfeIo.GetCompaniesAsync(company_id_or_tax_number);
            Task.WaitAll(_tStatus);
            return _tStatus;
        }
        #endregion
    }
}
