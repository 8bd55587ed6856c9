/*
 * Stores and reads per-company contract log entries in CompanyContractLogs. Entries are saved at
 * once with local time, and they are listed either as a query for paging or as HTML paragraphs.
 */
using System;
using System.Linq;
using Logic.Data;

namespace Logic.Logging
{
    public class CompanyContractLogService : ICompanyContractLogService
    {
        private readonly CofreEntities context;

        public CompanyContractLogService(CofreEntities Context)
        {
            context = Context;
        }

        public IQueryable<CompanyContractLog> ListCompanyContractLog(int companyId, DateTime? monthToList)
        {
            // The query stays unexecuted, so callers can page or filter it further before it
            // reaches the database.
            var query = context.CompanyContractLogs.Where(i => i.CompanyID == companyId);
            if (monthToList != null)
            {
                // Any day of a month selects from the 1st of that month up to, but not including,
                // the 1st of the next. AddMonths carries December over into January of the next
                // year.
                var start = new DateTime(monthToList.Value.Year, monthToList.Value.Month, 1);
                var end = start.AddMonths(1);
                query = query.Where(i => i.CreatedOn >= start && i.CreatedOn < end);
            }
            return query.OrderByDescending(i => i.CreatedOn);
        }

        public void AddCompanyContractLog(int companyId, string logText)
        {
            // Every entry is saved immediately with the server's local time, in its own
            // SaveChanges call.
            context.CompanyContractLogs.Add(new CompanyContractLog { CompanyID = companyId, LogText = logText, CreatedOn = DateTime.Now });
            context.SaveChanges();
        }

        /// <summary>
        /// The company's contract log as HTML, one "dd/MM/yyyy HH:mm:ss - text" paragraph per entry, oldest first.
        /// </summary>
        public string GetCompanyLog(int compId)
        {
            // ToList runs the query first, so the string.Format call runs in memory rather than
            // being translated by Entity Framework. Log text goes into the HTML as stored.
            return string.Concat(context.CompanyContractLogs.Where(i => i.CompanyID == compId).OrderBy(i => i.CreatedOn).ToList()
                .Select(i => string.Format("<p>{0:dd/MM/yyyy HH:mm:ss} - {1}</p>", i.CreatedOn, i.LogText)));
        }
    }
}
