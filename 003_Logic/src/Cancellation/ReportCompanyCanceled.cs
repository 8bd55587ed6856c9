/*
 * Carries one row of a canceled-company report: company identity, the salesperson's email, status,
 * reason, and request and refresh date ranges held as strings. It has no logic of its own.
 */
namespace Logic.Cancellation
{
    public class ReportCompanyCanceled
    {
        public int CompanyId { get; set; }
        public string Cnpj { get; set; }
        public string Name { get; set; }
        public string EmailSalesMan { get; set; }
        public string Status { get; set; }
        public string Reason { get; set; }
        public string DateRequestStart { get; set; }
        public string DateRequestEnd { get; set; }
        public string DateRefreshStart { get; set; }
        public string DateRefreshEnd { get; set; }
    }
}
