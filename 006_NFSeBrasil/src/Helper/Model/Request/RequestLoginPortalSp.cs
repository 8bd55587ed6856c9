using System;
using System.IO;

namespace NFSeBrasil.Helper.Model.Request
{
    /// <summary>
    /// Log of the São Paulo NFS-e portal sessions, in the program's log folder
    /// (%APPDATA%/IXVETEC/Cofre/Data/Log/log - Login NFSe SP.txt); each line starts with its time.
    /// </summary>
    public static class RequestLoginPortalSp
    {
        private static readonly object LockFile = new object();

        public static void InsertLogLoginNfseSp(string message)
        {
            try
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXVETEC", "Cofre", "Data", "Log");
                lock (LockFile)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, "log - Login NFSe SP.txt"), $"{DateTime.Now:dd/MM/yyyy HH:mm:ss} - {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // A log that cannot be written is dropped, so logging never stops the download.
            }
        }
    }
}
