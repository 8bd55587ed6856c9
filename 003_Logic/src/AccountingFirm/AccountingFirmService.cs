/*
 * Links client companies to accounting firms through a referral cookie and queries those links.
 * SaveAccountingCookie checks that a firm ID from the query string is numeric and writes it
 * encrypted into a cookie. A later RegisterClientInAccountingFirm call reads it back through
 * GetCookieSalesManID and inserts an AccountingFirmClient row. The query-string key from
 * SettingAccountingFirmQueryString is the cookie name itself. Database reads and writes go through
 * the injected CofreEntities context, and company lookups and encryption go through services
 * resolved from IoC.
 */
using Logic.Data;
using Logic.Infrastructure;
using Logic.Setting;
using Logic.Users;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Logic.AccountingFirm
{
    public class AccountingFirmService : IAccountingFirmService
    {
        private readonly CofreEntities context;
        private readonly string cookieName = "cofreacc";
        /// <summary>
        /// Computed once when the service is constructed, so each cookie this instance writes
        /// expires 21 days after construction, not 21 days after the call.
        /// </summary>
        private DateTime expirationCookie = DateTime.Now.AddDays(21);

        public AccountingFirmService(CofreEntities Context)
        {
            this.context = Context;
        }

        /// <summary>
        /// Returns the cookie name, so the referral query-string key and the cookie share one name.
        /// </summary>
        public string queryStringName
        {
            get { return cookieName; }
        }

        public bool VerifyIfClientBelongsToAccounting(Logic.Data.Company company, int accountingFirmID)
        {
            return context.AccountingFirmClients.Any(i => i.CompanyClientID == company.CompanyID && i.AccountingCompanyID == accountingFirmID);
        }

        /// <summary>
        /// Returns without a change unless the cookie holds the ID of an existing company flagged
        /// IsAccountingFirm and the client is linked neither to a salesman nor to any accounting
        /// firm, so through this path a client gets at most one firm.
        /// </summary>
        public void RegisterClientInAccountingFirm(int CompanyID, int initialPlanContracted)
        {
            Company companyAccounting = null;

            // Verify Cookies

            DateTime cookieExpiresDate = DateTime.Now;
            // Yields 0 when the cookie is missing or its decrypted value is not an integer, which
            // sends control to the else branch and ends the method.
            var AccountingCookie = GetCookieSalesManID(out cookieExpiresDate);

            if (AccountingCookie != 0)
            {
                companyAccounting = IoC.Resolve<ICompanyService>().GetCompanyByID(AccountingCookie);
                if (companyAccounting == null)
                {
                    return;
                }
                if (!companyAccounting.IsAccountingFirm)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // Verify if client belongs to salesMan
            // Verify if client already belongs to accounting

            bool exitsSalesManClient = context.SalesManClients.Any(i => i.CompanyID == CompanyID);
            bool exitsAccountingClient = context.AccountingFirmClients.Any(i => i.CompanyClientID == CompanyID);

            if (exitsAccountingClient | exitsSalesManClient)
            {
                return;
            }

            AccountingFirmClient accounting = new AccountingFirmClient()
            {
                AccountingCompanyID = companyAccounting.CompanyID,
                CompanyClientID = CompanyID,
                ContractedDate = DateTime.Now,
                InitialContractedPlanID = initialPlanContracted
            };

            context.AccountingFirmClients.Add(accounting);
            context.SaveChanges();
        }

        public bool SaveAccountingCookie(string queryStringAccountingID)
        {
            try
            {
                int salesManID = 0;
                string salesman = queryStringAccountingID;
                // Parsing only checks the text; the original string, not the parsed number, is
                // encrypted, so "007" is stored as "007".
                if (!Int32.TryParse(salesman, out salesManID))
                {
                    return false;
                }

                HttpCookie AccountingDataCookie = new HttpCookie(cookieName);
                AccountingDataCookie.Value = IoC.Resolve<IEncryption>().Encrypt(salesman);
                AccountingDataCookie.Expires = expirationCookie;
                HttpContext.Current.Response.Cookies.Add(AccountingDataCookie);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public List<Logic.Data.Company> GetAccountingClients(bool onlyActivated, int accountingFirmID)
        {
            List<Logic.Data.Company> listCompany = new List<Logic.Data.Company>();

            var listCompanies = context.AccountingFirmClients
                .Where(i => i.AccountingCompanyID == accountingFirmID);

            // A firm with no links gets null rather than an empty list, so callers must check for
            // null; an empty list comes back only when links exist but onlyActivated filters every
            // company out.
            if (listCompanies != null && !listCompanies.Any())
            {
                return null;
            }

            var listCompaniesClients = listCompanies.ToList();
            for (int count = listCompanies.Count(), i = 0; i < count; i++)
            {
                var company = IoC.Resolve<ICompanyService>().GetCompanyByID(listCompaniesClients[i].CompanyClientID);
                // With onlyActivated false every linked company is added; with true, only those
                // whose Active flag is set.
                if (!onlyActivated || company.Active)
                {
                    listCompany.Add(company);
                }
            }

            return listCompany;
        }

        public string SettingAccountingFirmQueryString(int accountingFirmID)
        {
            string accountingId = accountingFirmID.ToString();
            // The whole string is URL-encoded, separators included: for ID 42, "?cofreacc=42"
            // becomes "%3fcofreacc%3d42".
            return HttpUtility.UrlEncode("?" + this.queryStringName + "=" + accountingId);
        }

        /// <summary>
        ///  Gets the data from the accounting cookie
        /// </summary>
        /// <returns>The AccountingID registered in the cookie or 0 otherwise</returns>
        private int GetCookieSalesManID(out DateTime cookieExpirationDate)
        {
            HttpCookie AccountingDataCookie = HttpContext.Current.Request.Cookies.Get(cookieName);
            // Defaults the out date to now so it is assigned even when no cookie exists.
            cookieExpirationDate = DateTime.Now;

            if (AccountingDataCookie == null)
            {
                return 0;
            }

            cookieExpirationDate = AccountingDataCookie.Expires;
            string accountingIDString = IoC.Resolve<IEncryption>().Decrypt(AccountingDataCookie.Value);

            int AccountingID = 0;
            Int32.TryParse(accountingIDString, out AccountingID);

            return AccountingID;
        }

        public bool VerifyIfClientBelongsToAnyAccounting(Data.Company company)
        {
           return  context.AccountingFirmClients.Any(i => i.CompanyClientID == company.CompanyID);
        }
    }
}
