/*
 * Tests the Files screen against the S3 bucket and the listing service. FilesRunning is built once
 * for the FilesTests class: it signs in, sets the service address, uploads every sample XML and
 * records, per sample name, its parsed document, its text and its key. The tests put objects under
 * "Cofre/<cnpj>/", open the screen on the UI thread, and drive its lists and buttons through
 * private fields. Until waits for a condition but fails at once when a message box appears.
 * Downloads land under downloads/<cnpj>; the queue table is read by index until an index is out of
 * range.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Amazon.S3.Model;
using AWSHelper.S3;
using CofreWinForm.Data;
using MongoDBHelper;
using XmlLib;
using XPTable.Models;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// Signed in, with the listing service's address set, and one XML of every kind sent earlier
    /// as the upload thread sends it, to the upload service stand-in, which indexes it with 004
    /// MongoDBV2 and files it in S3 where the program reads it back.
    /// </summary>
    public class FilesRunning
    {
        /// <summary>
        /// All three dictionaries are keyed by sample name, including "cte-sem-destinatario", and
        /// the XML tab theory looks its case up in them.
        /// </summary>
        internal readonly Dictionary<string, IXmlMongoDB> Documents = new Dictionary<string, IXmlMongoDB>();
        internal readonly Dictionary<string, string> Xml = new Dictionary<string, string>();
        internal readonly Dictionary<string, string> Keys = new Dictionary<string, string>();

        public FilesRunning()
        {
            Prepare();
            SigningIn();
            // The screen takes the listing service's address from the app settings, so it has to
            // be set before any screen opens.
            SetAppSetting("UrlMongoDbService", Url + "AWS/MongoDB.asmx");

            var mongo = new MongoDBV2 { UrlMongoDb = "mongodb://127.0.0.1:27017" };
            var upload = new CofreWinForm.SendingXmls.sendXml { Url = Url + "AWS/sendXml.asmx" };
            var samples = new[] { "nfe.xml", "cte.xml", "nfse-abrasf.xml", "nfce.xml", "cfe.xml" }
                .ToDictionary(sample => sample, sample => File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", sample)));
            // The NFC-e has no recipient, nor has this second CT-e (filed under "SemDestinatário").
            samples["cte-sem-destinatario"] = Regex.Replace(samples["cte.xml"], "<dest>.*</dest>", "").Replace("123456786\"", "123456787\"");
            foreach (var (sample, xml) in samples.Select(s => (s.Key, s.Value)))
            {
                // An empty reply from SaveXMLNfeBase64 means the upload was accepted for this
                // session.
                Assert.Equal(string.Empty, upload.SaveXMLNfeBase64(info.MyInformation.sessionGuid, Convert.ToBase64String(Encoding.UTF8.GetBytes(xml))));
                // The XML is also parsed here to get the key and the issuer's CNPJ that the tab
                // tests look for; the status is the failure text.
                Assert.True(mongo.IsXmlValid(xml, out var status, out var document, out _), status);
                // A CT-e's key is its InfCTeID.
                Keys[sample] = document.XmlKey;
                Documents[sample] = document;
                Xml[sample] = xml;
            }
        }
    }

    /// <summary>
    /// The Files screen: the client's S3 folder (browse, upload, download, new folder, removal) and
    /// the XML tabs walked down to the documents, downloaded through the queue.
    /// </summary>
    public class FilesTests : IClassFixture<FilesRunning>
    {
        /// <summary>
        /// One folder per CNPJ, shared by every test, so a file left by an earlier case can still
        /// be there.
        /// </summary>
        private static readonly string Downloads = Path.Combine(Folder("downloads"), Cnpj);
        private readonly FilesRunning running;

        public FilesTests(FilesRunning running)
        {
            this.running = running;
        }

        private static void Putting(params string[] keys)
        {
            foreach (var key in keys)
                S3.PutObject(new PutObjectRequest { BucketName = S3Client.BucketName, Key = "Cofre/" + Cnpj + "/" + key, ContentBody = "conteúdo de " + key });
        }

        private static bool InS3(string key)
        {
            // A prefix listing also returns longer keys that start the same way, so only an exact
            // key counts.
            return S3.ListObjects(new ListObjectsRequest { BucketName = S3Client.BucketName, Prefix = "Cofre/" + Cnpj + "/" + key }).S3Objects.Any(o => o.Key == "Cofre/" + Cnpj + "/" + key);
        }

        private static Files Opening()
        {
            // Opening waits for the first listing, so a test never looks at a list that is still
            // empty.
            return Listed(OnUiThread(() =>
            {
                var files = new Files();
                files.Show();
                return files;
            }));
        }

        private static Files Listed(Files form)
        {
            // The first listing is on screen once its worker is done and the screen's thread has
            // shown what it posted.
            Until(() => !OnUiThread(() => Field<System.ComponentModel.BackgroundWorker>(form, "backWorkerFiles").IsBusy));
            return form;
        }

        private static void Closing(Form form)
        {
            form.Invoke(new MethodInvoker(form.Close));
            WaitFor(() => !OpenForms().Contains(form));
        }

        /// <summary>
        /// WaitFor that fails at once with the text of a message box the screen shows instead.
        /// </summary>
        private static void Until(Func<bool> condition)
        {
            WaitFor(() =>
            {
                var box = OpenForms().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                // The text is read from the private msgbox_text field, so the failure shows what
                // the screen said.
                Assert.True(box == null, box == null ? null : "message: " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                return condition();
            });
        }

        private static string[] Texts(ListView list)
        {
            return OnUiThread(() => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
        }

        private static void Selecting(ListView list, Func<ListViewItem, bool> chosen)
        {
            OnUiThread(() =>
            {
                foreach (ListViewItem item in list.Items)
                    item.Selected = chosen(item);
                return true;
            });
        }

        /// <summary>
        /// A double click on the item with this text, as the mouse gives it.
        /// </summary>
        private static void DoubleClicking(ListView list, string text)
        {
            Selecting(list, i => i.Text == text);
            OnUiThread(() =>
            {
                // The protected OnMouseDoubleClick is called by reflection with the left button,
                // two clicks, at point (1, 1).
                typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0) });
            });
        }

        private static void Clicking(Form form, string button)
        {
            OnUiThread(() => Field<Button>(form, button).PerformClick());
        }

        private static void AnsweringMessageBox(string answer)
        {
            Form box = null;
            // Waits for the handle too, since Invoke on the box needs one.
            WaitFor(() => (box = OpenForms().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated)) != null);
            // The answer is the button's caption, "Yes" or "No".
            box.Invoke(new MethodInvoker(() => box.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick()));
            WaitFor(() => !OpenForms().Contains(box));
        }

        private static Row[] QueueRows(Files form)
        {
            // Rows are read by index until one is out of range, and that many rows make the
            // result.
            var rows = Field<Table>(form, "tableDownloadFiles").TableModel.Rows;
            var found = new List<Row>();
            try
            {
                while (true) found.Add(rows[found.Count]);
            }
            catch (ArgumentOutOfRangeException)
            {
                return found.ToArray();
            }
        }

        [Fact]
        public void TrayOpensTheScreenThatBrowsesTheClientFolderIntoASubfolderAndBack()
        {
            // "repetida/repetida" is a folder named like its parent, which the last steps of the
            // test walk into and back out of.
            Putting("contratos/contrato.txt", "leia-me.txt", "repetida/repetida/fim.txt");
            var icon = OnUiThread(() => new ProcessIcon());
            // The tray entry "Arquivos do Cofre" is what opens the screen here.
            OnUiThread(() => { icon.ni.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Arquivos do Cofre").PerformClick(); });
            var form = Listed(WaitForForm<Files>());
            try
            {
                var list = Field<ListView>(form, "listView1");
                Until(() => Texts(list).Contains("contratos") && Texts(list).Contains("leia-me.txt"));

                DoubleClicking(list, "contratos");
                Until(() => Texts(list).SequenceEqual(new[] { "...", "contrato.txt" }));

                DoubleClicking(list, "...");
                Until(() => Texts(list).Contains("contratos") && Texts(list).Contains("leia-me.txt"));

                // Back from a folder named as its parent goes to that parent.
                DoubleClicking(list, "repetida");
                Until(() => Texts(list).SequenceEqual(new[] { "...", "repetida" }));
                DoubleClicking(list, "repetida");
                Until(() => Texts(list).SequenceEqual(new[] { "...", "fim.txt" }));
                DoubleClicking(list, "...");
                Until(() => Texts(list).SequenceEqual(new[] { "...", "repetida" }));
            }
            finally
            {
                Closing(form);
                OnUiThread(() => { icon.Dispose(); });
            }
        }

        [Fact]
        public void UploadsTwoChosenFilesAndListsThem()
        {
            // A new folder name each run keeps files from an earlier run out of the dialog.
            var folder = Folder("enviar-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(Path.Combine(folder, "primeiro.txt"), "1");
            File.WriteAllText(Path.Combine(folder, "segundo.txt"), "2");
            var form = Opening();
            try
            {
                OnUiThread(() => Field<Button>(form, "btnSendFiles").PerformClick());
                Form dialog = null;
                WaitFor(() => (dialog = OpenForms().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.IsHandleCreated)) != null);
                // The folder first (Mono's dialog refuses any name while the folder it remembers
                // from an earlier run is gone), then the two files in it.
                foreach (var typed in new[] { folder, "\"primeiro.txt\" \"segundo.txt\"" })
                    dialog.BeginInvoke(new MethodInvoker(() =>
                    {
                        var controls = dialog.Controls.Cast<Control>().ToList();
                        // The path or names are typed into the dialog's editable combo box, then
                        // Open is pressed.
                        controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = typed;
                        controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                    }));

                // The upload is finished once both keys are in S3 and the queue is empty.
                Until(() => InS3("primeiro.txt") && InS3("segundo.txt") && QueueRows(form).Length == 0);
                // The list is shown again only after Refresh, which must then show both files.
                Clicking(form, "btnRefreshFile");
                var list = Field<ListView>(form, "listView1");
                Until(() => Texts(list).Contains("primeiro.txt") && Texts(list).Contains("segundo.txt"));
            }
            finally
            {
                Closing(form);
            }
        }

        [Fact]
        public void DownloadsAFileAndAWholeFolderOfASubfolderThroughTheQueue()
        {
            // "baixar/outra/fica.txt" lies outside the selection and must not be downloaded.
            Putting("baixar/um.txt", "baixar/sub/dois.txt", "baixar/sub/mais/tres.txt", "baixar/outra/fica.txt");
            var form = Opening();
            try
            {
                var list = Field<ListView>(form, "listView1");
                Until(() => Texts(list).Contains("baixar"));
                DoubleClicking(list, "baixar");
                Until(() => Texts(list).Contains("sub") && Texts(list).Contains("um.txt"));
                // Every transfer slot taken: the rows wait in the queue.
                var slots = typeof(Files).GetField("downloadNowUpload", BindingFlags.Instance | BindingFlags.NonPublic);
                // Setting the field to 8 keeps the rows waiting in the queue; setting it back to 0
                // lets them all run.
                slots.SetValue(form, 8);
                Selecting(list, i => i.Text == "sub" || i.Text == "um.txt");
                Clicking(form, "btnDownloadSelected");

                Until(() => QueueRows(form).Length == 3);
                var rows = QueueRows(form);
                // Cells are name, direction, progress and S3 key; the "sub" folder gives one row
                // per file under it, nested ones included, all named after the folder; sorting
                // removes any dependence on queue order.
                Assert.Equal(new[] { "sub|Download|0|Cofre/" + Cnpj + "/baixar/sub/dois.txt", "sub|Download|0|Cofre/" + Cnpj + "/baixar/sub/mais/tres.txt", "um.txt|Download|0|Cofre/" + Cnpj + "/baixar/um.txt" },
                    rows.Select(r => string.Join("|", Enumerable.Range(0, 4).Select(c => r.Cells[c].Data))).OrderBy(r => r));

                slots.SetValue(form, 0);
                Until(() => QueueRows(form).Length == 0);
                // The rows read earlier must have reached progress 100.
                Assert.All(rows, r => Assert.Equal(100, r.Cells[2].Data));
                // Each file is saved under Downloads with its path below the client's folder.
                Assert.Equal("conteúdo de baixar/um.txt", File.ReadAllText(Path.Combine(Downloads, "baixar", "um.txt")));
                Assert.Equal("conteúdo de baixar/sub/dois.txt", File.ReadAllText(Path.Combine(Downloads, "baixar", "sub", "dois.txt")));
                Assert.Equal("conteúdo de baixar/sub/mais/tres.txt", File.ReadAllText(Path.Combine(Downloads, "baixar", "sub", "mais", "tres.txt")));
                Assert.False(File.Exists(Path.Combine(Downloads, "baixar", "outra", "fica.txt")));
            }
            finally
            {
                Closing(form);
            }
        }

        [Fact]
        public void CreatesAFolderAndRefusesAnEmptyName()
        {
            Putting("existente.txt");
            var form = Opening();
            try
            {
                OnUiThread(() => Field<Button>(form, "btnCreateFolder").PerformClick());
                var dialog = WaitForForm<CreateFolderForm>();
                OnUiThread(() => Field<Button>(dialog, "btnCreate").PerformClick());
                // An empty name is refused with this message, and the dialog stays open.
                Assert.Equal("Informe o nome da pasta.", WaitForMessageBox());
                Assert.Contains(dialog, OpenForms());

                dialog.Invoke(new MethodInvoker(() => Field<TextBox>(dialog, "txtFolderName").Text = "nova pasta"));
                OnUiThread(() => Field<Button>(dialog, "btnCreate").PerformClick());
                // With a name, the dialog closes and the new folder shows in the list.
                WaitFor(() => !OpenForms().Contains(dialog));
                var list = Field<ListView>(form, "listView1");
                Until(() => Texts(list).Contains("nova pasta"));
            }
            finally
            {
                Closing(form);
            }
        }

        [Fact]
        public void RemovesAFileOnlyAfterConfirming()
        {
            Putting("apagar.txt");
            var form = Opening();
            try
            {
                var list = Field<ListView>(form, "listView1");
                Until(() => Texts(list).Contains("apagar.txt"));
                Selecting(list, i => i.Text == "apagar.txt");

                OnUiThread(() => Field<Button>(form, "btnRemoveSel").PerformClick());
                // Answering No leaves the file in S3.
                AnsweringMessageBox("No");
                Assert.True(InS3("apagar.txt"));

                OnUiThread(() => Field<Button>(form, "btnRemoveSel").PerformClick());
                // Yes removes it both from the list and from the bucket.
                AnsweringMessageBox("Yes");
                Until(() => !Texts(list).Contains("apagar.txt"));
                Assert.False(InS3("apagar.txt"));
            }
            finally
            {
                Closing(form);
            }
        }

        [Theory]
        [InlineData(1, "listViewXML", "btnDownloadXml", "nfe.xml", "Março", "1234", false)]
        [InlineData(1, "listViewXML", "btnDownloadXml", "nfe.xml", "Março", "1234", true)]
        [InlineData(2, "listViewXMLCTe", "btnDownloadXmlCTe", "cte.xml", "Maio", null, false)]
        [InlineData(2, "listViewXMLCTe", "btnDownloadXmlCTe", "cte-sem-destinatario", "Maio", null, false)]
        [InlineData(3, "listViewXMLNFSe", "btnDownloadXmlNFSe", "nfse-abrasf.xml", "Setembro", null, false)]
        [InlineData(4, "listViewXMLNFCe", "btnDownloadXmlNFCe", "nfce.xml", "Abril", null, false)]
        [InlineData(5, "listViewXMLCFe", "btnDownloadXmlCFe", "cfe.xml", "Junho", null, false)]
        public void XmlTabWalksYearsMonthsCnpjsToTheDocumentAndDownloadsIt(int tab, string listName, string download, string sample, string month, string namedByNumber, bool wholeFolder)
        {
            // Each case gives the tab index, list, button and sample; the NF-e case runs twice,
            // once for one document and once for the issuer's whole folder.
            var document = running.Documents[sample];
            var key = running.Keys[sample];
            // A copy already there (from another case) would be kept and the download skipped.
            var downloaded = Path.Combine(Downloads, (namedByNumber ?? key) + ".xml");
            File.Delete(downloaded);
            var form = Opening();
            try
            {
                var list = Field<ListView>(form, listName);
                OnUiThread(() => { Field<TabControl>(form, "tabControl").SelectedIndex = tab; });
                Until(() => Texts(list).Contains("2020"));

                DoubleClicking(list, "2020");
                // After the year, only "..." and the sample's month are listed.
                Until(() => Texts(list).SequenceEqual(new[] { "...", month }));
                DoubleClicking(list, month);
                // Other tests' queues may have sent NF-e of other issuers in the same month.
                Until(() => Texts(list).Contains(document.CnpjEmit));
                if (wholeFolder)
                    Selecting(list, i => i.Text == document.CnpjEmit);
                else
                {
                    DoubleClicking(list, document.CnpjEmit);
                    // A document's row carries its key in one of its subitems.
                    Until(() => OnUiThread(() => list.Items.Cast<ListViewItem>().Any(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text == key))));
                    Selecting(list, i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text == key));
                }
                OnUiThread(() => Field<Button>(form, download).PerformClick());
                var choice = WaitForForm<DownloadXmlForm>();
                OnUiThread(() =>
                {
                    // Renaming by number is turned on only in the case that expects the "1234"
                    // name.
                    Field<CheckBox>(choice, "cbRenameXmlNumber").Checked = namedByNumber != null;
                    Field<Button>(choice, "btnDownload").PerformClick();
                });

                Until(() => File.Exists(downloaded) && QueueRows(form).Length == 0);
                // The downloaded file must equal the XML that was uploaded.
                Assert.Equal(running.Xml[sample], File.ReadAllText(downloaded));
            }
            finally
            {
                Closing(form);
            }
        }

        [Fact]
        public void SettingsMenuOpensTheConfigurationScreen()
        {
            var form = Opening();
            try
            {
                // The menu item is found by its field name, accents included.
                OnUiThread(() => Field<ToolStripMenuItem>(form, "configuraçõesToolStripMenuItem").PerformClick());
                Closing(WaitForForm<Configuration>());
            }
            finally
            {
                Closing(form);
            }
        }
    }
}
