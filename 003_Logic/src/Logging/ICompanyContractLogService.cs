/*
 * Adds and lists contract log entries per company; monthToList optionally narrows the listing, and
 * GetCompanyLog returns text.
 */
using System;
using System.Linq;
using Logic.Data;

namespace Logic.Logging
{
    public interface ICompanyContractLogService
    {
        IQueryable<CompanyContractLog> ListCompanyContractLog(int companyId, DateTime? monthToList);
        void AddCompanyContractLog(int companyId, string logText);
        string GetCompanyLog(int compId);
    }
}
