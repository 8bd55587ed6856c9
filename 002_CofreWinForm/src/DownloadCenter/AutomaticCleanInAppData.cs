using System;
using System.IO;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// Clean-up of the program's AppData folder at start: the temporary certificate files and
    /// portal downloads of the SAT consult (Temp) and log files older than LogDaysKept days.
    /// </summary>
    public static class AutomaticCleanInAppData
    {
        internal static string AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXVETEC", "Cofre");
        internal static int LogDaysKept = 60;

        public static void CleanInAppData()
        {
            var tempPath = Path.Combine(AppDataPath, "Temp");
            if (Directory.Exists(tempPath))
            {
                foreach (var file in Directory.GetFiles(tempPath, "*", SearchOption.AllDirectories))
                    TryDelete(file);
            }

            var logPath = Path.Combine(AppDataPath, "Data", "Log");
            if (Directory.Exists(logPath))
            {
                foreach (var file in Directory.GetFiles(logPath, "*", SearchOption.AllDirectories))
                {
                    if (File.GetLastWriteTime(file) < DateTime.Now.AddDays(-LogDaysKept))
                        TryDelete(file);
                }
            }
        }

        /// <summary>
        /// A file in use is left for the next start.
        /// </summary>
        private static void TryDelete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception)
            {
            }
        }
    }
}
