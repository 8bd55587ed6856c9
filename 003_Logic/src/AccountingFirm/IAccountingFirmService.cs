using Logic.Data;
using System.Collections.Generic;

namespace Logic.AccountingFirm
{
    /// <summary>
    /// Referral tracking for accounting firms, both through the cookie and through stored client
    /// links.
    /// </summary>
    public interface IAccountingFirmService
    {
        /// <summary>
        /// Get the accounting query string key
        /// </summary>
        string queryStringName { get; }

        /// <summary>
        /// Verify if a client belongs is an accounting client
        /// </summary>
        /// <param name="company"></param>
        /// <returns></returns>
        bool VerifyIfClientBelongsToAccounting(Company company, int accountingFirmID);

        /// <summary>
        /// Verify if a client belongs to sales and then registers him as an accounting
        /// </summary>
        /// <param name="CompanyID"></param>
        /// <param name="initialPlanContracted"></param>
        void RegisterClientInAccountingFirm(int CompanyID, int initialPlanContracted);

        /// <summary>
        /// Saves the accounting
        /// </summary>
        /// <param name="queryStringAccountingID"></param>
        bool SaveAccountingCookie(string queryStringAccountingID);

        /// <summary>
        /// Get company accounting
        /// </summary>
        /// <param name="onlyActivated"></param>
        /// <returns></returns>
        List<Company> GetAccountingClients(bool onlyActivated, int accountingFirmID);

        /// <summary>
        /// Verify if a client belongs to any accounting firm
        /// </summary>
        /// <param name="company"></param>
        /// <returns></returns>
        bool VerifyIfClientBelongsToAnyAccounting(Company company);

        /// <summary>
        /// Setting an url-encoded Accounting firm query string
        /// </summary>
        /// <param name="accountingFirmID"></param>
        /// <returns></returns>
        string SettingAccountingFirmQueryString(int accountingFirmID);
    }
}
