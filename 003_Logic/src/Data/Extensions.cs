/*
 * Extension helpers for strings, lists, e-mail queue entries, companies, payment rules and
 * customers, used by the business logic. The list overloads turn objects into DataTables by
 * reflecting over public properties. The customer helpers resolve services through
 * Infrastructure.IoC and keep their answers in Cache.CofreStaticCache under keys built from
 * company ids. PremiumCustomer runs a chain of company, plan and billing checks only when the
 * cache has no answer, then caches the result for 180 minutes. ResaleCompany caches the
 * representative company's fantasy name for 30 minutes.
 */
using Logic.Message;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq.Expressions;

namespace Logic.Data
{
    /// <summary>
    /// TheExtensions class
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Capitalises only the first character and leaves the rest as it is, so "ab" becomes "Ab".
        /// A string of length zero or one goes through ToUpper instead, so "a" becomes "A".
        /// </summary>
        public static string FirstLetterToUpper(this string str)
        {


            if (str == null)
                return null;

            if (str.Length > 1)
                return char.ToUpper(str[0]) + str.Substring(1);

            return str.ToUpper();
        }

        /// <summary>
        /// Convert a list<t>(template list) to a DataTable
        /// </summary>
        public static DataTable ToDataTableObject<T>(this IList<T> data)
        {
            DataTable table = new DataTable();

            if (data.Count == 0)
            {
                return table;
            }

            T first = data.First();
            PropertyInfo[] properties = first.GetType().GetProperties();
            foreach (PropertyInfo prop in properties)
            {
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyInfo prop in properties)
                {
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }
        /// <summary>
        /// Same mapping as the list overload. The sequence is enumerated up to three times, by Any,
        /// First and the row loop.
        /// </summary>
        public static DataTable ToDataTableObject<T>(this IEnumerable<T> data)
        {

            DataTable table = new DataTable();

            if (!data.Any())
            {
                return table;
            }

            T first = data.First();
            PropertyInfo[] properties = first.GetType().GetProperties();
            foreach (PropertyInfo prop in properties)
            {
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }

            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyInfo prop in properties)
                {
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }

            return table;
        }

        /// <summary>
        /// An EmailAccountID of null or 0 both fall back to the service's default account.
        /// </summary>
        public static EmailAccount GetEmailAccount(this QueuedEmail queue)
        {
            if (queue.EmailAccountID != null && queue.EmailAccountID != 0)
            {
                return Infrastructure.IoC.Resolve<IMessageService>().GetEmailAccountByID((int)queue.EmailAccountID);

            }
            else
            {
               return Infrastructure.IoC.Resolve<IMessageService>().GetEmailAccountDefault() ;
            }
        }


        /// <summary>
        /// Uses the billing document number when it is set and falls back to the company's main
        /// CNPJorCPF when it is null or empty.
        /// </summary>
        public static string CnpjorCpfPrimaryOrSecundary(this Company company)
        {
            return string.IsNullOrEmpty(company.CNPJorCPFForBilling) ? company.CNPJorCPF :  company.CNPJorCPFForBilling;
        }

        /// <summary>
        /// Case-aware substring test through IndexOf. An empty toCheck matches at index 0, so it
        /// returns true.
        /// </summary>
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }

        public static bool IsBankDepositOrManualNFSe(this PaymentRule paymentRule)
        {
            // True for a bank deposit, or when an invoice is needed and DaysBeforInvoiceCreation
            // is at least 1.
            return paymentRule.IsBankDeposit || (paymentRule.NeedsInvoice && paymentRule.DaysBeforInvoiceCreation > 0);
        }

        public static bool PremiumCustomer(this Customer customer)
        {
            // Only companies with representative id 11 or no representative reach the premium
            // check. Any other representative is never premium and is not cached.
            if (customer.Company.CompanyRepresentId != 11 && customer.Company.CompanyRepresentId != null)
                return false;

            string CacheKey = string.Format("PremiumCustomer.{0}", customer.Company.CompanyID);
            object Cached = Cache.CofreStaticCache.Get(CacheKey);

            if (Cached != null)
            {
                return (bool)Cached; ;
            }

            bool result = PremiumCustomerVerification(customer);

            Cache.CofreStaticCache.Remove(CacheKey);
            // The entry passes an expiry of UtcNow plus 180 minutes, so a change in plan or
            // billing can take up to three hours to show.
            Cache.CofreStaticCache.Max(CacheKey, result, null, DateTime.UtcNow.AddMinutes(180));
            return result;
        }

        /// <summary>
        /// Each guard returns false before a nullable value is used later. Any exception also
        /// yields false rather than propagating.
        /// </summary>
        private static bool PremiumCustomerVerification(Customer customer)
        {
            try
            {
                if (!customer.Company.BillingManagedOnConsole)
                    return false;

                if (customer.Company.BranchID == null)
                    return false;

                if (customer.Company.VindiCompanyID == null)
                    return false;

                var contractPlansSQ = customer.Company.CompanyContractPlans.FirstOrDefault();

                if (contractPlansSQ == null)
                    return false;

                var nfePlanSQ = Infrastructure.IoC.Resolve<Users.ICompanyService>().GetCofreEntities().NfePlans.FirstOrDefault(i => i.NfePlanID == contractPlansSQ.NfePlanID);

                // For example, a plan valued 399.99 fails the check below and 400 passes. The
                // customer is premium only when the billing service reports no late-bill message.
                if (nfePlanSQ == null || contractPlansSQ.NfePlanID == null)
                    return false;

                if (nfePlanSQ.Value < 400m)
                    return false;

                string message;
                string NFeStatus;
                return !Infrastructure.IoC.Resolve<Vindi.IVindiService>().DisplaingLateBillMessage(customer.Company.VindiCompanyID.Value,
                    customer.Company.BranchID.Value, out message, out NFeStatus);
                
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A null representative id fails the first comparison, so it also gets the fixed name.
        /// Only id 11 goes to a lookup.
        /// </summary>
        public static string ResaleCompany(this Customer customer)
        {
            if (customer.Company.CompanyRepresentId != 11 || customer.Company.CompanyRepresentId == null)
                return "IXVETEC";

            string CacheKey = string.Format("Resale.Company.Name.{0}", customer.Company.CompanyRepresentId);
            object Cached = Cache.CofreStaticCache.Get(CacheKey);

            if (Cached != null)
            {
                return (string)Cached; ;
            }

            // The company lookup is null-propagated, so a missing company yields a null name,
            // which is still cached.
            string result = Infrastructure.IoC.Resolve<Users.ICompanyService>().GetCompanyByID((int)customer.Company.CompanyRepresentId)?.FantasyName;

            Cache.CofreStaticCache.Remove(CacheKey);
            Cache.CofreStaticCache.Max(CacheKey, result, null, DateTime.UtcNow.AddMinutes(30));
            return result;
        }
    }
}
