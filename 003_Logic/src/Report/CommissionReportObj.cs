/*
 * Groups one salesman's id, name and supervisor name with the contracts counted toward that
 * salesman's commission.
 */
namespace Logic.Report
{
    using System.Collections.Generic;

    public class CommissionReportObj
    {
        public int SalesManId { get; set; }
        public string SalesManName { get; set; }
        public string SupervisorName { get; set; }
        public List<CommissionCompanyDetail> ListCommissionCompanyDetails { get; set; }
    }
}
