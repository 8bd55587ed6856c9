/*
 * Tests the download centre against a real SQLite database and real certificates made with
 * openssl. The constructor runs before every test, because xUnit builds a new instance for each
 * one: it prepares the environment, creates the tables and deletes every stored certificate, so
 * each test starts with an empty certificate list. MakePfx runs openssl only once per CNPJ and
 * reuses the file after that. The UI tests create their forms on the UI thread through OnUiThread,
 * then drive them with Invoke or BeginInvoke and reach private controls by field name. BeginInvoke
 * is used wherever a click opens a dialog or a message box, which would otherwise block the test
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using CofreWinForm.DownloadCenter;
using CofreWinForm.DownloadCenter.Forms;
using CofreWinForm.DownloadCenter.Helper.Sat_Services;
using CofreWinForm.DownloadCenter.Reorganizador;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// The download centre's certificates, backup, start and SQLite data: a certificate made by
    /// openssl for each test run (an e-CNPJ's common name ends with ":" and the CNPJ).
    /// </summary>
    public class DownloadCenterTests
    {
        /// <summary>
        /// Used by openssl on export and by every AddCertificateFromFile call that should succeed.
        /// MakePfx reuses existing files, so a new value only takes effect once the cached .pfx
        /// files are deleted.
        /// </summary>
        internal const string CertificatePassword = "senha123";

        public DownloadCenterTests()
        {
            // Tables are created before certificates are listed and removed, since both steps read
            // them.
            Prepare();
            new DownloadData().CreateDBTables();
            DownloadData.ListingAllCertificates().ForEach(i => DownloadData.RemoveCertificate(i.CertificateID));
        }

        internal static string MakePfx(string cnpj)
        {
            // The file is named after the CNPJ, so a second call for the same CNPJ returns the
            // file already made.
            var pfx = Path.Combine(Folder("certificates"), cnpj + ".pfx");
            if (File.Exists(pfx))
                return pfx;

            // Writes a self-signed RSA 2048 certificate and an unencrypted key (-nodes) beside the
            // .pfx path. The common name ends in ':' followed by the CNPJ.
            Openssl($"req -x509 -newkey rsa:2048 -keyout \"{pfx}.key\" -out \"{pfx}.pem\" -days 365 -nodes -subj \"/CN=EMPRESA TESTE LTDA:{cnpj}\"");
            // Packs the key and certificate into the .pfx with the test password, naming SHA1/3DES
            // PBE and a SHA1 MAC in place of openssl's defaults.
            Openssl($"pkcs12 -export -in \"{pfx}.pem\" -inkey \"{pfx}.key\" -out \"{pfx}\" -passout pass:{CertificatePassword} -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            return pfx;
        }

        private static void Openssl(string arguments)
        {
            // UseShellExecute must be false for standard error to be redirected.
            using (var process = Process.Start(new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                // Standard error is read to the end before waiting, so a full pipe can't stall
                // openssl while the test waits for it to exit. A nonzero exit code fails the test.
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        internal static void AddingCertificate()
        {
            // If the certificate is refused, the message from AddCertificateFromFile becomes the
            // assertion's failure text.
            Assert.True(Certificate.AddCertificateFromFile(MakePfx(Cnpj), CertificatePassword, false, out var message), message);
        }

        internal static void Closing(Form form)
        {
            // Close has to run on the form's own thread. WaitFor then polls until the form has
            // left the open-forms list, so later steps never see it.
            form.Invoke(new MethodInvoker(form.Close));
            WaitFor(() => !OpenForms().Contains(form));
        }

        /// <summary>
        /// Invoke runs the delegate on the control's UI thread and returns its result as object,
        /// which is cast back to T here.
        /// </summary>
        internal static T Reading<T>(Control control, Func<T> read) => (T)control.Invoke(read);

        /// <summary>
        /// Opens the settings of the CNPJ's certificate from the window's Certificados tab, fills
        /// them and saves them.
        /// </summary>
        internal static void SettingCertificate(string cnpj, Action<CertificateSettings> filling)
        {
            // The window is built and shown on the UI thread, which owns it from then on.
            var form = OnUiThread(() =>
            {
                var window = new DownloadCenterForm();
                window.Show();
                return window;
            });
            form.Invoke(new MethodInvoker(() =>
            {
                var grid = Field<DataGridView>(form, "dataGridCertificates");
                // Single throws if the CNPJ appears in zero rows or in several.
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["CNPJ"].Value == cnpj).Cells["CNPJ"];
            }));
            // BeginInvoke, because the click opens the settings dialog; the test then waits for
            // that dialog instead of blocking on it.
            form.BeginInvoke(new MethodInvoker(() => Field<Button>(form, "btnCertificateSettings").PerformClick()));
            var settings = WaitForForm<CertificateSettings>();
            settings.Invoke(new MethodInvoker(() => filling(settings)));
            // Save shows a message box, so it is clicked without waiting. The box text is checked,
            // then the test waits for the dialog to close and closes the window.
            settings.BeginInvoke(new MethodInvoker(() => Field<Button>(settings, "btnSave").PerformClick()));
            Assert.Equal(MessageCenter.MessageSaveSuccess, WaitForMessageBox());
            WaitFor(() => !OpenForms().Contains(settings));
            Closing(form);
        }

        [Fact]
        public void CertificateWithWrongPasswordOrAlreadyRegisteredIsRefused()
        {
            // A wrong password is refused with the read-error message and nothing is stored.
            // Adding the certificate and then adding it again is refused as already on the
            // machine, leaving exactly one row.
            Assert.False(Certificate.AddCertificateFromFile(MakePfx(Cnpj), "errada", false, out var message));
            Assert.Equal(MessageCenter.MessageErrorReadCertificateV2, message);
            Assert.Empty(DownloadData.ListingAllCertificates());

            AddingCertificate();
            Assert.False(Certificate.AddCertificateFromFile(MakePfx(Cnpj), CertificatePassword, false, out message));
            Assert.Equal(MessageCenter.MessageCnpjAddedInMachine, message);
            Assert.Single(DownloadData.ListingAllCertificates());
        }

        [Fact]
        public void CertificateBackupIsExportedAndImportedAgain()
        {
            AddingCertificate();
            var backup = Path.Combine(Folder("backup"), "export.bkp");
            // ExportCertificates returns how many it wrote; one certificate is stored, so the
            // result is 1.
            Assert.Equal(1, BackUpCertificatesDownloadCenter.ExportCertificates(backup));

            // Removing the row proves that the import restores the certificate from the file
            // alone.
            DownloadData.RemoveCertificate(DownloadData.GetCertificateCNPJByCnpj(Cnpj));
            Assert.Empty(Certificate.ListAllCertificatesData);

            Assert.Equal(1, BackUpCertificatesDownloadCenter.ImportCertificates(backup));
            var certificate = Certificate.ListAllCertificatesData.Single();
            Assert.Equal(Cnpj, certificate.CNPJ);
            // Rebuilding an X509Certificate2 from the stored bytes and password checks that the
            // private key survived the round trip.
            Assert.True(new X509Certificate2(certificate.BinaryText, certificate.Password).HasPrivateKey);
            // Importing the same file again adds 0, because the CNPJ is already stored.
            Assert.Equal(0, BackUpCertificatesDownloadCenter.ImportCertificates(backup));
        }

        /// <summary>
        /// Runs inside a separate AppDomain. It reads ConfigDownCenter.DirCTe while no tables
        /// exist, stores the value in domain data for the test to read, and only then creates the
        /// tables.
        /// </summary>
        private static void ReadingSettingBeforeTheTablesExist()
        {
            AppDomain.CurrentDomain.SetData("DirCTe", ConfigDownCenter.DirCTe);
            new DownloadData().CreateDBTables();
        }

        [Fact]
        public void FirstStartReadsTheSettingsBeforeItCreatesTheTables()
        {
            // With the database file gone, the new domain behaves like a first start.
            File.Delete(DownloadData.DataBaseFullName);

            // Program.Main calls ConfigDownCenter.CreatingFolders before CreateDBTables.
            var firstStart = AppDomain.CreateDomain("first start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // In the new domain, ConfigDownCenter's static state starts fresh, so its first
                // read happens with no tables. The default CT-e folder must end with "CT-es".
                firstStart.DoCallBack(ReadingSettingBeforeTheTablesExist);
                Assert.EndsWith("CT-es", (string)firstStart.GetData("DirCTe"));
            }
            finally
            {
                // Unloading the domain discards its static state and leaves this domain untouched.
                AppDomain.Unload(firstStart);
            }
        }

        [Fact]
        public void StartMakesTheAutomaticBackupAndCleansAppData()
        {
            AddingCertificate();
            var temp = Path.Combine(AutomaticCleanInAppData.AppDataPath, "Temp");
            var log = Path.Combine(AutomaticCleanInAppData.AppDataPath, "Data", "Log");
            Directory.CreateDirectory(temp);
            Directory.CreateDirectory(log);
            File.WriteAllText(Path.Combine(temp, Cnpj + ".key"), "key");
            var oldLog = Path.Combine(log, "old.dat");
            var newLog = Path.Combine(log, "new.dat");
            File.WriteAllText(oldLog, "old");
            File.WriteAllText(newLog, "new");
            // One log is dated 90 days back so the cleaner has an old file to remove beside a
            // current one to keep.
            File.SetLastWriteTime(oldLog, DateTime.Now.AddDays(-90));
            // The backup is sent to its own folder so that, afterwards, the folder holds exactly
            // one file.
            BackUpCertificatesDownloadCenter.BkpPath = Folder("automatic backup");
            ConfigDownCenter.BkpCertsAutomatic = true;

            // As Program.Main does when the download centre is active.
            AutomaticCleanInAppData.CleanInAppData();
            if (ConfigDownCenter.BkpCertsAutomatic)
            {
                BackUpCertificatesDownloadCenter.BkpCertificates();
            }

            Assert.Empty(Directory.GetFiles(temp));
            Assert.False(File.Exists(oldLog));
            Assert.True(File.Exists(newLog));
            // Single asserts that exactly one backup was written. Importing it after the
            // certificate is removed must return 1.
            var backup = Directory.GetFiles(BackUpCertificatesDownloadCenter.BkpPath).Single();
            DownloadData.RemoveCertificate(DownloadData.GetCertificateCNPJByCnpj(Cnpj));
            Assert.Equal(1, BackUpCertificatesDownloadCenter.ImportCertificates(backup));
        }

        [Fact]
        public void SatViewerListsTheEquipmentStoredForTheCnpj()
        {
            DownloadData.RemoveAllEquipamentSat(Cnpj);
            foreach (var serie in new[] { "900001", "900002" })
                DownloadData.InsertOrUpdateEquipamentSat(new EquipamentoSat { CertCnpj = Cnpj, NumberSeries = serie, Situation = "Ativo", DtLastCommunicationUpdate = DateTime.Now });
            // Equipment stored under another CNPJ must not appear in the viewer. Only series
            // 900002 is given a last-verification time, saved with the true flag.
            DownloadData.InsertOrUpdateEquipamentSat(new EquipamentoSat { CertCnpj = "99888777000166", NumberSeries = "900003", Situation = "Ativo" });
            var lastConsult = DateTime.Now.AddHours(-1);
            var equipament = DownloadData.GetEquipamentsSat(Cnpj, "900002");
            equipament.DtLastVerification = lastConsult;
            DownloadData.InsertOrUpdateEquipamentSat(equipament, true);

            var viewer = OnUiThread(() =>
            {
                var form = new ViewerEquipamentSat(Cnpj);
                form.Show();
                return form;
            });
            // Columns 1 and 5 are joined with a space, so an empty verification cell gives "900001
            // " with a trailing space.
            var rows = Reading(viewer, () => Field<DataGridView>(viewer, "dataGridListDetailsEquip").Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells[1].Value + " " + r.Cells[5].Value).ToList());
            Closing(viewer);

            Assert.Equal(new[] { "900001 ", "900002 " + lastConsult }, rows);
            // The refresh timer is read after the viewer closes, so this checks that it has
            // stopped.
            Assert.False(Field<Timer>(viewer, "_timerBindRefresh").Enabled);
        }

        [Fact]
        public void ReorganiserKeysAnEventByItsDocumentAndRefusesANumberVoiding()
        {
            // The sample files are read from the Data folder of the test's base directory.
            Func<string, string> sample = name => File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name));
            Assert.True(new XmlOrdering().IsXmlValid(sample("nfe-event.xml"), out _, out var nfeEvent, out _));
            Assert.Equal("43200312345678000195550010000012341123456789", nfeEvent.XmlKey);
            new XmlOrdering().IsXmlValid(sample("cte-event.xml"), out _, out var cteEvent, out _);
            Assert.Equal("43200512345678000195570010000007891123456786", cteEvent.XmlKey);

            // A number-voiding file is refused with the status "Evento Inválido!"; the outputs
            // that are not checked are discarded.
            Assert.False(new XmlOrdering().IsXmlValid(sample("nfe-inut.xml"), out var status, out _, out _));
            Assert.Equal("Evento Inválido!", status);
        }
    }
}
