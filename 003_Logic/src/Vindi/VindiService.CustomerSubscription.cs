/*
 * Keeps a company's Vindi customer record, its subscription and its per-module product items in
 * step with local company, payment-rule and contracted-plan data. Each request sent through
 * VindiPayment here uses the integration code read from the setting
 * "Contract.Vindi.IntegrationCode.Branch.{BranchID}" and is followed by Task.WaitAll, so every
 * method runs synchronously and sees results or exceptions inline. Customer registration and
 * update build the same payload from the company, its PaymentRule and its stored address; the
 * update path reuses existing Vindi phone ids by position and deletes dropped phones with separate
 * PUTs first. Subscription creation and update pick the payment method from
 * company.VindiCurrentPaymentProfileID, and the product item methods either activate a module's
 * item at its plan price or set it inactive.
 */
using Logic.Data;
using Logic.Setting;
using Logic.Utils;
using Logic.Users;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Invoices;
using Payment.API.Vindi.Data.PaymentProfiles;
using Payment.API.Vindi.Data.Plan;
using Payment.API.Vindi.Data.ProductItems;
using Payment.API.Vindi.Data.Product;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Services;
using Metadata = Payment.API.Vindi.Services.SystemPaymentVindi.Metadata;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Logic.Plan;

namespace Logic.Vindi
{
    public partial class VindiService : IVindiService
    {
        #region Métodos Específicos Para Inserir na Fila
        /// <summary>
        /// Fetches the subscription by its Vindi id and waits for it before returning, so callers
        /// get a task that has already finished and can read .Result without blocking again.
        /// </summary>
        private Task<SubscriptionsSingleResource> GetSubscriptionsById(Company company, string mainSubsId)
        {
            //buscando pelo id externo que fica guardado na própria Vindi
            var cofreResult = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).GetSubscriptionAsync(mainSubsId);
            // A failed request surfaces here as an AggregateException thrown by Task.WaitAll, not
            // at the caller's later .Result access.
            Task.WaitAll(new[] { cofreResult });

            return cofreResult;
        }

