/*
 * Covers the NFS-e download by certificate, the São Paulo portal sign-in, company and settings
 * screens, the monthly export job and the guide consult, all against the portal server that
 * PortalStandIns starts. The constructor gives each test an empty certificate and configuration
 * store and a fresh output folder. PortalNfse writes the notes that server serves. Each test then
 * runs the download task or a screen, and polls the folder, the DownloadData database or the
 * screen with WaitFor. Screens are built on the UI thread, and their private handlers are called
 * by reflection through Pressing. Every test here shares static settings and one database, which
 * is why the class sits in the "Portals" collection, whose tests xUnit runs one after another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CofreWinForm.DownloadCenter;
using CofreWinForm.DownloadCenter.NfseSp;
using CofreWinForm.Util;
using NFSeBrasil.NfseSpPortal;
using NFSeBrasil.NfseSpPortal.Data;
using NFSeBrasil.NfseSpPortal.Data.Enum;
using OfficeOpenXml;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;
using NfseSpForm = CofreWinForm.DownloadCenter.NfseSp.NfseSp;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// The NFS-e download by certificate and the São Paulo portal screens and monthly job, against
    /// the portal stand-ins (the NFS-e they serve are written here into Data/nfse).
    /// </summary>
    [Collection("Portals")]
    public class NfseDownloadTests : IDisposable
    {
        /// <summary>
        /// Taken once, when the class is first used. The monthly export and the guide consult work
        /// on the previous month, so the notes' emission dates, the consulted month and year and
        /// the expected file period are all derived from this value.
        /// </summary>
        private static readonly DateTime LastMonth = DateTime.Now.AddMonths(-1);

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test. Sign-in
        /// comes before the tables are created and cleared. Removing every certificate and São
        /// Paulo configuration is what lets later assertions call Single() and expect a count of
        /// one.
        /// </summary>
        public NfseDownloadTests()
        {
            PortalStandIns.Prepare();
            SigningIn();
            new DownloadData().CreateDBTables();
            DownloadData.ListingAllCertificates().ForEach(i => DownloadData.RemoveCertificate(i.CertificateID));
            DownloadData.RemoveConfigByCnpj();
            ConfigDownCenter.DownloadXmlsActive = true;
            // A new GUID-named folder for each test, so that Directory.GetFiles finds only the
            // files written by this test.
            ConfigDownCenter.DirNFSe = Folder("nfse-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// The portal's browser session of the screens ends with the test.
        /// </summary>
        public void Dispose()
        {
            NFSeBrasil.NfseSpPortal.Helper.Util.KillInProcessChromeDriver();
        }

        /// <summary>
        /// An ABRASF note the stand-ins serve: issued by the provider (CNPJ, municipal registration).
        /// </summary>
        private static void PortalNfse(string number, DateTime emission, string prestador, string prestadorIm)
        {
            // CreateDirectory returns the existing folder when it is already there. Each note is a
            // file named after its number, so writing the same number again replaces that note.
            var folder = Directory.CreateDirectory(Path.Combine(PortalStandIns.Data, "nfse")).FullName;
            // Only the number, emission time and provider's CNPJ and municipal registration vary.
            // The service value is always 100.00, which the first test reads back, and the taker
            // is fixed. The emission time is written as yyyy-MM-ddTHH:mm:ss.
            File.WriteAllText(Path.Combine(folder, number + ".xml"), "<CompNfse xmlns=\"http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd\"><Nfse><InfNfse>"
                + $"<Numero>{number}</Numero><CodigoVerificacao>CV{number}</CodigoVerificacao><DataEmissao>{emission:yyyy-MM-ddTHH:mm:ss}</DataEmissao>"
                + "<Servico><Valores><ValorServicos>100.00</ValorServicos></Valores></Servico>"
                + $"<PrestadorServico><IdentificacaoPrestador><Cnpj>{prestador}</Cnpj><InscricaoMunicipal>{prestadorIm}</InscricaoMunicipal></IdentificacaoPrestador>"
                + "<RazaoSocial>PRESTADOR</RazaoSocial><Endereco><Uf>RJ</Uf></Endereco></PrestadorServico>"
                + "<TomadorServico><IdentificacaoTomador><CpfCnpj><Cnpj>33444555000199</Cnpj></CpfCnpj><InscricaoMunicipal>777</InscricaoMunicipal></IdentificacaoTomador>"
                + "<RazaoSocial>TOMADOR</RazaoSocial></TomadorServico></InfNfse></Nfse></CompNfse>");
        }

        /// <summary>
        /// Opens the settings of the test certificate through
        /// DownloadCenterTests.SettingCertificate and sets its municipality and registration.
        /// "12345" is the registration the tests also give to their own notes.
        /// </summary>
        private static void SettingMunicipality(string municipality)
        {
            DownloadCenterTests.SettingCertificate(Cnpj, settings =>
            {
                Field<ComboBox>(settings, "cbMunicipio").SelectedItem = municipality;
                Field<TextBox>(settings, "txtInscMunicipal").Text = "12345";
            });
        }

        /// <summary>
        /// Exactly one row per number is what the tests expect. A second download of the same note
        /// would make this count 2.
        /// </summary>
        private static long NotesInDatabase(string number)
        {
            return (long)Scalar("SELECT COUNT(*) FROM DownloadXml WHERE NumNFe = @num", number);
        }

        private static object Scalar(string sql, string number)
        {
            using (var connection = new SQLiteConnection(string.Format(DownloadData.connStr, DownloadData.DataBaseFullName)))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("@num", number);
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void NfseTimerDownloadsTheCertificatesNfseFromItsMunicipalityIntoTheFolderAndDatabase()
        {
            DownloadCenterTests.AddingCertificate();
            SettingMunicipality("Rio de Janeiro");
            // Note 70101 is issued under the certificate's CNPJ. Note 70102 belongs to another
            // provider and must not be downloaded.
            PortalNfse("70101", DateTime.Now.AddDays(-5), Cnpj, "12345");
            PortalNfse("70102", DateTime.Now.AddDays(-5), "55666777000188", "4444");

            // The pass is polled for rather than awaited, so every check below waits on its
            // visible result.
            NfSeDownloadTask.SearchingDownloadXmlNfSe();

            WaitFor(() => NotesInDatabase("70101") == 1);
            Assert.Single(Directory.GetFiles(ConfigDownCenter.DirNFSe, "70101.xml", SearchOption.AllDirectories));
            Assert.Empty(Directory.GetFiles(ConfigDownCenter.DirNFSe, "70102.xml", SearchOption.AllDirectories));
            // The certificate's last NFS-e verification must have been stamped by this pass.
            Assert.True(DownloadData.ListingAllCertificates().Single().LastVerificationNfse > DateTime.Now.AddMinutes(-5));
            // The note's value (100.00 in the note) is read in the program's culture (pt-BR).
            Assert.Equal(100m, decimal.Parse((string)Scalar("SELECT ValorNFe FROM DownloadXml WHERE NumNFe = @num", "70101"), CultureInfo.InvariantCulture));

            // A second pass over the same days skips the note already downloaded (by its key); the
            // stand-in serves its notes in the order of their numbers, so 70103 comes after it.
            File.Delete(Directory.GetFiles(ConfigDownCenter.DirNFSe, "70101.xml", SearchOption.AllDirectories).Single());
            DownloadData.UpdateCertificate(DownloadData.ListingAllCertificates().Single().CertificateID, null);
            PortalNfse("70103", DateTime.Now.AddDays(-5), Cnpj, "12345");
            NfSeDownloadTask.SearchingDownloadXmlNfSe();
            WaitFor(() => NotesInDatabase("70103") == 1);
            // Still one row, and no file for 70101 comes back even though its file was deleted.
            // The note is recognised from the database, not from the folder.
            Assert.Equal(1, NotesInDatabase("70101"));
            Assert.Empty(Directory.GetFiles(ConfigDownCenter.DirNFSe, "70101.xml", SearchOption.AllDirectories));
        }

        /// <summary>
        /// A certificate without its municipality is logged and skipped; given one through its
        /// settings, it is consulted on the next pass.
        /// </summary>
        [Fact]
        public void CertificateWithoutItsMunicipalityIsLoggedAndSkippedUntilItIsSet()
        {
            DownloadCenterTests.AddingCertificate();
            PortalNfse("70201", DateTime.Now.AddDays(-5), Cnpj, "12345");

            NfSeDownloadTask.SearchingDownloadXmlNfSe();

            // With no municipality set, the status names an empty municipality. That is why the
            // text has two spaces before "(0)".
            WaitFor(() => DownloadXmlTask.DownloadXmlStatus.Contains($"não disponível para o município  (0) - Empresa: {Cnpj}"));
            // Nothing is written anywhere under the folder, and no row is stored.
            Assert.Empty(Directory.GetFiles(ConfigDownCenter.DirNFSe, "*.xml", SearchOption.AllDirectories));
            Assert.Equal(0, NotesInDatabase("70201"));

            SettingMunicipality("Rio de Janeiro");
            // The same note, still on the server, is downloaded once the certificate has its
            // municipality.
            NfSeDownloadTask.SearchingDownloadXmlNfSe();
            WaitFor(() => NotesInDatabase("70201") == 1);
        }

        private static void WaitForWorker(Form form)
        {
            // The portal's work ends with the browser closed, which may be slow on its first start.
            WaitFor(() => form.IsHandleCreated && !Field<BackgroundWorker>(form, "bgWork").IsBusy, 90);
        }

        /// <summary>
        /// Runs a handler of the form on the UI thread without waiting (it may open a dialog).
        /// </summary>
        private static void Pressing(Form form, string handler, EventArgs e = null)
        {
            // BeginInvoke queues the handler on the UI thread and returns at once, so a modal
            // message box it opens does not block the test. The handler is found by name among the
            // form's private instance methods. It receives the form as sender and EventArgs.Empty
            // when no arguments are given.
            form.BeginInvoke(new MethodInvoker(() =>
                form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, e ?? EventArgs.Empty })));
        }

        [Fact]
        public void NfseSpScreensSaveTheFileSettingsOfTheSelectedCompaniesAndTheMonthlyJobExportsTheirFiles()
        {
            // The folder is kept so the monthly job's exported files can be listed from it at the
            // end.
            var folder = ConfigDownCenter.DirNfseSp = Folder("nfse-sp-" + Guid.NewGuid().ToString("N"));
            // The form is created and shown on the UI thread, and its reference is returned to the
            // test thread.
            var login = OnUiThread(() =>
            {
                var form = new NfseSpForm();
                form.Show();
                return form;
            });
            WaitForWorker(login);
            // Fields are set through Invoke, because the controls belong to the UI thread.
            login.Invoke(new MethodInvoker(() =>
            {
                Field<TextBox>(login, "txtCnpjLogin").Text = Cnpj;
                Field<TextBox>(login, "txtPassword").Text = "errada";
            }));
            Pressing(login, "btnLogin_Click");
            // The first sign-in also starts the browser.
            Assert.Equal("CPF/CNPJ ou senha inválidos.", WaitForMessageBox(90));
            WaitForWorker(login);
            // A failed sign-in stores no configuration.
            Assert.Empty(DownloadData.GetConfigAllOrByProcurator());

            login.Invoke(new MethodInvoker(() => Field<TextBox>(login, "txtPassword").Text = PortalStandIns.PortalPassword));
            Pressing(login, "btnLogin_Click");
            // Up to 90 seconds for the configuration that a good sign-in saves. The worker is then
            // awaited too, before the screen is read.
            WaitFor(() => DownloadData.GetConfigAllOrByProcurator().Count == 1, 90);
            WaitForWorker(login);
            Assert.True(DownloadCenterTests.Reading(login, () => Field<GroupBox>(login, "gbxAddCompany").Visible));

            Pressing(login, "btnConfigComp_Click");
            var companies = WaitForForm<ConfigCompanies>();
            var grid = Field<DataGridView>(companies, "dataGridCompanys");
            // Two rows, one for each company registered with the portal server for this CNPJ.
            WaitFor(() => DownloadCenterTests.Reading(companies, () => grid.Rows.Count) == 2, 90);
            Pressing(companies, "lblSelectAll_Click");
            // Selecting all is checked through the saved configuration, not through the grid.
            WaitFor(() => DownloadData.GetConfigAllOrByProcurator().Single().ListClients.All(c => c.Selected));

            // The click opens the settings form, so it is queued without waiting, like Pressing.
            companies.BeginInvoke(new MethodInvoker(() => Field<Button>(companies, "btnConfigCompany").PerformClick()));
            var settings = WaitForForm<ConfigSpNfse>();
            settings.Invoke(new MethodInvoker(() =>
            {
                // The assertions after saving check what these choices become: file types only
                // Txt, issued notes on, received notes off, and layout index 1 stored as V2.
                Field<CheckBox>(settings, "cbxTxtTabulado").Checked = false;
                Field<CheckBox>(settings, "cbxCsv").Checked = false;
                Field<CheckBox>(settings, "cbxNfseRecebidas").Checked = false;
                Field<ComboBox>(settings, "cbLayoutNfse").SelectedIndex = 1;
            }));
            Pressing(settings, "btnSaveConfig_Click");
            Assert.Equal("As Configurações foram salvas com sucesso!", WaitForMessageBox());
            DownloadCenterTests.Closing(settings);
            DownloadCenterTests.Closing(companies);
            // Closed in the reverse order of opening: settings, then companies, then login.
            DownloadCenterTests.Closing(login);

            var config = DownloadData.GetConfigAllOrByProcurator(Cnpj).Single();
            // The password stored is the one that signed in successfully.
            Assert.Equal(PortalStandIns.PortalPassword, config.Password);
            // Ordered before comparing, so the order of the saved list does not matter.
            Assert.Equal(new[] { "12345", "67890" }, config.ListClients.Select(c => c.InscMunicipal).OrderBy(c => c));
            Assert.All(config.ListClients, client =>
            {
                Assert.True(client.Selected);
                Assert.Equal(new List<TypeFilesNfsSp> { TypeFilesNfsSp.Txt }, client.ListFileType);
                Assert.True(client.NfseIssued);
                Assert.False(client.NfseReceived);
                Assert.Equal(TypeVersionFilesNfsSp.V2, client.FileVersionNfs);
            });

            PortalNfse("70301", LastMonth, Cnpj, "12345");
            // One note for each company, dated in the previous month. 70302 carries Beta's
            // registration 67890 and another CNPJ.
            PortalNfse("70302", LastMonth, "55666777000188", "67890");
            // The private static monthly job is called directly by reflection. It is invoked with
            // no target and no arguments, and it has finished when Invoke returns, so its files
            // are checked straight away.
            typeof(NfSeDownloadTask).GetMethod("DownloadFilesNfseSp", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

            var period = LastMonth.ToString("yyyyMM");
            // One file of issued notes for each registration, named emitidas_, then the
            // registration, then the period as yyyyMM. Only .txt files are expected, matching the
            // single Txt type saved above.
            Assert.Equal(new[] { $"emitidas_12345_{period}.txt", $"emitidas_67890_{period}.txt" }, Directory.GetFiles(folder, "emitidas_*").Select(Path.GetFileName).OrderBy(f => f));
            Assert.Contains("70301", File.ReadAllText(Path.Combine(folder, $"emitidas_12345_{period}.txt")));
            Assert.Contains("70302", File.ReadAllText(Path.Combine(folder, $"emitidas_67890_{period}.txt")));
            // Each client's last processing date is set to today.
            Assert.All(DownloadData.GetConfigAllOrByProcurator(Cnpj).Single().ListClients, c => Assert.Equal(DateTime.Now.Date, c.DateLastProcessing?.Date));
        }

        [Fact]
        public void CompaniesScreenOfAProcuratorWithoutCompaniesBindsAnEmptyList()
        {
            // The configuration is saved with a serialized empty customer list, without going
            // through the screens.
            DownloadData.InsertOrUpdateConfigNfseSp(new ConfigNfseSpPortal { CnpjProcurator = Cnpj, UserName = Cnpj, Password = PortalStandIns.PortalPassword },
                new List<NfseSpPortalCustomer>().ToByteArray());
            var companies = OnUiThread(() => new ConfigCompanies(null));

            Assert.Equal(0, OnUiThread(() =>
            {
                // Binding an empty list must give a grid with zero rows.
                companies.Binding();
                return Field<DataGridView>(companies, "dataGridCompanys").Rows.Count;
            }));
            // Disposed on the UI thread that created it.
            OnUiThread(companies.Dispose);
        }

        /// <summary>
        /// Saves a São Paulo portal configuration directly: automatic processing on day 5, a fresh
        /// save folder, and two selected companies. Alfa exports Txt and Csv, Beta exports Txt. The
        /// folder is returned so tests can look for the files saved there.
        /// </summary>
        private static string SavingPortalLogin(bool automaticGuides = false)
        {
            var folder = Folder("nfse-sp-" + Guid.NewGuid().ToString("N"));
            var clients = new List<NfseSpPortalCustomer>
            {
                new NfseSpPortalCustomer { InscMunicipal = "12345", Name = "EMPRESA ALFA LTDA", Selected = true, NfseIssued = true, ListFileType = new List<TypeFilesNfsSp> { TypeFilesNfsSp.Txt, TypeFilesNfsSp.Csv } },
                new NfseSpPortalCustomer { InscMunicipal = "67890", Name = "EMPRESA BETA LTDA", Selected = true, NfseIssued = true, ListFileType = new List<TypeFilesNfsSp> { TypeFilesNfsSp.Txt } }
            };
            DownloadData.InsertOrUpdateConfigNfseSp(new ConfigNfseSpPortal
            {
                CnpjProcurator = Cnpj,
                UserName = Cnpj,
                Password = PortalStandIns.PortalPassword,
                AutomaticProcessing = true,
                AutomaticGuideProcessing = automaticGuides,
                PathToSave = folder,
                DayOfProcessing = 5
            }, clients.ToByteArray());
            return folder;
        }

        [Fact]
        public void ConsultGuiasListsPendingGuidesDownloadsOneAndExportsTheListToExcel()
        {
            var folder = SavingPortalLogin();
            // A fresh report folder. The export message is searched for this path further down.
            ConfigDownCenter.DirXmlReport = Folder("reports-" + Guid.NewGuid().ToString("N"));
            // Semicolon-separated guides, one per line, each starting with a registration and the
            // consulted month and year. For 12345 there are two pending guides, one with number
            // 1001 and one with no number, plus one guide marked quitadas. One pending guide
            // belongs to 67890. Only the two pending guides of 12345 should be listed.
            File.WriteAllLines(Path.Combine(PortalStandIns.Data, "nfsesp-guias.txt"), new[]
            {
                $"12345;{LastMonth.Month};{LastMonth.Year};10/{DateTime.Now:MM/yyyy};150,00;pendentes;1001;05/{DateTime.Now:MM/yyyy}",
                $"12345;{LastMonth.Month};{LastMonth.Year};10/{DateTime.Now:MM/yyyy};75,50;pendentes;;",
                $"12345;{LastMonth.Month};{LastMonth.Year};10/{DateTime.Now:MM/yyyy};20,00;quitadas;900;01/{DateTime.Now:MM/yyyy}",
                $"67890;{LastMonth.Month};{LastMonth.Year};10/{DateTime.Now:MM/yyyy};40,00;pendentes;1002;05/{DateTime.Now:MM/yyyy}"
            });
            var guides = OnUiThread(() =>
            {
                var form = new ConsultGuias();
                form.Show();
                return form;
            });
            var grid = Field<DataGridView>(guides, "dataGridCompanys");
            guides.Invoke(new MethodInvoker(() =>
            {
                Field<ComboBox>(guides, "cbListClients").SelectedValue = "12345";
                // The month and year of LastMonth are chosen, so they match the guides written
                // above.
                Field<ComboBox>(guides, "cbMonthConsult").SelectedItem = LastMonth.Month.ToString();
                Field<ComboBox>(guides, "cbYearConsult").SelectedValue = LastMonth.Year.ToString();
            }));

            Pressing(guides, "btnConsult_Click");
            Assert.Equal("Operação concluída com Sucesso!", WaitForMessageBox());
            var rows = DownloadCenterTests.Reading(guides, () => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["NumGuia"].Value).ToList());
            // A pending guide with no number shows "EMITIR GUIA" instead, and the settled guide is
            // not listed.
            Assert.Equal(new[] { "1001", "EMITIR GUIA" }, rows.OrderBy(r => r));

            var column = DownloadCenterTests.Reading(guides, () => grid.Columns["NumGuia"].Index);
            // Simulates a click on the guide number cell of row 1001. The row index comes from the
            // list read above, in grid order.
            Pressing(guides, "dataGridCompanys_CellContentClick", new DataGridViewCellEventArgs(column, rows.IndexOf("1001")));
            Assert.Equal("Operação concluída com Sucesso!", WaitForMessageBox());
            var pdf = Directory.GetFiles(folder, "guia_1001_*.pdf").Single();
            // A downloaded guide is a PDF file named after its number and saved in the
            // configuration's folder.
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));

            Pressing(guides, "lblExpExcel_Click");
            var message = WaitForMessageBox();
            DownloadCenterTests.Closing(guides);
            // The report path is taken from where DirXmlReport starts in the message to its end.
            var report = message.Substring(message.IndexOf(ConfigDownCenter.DirXmlReport));
            using (var package = new ExcelPackage(new FileInfo(report)))
            {
                var sheet = package.Workbook.Worksheets.First();
                // Column 7 holds the guide number, row 1 holds the headers, and rows 2 and 3 hold
                // the two guides. Column 2 holds the company name, padded, hence the Trim.
                Assert.Equal("Num. da Guia", sheet.Cells[1, 7].Text);
                Assert.Equal(new[] { "1001", "EMITIR GUIA" }, new[] { sheet.Cells[2, 7].Text, sheet.Cells[3, 7].Text }.OrderBy(r => r));
                Assert.Equal("EMPRESA ALFA LTDA", sheet.Cells[2, 2].Text.Trim());
            }
        }
    }
}
