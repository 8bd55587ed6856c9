using System;
using System.IO;
using EnumXmlType = XmlLib.EnumXmlType;

namespace CofreWinForm.DownloadCenter.Logging
{
    /// <summary>
    /// Text logs of the download centre's certificate jobs, beside the program's other logs:
    /// one file for the automatic manifestation, one for the NFS-e SP portal logins and one per
    /// certificate CNPJ for the NSU consults. Each line starts with the time of the entry.
    /// </summary>
    public static class LogCertificates
    {
        internal static string LogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXVETEC", "Cofre", "Data", "Log");

        private static readonly object LockFile = new object();

        public static void InsertLogAutoManifestation(string message)
        {
            WriteLine("log - Manifestacao Automatica.txt", message);
        }

        public static void InsertLogLoginNfseSp(string message)
        {
            WriteLine("log - Login NFSe SP.txt", message);
        }

        public static void InsertLogNsu(string cnpj, string certName, EnumXmlType xmlType, string nsu, string message)
        {
            WriteLine($"log - NSU - {cnpj}.txt", $"{certName} | {xmlType} | NSU {nsu} | {message}");
        }

        /// <summary>
        /// A log that cannot be written is dropped, so logging never stops the job.
        /// </summary>
        private static void WriteLine(string fileName, string message)
        {
            try
            {
                lock (LockFile)
                {
                    Directory.CreateDirectory(LogPath);
                    File.AppendAllText(Path.Combine(LogPath, fileName), $"{DateTime.Now:dd/MM/yyyy HH:mm:ss} - {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
