/*
 * Retries a credit-card charge by sending a bill's first charge again through the branch's payment
 * client and waiting for the result.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Payment.API.Vindi;
using Payment.API.Vindi.Data.Charges;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Subscriptions;
using Logic.Setting;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Invoices;
using Payment.API.Vindi.Data.ProductItems;
using Payment.API.Vindi.Data.PaymentProfiles;
using Logic.Payment;
using Logic.Utils;
using Logic.Contract;



namespace Logic.Vindi
{
    public partial class VindiService : IVindiService
    {
        public void TryRechargeCreditCard(int branchId, string id)
        {
            try {
                var getBill = GetBillById(branchId, id, false);

                // The client is chosen by a per-branch integration-code setting whose key ends
                // with the branch id.
                Task<ChargesSingleResource> chargesSingleResource = VindiPayment
                    (SettingService.GetSettingValue($"Contract.Vindi.IntegrationCode.Branch.{branchId}"))
                    .ChargeAsync(getBill.Charges.First().Id.ToString(), null);

                // Blocking here makes a failed charge raise its error inside this try block.
                Task.WaitAll(chargesSingleResource);

            } catch (Exception ex){
                // Errors are only written to debug output, so callers never learn whether the
                // retry succeeded.
                Debug.WriteLine(ex);
            }
        }
    }
}
