/*
 * Tests the download centre window by reaching its private controls by field name and reading them
 * on the UI thread. The constructor signs in, because the Hub tab reads the session, and empties
 * the certificate table. Settings, Choosing and Pressing drive the configuration screen. A save is
 * always started with BeginInvoke, so the test thread can wait for the message box it shows. Saved
 * values are checked by reading them in a new application domain, where every static starts over
 * and must be read again from storage.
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
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using CofreWinForm.DownloadCenter.Forms;
using CofreWinForm.DownloadCenter.Helper.Sat_Services;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// The download centre's window: its tabs, the certificates it lists and the settings screen.
    /// </summary>
    public class DownloadCenterWindowTests
    {
        public DownloadCenterWindowTests()
        {
            Prepare();
            // The window's Hub tab reads the session.
            SigningIn();
            new DownloadData().CreateDBTables();
            // Every test starts with no certificate, so the grid shows only what the test itself
            // adds.
            DownloadData.ListingAllCertificates().ForEach(i => DownloadData.RemoveCertificate(i.CertificateID));
        }

        private static DownloadCenterForm Opening()
        {
            return OnUiThread(() =>
            {
                var form = new DownloadCenterForm();
                form.Show();
                return form;
            });
        }

        [Fact]
        public void WindowOpensWithItsTabsAndTheSettingsScreen()
        {
            var form = Opening();

            // Only the first two tabs are fixed; any tabs after them are not checked.
            var tabs = DownloadCenterTests.Reading(form, () => Field<TabControl>(form, "tabControl").TabPages.Cast<TabPage>().Select(i => i.Text).ToList());
            Assert.Equal(new[] { "Certificados", "Configurações" }, tabs.Take(2));
            // The configuration screen sits on the second tab; its own inner tab control is read
            // there.
            var settingTabs = DownloadCenterTests.Reading(form, () => Field<TabControl>(form.Controls.OfType<TabControl>().Single().TabPages[1].Controls.OfType<ConfigurationControl>().Single(), "tabControl")
                .TabPages.Cast<TabPage>().Select(i => i.Text).ToList());
            // Sorting the texts ordinally makes the check independent of the order the screen adds
            // its tabs in.
            Assert.Equal(new[] { "CT-e", "Download", "Geral", "NF-e", "NFC-e", "NFS-e", "Outros", "Proxy", "SAT", "SMTP" }, settingTabs.OrderBy(i => i, StringComparer.Ordinal));
            // The certificates tab's button row shows every button at the window's default size.
            var buttons = Field<FlowLayoutPanel>(form, "panelButtons");
            // Bottom minus the panel height is how far a button reaches below the panel: a bottom
            // of 40 in a 36-high panel gives 4 and fails, while 0 or less passes.
            Assert.All(DownloadCenterTests.Reading(form, () => buttons.Controls.OfType<Button>().Select(b => b.Bottom - buttons.Height).ToList()), overflow => Assert.True(overflow <= 0));

            DownloadCenterTests.Closing(form);
        }

        [Fact]
        public void TrayMenuOpensTheWindowOnlyWhenTheSessionHasTheDownloadCentre()
        {
            // The session flag is set back to false in finally, so the tests after this one see
            // the entry hidden.
            var session = info.MyInformation;
            var icon = OnUiThread(() => new ProcessIcon());
            var entry = icon.ni.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Central de Downloads");
            try
            {
                session.DownloadCenterActive = false;
                // ChangingContextMenu is called again after each change of the flag; with the
                // centre off, the entry must not be available.
                Assert.False(OnUiThread(() => { icon.ChangingContextMenu(); return entry.Available; }));

                session.DownloadCenterActive = true;
                // With the centre on, clicking the entry opens the window, which is waited for and
                // closed.
                OnUiThread(() => { icon.ChangingContextMenu(); entry.PerformClick(); return true; });
                DownloadCenterTests.Closing(WaitForForm<DownloadCenterForm>());
            }
            finally
            {
                session.DownloadCenterActive = false;
                // The tray icon is disposed on the UI thread, where it was created.
                OnUiThread(() => { icon.Dispose(); return true; });
            }
        }

        [Fact]
        public void ImportedCertificateIsListedWithItsCnpjAndExpiryAndItsPasswordStoredEncrypted()
        {
            DownloadCenterTests.AddingCertificate();

            var form = Opening();
            var rows = DownloadCenterTests.Reading(form, () => Field<DataGridView>(form, "dataGridCertificates").Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells["CNPJ"].Value + " " + r.Cells["Vencimento"].Value).ToList());
            DownloadCenterTests.Closing(form);

            // The expiry comes from the PFX itself; the grid shows it as a short date string, so
            // it is compared in that form.
            var expiry = new X509Certificate2(File.ReadAllBytes(DownloadCenterTests.MakePfx(Cnpj)), DownloadCenterTests.CertificatePassword).NotAfter;
            Assert.Equal(new[] { Cnpj + " " + expiry.ToShortDateString() }, rows);

            // The column is read straight from the database file, with connStr formatted with the
            // file's path, to see the text actually stored.
            using (var conn = new SQLiteConnection(string.Format(DownloadData.connStr, DownloadData.DataBaseFullName)))
            {
                conn.Open();
                // The stored text must differ from the password typed at import.
                Assert.NotEqual(DownloadCenterTests.CertificatePassword, new SQLiteCommand("SELECT Password FROM Certificate", conn).ExecuteScalar().ToString());
            }
            var certificate = Certificate.ListAllCertificatesData.Single();
            // The list the program reads still gives back a password that opens the certificate
            // with its key.
            Assert.True(new X509Certificate2(certificate.BinaryText, certificate.Password).HasPrivateKey);
        }

        /// <summary>
        /// Shows the settings tab (a button on a hidden tab does not click) and gives its screen.
        /// </summary>
        private static ConfigurationControl Settings(DownloadCenterForm form)
        {
            var tabs = form.Controls.OfType<TabControl>().Single();
            tabs.SelectedIndex = 1;
            return tabs.TabPages[1].Controls.OfType<ConfigurationControl>().Single();
        }

        private static void Pressing(object owner, string handler)
        {
            // Calls the private click handler by name with a null sender and empty arguments, so a
            // handler used this way must not depend on its sender.
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { null, EventArgs.Empty });
        }

        private static void Choosing(ComboBox comboBox, string key)
        {
            // The combo box holds key/value pairs and is selected by key; a key not present gives
            // FindIndex -1, which clears the selection.
            comboBox.SelectedIndex = comboBox.Items.Cast<KeyValuePair<string, string>>().ToList().FindIndex(i => i.Key == key);
        }

        /// <summary>
        /// Runs in a new application domain, as the program started again: reads the stored
        /// settings and preferences (no window: WinForms belongs to the test's own domain).
        /// </summary>
        private static void ReadingSettingsAfterRestart()
        {
            var domain = AppDomain.CurrentDomain;
            // Loaded inside the new domain, so the preferences come from storage and not from
            // memory.
            var preferences = Data.MyPreferences.Load();
            domain.SetData("DirCTe", ConfigDownCenter.DirCTe);
            domain.SetData("OrganizationNFe", ConfigDownCenter.OrganizationNFe);
            domain.SetData("OrganizationSat", ConfigDownCenter.OrganizationSat);
            domain.SetData("UseSmtpSettings", ConfigDownCenter.UseSmtpSettings);
            domain.SetData("HostSmtp", ConfigDownCenter.HostSmtp);
            domain.SetData("PortSmtp", ConfigDownCenter.PortSmtp);
            domain.SetData("ProxyOption", preferences.ProxyOption);
            domain.SetData("ProxyAdress", preferences.ProxyAdress);
            domain.SetData("ProxyPort", preferences.ProxyPort);
        }

        [Fact]
        public void FoldersPatternsSmtpAndProxySavedOnTheScreenAreFoundAgainAfterRestart()
        {
            var folder = Folder("CT-e");
            var form = Opening();
            var settings = DownloadCenterTests.Reading(form, () => Settings(form));
            form.Invoke(new MethodInvoker(() =>
            {
                Field<TextBox>(settings, "txtDirCTe").Text = folder;
                // The NF-e pattern is emptied first, so the two additions give exactly
                // "\CNPJEmit\AnoEmissao".
                Field<TextBox>(settings, "txtOrganizationNFe").Text = string.Empty;
                // Each key is chosen and then added, in this order, so the order of the segments
                // in the pattern is fixed.
                foreach (var key in new[] { "CNPJEmit", "AnoEmissao" })
                {
                    Choosing(Field<ComboBox>(settings, "cbOrganizationNFe"), key);
                    Pressing(settings, "btnAddOrganizationNFe_Click");
                }
                Choosing(Field<ComboBox>(settings, "cbOrganizationSat"), "SemAgrupamento");
                Pressing(settings, "btnAddOrganizationSat_Click");
                Field<CheckBox>(settings, "cbxEnableSmtpConfig").Checked = true;
                Field<TextBox>(settings, "txtHostSmtp").Text = "127.0.0.1";
                Field<TextBox>(settings, "txtPortSmtp").Text = "2525";
                Field<TextBox>(settings, "txtFromSmtp").Text = "NF-e";
                Field<TextBox>(settings, "txtUserNameSmtp").Text = "user";
                Field<TextBox>(settings, "txtPasswordSmtp").Text = "pass";
                // Manual proxy is what later reads back as ProxyOption 2.
                Field<RadioButton>(settings, "rbManualProxy").Checked = true;
                Field<TextBox>(settings, "txtProxyAddress").Text = "http://127.0.0.1";
                Field<TextBox>(settings, "txtProxyPort").Text = "3128";
            }));
            // BeginInvoke leaves the test thread free to wait for the message box the save shows.
            form.BeginInvoke(new MethodInvoker(() => Field<Button>(settings, "btnSave").PerformClick()));
            Assert.Equal(MessageCenter.MessageSaveSuccess, WaitForMessageBox());
            DownloadCenterTests.Closing(form);

            // The new domain gets the same setup information, so it loads the same assemblies and
            // configuration; values come back only through SetData and GetData.
            var restarted = AppDomain.CreateDomain("restart", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                restarted.DoCallBack(ReadingSettingsAfterRestart);
                Assert.Equal(folder, restarted.GetData("DirCTe"));
                // Every added key is prefixed with a backslash and appended in the order it was
                // added.
                Assert.Equal("\\CNPJEmit\\AnoEmissao", restarted.GetData("OrganizationNFe"));
                Assert.Equal("SemAgrupamento", restarted.GetData("OrganizationSat"));
                Assert.Equal(true, restarted.GetData("UseSmtpSettings"));
                Assert.Equal("127.0.0.1", restarted.GetData("HostSmtp"));
                Assert.Equal("2525", restarted.GetData("PortSmtp"));
                Assert.Equal(2, restarted.GetData("ProxyOption"));
                Assert.Equal("http://127.0.0.1", restarted.GetData("ProxyAdress"));
                Assert.Equal("3128", restarted.GetData("ProxyPort"));
            }
            finally
            {
                AppDomain.Unload(restarted);
            }
        }

        [Fact]
        public void SmtpTurnedOnWithAnEmptyFieldIsRefusedAndNothingIsSaved()
        {
            // A known folder is set before the window opens, so it can be compared once the save
            // has been refused.
            ConfigDownCenter.DirCTe = Folder("CT-e before");
            var form = Opening();
            var settings = DownloadCenterTests.Reading(form, () => Settings(form));
            form.Invoke(new MethodInvoker(() =>
            {
                Field<TextBox>(settings, "txtDirCTe").Text = Folder("CT-e refused");
                Field<CheckBox>(settings, "cbxEnableSmtpConfig").Checked = true;
                // An empty host with SMTP turned on is the case the save must refuse.
                Field<TextBox>(settings, "txtHostSmtp").Text = string.Empty;
            }));
            form.BeginInvoke(new MethodInvoker(() => Field<Button>(settings, "btnSave").PerformClick()));
            Assert.Equal(MessageCenter.MessageEmptyHostNameSmtp, WaitForMessageBox());
            DownloadCenterTests.Closing(form);

            // DirCTe keeps its earlier value, so the refused save stored nothing from the screen,
            // not even the folder typed before the SMTP check.
            Assert.Equal(Folder("CT-e before"), ConfigDownCenter.DirCTe);
        }

    }
}
