/*
 * Declares per-company usage tracking: refreshing for all clients or one client, by id or by
 * Company, with forceRefresh defaulting to false. It also reads usage for the current or a given
 * month, lists recent months, and counts downloads and uploads. Year and month on the counters are
 * nullable.
 */
using System;
using Logic.Data;
using Logic.Users;

namespace Logic.Usage
{
    public interface IUsageService
    {
        void RefresingUsageAllClients();
        void RefresingUsageForClient(int companyID, bool forceRefresh = false);

        void RefresingDownloadUsageForClient(int companyID);
        void RefresingUsageForClient(Company comp, bool forceRefresh = false);

        UsageByMonth GetUsageByMonthForClient(int companyID);
        UsageByMonth GetUsageByMonthForClient(int companyID, DateTime month);

        System.Collections.Generic.List<UsageByMonth> LastsUsages(int companyID, int count);
        System.Collections.Generic.List<UsageByMonth> LastsUsagesOrderBy(int companyID, int count);
        System.Linq.IQueryable<UsageByMonth> UsagesByMonth(DateTime iniMonth, DateTime finMonth);

        int CountDownloadCompany(int companyID);
        long CountDownloadAll(int? year, int? month);
        long CountUploadAll(int? year, int? month);

    }

}
