/*
 * Reads and writes rows of the Logs table through a shared CofreEntities context. Every write ends
 * in SaveChanges, so each call commits at once. Listing, paging and the report all go through
 * Filter, so their criteria match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Logic.Data;

namespace Logic.Logging
{
    /// <summary>
    /// The Logs table. InsertLog takes the address, customer and page of the current web request when there is one.
    /// </summary>
    public class LogService : ILogService
    {
        private readonly CofreEntities context;

        public LogService(CofreEntities Context)
        {
            context = Context;
        }

        public void DeleteLog(int logId)
        {
            // An unknown id is silently ignored.
            var log = GetLogById(logId);
            if (log == null)
                return;

            context.Logs.Remove(log);
            context.SaveChanges();
        }

        public void ClearLog()
        {
            // Loads every row into memory before removing them one by one in a single SaveChanges.
            context.Logs.RemoveRange(context.Logs.ToList());
            context.SaveChanges();
        }

        public List<Log> GetAllLogs(DateTime? createdOnFrom, DateTime? createdOnTo, string message, int logTypeId, int customerId,
            int pageIndex, int pageSize, out int totalPageNumber)
        {
            var query = Filter(createdOnFrom, createdOnTo, message, logTypeId, customerId);
            // Math.Max keeps a pageSize of 0 from dividing by zero. For example, 45 matching rows
            // with pageSize 20 give ceiling(2.25) = 3 pages. pageIndex is zero-based, because the
            // skip is pageIndex * pageSize.
            totalPageNumber = (int)Math.Ceiling(query.Count() / (double)Math.Max(pageSize, 1));
            return query.OrderByDescending(i => i.CreatedOn).Skip(pageIndex * pageSize).Take(pageSize).ToList();
        }

        public Log GetLogById(int logId)
        {
            return context.Logs.FirstOrDefault(i => i.LogID == logId);
        }

        public Log InsertLog(LogTypeEnum logType, string message, Exception exception)
        {
            // HttpContext.Current is null outside a web request, for example on a background
            // thread. The address and page then become empty strings. The customer is always
            // recorded as 0 here.
            var request = HttpContext.Current?.Request;
            return InsertLog(logType, message, exception, request?.UserHostAddress, 0, request?.RawUrl);
        }

        public Log InsertLog(LogTypeEnum logType, string message, Exception exception, string IPAddress, int customerId, string pageUrl)
        {
            // Null text arguments are stored as empty strings, so these columns never hold null
            // from this method.
            var log = new Log
            {
                LogTypeID = (int)logType,
                Message = message ?? string.Empty,
                Exception = exception?.ToString() ?? string.Empty,
                IPAddress = IPAddress ?? string.Empty,
                CustomerID = customerId,
                PageUrl = pageUrl ?? string.Empty,
                CreatedOn = DateTime.Now
            };
            context.Logs.Add(log);
            context.SaveChanges();
            return log;
        }

        public IEnumerable<object> ListLogsReport(DateTime? createdOnFrom, DateTime? createdOnTo, string message, int logTypeId, int customerId, int take, int skip)
        {
            // ToList brings the page into memory before the projection, so the enum name and the
            // date formatting run in .NET. A LogTypeID with no matching LogTypeEnum member shows
            // as its number.
            return Filter(createdOnFrom, createdOnTo, message, logTypeId, customerId).OrderByDescending(i => i.CreatedOn).Skip(skip).Take(take).ToList()
                .Select(i => new
                {
                    i.LogID,
                    LogType = ((LogTypeEnum)i.LogTypeID).ToString(),
                    i.Message,
                    i.Exception,
                    i.CustomerID,
                    i.PageUrl,
                    CreatedOn = String.Format("{0:dd/MM/yyyy HH:mm:ss}", i.CreatedOn)
                }).ToList();
        }

        /// <summary>
        /// A logTypeId or customerId of 0 and a null date or empty message apply no filter.
        /// </summary>
        private IQueryable<Log> Filter(DateTime? createdOnFrom, DateTime? createdOnTo, string message, int logTypeId, int customerId)
        {
            // Both date bounds are inclusive. The message matches as a substring.
            var query = context.Logs.AsQueryable();
            if (createdOnFrom != null)
                query = query.Where(i => i.CreatedOn >= createdOnFrom);
            if (createdOnTo != null)
                query = query.Where(i => i.CreatedOn <= createdOnTo);
            if (!string.IsNullOrEmpty(message))
                query = query.Where(i => i.Message.Contains(message));
            if (logTypeId != 0)
                query = query.Where(i => i.LogTypeID == logTypeId);
            if (customerId != 0)
                query = query.Where(i => i.CustomerID == customerId);
            return query;
        }
    }
}
