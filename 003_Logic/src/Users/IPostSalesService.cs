/*
 * Declares per-company post-sales tracking: adding a log entry with its text, a rating and an
 * observation, adding an observation alone, and reading the log.
 */
using Logic.Data;

namespace Logic.Users
{
    public interface IPostSalesService
    {
        void AddCompanyPostSales(int companyId, string postSalesLog, string postSalesTextOnly, int rating, string obs);
        void AddObsCompanyPostSales(int companyId, string obs);
        CompanyPostSale GetPostSalesLog(int compId);
    }
}
