/*
 * Sends application log entries to storage. Most messages go through one lazily created
 * SqLiteHelper, with the LogEnumType value passed as an int, and keys that were not downloaded go
 * to DownloadData instead. The two CreateLogLastResponse methods keep only the latest raw response
 * in a .dat file under Data\Log in the roaming folder: one file per user and CNPJ, or one per key
 * and CNPJ.
 */
using System;
using System.Windows.Forms;
using CofreIxvetec.Controls;
using CofreWinForm.DownloadCenter;

namespace CofreWinForm.Data
{
    internal static class LogHelper
    {
        internal static bool RepeaterMethod
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Filled on first use by Binning and shared by every later call.
        /// </summary>
        internal static SqLiteHelper binning = null;

        internal static SqLiteHelper Binning
        {
            get
            {
                if (binning == null) binning = new SqLiteHelper();
                return binning;
            }
        }

        internal static void InsertExpectionLog(string messageExp, Exception ex, LogEnumType logType)
        {
            // Only the inner exception's text is stored, never the outer exception; with no inner
            // exception the detail is an empty string.
            if (ex.InnerException != null)
                LogHelper.Binning.InsertLog(messageExp, ex.InnerException.ToString(), (int)logType);
            else
                LogHelper.Binning.InsertLog(messageExp, "", (int)logType);
        }

        internal static void InsertLog(string messageExp, LogEnumType logType)
        {
            LogHelper.Binning.InsertLog(messageExp, (int)logType);
        }


        internal static void InsertLogSendXmlKeySucess(string chaves, LogEnumType logType)
        {
            LogHelper.Binning.InsertLog(chaves, (int)logType);
        }


        internal static void NfeIxvetecInsertNotDownloadedKeys(string key, string message, string cnpjCert)
        {

            DownloadData dwlcenter = new DownloadData();
            if (!String.IsNullOrEmpty(cnpjCert))
            {
                // Example: message "x" with cnpjCert "123" is stored as "x - Cnpj Cert. 123".
                message += " - Cnpj Cert. " + cnpjCert;
            }

            dwlcenter.InsertLog(key, message, (int)(LogEnumType.CofreNFeNotDownloaded));
        }

        internal static void CreateLogLastResponseNfSe(string contentLog, string cnpj)
        {
            // Reading MyInformation can start the login flow when no session is loaded.
            string loginFormat = CofreWinForm.Data.info.MyInformation.userName;
            string nameFileLog = "log - " + loginFormat + " - " + cnpj + " - NFSE.dat";
            string pathLog = LogPath + "\\" + nameFileLog;

            System.IO.FileStream fileStream;

            if (!System.IO.File.Exists(pathLog))
            {
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(pathLog)))
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(pathLog));

                fileStream = System.IO.File.Create(pathLog);
            }
            else
                fileStream = new System.IO.FileStream(pathLog, System.IO.FileMode.Create);

            fileStream.Close();

            // Opened in append mode on the now-empty file; ASCII encoding writes every non-ASCII
            // character as '?'.
            System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(pathLog, true, System.Text.Encoding.ASCII);
            streamWriter.Write(contentLog);
            streamWriter.Close();

        }


        internal static void CreateLogLastResponseSat(string contentLog, string cnpj, string xmlKey)
        {
            string nameFileLog = "logSat - " + xmlKey + " - " + cnpj + " .dat";
            // Kept in a SAT subfolder, one file per key and CNPJ, and replaced on each call like
            // the NFSE log.
            string pathLog = LogPath + "\\SAT\\" + nameFileLog;

            System.IO.FileStream fileStream;

            if (!System.IO.File.Exists(pathLog))
            {
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(pathLog)))
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(pathLog));

                fileStream = System.IO.File.Create(pathLog);
            }
            else
                fileStream = new System.IO.FileStream(pathLog, System.IO.FileMode.Create);

            fileStream.Close();

            System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(pathLog, true, System.Text.Encoding.ASCII);
            streamWriter.Write(contentLog);
            streamWriter.Close();

        }


        internal static string path = (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre");
        /// <summary>
        /// Static initializers run in textual order, so path must stay above this line for LogPath
        /// to be built from it.
        /// </summary>
        private static string LogPath = System.IO.Path.Combine(path, @"Data\Log");
    }
}