        /// <summary>
        /// Takes the task produced by GetSubscriptionsById and reads its Result, so that task must
        /// have completed successfully; a subscription already in status "canceled" gets no delete
        /// request, which makes repeated calls harmless.
        /// </summary>
        private void CancelSubscriptionsById(Company company, Task<SubscriptionsSingleResource> cofreResult)
        {
            //Se o produto já estiver cancelado, não fazemos nada
            if (cofreResult.Result.Subscriptions.Status != "canceled")
            {
                // The same false and empty-string arguments are passed to every
                // DeleteSubscriptionAsync call in this file.
                var iuguSubscDeleted = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).DeleteSubscriptionAsync(cofreResult.Result.Subscriptions.Id.ToString(), false, "");
                Task.WaitAll(new[] { iuguSubscDeleted });
            }
        }

        /// <summary>
        /// Overload for a subscription resource already in hand; the same "canceled" guard is
        /// written as an early return.
        /// </summary>
        private void CancelSubscriptionsById(Company company, SubscriptionsResource cofreResult)
        {
            //Se o produto já estiver cancelado, não fazemos nada
            if (cofreResult.Status == "canceled") return;
            var iuguSubscDeleted = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).DeleteSubscriptionAsync(cofreResult.Id.ToString(), false, "");
            Task.WaitAll(new[] { iuguSubscDeleted });
        }


        /// <summary>
        /// Posts the company as a new Vindi customer and returns the completed task when the
        /// response carries a non-empty client id, otherwise null. On any exception it records the
        /// error against the company, puts the message plus vindi.ResponseStr into status and
        /// returns null; status stays empty on success and on the no-id path.
        /// </summary>
        private Task<ClientSingleResource> RegisterCompanyVindi(Company company, PaymentRule paymentRules, out string status)
        {
            status = string.Empty;
            try
            {
                var customer = new ClientResourcePost();
                var address = new global::Payment.API.Vindi.Data.Customers.Address();
                PhonePost phone;
                var metadata = new Metadata();

                customer.Name = company.SocialName;
                var email = string.Empty;
                if (!string.IsNullOrEmpty(paymentRules.VindiEmails1))
                {
                    email = paymentRules.VindiEmails1;
                }
                if (!string.IsNullOrEmpty(paymentRules.VindiEmails2))
                {
                    metadata.Email_cc = paymentRules.VindiEmails2;
                }
                if (!string.IsNullOrEmpty(paymentRules.VindiEmails3))
                {
                    metadata.Email_cc += "," + paymentRules.VindiEmails3;
                }
                if (!string.IsNullOrEmpty(paymentRules.VindiEmails4))
                {
                    metadata.Email_cc += "," + paymentRules.VindiEmails4;
                }

                customer.Email = email;
                // The bank-slip due day travels in metadata and is taken from BillDays for these
                // payment rules.
                metadata.BankSlipDueDay = BillDays(paymentRules);
                customer.RegistryCode = company.CnpjorCpfPrimaryOrSecundary();
                customer.Code =  null;
                customer.Notes = paymentRules.VindObs;

                //Address

                var adressData = GetAdressByCompId(company.CompanyID);

                address.Street = adressData.Street1;
                address.AdditionalDetails = adressData.Street2;
                address.Number = adressData.Number;
                address.ZipCode = adressData.ZipCode;
                address.City = adressData.City;
                address.State = adressData.State;
                address.Neighborhood = adressData.Neighborhood;
                // Address fields are copied one to one from the record returned by
                // GetAdressByCompId, with the country fixed to "BR".
                address.Country = "BR";

                var phones = new List<PhonePost>();
                //Phones
                if (!string.IsNullOrEmpty(paymentRules.VindiPhones1))
                {
                    phone = new PhonePost();
                    // The type is decided on the raw input, before it is reduced by
                    // Common.EnsureNumericOnly, so punctuation counts. A value of length 13, or
                    // one whose fifth character is not "9", is a landline. Example:
                    // "(11)3456-7890" has length 13, so landline; "(11)98765-4321" has length 14
                    // and "9" at index 4, so mobile.
                    if (paymentRules.VindiPhones1.Length == 13 || paymentRules.VindiPhones1.Substring(4,1) != "9")
                    { phone.PhoneType = "landline"; }
                    else
                    { phone.PhoneType = "mobile"; };
                    // The number sent is "55" followed by the output of Common.EnsureNumericOnly
                    // on the raw input.
                    phone.Number = "55" + Common.EnsureNumericOnly(paymentRules.VindiPhones1);
                                 
                    phones.Add(phone);
                }
                // Phones 2 and 3 follow the same rules; each non-empty slot adds one entry in
                // order and empty slots are skipped, so the list holds zero to three phones.
                if (!string.IsNullOrEmpty(paymentRules.VindiPhones2))
                {
                    phone = new PhonePost();
                    ;
                    if (paymentRules.VindiPhones2.Length == 13 || paymentRules.VindiPhones2.Substring(4, 1) != "9")
                    { phone.PhoneType = "landline"; }
                    else
                    { phone.PhoneType = "mobile"; };
                    phone.Number = "55" + Common.EnsureNumericOnly(paymentRules.VindiPhones2);


                    phones.Add(phone);
                }
                if (!string.IsNullOrEmpty(paymentRules.VindiPhones3))
                {
                    phone = new PhonePost();
                    ;
                    if (paymentRules.VindiPhones3.Length == 13 || paymentRules.VindiPhones3.Substring(4, 1) != "9")
                    { phone.PhoneType = "landline"; }
                    else
                    { phone.PhoneType = "mobile"; };
                    phone.Number = "55" + Common.EnsureNumericOnly(paymentRules.VindiPhones3);


                    phones.Add(phone);
                }

                customer.Address = address;
                customer.Phone = phones;
                customer.Metadata = metadata;

                //Enviando clientes para vindi
                var result = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PostCustomerAsync(customer);
                Task.WaitAll(new[] { result });

                // A response with a client id counts as success; the task itself is returned so
                // the caller reads the created customer from Result.
                if (!string.IsNullOrEmpty(result.Result.Clients.Id.ToString()))
                {
                    return result;
                }
  
            } catch (Exception ex)
            {
                // Exceptions from the awaited request reach here wrapped by Task.WaitAll in an
                // AggregateException, so InnerException holds the underlying API error; for an
                // exception thrown directly, InnerException can be null and the saved message is
                // then null.
                CompService.SaveStatusErroVindiSync(company.CompanyID, ex.InnerException?.Message);
                status = ex.InnerException?.Message + " - " + vindi.ResponseStr;
                return null;
            }

            return null;
        }
        /// Update Customer Persist contacts
        private Task<ClientSingleResource> UpdateCompanyVindi(ClientResource vindiCompany, Company company, PaymentRule paymentRules, out string status)
        {
            // Sends a PUT for the existing customer vindiCompany.Id, using the same name, email,
            // metadata and address mapping as RegisterCompanyVindi. Phones come from
            // UpdatePhonelist so that existing Vindi phone ids are reused. The return value and
            // status follow the same rules as registration.
            status = string.Empty;
            try
            {
                var customer = new ClientResourcePut();
                var address = new global::Payment.API.Vindi.Data.Customers.Address();
                var metadata = new Metadata();

                customer.Name = company.SocialName;
                var email = string.Empty;
                if (!string.IsNullOrEmpty(paymentRules.VindiEmails1))
                {  email = paymentRules.VindiEmails1; }
                customer.Email = email;
                metadata.BankSlipDueDay = BillDays(paymentRules);
                // Email_cc is set to empty before anything is appended, so a company with no CC
                // emails sends an empty value rather than leaving the field unassigned.
                metadata.Email_cc = string.Empty;
                if (!string.IsNullOrEmpty(paymentRules.VindiEmails2))
                { metadata.Email_cc =  paymentRules.VindiEmails2; }
                if (!string.IsNullOrEmpty(paymentRules.VindiEmails3))
                { metadata.Email_cc  += "," + paymentRules.VindiEmails3; }
                if (!string.IsNullOrEmpty(paymentRules.VindiEmails4))
                { metadata.Email_cc  += "," + paymentRules.VindiEmails4; }

                customer.RegistryCode = company.CnpjorCpfPrimaryOrSecundary();
                customer.Code = null;
                customer.Notes = paymentRules.VindObs;

                //Address

                var adressData = GetAdressByCompId(company.CompanyID);

                address.Street = adressData.Street1;
                address.AdditionalDetails = adressData.Street2;
                address.Number = adressData.Number;
                address.ZipCode = adressData.ZipCode;
                address.City = adressData.City;
                address.State = adressData.State;
                address.Neighborhood = adressData.Neighborhood;
                address.Country = "BR";

                var phones = UpdatePhonelist(vindiCompany, customer, vindiCompany.Phone, paymentRules.VindiPhones1, paymentRules.VindiPhones2, paymentRules.VindiPhones3, company.BranchID);

                customer.Address = address;
                customer.Phone = phones;
                customer.Metadata = metadata;

                //update
                //Enviando clientes para vindi
                var result =  VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutCustomerAsync(vindiCompany.Id.ToString(), customer);
                Task.WaitAll(new[] { result });


                if (!string.IsNullOrEmpty(result.Result.Clients.Id.ToString()))
                {
                    return result;
                }

            }
            catch (Exception ex)
            {
                CompService.SaveStatusErroVindiSync(company.CompanyID, ex.InnerException?.Message);
                status = ex.InnerException?.Message + " - " + vindi.ResponseStr;
                return null;
            }

            return null;
        }

        /// <summary>
        /// Maps the three phone slots onto the customer's current Vindi phones by position: slot n
        /// takes phoneList[n].Id when such an entry exists, so Vindi updates that entry instead of
        /// adding one. An empty slot with a phone at its index triggers RemovePhone. For slot 1
        /// that happens only when the list has exactly one phone; slots 2 and 3 need Count above
        /// their index. Example: existing [A, B] with phone1 "x" and phone2 empty yields one entry
        /// carrying A's id, and B is removed. phoneList must not be null.
        /// </summary>
        private List<Phone> UpdatePhonelist(ClientResource vindiCompany, ClientResourcePut customer, List<Phone> phoneList, string phone1, string phone2, string phone3, int? branchId)
        {
            var phones = new List<Phone>();
            //Phones
            if (!string.IsNullOrEmpty(phone1)) 
            {
                var phone = new Phone();
                if (phoneList.Count > 0)
                { phone.Id = phoneList[0].Id; }
                // Same landline/mobile rule as in RegisterCompanyVindi, applied to the raw input.
                if (phone1.Length == 13 || phone1.Substring(4, 1) != "9")
                { phone.PhoneType = "landline"; }
                else
                { phone.PhoneType = "mobile"; };
                phone.Number = "55" + Common.EnsureNumericOnly(phone1);

                phones.Add(phone);
            }
            else if (phoneList.Count == 1)
            {
                RemovePhone(customer, phoneList, vindiCompany.Id.ToString(), 0, branchId);
            }
            if (!string.IsNullOrEmpty(phone2))
            {
                var phone = new Phone();
                // Reusing the id at index 1 ties this slot to the customer's second stored phone,
                // whatever number it held before.
                if (phoneList.Count > 1)
                { phone.Id = phoneList[1].Id; }
                if ((phone2.Length == 13 || phone2.Substring(4, 1) != "9"))
                { phone.PhoneType = "landline"; }
                else
                { phone.PhoneType = "mobile"; };
                phone.Number = "55" + Common.EnsureNumericOnly(phone2);


                phones.Add(phone);
            }
            else if (phoneList.Count > 1)
            {
                RemovePhone(customer, phoneList, vindiCompany.Id.ToString(), 1, branchId);
            }
            if (!string.IsNullOrEmpty(phone3))
            {
                var phone = new Phone();
                if (phoneList.Count > 2)
                { phone.Id = phoneList[2].Id; }
                if ( (phone3.Length == 13 || phone3.Substring(4, 1) != "9"))
                { phone.PhoneType = "landline"; }
                else
                { phone.PhoneType = "mobile"; };
                phone.Number = "55" + Common.EnsureNumericOnly(phone3);


                phones.Add(phone);
            }
            else if (phoneList.Count > 2)
            {
                RemovePhone(customer, phoneList, vindiCompany.Id.ToString(), 2, branchId);
            }

            return phones;
        }

        /// <summary>
        /// Sends its own PUT for customer idCompany whose phone list is only a copy of
        /// phoneList[count] with Destroy "1". The PUT also carries whatever else is already set on
        /// customer: when called from UpdateCompanyVindi that is name, email, registry code and
        /// notes, but not yet address or metadata. A null branchId becomes empty text in the
        /// setting key.
        /// </summary>
        private void RemovePhone(ClientResourcePut customer, List<Phone> phoneList, string idCompany, int count, int? branchId)
        {
            customer.Phone = new List<Phone>();
            var phone = new Phone();

            phone.Id = phoneList[count].Id;
            phone.PhoneType = phoneList[count].PhoneType;
            phone.Number = phoneList[count].Number;
            phone.Extension = phoneList[count].Extension;
            // The entry is identified by the existing id, and its type, number and extension are
            // copied unchanged, so the request differs from the stored phone only in the Destroy
            // flag.
            phone.Destroy = "1";

            customer.Phone.Add(phone);
            
            var result = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}")).PutCustomerAsync(idCompany, customer);
            Task.WaitAll(new[] { result });

        }

        /// <summary>
        /// Updates subscription subscriptionsFull.Id with its payment method, billing trigger day
        /// and DescNfse metadata, then reconciles its state: it cancels the subscription when the
        /// company should not be billed and reactivates a canceled one when activateOrreactivate is
        /// set and the company qualifies. It returns true after those calls, or false with status
        /// set when profile value 10 finds no active payment profile or any exception occurs.
        /// </summary>
        private bool PutSubscription(SubscriptionsResource subscriptionsFull, Company company, PaymentRule paymentRules, int dayOfBillCreation, bool activateOrreactivate, out string status)
        {
            status = string.Empty;
            try
            {
                var subscription = new SubscriptionsResourcePut();

                // With VindiCurrentPaymentProfileID 0, the method code comes from a branch setting
                // whose key depends on NeedsInvoice. Example: branch 3 with NeedsInvoice true
                // reads "Contract.CompanyDefault.PaymentMethod3" (no dot before the branch id);
                // with it false it reads "Contract.CompanyDefault.WithoutNfse.PaymentMethod3".
                if (company.VindiCurrentPaymentProfileID == 0)
                {
                    subscription.PaymentMethodCode = SettingService.GetSettingValue(paymentRules.NeedsInvoice ?
                        $"Contract.CompanyDefault.PaymentMethod{company.BranchID}"
                        : $"Contract.CompanyDefault.WithoutNfse.PaymentMethod{company.BranchID}");

                    subscription.BillingTriggerDay = dayOfBillCreation;
                }

                // With value 10 the method is "credit_card", the trigger day is PayDay, and the
                // first active payment profile returned is attached by id. Any value other than 0
                // or 10 leaves method and trigger day unassigned in this PUT.
                if (company.VindiCurrentPaymentProfileID == 10)
                {
                    subscription.PaymentMethodCode = "credit_card";
                    subscription.BillingTriggerDay = paymentRules.PayDay;
                    // The filter is URL-encoded (%3D is "=", %20 is a space), so it reads
                    // customer_id=<VindiCompanyID> status=active.
                    var query = $"customer_id%3D{company.VindiCompanyID}%20status%3Dactive";
                    var vindiPaymentProfile = GetPaymentProfileByQuery(company.BranchID.Value, query);
                    if (vindiPaymentProfile.Result.PaymentProfiles.Count > 0)
                    {
                        var paymentProfilePost = new PaymentProfilePost();
                        paymentProfilePost.Id = vindiPaymentProfile.Result.PaymentProfiles[0].Id;
                        subscription.paymentProfile = paymentProfilePost;
                    }
                    else
                    {
                        status = "Cliente não possui perfil de pagamento cadastrado.";
                        return false;
                    }
                }

                // A null ExternalCode is sent as an empty description rather than omitted.
                var metadata = new Metadata { DescNfse = paymentRules.ExternalCode ?? string.Empty };
                subscription.Metadata = metadata;

                var result = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutSubscriptionAsync(subscriptionsFull.Id.ToString(), subscription);
                Task.WaitAll(new[] { result });

                // Both this check and the reactivation below use the status read before the PUT,
                // not a refreshed one.
                if (!company.Active || company.Cancelled || !company.BillingManagedOnConsole)
                {
                    if (subscriptionsFull.Status != "canceled")
                    {
                        var subscCanceled = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).DeleteSubscriptionAsync(subscriptionsFull.Id.ToString(), false, "");
                        Task.WaitAll(new[] { subscCanceled });

                    }
                }

                // Reactivation needs every condition, and they are the opposite of the cancel
                // conditions above, so at most one of the two blocks runs. The single & between
                // Active and activateOrreactivate evaluates both operands but gives the same
                // result as && for these bools.
                if (subscriptionsFull.Status == "canceled" && company.Active & activateOrreactivate && !company.Cancelled && company.BillingManagedOnConsole && !paymentRules.IsBankDepositOrManualNFSe())
                {
                    var subscCanceled = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).ReactivateAsync(subscriptionsFull.Id.ToString());
                    Task.WaitAll(new[] { subscCanceled });

                }

                return true;
            }
            catch (Exception ex)  
            {

                CompService.SaveStatusErroVindiSync(company.CompanyID, ex.InnerException?.Message);
                status = ex.InnerException?.Message + " - " + vindi.ResponseStr;
                return false;
            }
        }

        /// <summary>
        /// Builds and posts a new subscription for the company's Vindi customer and returns true
        /// when the response holds a subscription. There is no try/catch here, so API or lookup
        /// exceptions propagate to the caller, and status is set only when profile value 10 finds
        /// no active payment profile. BranchID must have a value, because BranchID.Value is read
        /// before the plan id.
        /// </summary>
        private bool CreateSubscription(Company company, PaymentRule paymentRules, out string status)
        {
            status = string.Empty;

            //Getting the branch id
            var branchIdAux = company.BranchID ?? default(int);

            //vindi cofre subscriptions object
            var subscriptions = new SubscriptionsResourcePost();

            //quering the vindi api by the company id at vindi side
            var queryCompanyResult = GetCompanyByQuery(company.BranchID.Value, "id%3D" + company.VindiCompanyID);

            // branchIdAux is 0 when BranchID is null, and the plan setting value must parse as an
            // int or Convert.ToInt32 throws.
            subscriptions.PlanId = Convert.ToInt32(SettingService.GetSettingValue($"Contract.Vindi.PlanID.{branchIdAux}"));
            var metadataAux = new Metadata { DescNfse = paymentRules.ExternalCode ?? string.Empty };
            subscriptions.Metadata = metadataAux;
            // The "u" pattern gives universal sortable text (yyyy-MM-dd HH:mm:ssZ) with no
            // time-zone conversion of the value.
            subscriptions.StartAt = String.Format("{0:u}", paymentRules.FirstBillingMonth);
   
            //verificando se cliente tem alguma cobrança paga, se tiver bloqueia o pagamento no mês
            var queryAdj = "customer_id%3D" + company.VindiCompanyID + "%20status%3Dpaid";
            // If the customer already has any paid bill, the start is moved to the current year
            // and month while keeping FirstBillingMonth's day. Example: day 15 becomes day 15 of
            // this month. A day beyond the current month's length makes the DateTime constructor
            // throw ArgumentOutOfRangeException.
            var bilResult = GetBillsByQuery(branchIdAux, queryAdj);
            if (bilResult.Result.Bills.Count > 0) 
            {
                var startDtData = new DateTime(DateTime.Now.Year, DateTime.Now.Month, paymentRules.FirstBillingMonth.Day);
                subscriptions.StartAt = String.Format("{0:u}", startDtData);
            }

            //assing the customer id
            subscriptions.CustomerId = queryCompanyResult.Result.Customers[0].Id;


            // Same payment-method choice as PutSubscription, except that the trigger day for value
            // 0 comes from paymentRules.DayOfBillCreation instead of a parameter.
            if (company.VindiCurrentPaymentProfileID == 0)
            {
                subscriptions.PaymentMethodCode = SettingService.GetSettingValue(paymentRules.NeedsInvoice ?
                        $"Contract.CompanyDefault.PaymentMethod{company.BranchID}"
                        : $"Contract.CompanyDefault.WithoutNfse.PaymentMethod{company.BranchID}");

                subscriptions.BillingTriggerDay = paymentRules.DayOfBillCreation;
            }

            // Value 10 requires an active payment profile; without one, no subscription is posted
            // and false is returned with status set.
            if (company.VindiCurrentPaymentProfileID == 10)
            {
                subscriptions.PaymentMethodCode = "credit_card"; //se colocar cobrança por cartao, o gatway nao funciona no 2 mês
                subscriptions.BillingTriggerDay = paymentRules.PayDay;
                var query = $"customer_id%3D{company.VindiCompanyID}%20status%3Dactive";
                var vindiPaymentProfile = GetPaymentProfileByQuery(company.BranchID.Value, query);
                if (vindiPaymentProfile.Result.PaymentProfiles.Count > 0)
                {
                    var paymentProfilePost = new PaymentProfilePost();
                    paymentProfilePost.Id = vindiPaymentProfile.Result.PaymentProfiles[0].Id;
                    subscriptions.paymentProfile = paymentProfilePost;
                }
                else
                {
                    status = "Cliente não possui perfil de pagamento cadastrado.";
                    return false;
                }
            }

            // BillingTriggerDay set above is read as a day of the month because of this trigger
            // type.
            subscriptions.BillingTriggerType = "day_of_month";

            // The product items come from the company's contracted plans through
            // CreateListProdSubsriptionsVindi, which also receives the payment rules and branch.
            var conpanyContracted = PlanService.GetCompanyContracted(company.CompanyID);

            //vindi products object
            var vindiProductItemPost = CreateListProdSubsriptionsVindi(conpanyContracted, paymentRules, branchIdAux);
            subscriptions.ProductItems = vindiProductItemPost;

            var result = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PostSubscriptionAsync(subscriptions);
            // Task.WaitAll blocks until the post finishes; a failed request throws here and leaves
            // this method.
            Task.WaitAll(result);

            // A response without a subscription object yields false with status still empty.
            if (result.Result.Subscriptions != null)
            {
                return true;
            }

            return false;
        }

       #endregion

        #region Metodos Gerais do Sistema por Produto
        /// <summary>
        /// For Vindi product item id, when the contract has a Cofre plan: it sets the item inactive
        /// with quantity 1, or active with quantity 1 and the plan's price. With no Cofre plan id,
        /// nothing is sent.
        /// </summary>
        private void UpdateDataProdItemCofre(Company company, int id, Logic.Data.CompanyContractPlan solutionsContracted, PaymentRule payment, string planName = "")
        {
            if (solutionsContracted.CofrePlanID != null)
            {

                var cofrePlan = PlanService.GetCofrePlanById(solutionsContracted.CofrePlanID.Value);
                // The item is deactivated when a separate Cofre pay day exists and planName is
                // empty (the default), when the plan is inactive, or when ModuleOnLimitDate
                // returns false. Passing any non-empty planName skips the pay-day test, leaving
                // only the plan's Active flag and limit date to decide.
                if ((payment.DifferentPayDayCofre != null && string.IsNullOrEmpty(planName)) || ((cofrePlan.Active == false) || (!ModuleOnLimitDate(solutionsContracted, cofrePlan.LimitDate))))
                {
                    var prodItemPut = new ProdItemsResourcePut();
                    prodItemPut.Quantity = 1;
                    prodItemPut.Status = "inactive";

                    var resultProd = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutProdItemsAsync(id.ToString(), prodItemPut);
                    Task.WaitAll(resultProd);

                }
                else
                {
                    var prodItemPut = new ProdItemsResourcePut();
                    var PricingPost = new PricingSchemaPost();
                    prodItemPut.Status = "active";
                    prodItemPut.Quantity = 1;
                    // The plan value is converted to double because the pricing schema carries the
                    // price as a double.
                    PricingPost.Price = Convert.ToDouble(cofrePlan.Value);
                    prodItemPut.PricingSchema = PricingPost;

                    var resultProd = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutProdItemsAsync(id.ToString(), prodItemPut);
                    Task.WaitAll(resultProd);
                }
            }


        }

        /// <summary>
        /// Same activate-or-deactivate rule as the Cofre method, driven by the Folha plan, its
        /// LimitDate and DifferentPayDayFolha.
        /// </summary>
        private void UpdateDataProdItemFolha(Company company, int id, Logic.Data.CompanyContractPlan solutionsContracted, PaymentRule payment, string planName = "")
        {
            if (solutionsContracted.FolhaPlanID != null)
            {
                var folhaPlan = PlanService.GetFolhaPlanById(solutionsContracted.FolhaPlanID.Value);
                // A non-empty planName bypasses the DifferentPayDayFolha test, exactly as in the
                // Cofre variant.
                if ((payment.DifferentPayDayFolha != null && string.IsNullOrEmpty(planName)) || ((folhaPlan.Active == false) || (!ModuleOnLimitDate(solutionsContracted, folhaPlan.LimitDate))))
                {
                    var prodItemPut = new ProdItemsResourcePut();
                    prodItemPut.Quantity = 1;
                    prodItemPut.Status = "inactive";
                    var resultProd = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutProdItemsAsync(id.ToString(), prodItemPut);
                    Task.WaitAll(resultProd);

                }
                else
                {
                    var prodItemPut = new ProdItemsResourcePut();
                    var PricingPost = new PricingSchemaPost();
                    prodItemPut.Status = "active";
                    prodItemPut.Quantity = 1;
                    PricingPost.Price = Convert.ToDouble(folhaPlan.Value);
                    prodItemPut.PricingSchema = PricingPost;

                    var resultProd = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutProdItemsAsync(id.ToString(), prodItemPut);
                    Task.WaitAll(resultProd);
                }
            }


        }

        /// <summary>
        /// Same rule for the Emissor plan, using DifferentPayDayEmissor and the Emissor plan's
        /// Active flag and LimitDate.
        /// </summary>
        private void UpdateDataProdItemEmissor(Company company, int id, Logic.Data.CompanyContractPlan solutionsContracted, PaymentRule payment, string planName = "")
        {
            if (solutionsContracted.EmissorPlanID != null)
            {
                var emissorPlan = PlanService.GetEmissorPlanById(solutionsContracted.EmissorPlanID.Value);
                if ((payment.DifferentPayDayEmissor != null && string.IsNullOrEmpty(planName)) || ((emissorPlan.Active == false) || (!ModuleOnLimitDate(solutionsContracted, emissorPlan.LimitDate))))
                {
                    var prodItemPut = new ProdItemsResourcePut();
                    prodItemPut.Quantity = 1;
                    prodItemPut.Status = "inactive";

                    var resultProd = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutProdItemsAsync(id.ToString(), prodItemPut);
                    Task.WaitAll(resultProd);

                }
                else
                {
                    var prodItemPut = new ProdItemsResourcePut();
                    var PricingPost = new PricingSchemaPost();
                    prodItemPut.Status = "active";
                    prodItemPut.Quantity = 1;
                    // The active item is priced at emissorPlan.Value, re-sent on every call even
                    // if unchanged.
                    PricingPost.Price = Convert.ToDouble(emissorPlan.Value);
                    prodItemPut.PricingSchema = PricingPost;

                    var resultProd = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutProdItemsAsync(id.ToString(), prodItemPut);
                    Task.WaitAll(resultProd);
                }
            }
        }

        /// <summary>
        /// Same rule for the Nfe plan, using DifferentPayDayNfe; without an Nfe plan id, no request
        /// is made for the item.
        /// </summary>
        private void UpdateDataProdItemNfe(Company company, int id, Logic.Data.CompanyContractPlan solutionsContracted, PaymentRule payment, string planName = "")
        {
            if (solutionsContracted.NfePlanID != null)
            {
                var nfePlan = PlanService.GetNfePlanById(solutionsContracted.NfePlanID.Value);
                if ((payment.DifferentPayDayNfe != null && string.IsNullOrEmpty(planName)) || ((nfePlan.Active == false) || (!ModuleOnLimitDate(solutionsContracted, nfePlan.LimitDate))))
                {
                    var prodItemPut = new ProdItemsResourcePut();
                    prodItemPut.Quantity = 1;
                    prodItemPut.Status = "inactive";

                    var resultProd = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutProdItemsAsync(id.ToString(), prodItemPut);
                    Task.WaitAll(resultProd);

                }
                else
                {
                    var prodItemPut = new ProdItemsResourcePut();
                    var PricingPost = new PricingSchemaPost();
                    prodItemPut.Status = "active";
                    prodItemPut.Quantity = 1;
                    // The price comes from nfePlan.Value at the time of the call, so a changed
                    // plan value is pushed to the item the next time this runs.
                    PricingPost.Price = Convert.ToDouble(nfePlan.Value);
                    prodItemPut.PricingSchema = PricingPost;

                    var resultProd = VindiPayment(SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{company.BranchID}")).PutProdItemsAsync(id.ToString(), prodItemPut);
                    Task.WaitAll(resultProd);
                }
            }
        }

        #endregion
    }
}
