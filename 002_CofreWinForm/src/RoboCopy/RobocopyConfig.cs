using CofreWinForm.Data;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace CofreWinForm.RoboCopy
{
    /// <summary>
    /// Monitors the folders listed in the preferences (FoldersPathRoboCopy, separated by ';'),
    /// where other programs keep their XML: every XML written there since the last round
    /// (DateLastRoboCopy) joins the upload queue. The files stay where they are.
    /// </summary>
    internal class RobocopyConfig
    {
        private const int MilisecondsBetweenRounds = 600000;

        internal void StartingRoboCopy()
        {
            var thread = new Thread(() =>
            {
                while (true)
                {
                    CopyingNewXmls();
                    Thread.Sleep(MilisecondsBetweenRounds);
                }
            });
            thread.Name = "CofreRoboCopy";
            thread.IsBackground = true;
            thread.Start();
        }

        private static void CopyingNewXmls()
        {
            var folders = MyPreferences.FoldersPathRoboCopy;
            if (string.IsNullOrEmpty(folders))
                return;

            var roundStart = DateTime.Now;
            var since = MyPreferences.DateLastRoboCopy;
            // XML older than the minimum date set for uploads is never sent.
            var minDate = MyPreferences.MinDateToUploadXmlDate;
            if (minDate.HasValue && minDate.Value > since)
                since = minDate.Value;

            try
            {
                var watcher = new XMLWatcher.XmlWatcher(string.Empty);
                foreach (var folder in folders.Split(';').Select(f => f.Trim()).Where(Directory.Exists))
                {
                    foreach (var file in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        if (string.Equals(Path.GetExtension(file), ".xml", StringComparison.OrdinalIgnoreCase) && File.GetLastWriteTime(file) > since)
                            watcher.SendingTheXMLToDataBase(file, false, true, null);
                    }
                }

                MyPreferences.DateLastRoboCopy = roundStart;
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog("RoboCopy: " + ex.Message, ex, LogEnumType.ErrorGeneral);
            }
        }
    }
}
