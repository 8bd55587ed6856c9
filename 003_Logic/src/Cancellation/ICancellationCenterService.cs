/*
 * Declares lookup by company ID, save-or-update with out comments, and a cancellation listing that
 * also outputs a decimal sum.
 */
using Logic.Data;
using System.Collections.Generic;

namespace Logic.Cancellation
{
    public interface ICancellationCenterService
    {
        CompanyCancellation GetCompanyCanceledByID(int companyId);
        bool SaveOrUpdateCompanyCancellation(CompanyCancellation obs, out string comments);
        IEnumerable<object> ListCompany(ReportCompanyCanceled report, out decimal sumNfeSubscription);
    }
}
