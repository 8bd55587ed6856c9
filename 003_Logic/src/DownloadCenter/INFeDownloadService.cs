using AWSHelper.SimpleDB;
using System.Data;

namespace Logic.DownloadCenter
{
    /// <summary>
    /// Contains everything that is associated with MongoBackup
    /// </summary>
    public interface INFeDownloadService
    {
        /// <summary>
        /// Register certain infos about the download
        /// </summary>
        void CountingNFeDownload(int compId, string certCnpj, string xmlKey, int captchaAttempts, int fromSp, int customerId);

        /// <summary>
        /// Save the report associated with certificate download errors
        /// </summary>
        /// <param name="compId">The id of the company</param>
        /// <param name="htmlError">The error itself</param>
        /// <param name="xmlKey">The xml key that the error ocurred with</param>
        /// <param name="fromSp">if the error ocurred with a download from SP</param>
        /// <param name="isCritical">If the error is weather critical</param>
        void ReportXmlDownloadError(int compId, string htmlError, string xmlKey, int fromSp, int isCritical);

        /// <summary>
        /// Register an item of xml download error report
        /// </summary>
        /// <param name="compId">The id of the company</param>
        /// <param name="spCount">How many times that the SP robot tried the captcha</param>
        /// <param name="ncCount">How many times that the NC robot tried the captcha</param>
        void CountCaptchaAttempts(int compId, int spCount, int ncCount);

        /// <summary>
        /// Get the datatable that represents an empty line of a certificate download report
        /// </summary>
        /// <returns>The datatable with the schema</returns>
        DataTable GetXmlDownloadCountForCompany(int compId, string dtFrom, string dtTo);

        /// <summary>
        /// Removing all the repeted xml from that current month and leave just one instance
        /// </summary>
        /// <param name="companyId">The id of the company</param>
        void RemoveRepetedXmlInMonth(int companyId);

        /// <summary>
        /// Count how many times an xml is repeted in a caregory
        /// </summary>
        /// <param name="companyId"></param>
        /// <returns></returns>
        int CountRepetedXmlInMonth(int companyId);
        
        /// <summary>
        /// Counts how many xml where downloaded for each hour in the present day
        /// </summary>
        /// <returns></returns>
        DataTable CountXmlsHour();

        /// <summary>
        /// Counts how many xml where downloaded for each day on the current month
        /// </summary>
        /// <returns></returns>
        DataTable CountXmlsDay();

        /// <summary>
        /// Sum the count of xmls downloaded in the sum of the xml's of the current hour
        /// </summary>
        void CountXmlsDownloadHour();

        /// <summary>
        /// Sum the count of xmls downloaded in the sum of the xml's of the current day
        /// </summary>
        void CountXmlsDownloadDay();

        void InsertTestCFe(XmlSimpleDB xml);
    }
}
