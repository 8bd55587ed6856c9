/*
 * Tests how NF-e XML enters the upload queue that LogHelper.Binning.ListingXml reads back. Each
 * test creates its own folder, writes files, and starts either an XmlWatcher or a RoboCopy run. It
 * then polls with WaitFor until the file system or the queue shows the outcome, and looks the file
 * up in the queue by its full path. xUnit builds a new instance per test, so Prepare runs before
 * every test, and a test that changes preferences puts them back in finally.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using CofreWinForm.Data;
using CofreWinForm.RoboCopy;
using CofreWinForm.XMLWatcher;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// How XML reaches the upload queue (file.db): dropped in a watched folder, or written in a
    /// folder RoboCopy monitors.
    /// </summary>
    public class XmlQueueTests
    {
        private const string NfeKey = "43200312345678000195550010000012341123456789";
        private static readonly string Nfe = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "nfe.xml"));

        public XmlQueueTests()
        {
            Prepare();
        }

        /// <summary>
        /// Finds the queued row whose FullPath equals the given path, searching from yesterday to
        /// tomorrow so that today's entries are always inside the window; returns null when the
        /// file was never queued.
        /// </summary>
        private static DataRow QueueRow(string fullPath)
        {
            return LogHelper.Binning.ListingXml(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), string.Empty)
                .Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["FullPath"] == fullPath);
        }

        [Fact]
        public void XmlDroppedInWatchedFolderIsQueuedAndMovedToSentFolderOtherFilesStay()
        {
            // A new installation: no Data folder yet under AppData.
            var data = Path.Combine(SqLiteHelper.Path, "Data");
            if (Directory.Exists(data))
                Directory.Delete(data, true);
            // The random suffix gives each run its own folder, so files left by earlier runs can't
            // be picked up.
            var folder = Folder("watched-" + Guid.NewGuid().ToString("N"));
            new XmlWatcher(folder).RunSearch();

            // These files are written after the watcher has started, so the test covers files that
            // arrive while it runs.
            var xml = Path.Combine(folder, "nota.xml");
            var text = Path.Combine(folder, "leia-me.txt");
            File.WriteAllText(text, "not an XML");
            File.WriteAllText(xml, Nfe);

            var sent = Path.Combine(info.MyPrefer.XmlPathSended, "nota.xml");
            // Handling is asynchronous, so the test polls until the copy under XmlPathSended
            // exists and the original is gone.
            WaitFor(() => File.Exists(sent) && !File.Exists(xml));
            var row = QueueRow(xml);
            Assert.Equal(NfeKey, row["XmlKey"]);
            Assert.Equal(Nfe, row["XmlCompact"]);
            Assert.True(File.Exists(text));
            Assert.Null(QueueRow(text));
        }

        [Fact]
        public void QueuedXmlIsDeletedWhenThePreferencesSaySo()
        {
            var prefer = info.MyPrefer;
            prefer.RemoveFileSended = true;
            MyPreferences.Save(prefer);
            try
            {
                var folder = Folder("watched-" + Guid.NewGuid().ToString("N"));
                var xml = Path.Combine(folder, "apagar.xml");
                // The XML is written before RunSearch, so files already present when watching
                // starts are handled too; the replaced digits make its content differ from the
                // other tests' XML.
                File.WriteAllText(xml, Nfe.Replace("1234", "4321"));
                new XmlWatcher(folder).RunSearch();

                WaitFor(() => !File.Exists(xml));
                Assert.NotNull(QueueRow(xml));
                // With RemoveFileSended set, the file is queued and then deleted, not moved to the
                // sent folder.
                Assert.False(File.Exists(Path.Combine(info.MyPrefer.XmlPathSended, "apagar.xml")));
            }
            finally
            {
                prefer = info.MyPrefer;
                prefer.RemoveFileSended = false;
                MyPreferences.Save(prefer);
            }
        }

        [Fact]
        public void RoboCopyQueuesXmlNewerThanItsLastDateFromListedFolders()
        {
            var folder = Folder("robocopy-" + Guid.NewGuid().ToString("N"));
            var sub = Directory.CreateDirectory(Path.Combine(folder, "2024")).FullName;
            var oldXml = Path.Combine(sub, "antiga.xml");
            var newXml = Path.Combine(sub, "nova.xml");
            File.WriteAllText(oldXml, Nfe.Replace("1234", "1111"));
            File.WriteAllText(newXml, Nfe.Replace("1234", "2222"));
            // The old file's write time, two hours back, is earlier than DateLastRoboCopy, one
            // hour back, so only nova.xml is newer than the last run.
            File.SetLastWriteTime(oldXml, DateTime.Now.AddHours(-2));
            // Two folders joined by ';', and only the second holds files; the files sit in a
            // subfolder, so the run must search below the listed folder.
            MyPreferences.FoldersPathRoboCopy = Folder("missing-" + Guid.NewGuid().ToString("N")) + ";" + folder;
            MyPreferences.DateLastRoboCopy = DateTime.Now.AddHours(-1);

            new RobocopyConfig().StartingRoboCopy();

            WaitFor(() => QueueRow(newXml) != null);
            Assert.Null(QueueRow(oldXml));
            // Queued files stay where RoboCopy found them, and the run moves DateLastRoboCopy up
            // to about now.
            Assert.True(File.Exists(newXml));
            Assert.True(MyPreferences.DateLastRoboCopy > DateTime.Now.AddMinutes(-5));
        }
    }
}
