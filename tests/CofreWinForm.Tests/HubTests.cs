/*
 * Tests the Hub features of the download centre against local HTTP services at the environment's
 * Url. HubRunning is built once for the class: it signs in, points the listing-service and
 * company-API settings at that Url, and creates the tables and folders. Each test's constructor
 * then removes every certificate, deletes the CNPJ's Hub folder and resets UrlHubApi and the app
 * type, because some tests change them. Tests drive ControlHub through its private click handlers
 * or its buttons, wait on the background worker that fills its grid, and check the outcome through
 * HubApi and HubService.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CofreWinForm.DownloadCenter;
using CofreWinForm.Hub.Controls;
using CofreWinForm.Hub.Data;
using CofreWinForm.Hub.Helper;
using CofreWinForm.Upload;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// Signed in, the download centre's tables and folders made, and the listing service and the
    /// company API at the stand-ins (the Hub API: CofreEnvironment). The tables come first: a test
    /// of a new installation may have removed them after this process first made them.
    /// </summary>
    public class HubRunning
    {
        public HubRunning()
        {
            Prepare();
            SigningIn();
            SetAppSetting("UrlMongoDbService", Url + "AWS/MongoDB.asmx");
            SetAppSetting("UrlApi", Url + "api");
            new DownloadData().CreateDBTables();
            ConfigDownCenter.CreatingFolders();
            ConfigHubCenter.CreatingFolders();
        }
    }

    /// <summary>
    /// The Hub: certificates registered with it, the automatic download of the client's cloud XML
    /// into the organised folders, and its grid in the download centre window.
    /// </summary>
    public class HubTests : IClassFixture<HubRunning>
    {
        /// <summary>
        /// The CNPJ's folder under "standins", which holds pending.json. It is deleted before each
        /// test so that entries from an earlier test are not listed.
        /// </summary>
        private static readonly string HubFolder = Path.Combine(Folder("standins"), "hub", Cnpj);

        public HubTests(HubRunning running)
        {
            DownloadData.ListingAllCertificates().ForEach(i => DownloadData.RemoveCertificate(i.CertificateID));
            if (Directory.Exists(HubFolder))
                Directory.Delete(HubFolder, true);
            // Restored here because one test points UrlHubApi at an unreachable port and another
            // sets the app type to Nfe.
            SetAppSetting("UrlHubApi", Url + "hub/api");
            HubDataConfig.AppType = "HubNfe";
        }

        private static void RegisteringCertificate()
        {
            DownloadCenterTests.AddingCertificate();
            // The certificate is stored locally first, since AddCertificateHub takes the stored
            // record. On failure, the returned message becomes the assertion text.
            var returnJson = HubService.AddCertificateHub(Certificate.ListAllCertificatesData.Single());
            Assert.True(returnJson.Success, returnJson.Message);
        }

        private static string NfeKey(int number)
        {
            // "D9" pads the number to nine digits, so 7001 becomes 000007001 between the fixed
            // prefix and suffix, giving 44 characters. The sample NFe event's key has this shape
            // with the number 1234.
            return "4320031234567800019555001" + number.ToString("D9") + "1123456789";
        }

        private static void Pressing(object owner, string handler)
        {
            // Calls a private instance handler by name on the UI thread, with a null sender and
            // empty arguments.
            OnUiThread(() => { owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { null, EventArgs.Empty }); });
        }

        private static void AnsweringMessageBox(string answer)
        {
            Form box = null;
            // The message box is found by type name only once its handle exists, so Invoke on it
            // can work. Its button is chosen by text, such as "Yes" or "No".
            WaitFor(() => (box = OpenForms().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated)) != null);
            box.Invoke(new MethodInvoker(() => box.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick()));
            WaitFor(() => !OpenForms().Contains(box));
        }

        private static DownloadCenterForm OpeningWindow()
        {
            return OnUiThread(() =>
            {
                var form = new DownloadCenterForm();
                form.Show();
                return form;
            });
        }

        /// <summary>
        /// The window's Hub tab, shown, with its grid loaded once.
        /// </summary>
        private static ControlHub OpeningHub(DownloadCenterForm form)
        {
            // Single fails if the Hub tab or its ControlHub is missing or duplicated.
            return DownloadCenterTests.Reading(form, () =>
            {
                var tabs = Field<TabControl>(form, "tabControl");
                var tab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "Hub");
                tabs.SelectedTab = tab;
                return tab.Controls.OfType<ControlHub>().Single();
            });
        }

        private static string[][] GridRows(ControlHub hub, params int[] columns)
        {
            // Each row becomes one string per requested column, and an empty cell stays null. For
            // example, columns 1 and 2 of the certificate view give the CNPJ and its status.
            return DownloadCenterTests.Reading(hub, () => Field<DataGridView>(hub, "dataGridXmlHub").Rows.Cast<DataGridViewRow>()
                .Select(r => columns.Select(c => r.Cells[c].Value?.ToString()).ToArray()).ToArray());
        }

        /// <summary>
        /// Shows a view of the grid by its button and waits until the worker has filled it.
        /// </summary>
        private static string[][] Showing(ControlHub hub, string button, Func<string[][], bool> loaded, params int[] columns)
        {
            // The test first waits for the worker to be idle, so the click never lands during an
            // earlier load. It then polls the grid until loaded accepts it and returns the last
            // rows read.
            WaitFor(() => !Field<System.ComponentModel.BackgroundWorker>(hub, "bgWorker").IsBusy);
            Pressing(hub, button);
            string[][] rows = null;
            WaitFor(() => loaded(rows = GridRows(hub, columns)));
            return rows;
        }

        private static void WritingPending(params object[] entries)
        {
            Directory.CreateDirectory(HubFolder);
            // The entries are written as a JSON array into the CNPJ's Hub folder, and the pending
            // view lists them from there.
            File.WriteAllText(Path.Combine(HubFolder, "pending.json"), Newtonsoft.Json.JsonConvert.SerializeObject(entries));
        }

        [Fact]
        public void CertificateAddedOnTheHubGridIsRegisteredWithTheHubAndReadAtStart()
        {
            var form = OpeningWindow();
            var hub = OpeningHub(form);
            // The certificate view is bound first, so the new certificate shows up in the grid
            // once it is added.
            Pressing(hub, "btnBindCertificate_Click");
            Pressing(hub, "btnAddCertificate_Click");
            var adding = WaitForForm<AddCertificate>();
            var pfx = DownloadCenterTests.MakePfx(Cnpj);
            // Fills and saves through BeginInvoke, because saving shows a message box that would
            // block Invoke.
            adding.BeginInvoke(new MethodInvoker(() =>
            {
                Field<TextBox>(adding, "txtFile").Text = pfx;
                Field<TextBox>(adding, "txtPassword").Text = DownloadCenterTests.CertificatePassword;
                Field<Button>(adding, "btnSave").PerformClick();
            }));
            Assert.Equal(MessageCenter.MessageCertificateRegistredSuccess, WaitForMessageBox());
            WaitFor(() => !OpenForms().Contains(adding));

            string[][] rows = null;
            // Polls until the grid holds exactly one row, read as CNPJ and status.
            WaitFor(() => (rows = GridRows(hub, 1, 2)).Length == 1);
            DownloadCenterTests.Closing(form);
            Assert.Equal(new[] { Cnpj, "Aguardando Consulta" }, rows.Single());
            var registered = HubApi.ListCertificates(0, 10).ListCertificates.Single();
            Assert.NotNull(registered.Nfe);
            // The Hub must keep the password in a form other than the one typed in.
            Assert.NotEqual(DownloadCenterTests.CertificatePassword, registered.Config.Password);

            // Main, at start: the Hub's certificates are read into the list the program checks.
            Task.Factory.StartNew(HubService.GetListHubCertificates).Wait();
            // GetListHubCertificates is waited for before VerifyCnpjHubCertificates reads the list
            // it fills.
            Assert.True(HubService.VerifyCnpjHubCertificates(Cnpj));
        }

        [Fact]
        public void CertificateTheHubCannotTakeIsNotRegisteredAndTheDialogStaysOpen()
        {
            // Port 9 on the loopback address makes the Hub call fail. The dialog must then show
            // another message and stay open.
            SetAppSetting("UrlHubApi", "http://127.0.0.1:9/hub/api");
            OnUiThread(() => { new AddCertificate(true).ShowDialog(); });
            var adding = WaitForForm<AddCertificate>();
            var pfx = DownloadCenterTests.MakePfx(Cnpj);
            adding.BeginInvoke(new MethodInvoker(() =>
            {
                Field<TextBox>(adding, "txtFile").Text = pfx;
                Field<TextBox>(adding, "txtPassword").Text = DownloadCenterTests.CertificatePassword;
                Field<Button>(adding, "btnSave").PerformClick();
            }));
            Assert.NotEqual(MessageCenter.MessageCertificateRegistredSuccess, WaitForMessageBox());
            Assert.Contains(adding, OpenForms());
            DownloadCenterTests.Closing(adding);

            SetAppSetting("UrlHubApi", Url + "hub/api");
            // With the URL restored, the Hub lists no certificate, which shows that nothing was
            // registered.
            Assert.Empty(HubApi.GetListCnpjCertificate(0));
        }

        [Fact]
        public void AutomaticDownloadSwitchedOnInTheHubSettingsSavesTheUploadedXmlOfACompanyUnderControlOnce()
        {
            RegisteringCertificate();
            // Per-test output folders; AutomaticDanfe is on so that a PDF is produced as well.
            HubDataConfig.PathNfe = Folder("hub-nfe");
            HubDataConfig.PathDanfeNfe = Folder("hub-danfe");
            HubDataConfig.AutomaticDanfe = true;
            var form = OpeningWindow();
            var hub = OpeningHub(form);
            hub.Invoke(new MethodInvoker(() =>
            {
                // Opens the Hub settings and ticks automatic download. Save goes through
                // BeginInvoke because it shows a message box.
                Field<Button>(hub, "btnConfigHub").PerformClick();
                Field<CheckBox>(hub, "cbAutomaticDownload").Checked = true;
            }));
            hub.BeginInvoke(new MethodInvoker(() => Field<Button>(hub, "btnSave").PerformClick()));
            Assert.Equal(MessageCenter.MessageSaveSuccess, WaitForMessageBox());
            DownloadCenterTests.Closing(form);
            Assert.True(UploadXML.UploadOnlyOneFile(UploadTests.Nfe(7001)));
            var key = NfeKey(7001);
            // Issued and received by companies the Hub does not control: listed, but saved nowhere.
            Assert.True(UploadXML.UploadOnlyOneFile(UploadTests.Nfe(7002).Replace("<CNPJ>" + Cnpj + "</CNPJ>", "<CNPJ>55666777000188</CNPJ>")));

            // As Main starts it: one round now, the next after 15 minutes.
            Thread loop = null;
            // The loop's thread is captured so the finally block can interrupt it.
            var running = Task.Factory.StartNew(() => { loop = Thread.CurrentThread; AutomaticCofreDownloadHelper.AutomaticCofreDownloadV2(); });
            try
            {
                string saved = null;
                // Waits up to 120 for the first round to save the XML anywhere under PathNfe.
                WaitFor(() => (saved = Directory.GetFiles(HubDataConfig.PathNfe, key + ".xml", SearchOption.AllDirectories).FirstOrDefault()) != null, 120);
                // Three levels up from the file is PathNfe/CNPJ/Saida, so the file sits two
                // folders below the issuer's Saida folder.
                Assert.Equal(Path.Combine(HubDataConfig.PathNfe, Cnpj, "Saida"), Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(saved))));
                // The saved content must match the uploaded XML exactly.
                Assert.Equal(UploadTests.Nfe(7001), File.ReadAllText(saved));
                WaitFor(() => Directory.GetFiles(HubDataConfig.PathDanfeNfe, key + ".pdf", SearchOption.AllDirectories).Any(), 60);
                HubDataConfig.AutomaticDanfe = false;

                // Builds the connection from the helper's format and its private database path,
                // read by reflection, so the query hits the same file the loop writes to.
                var database = string.Format(AutoDownSqLiteHelper.ConnStr, StaticField<string>(typeof(AutoDownSqLiteHelper), "FileFullDbPath"));
                Func<object[]> row = () =>
                {
                    using (var connect = new SQLiteConnection(database))
                    {
                        connect.Open();
                        // Returns the number of rows for the key and the highest Downloaded value;
                        // the single positional parameter fills the "?".
                        var command = new SQLiteCommand("SELECT COUNT(*), MAX(Downloaded) FROM AutomaticDownloadFiles WHERE XmlKey = ?", connect);
                        command.Parameters.Add(new SQLiteParameter { Value = key });
                        using (var reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return new[] { reader.GetValue(0), reader.GetValue(1) };
                        }
                    }
                };
                // Waits until the key's row is marked as downloaded (1).
                WaitFor(() => Convert.ToInt32(row()[1]) == 1);

                // The next rounds list the key again (the cursor goes back 3 days once a day): it is
                // not queued nor saved a second time.
                File.Delete(saved);
                // Moving the cursor back 3 days makes the listing return the key again. The
                // private listing step and SaveXmlOnDisk then run directly on this thread, and the
                // key must still have one row while the deleted file stays gone.
                HubDataConfig.AutoDownloadLastDtNfe = DateTime.Now.AddDays(-3);
                typeof(AutomaticCofreDownloadHelper).GetMethod("GetMongoDbAwsS3KeysService", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                AutomaticCofreDownloadHelper.SaveXmlOnDisk();
                Assert.Equal(1, Convert.ToInt32(row()[0]));
                Assert.False(File.Exists(saved));
                // The 7002 document, with every matching CNPJ element replaced, must never be
                // saved.
                Assert.Empty(Directory.GetFiles(HubDataConfig.PathNfe, NfeKey(7002) + ".xml", SearchOption.AllDirectories));
            }
            finally
            {
                // The loop never ends by itself: woken in its wait, and again in the wait of its
                // catch, it leaves with the interruption.
                while (!running.IsCompleted)
                {
                    // Interrupt raises ThreadInterruptedException at the loop's next wait. The
                    // thread is only captured once the task starts, so it may still be null at
                    // first, hence the ?. and the retry every 100 ms.
                    loop?.Interrupt();
                    Thread.Sleep(100);
                }
                // Turns automatic download off so that later tests do not start with it on.
                HubDataConfig.ActivateAutomaticDownload(false);
            }
        }

        [Fact]
        public void GridListsPendingAndDownloadedXmlAndDeletesASingleKeyFromTheHub()
        {
            RegisteringCertificate();
            Assert.True(UploadXML.UploadOnlyOneFile(UploadTests.Nfe(7002)));
            // Two pending entries with DownloadType 0 and 1, which the grid shows as "Consulta
            // Automática" and "Avulsa sem Certificado". DtOfAdd is in UTC, two and one minutes
            // ago.
            WritingPending(
                new { XmlKey = NfeKey(7101), XmlType = 1, DownloadType = 0, DtOfAdd = DateTime.UtcNow.AddMinutes(-2) },
                new { XmlKey = NfeKey(7102), XmlType = 1, DownloadType = 1, DtOfAdd = DateTime.UtcNow.AddMinutes(-1) });

            var form = OpeningWindow();
            var hub = OpeningHub(form);
            var pending = Showing(hub, "btnBindXmlPending_Click", r => r.Length == 2, 0, 2);
            Assert.Equal(new[] { new[] { NfeKey(7101), "Consulta Automática" }, new[] { NfeKey(7102), "Avulsa sem Certificado" } }, pending);
            // Polls the downloaded view until the uploaded key appears in column 8; column 0 of
            // that row reads "7002".
            var downloaded = Showing(hub, "btnBindXmlDownloaded_Click", r => r.Any(i => i[1] == NfeKey(7002)), 0, 8);
            Assert.Contains(new[] { "7002", NfeKey(7002) }, downloaded);

            // Back in the pending view, only the second row (7102) is selected before deleting.
            Showing(hub, "btnBindXmlPending_Click", r => r.Length == 2, 0);
            hub.Invoke(new MethodInvoker(() =>
            {
                var grid = Field<DataGridView>(hub, "dataGridXmlHub");
                grid.ClearSelection();
                grid.Rows[1].Selected = true;
            }));
            Pressing(hub, "btnDeleted_Click");
            AnsweringMessageBox("Yes");
            // After deletion the grid must shrink to one row, and the Hub's pending list must then
            // hold only 7101.
            WaitFor(() => GridRows(hub, 0).Length == 1, 60);
            DownloadCenterTests.Closing(form);
            Assert.Equal(new[] { NfeKey(7101) }, HubApi.ListXmlsPending(0, 10).ListXmlDownload.Select(x => x.XmlKey));
        }

        [Fact]
        public void CertificateDeletedOnTheGridLeavesTheHubAndItsCompanyLeavesControl()
        {
            RegisteringCertificate();
            var form = OpeningWindow();
            var hub = OpeningHub(form);
            // The certificate view must show one row before that row is selected and deleted.
            Showing(hub, "btnBindCertificate_Click", r => r.Length == 1, 1);
            hub.Invoke(new MethodInvoker(() => Field<DataGridView>(hub, "dataGridXmlHub").Rows[0].Selected = true));
            Pressing(hub, "btnDeleted_Click");
            AnsweringMessageBox("Yes");
            WaitFor(() => GridRows(hub, 1).Length == 0, 60);
            DownloadCenterTests.Closing(form);

            // The Hub then holds no certificate and no company under control, and the local list
            // no longer contains the CNPJ.
            Assert.Equal(0, HubApi.ListCertificates(0, 10).Total);
            Assert.Empty(HubApi.GetListCompanyControle());
            Assert.False(HubService.VerifyCnpjHubCertificates(Cnpj));
        }

        [Fact]
        public void AppTypeChosenOnTheGridIsKeptAndTheWindowWithoutTheHubTabAfterRestart()
        {
            var form = OpeningWindow();
            var hub = OpeningHub(form);
            Pressing(hub, "btnConfigHub_Click");
            hub.Invoke(new MethodInvoker(() =>
            {
                var select = Field<ComboBox>(hub, "cbSelectApp");
                // Selects the combo item whose key is "Nfe" among its key/value pairs.
                select.SelectedIndex = select.Items.Cast<System.Collections.Generic.KeyValuePair<string, string>>().ToList().FindIndex(i => i.Key == "Nfe");
            }));
            Pressing(hub, "btnSave_Click");
            // Answering "No" to the first box is followed by a second box, whose text is checked.
            AnsweringMessageBox("No");
            Assert.Equal(MessageCenter.MessageNotResetIxvetec, WaitForMessageBox());
            // Saving the same choice again is refused as already selected, which confirms that the
            // first save kept Nfe.
            Pressing(hub, "btnSave_Click");
            Assert.Equal("Essa configuração já encontra-se selecionada.", WaitForMessageBox());
            DownloadCenterTests.Closing(form);
            Assert.Equal("Nfe", HubDataConfig.AppType);

            // A fresh window represents the restart: with the app type Nfe it must have no Hub
            // tab.
            var restarted = OpeningWindow();
            var tabs = DownloadCenterTests.Reading(restarted, () => Field<TabControl>(restarted, "tabControl").TabPages.Cast<TabPage>().Select(t => t.Text).ToList());
            DownloadCenterTests.Closing(restarted);
            Assert.DoesNotContain("Hub", tabs);
        }
    }
}
