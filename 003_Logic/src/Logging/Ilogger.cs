/*
 * Declares log categories and the log store: inserts with an optional exception and request
 * details, paged and report queries, lookup by id, single deletion and clearing.
 */
using System;
using System.Collections.Generic;
using Logic.Data;

namespace Logic.Logging
{
    /// <summary>
    /// Errors take 1 to 6, file transfer events 20 and 21, general 30 and SQLite 40.
    /// </summary>
    public enum LogTypeEnum
    {
        ErrorInDownload = 1,
        ErrorInUpload = 2,
        ErrorInLoging = 3,
        ErrorInListFiles = 4,
        ErrorGeneral = 5,
        ErrorXmlWatcher = 6,
        DownloadFile = 20,
        UploadFile = 21,
        GeneralMeaning = 30,
        SQLiteError = 40
    }

    public interface ILogService
    {
        void DeleteLog(int logId);
        void ClearLog();
        /// <summary>
        /// Paged query: pageIndex and pageSize pick the slice, and totalPageNumber returns the page
        /// count.
        /// </summary>
        List<Log> GetAllLogs(DateTime? createdOnFrom, DateTime? createdOnTo, string message, int logTypeId, int customerId,
            int pageIndex, int pageSize, out int totalPageNumber);
        Log GetLogById(int logId);
        Log InsertLog(LogTypeEnum logType, string message, Exception exception = null);
        Log InsertLog(LogTypeEnum logType, string message, Exception exception, string IPAddress, int customerId, string pageUrl);
        IEnumerable<object> ListLogsReport(DateTime? createdOnFrom, DateTime? createdOnTo, string message, int logTypeId, int customerId, int take, int skip);
    }
}
