/*
 * Runs the program's XML upload thread for the UploadTests class and checks what it sends to the
 * upload service and stores in S3 and MongoDB. UploadRunning is a class fixture. It signs in, cuts
 * the send interval by reflection, sets the thread's loop flag and starts the thread. Its Dispose
 * clears that flag and joins the thread. Tests drop XML into folders watched by XmlWatcher, or
 * insert queue rows directly. They then poll each row's Sended flag and check S3 keys, MongoDB
 * documents and the tray icon's text. One test points every upload URL at a port with no listener,
 * then restores them.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Amazon.S3;
using Amazon.S3.Model;
using AWSHelper.S3;
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using CofreWinForm.Upload;
using CofreWinForm.XMLWatcher;
using MongoDBHelper;
using XmlLib;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// The program's upload thread, signed in, while these tests run (the upload service stand-in
    /// files into the local S3 server of CofreEnvironment).
    /// </summary>
    public class UploadRunning : IDisposable
    {
        internal readonly AmazonS3Client Client = S3;

        public UploadRunning()
        {
            Prepare();
            SigningIn();
            // Rounds every second instead of every 20, so the tests wait less.
            typeof(UploadXML).GetField("milisecondsOfSendSpace", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 1000);
            // The flag is set before UploadXmls starts the thread, so its loop keeps running.
            Running(true);
            // Rows other tests queued are not theirs to send.
            LogHelper.Binning.RemovingAllFiles();
            // Any rows left by other tests are cleared before the thread starts.
            UploadXML.UploadXmls();
        }

        /// <summary>
        /// The upload thread's own loop flag: the thread stops after these tests, so it does not
        /// ask for a login while other tests sign out.
        /// </summary>
        private static void Running(bool keepRunning)
        {
            typeof(UploadXML).GetField("keepRunning", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, keepRunning);
        }

        public void Dispose()
        {
            // The flag is cleared first so the loop can end. Join then waits up to 10 seconds, and
            // its result is not checked.
            Running(false);
            ((Thread)typeof(UploadXML).GetField("uploadThred", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Join(10000);
        }
    }

    /// <summary>
    /// The upload thread sending the queue to the upload service stand-in, which stores each XML
    /// in S3 and the MongoDB replacement.
    /// </summary>
    public class UploadTests : IClassFixture<UploadRunning>
    {
        private static readonly string NfeSample = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "nfe.xml"));
        private readonly UploadRunning s3;

        /// <summary>
        /// xUnit builds a new instance for each test, so the queue is emptied before each one. The
        /// exact listing in the first test depends on this.
        /// </summary>
        public UploadTests(UploadRunning s3)
        {
            this.s3 = s3;
            LogHelper.Binning.RemovingAllFiles();
        }

        /// <summary>
        /// Starts a watcher on a new folder and drops the file in it. Once the file disappears it
        /// has been picked up. The dropped path is returned because it is the FullPath that the
        /// queue row keeps.
        /// </summary>
        private static string Dropping(string name, string xml)
        {
            var folder = Folder("watched-" + Guid.NewGuid().ToString("N"));
            new XmlWatcher(folder).RunSearch();
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, xml);
            WaitFor(() => !File.Exists(path));
            return path;
        }

        /// <summary>
        /// Looks from yesterday to tomorrow. First throws when the path has no row.
        /// </summary>
        private static DataRow QueueRow(string fullPath)
        {
            return LogHelper.Binning.ListingXml(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), string.Empty)
                .Rows.Cast<DataRow>().First(r => (string)r["FullPath"] == fullPath);
        }

        /// <summary>
        /// Sended is converted with Convert.ToInt32 and must equal 1.
        /// </summary>
        private static bool Sent(string fullPath)
        {
            return Convert.ToInt32(QueueRow(fullPath)["Sended"]) == 1;
        }

        internal static string Nfe(int number)
        {
            // The number replaces the sample's nine-digit field, padded with zeros, and also its
            // nNF. For example, 5001 puts "000005001" in place of "000001234" and <nNF>5001< in
            // place of <nNF>1234<.
            return NfeSample.Replace("000001234", number.ToString("D9")).Replace("<nNF>1234<", "<nNF>" + number + "<");
        }

        [Fact]
        public void TwoDroppedXmlReachTheServiceAndTheirRowsAreMarkedSent()
        {
            var first = Dropping("primeira.xml", Nfe(5001));
            var second = Dropping("segunda.xml", Nfe(5002));

            WaitFor(() => Sent(first) && Sent(second), 60);
            // Today's listing must hold exactly these two paths.
            Assert.Equal(new[] { first, second }.OrderBy(p => p), LogHelper.Binning.ListingXml(DateTime.Today, DateTime.Today, 10, 0).Rows.Cast<DataRow>().Select(r => (string)r["FullPath"]).OrderBy(p => p));
            var mongo = new MongoDBV2 { UrlMongoDb = "mongodb://127.0.0.1:27017" };
            var keys = s3.Client.ListObjects(new ListObjectsRequest { BucketName = S3Client.BucketName, Prefix = "Cofre/XML/" + Cnpj + "/" }).S3Objects.Select(o => o.Key).ToList();
            foreach (var number in new[] { "000005001", "000005002" })
            {
                // The sample's key with its nine digits replaced, the same way Nfe builds it. Both
                // the MongoDB lookup and the S3 key name use it.
                var key = "4320031234567800019555001" + number + "1123456789";
                Assert.NotNull(mongo.QueringMongoDBForDownload<XmlLib.NFe.NFe>(key, Cnpj, EnumXmlType.NFe));
                Assert.Contains(keys, k => k.EndsWith("/" + key + ".xml"));
            }
        }

        [Fact]
        public void UnreadableXmlPendingDoesNotStopAValidOneFromBeingSent()
        {
            // As many unreadable files as one round sends, queued first.
            var unreadable = Enumerable.Range(0, 50).Select(i => Path.Combine(Root, "quebrada" + i + ".xml")).ToList();
            unreadable.ForEach(i => LogHelper.Binning.InsertXmlFile(i, Path.GetFileNameWithoutExtension(i), "<nfeProc><NFe><infNFe>"));

            var valid = Dropping("valida.xml", Nfe(5004));

            WaitFor(() => Sent(valid), 60);
            // The unreadable rows end up marked as sent as well.
            Assert.True(unreadable.All(Sent));
        }

        [Fact]
        public void FileDroppedInAFolderChosenInConfigurationIsSentAndTheFolderLeftIsNoLongerWatched()
        {
            var chosen = Folder("chosen-" + Guid.NewGuid().ToString("N"));
            var form = ConfigurationTests.Opening();
            try
            {
                Assert.Equal(MessageCenter.MessageSaveSuccess, ConfigurationTests.Saving(form, f => Field<TextBox>(f, "txtXmlPath2").Text = chosen));
                var dropped = Path.Combine(chosen, "escolhida.xml");
                File.WriteAllText(dropped, Nfe(5005));
                WaitFor(() => !File.Exists(dropped));
                WaitFor(() => Sent(dropped), 60);

                Assert.Equal(MessageCenter.MessageSaveSuccess, ConfigurationTests.Saving(form, f => Field<TextBox>(f, "txtXmlPath2").Text = string.Empty));
                var left = Path.Combine(chosen, "deixada.xml");
                File.WriteAllText(left, Nfe(5006));
                // Three seconds with the file still in place shows that the cleared folder is no
                // longer watched.
                Thread.Sleep(3000);
                Assert.True(File.Exists(left));
            }
            finally
            {
                ConfigurationTests.Closing(form);
                // Clears XmlPath2 even when an assertion fails, so later tests do not watch this
                // folder.
                var prefer = info.MyPrefer;
                prefer.XmlPath2 = string.Empty;
                MyPreferences.Save(prefer);
            }
        }

        [Fact]
        public void WhileTheServiceIsDownTheTrayShowsTheErrorAndRowsWaitUntilItIsBack()
        {
            // Asks for a free port and releases it at once, so nothing listens at that address.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var down = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            foreach (var n in new[] { 1, 2, 3 })
                SetAppSetting("UrlUpload" + n, down);
            string xml;
            try
            {
                xml = Dropping("espera.xml", Nfe(5003));
                WaitFor(() => ProcessIconCofre.ProcessIcon.ni.Text == MessageCenter.MessageCofreNotConected);
                Assert.False(Sent(xml));
            }
            finally
            {
                foreach (var n in new[] { 1, 2, 3 })
                    SetAppSetting("UrlUpload" + n, Url.TrimEnd('/'));
            }

            // The row that waited while the service was down is sent once the service is back, and
            // the tray text returns to connected.
            WaitFor(() => Sent(xml), 60);
            WaitFor(() => ProcessIconCofre.ProcessIcon.ni.Text == MessageCenter.MessageCofreConected);
        }
    }
}
