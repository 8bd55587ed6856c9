/*
 * Supports the download center's settings screen: it fills the folder-pattern and app combos,
 * applies field enabling when checkboxes and radio buttons change, and validates the SMTP fields
 * before saving. Proxy options are read from and written back to the shared MyPrefer preferences,
 * and saving clears the cached proxy so it is built again. The Windows service is registered or
 * removed through sc.exe. Certificate backups are exported and imported through
 * BackUpCertificatesDownloadCenter, and chain certificates found beside the program are added to
 * the current user's root store.
 */
using CofreWinForm.Data;
using CofreWinForm.Hub.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using static CofreWinForm.Data.info;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// The event handlers the designer wires and the helpers the settings screen calls.
    /// </summary>
    public partial class ConfigurationControl
    {
        /// <summary>
        /// Service name used by both InstallIxvetecService and UninstallIxvetecService, so the
        /// delete targets the same entry the create registered.
        /// </summary>
        private const string ServiceName = "IxvetecService";

        #region Combos

        /// <summary>
        /// Grouping keys of the folder patterns: a property of the downloaded document, or one of
        /// the fixed words MoutingSavePath knows (Procuracao, ServPre, ServTom, SerieSat).
        /// </summary>
        private static readonly Dictionary<string, string> OrganizationNames = new Dictionary<string, string>
        {
            { "SemAgrupamento", "Sem agrupamento" }, { "AnoEmissao", "Ano de emissão" }, { "MesEmissao", "Mês de emissão" },
            { "DiaEmissao", "Dia de emissão" }, { "CNPJEmit", "CNPJ do emitente" }, { "RzEmit", "Razão social do emitente" },
            { "IEemit", "IE do emitente" }, { "UFemit", "UF do emitente" }, { "CNPJDest", "CNPJ do destinatário" },
            { "RzDest", "Razão social do destinatário" }, { "IEdest", "IE do destinatário" }, { "UFdest", "UF do destinatário" },
            { "CNPJTom", "CNPJ do tomador" }, { "CNPJRem", "CNPJ do remetente" }, { "RzRem", "Razão social do remetente" },
            { "CNPJPre", "CNPJ do prestador" }, { "RzPre", "Razão social do prestador" }, { "SerieNFe", "Série" },
            { "SerieSat", "Série do SAT" }, { "Procuracao", "Procuração" }, { "ServPre", "Serviço prestado" }, { "ServTom", "Serviço tomado" }
        };

        /// <summary>
        /// The four options common to every document kind (no grouping, year, month, day) always
        /// come first, followed by the given keys in order. Each key is looked up in
        /// OrganizationNames, so a key missing from that dictionary throws KeyNotFoundException.
        /// </summary>
        private static List<KeyValuePair<string, string>> OrganizationOptions(params string[] keys)
        {
            return new[] { "SemAgrupamento", "AnoEmissao", "MesEmissao", "DiaEmissao" }.Concat(keys)
                .Select(k => new KeyValuePair<string, string>(k, OrganizationNames[k])).ToList();
        }

        /// <summary>
        /// Wraps the list in a BindingSource and shows the Value (the Portuguese label). No
        /// ValueMember is set, so SelectedValue returns the whole KeyValuePair, and
        /// AddingOrganization casts it back to one.
        /// </summary>
        private static void BindingOrganization(ComboBox comboBox, List<KeyValuePair<string, string>> options)
        {
            comboBox.DataSource = new BindingSource(options, null);
            comboBox.DisplayMember = "Value";
        }

        /// <summary>
        /// Each combo gets the base options plus the properties of its document kind. Only the two
        /// procuration combos also offer Procuracao. SAT and NFS-e combos get their own short
        /// lists.
        /// </summary>
        private void BindingComboBoxs()
        {
            var nfe = new[] { "CNPJEmit", "RzEmit", "IEemit", "UFemit", "CNPJDest", "RzDest", "IEdest", "UFdest", "SerieNFe" };
            var cte = new[] { "CNPJEmit", "RzEmit", "UFemit", "CNPJDest", "RzDest", "UFdest", "CNPJTom", "CNPJRem", "RzRem", "SerieNFe" };
            var nfce = new[] { "CNPJEmit", "RzEmit", "IEemit", "UFemit", "SerieNFe" };
            BindingOrganization(cbOrganizationNFe, OrganizationOptions(nfe));
            BindingOrganization(cbOrganizationNFeCpf, OrganizationOptions(nfe));
            BindingOrganization(cbOrganizationNFeProc, OrganizationOptions(nfe.Concat(new[] { "Procuracao" }).ToArray()));
            BindingOrganization(cbOrganizationDanfe, OrganizationOptions(nfe));
            BindingOrganization(cbOrganizationCTe, OrganizationOptions(cte));
            BindingOrganization(cbOrganizationCTeProc, OrganizationOptions(cte.Concat(new[] { "Procuracao" }).ToArray()));
            BindingOrganization(cbOrganizationDacte, OrganizationOptions(cte));
            BindingOrganization(cbOrganizationNfce, OrganizationOptions(nfce));
            BindingOrganization(cbOrganizationNfceDanfe, OrganizationOptions(nfce));
            BindingOrganization(cbOrganizationSat, OrganizationOptions("CNPJEmit", "RzEmit", "IEemit", "SerieSat"));
            BindingOrganization(cbOrganizationNFSePrest, OrganizationOptions("CNPJPre", "RzPre", "ServPre"));
            BindingOrganization(cbOrganizationNFSeTomad, OrganizationOptions("CNPJPre", "RzPre", "ServTom"));

            // The app combo preselects the configured HubDataConfig.AppType. When that key is not
            // in the list, FindIndex returns -1 and Math.Max turns it into 0, so the first app is
            // selected.
            var apps = ConfigHubCenter.AppSettings;
            cbSelectApp.DataSource = new BindingSource(apps, null);
            cbSelectApp.DisplayMember = "Value";
            cbSelectApp.SelectedIndex = Math.Max(0, apps.FindIndex(i => i.Key == Hub.Data.HubDataConfig.AppType));
        }

        /// <summary>
        /// Same rule as btnAddOrganizationNFe_Click, for any pattern box and its combo.
        /// </summary>
        private static void AddingOrganization(TextBox textBox, ComboBox comboBox)
        {
            // Removing the marker first lets a real key replace a pattern that held only
            // "SemAgrupamento". For example, "SemAgrupamento" followed by AnoEmissao becomes
            // "\AnoEmissao", and then CNPJEmit gives "\AnoEmissao\CNPJEmit".
            textBox.Text = textBox.Text.Replace("SemAgrupamento", string.Empty);
            // Valid only because the combo was bound by BindingOrganization, which makes each item
            // a KeyValuePair<string, string>.
            var cbxData = (KeyValuePair<string, string>)comboBox.SelectedValue;
            // Choosing "Sem agrupamento" throws away any pattern already built and leaves the
            // marker alone in the box.
            if (cbxData.Key == "SemAgrupamento")
            {
                textBox.Text = "SemAgrupamento";
                return;
            }

            textBox.Text += "\\" + cbxData.Key;
        }

        private void btnAddOrganizationNFeCpf_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationNFeCpf, cbOrganizationNFeCpf);
        private void btnAddOrganizationNFeProc_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationNFeProcuration, cbOrganizationNFeProc);
        private void btnAddOrganizationDanfe_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationDanfe, cbOrganizationDanfe);
        private void btnAddOrganizationCTe_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationCTe, cbOrganizationCTe);
        private void btnAddOrganizationCTeProc_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationCTeProcuration, cbOrganizationCTeProc);
        private void btnAddOrganizationDacte_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationDacte, cbOrganizationDacte);
        private void btnAddOrganizationNFCe_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationNFCe, cbOrganizationNfce);
        private void btnAddOrganizationNFCeDanfe_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationDanfeNfce, cbOrganizationNfceDanfe);
        private void btnAddOrganizationSat_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationSat, cbOrganizationSat);
        private void btnAddOrganizationNFSePrest_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationNFSePrest, cbOrganizationNFSePrest);
        private void btnAddOrganizationNFSeTomad_Click(object sender, EventArgs e) => AddingOrganization(txtOrganizationNFSeTomad, cbOrganizationNFSeTomad);

        private void label37_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region Fields

        /// <summary>
        /// With SMTP on, every SMTP field is required; the first empty one is named to the user.
        /// </summary>
        private bool ValidadeFields()
        {
            // With SMTP disabled, nothing is checked and saving may go ahead, even if the fields
            // are empty.
            if (!cbxEnableSmtpConfig.Checked)
                return true;

            // The order of this array is the order in which fields are checked, so the user is
            // told about the first empty one in order: host, port, from, user, password.
            var required = new[]
            {
                new KeyValuePair<TextBox, string>(txtHostSmtp, MessageCenter.MessageEmptyHostNameSmtp),
                new KeyValuePair<TextBox, string>(txtPortSmtp, MessageCenter.MessageEmptyPortSmtp),
                new KeyValuePair<TextBox, string>(txtFromSmtp, MessageCenter.MessageEmptyFromSmtp),
                new KeyValuePair<TextBox, string>(txtUserNameSmtp, MessageCenter.MessageEmptyUserNameSmtp),
                new KeyValuePair<TextBox, string>(txtPasswordSmtp, MessageCenter.MessageEmptyPasswordSmtp)
            };
            // KeyValuePair is a struct, so FirstOrDefault yields a pair with a null Key when no
            // field is blank. The null check below relies on that.
            var empty = required.FirstOrDefault(i => string.IsNullOrWhiteSpace(i.Key.Text));
            if (empty.Key == null)
                return true;

            MessageBox.Show(empty.Value, MessageCenter.MessageSaveErrorConfig);
            return false;
        }

        private void ChangingFolder(ref TextBox textBox)
        {
            // The dialog opens at the folder currently in the box. On cancel the box keeps its
            // text.
            using (var dialog = new FolderBrowserDialog { Description = MessageCenter.SelectFolderv2, SelectedPath = textBox.Text })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    textBox.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Both SMTP group boxes follow the single enable checkbox, so their child controls are
        /// disabled together.
        /// </summary>
        private void CheckUseSmtpState(bool useSmtp)
        {
            gbSmtpSettings.Enabled = useSmtp;
            gbSendMailSmtp.Enabled = useSmtp;
        }

        private void cbxEnableSmtpConfig_CheckedChanged(object sender, EventArgs e) => CheckUseSmtpState(cbxEnableSmtpConfig.Checked);

        private void cbActiveDownloadNotify_CheckedChanged(object sender, EventArgs e)
        {
            cbDayDownloadNotify.Visible = cbActiveDownloadNotify.Checked;
        }

        private void cbDanfeAfterDownload_CheckedChanged(object sender, EventArgs e)
        {
            // When the DANFE is not generated after download there is nothing to print, so the
            // print option is disabled and also unchecked.
            cbAndPrintDanfe.Enabled = cbDanfeAfterDownload.Checked;
            if (!cbDanfeAfterDownload.Checked)
                cbAndPrintDanfe.Checked = false;
        }

        private void lbDefaultDeviceName_Click(object sender, EventArgs e)
        {
            txtDeviceName.Text = Environment.MachineName;
        }

        private void lbManagerDb_Click(object sender, EventArgs e)
        {
            try
            {
                // Passing a directory to Process.Start opens that folder in the shell. Any
                // failure, such as a missing folder, is shown to the user instead of being thrown.
                Process.Start(Path.GetDirectoryName(DownloadData.DataBaseFullName));
            }
            catch (Exception ex)
            {
                MessageBox.Show(MessageCenter.MessageErrorExecution + ex.Message);
            }
        }

        #endregion

        #region Printer

        private void ChangePrinter()
        {
            // Only a confirmed choice is stored. The printer name goes into
            // ConfigDownCenter.PrinterOfPDFName and is echoed to the label.
            using (var dialog = new PrintDialog { PrinterSettings = new PrinterSettings() })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                ConfigDownCenter.PrinterOfPDFName = dialog.PrinterSettings.PrinterName;
                lbPrinterName.Text = ConfigDownCenter.PrinterOfPDFName;
            }
        }

        private void lbResetPrinter_Click(object sender, EventArgs e) => ChangePrinter();

        #endregion

        #region Proxy

        /// <summary>
        /// The proxy is one of the program's preferences (ProxyOption 0 none, 1 system, 2
        /// manual), shared with the upload and the SEFAZ clients.
        /// </summary>
        private void LoadProxyPreferences()
        {
            rbWithouProxy.Checked = MyPrefer.ProxyOption == 0;
            rbManualProxy.Checked = MyPrefer.ProxyOption == 2;
            // Any stored value other than 0 or 2 shows as automatic, so an unexpected number falls
            // back to the system proxy.
            rbAutomatic.Checked = MyPrefer.ProxyOption != 0 && MyPrefer.ProxyOption != 2;
            txtProxyAddress.Text = MyPrefer.ProxyAdress;
            txtProxyPort.Text = MyPrefer.ProxyPort;
            txtProxyUser.Text = MyPrefer.ProxyUser;
            txtProxyPassword.Text = MyPrefer.ProxyPassword;
            // The authentication checkbox is derived from whether a user is saved, because
            // SaveProxyPreferences blanks the user when authentication is off.
            cbProxyRequiredPassword.Checked = !string.IsNullOrEmpty(MyPrefer.ProxyUser);
            // Runs the enabling rules once for the loaded values. Setting Checked to the value it
            // already has raises no CheckedChanged, so the fields could otherwise stay in their
            // designer state.
            radioBoxChange_CheckedChanged(this, EventArgs.Empty);
        }

        private void SaveProxyPreferences()
        {
            // Reverse of the mapping in LoadProxyPreferences: none is 0, manual is 2, and anything
            // else is 1.
            MyPrefer.ProxyOption = rbWithouProxy.Checked ? 0 : rbManualProxy.Checked ? 2 : 1;
            MyPrefer.ProxyAdress = txtProxyAddress.Text.Trim();
            MyPrefer.ProxyPort = txtProxyPort.Text.Trim();
            // With authentication unchecked, the user and password are stored empty, so the next
            // load shows the checkbox unchecked. The user is trimmed, but the password is kept
            // exactly as typed.
            MyPrefer.ProxyUser = cbProxyRequiredPassword.Checked ? txtProxyUser.Text.Trim() : string.Empty;
            MyPrefer.ProxyPassword = cbProxyRequiredPassword.Checked ? txtProxyPassword.Text : string.Empty;
            // The preferences are saved before the cached proxy is cleared, so the rebuild reads
            // the new values.
            MyPreferences.Save(MyPrefer);
            // The proxy is built again from the preferences on its next use.
            new ProxyConfiguration().CofreWebProxy = null;
        }

        private void radioBoxChange_CheckedChanged(object sender, EventArgs e)
        {
            // Address, port and the authentication checkbox are editable only in manual mode. The
            // handler then chains to the password handler so the user and password fields follow
            // the same change.
            txtProxyAddress.Enabled = rbManualProxy.Checked;
            txtProxyPort.Enabled = rbManualProxy.Checked;
            cbProxyRequiredPassword.Enabled = rbManualProxy.Checked;
            cbProxyRequiredPassword_CheckedChanged(sender, e);
        }

        private void cbProxyRequiredPassword_CheckedChanged(object sender, EventArgs e)
        {
            // User and password need both manual mode and authentication. Turning manual mode off
            // therefore disables them even while the checkbox stays checked.
            txtProxyUser.Enabled = rbManualProxy.Checked && cbProxyRequiredPassword.Checked;
            txtProxyPassword.Enabled = rbManualProxy.Checked && cbProxyRequiredPassword.Checked;
        }

        #endregion

        #region Service

        private void cbStartAsService_CheckedChanged(object sender, EventArgs e)
        {
            // The service account fields are editable only when running as a service is chosen.
            txtUserService.Enabled = cbStartAsService.Checked;
            txtSenhaService.Enabled = cbStartAsService.Checked;
        }

        private void linkLbUsarAtual_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            txtUserService.Text = Environment.UserDomainName + "\\" + Environment.UserName;
        }

        /// <summary>
        /// Registers the program, started in the tray without window, as an automatic Windows
        /// service running under the given account (sc.exe).
        /// </summary>
        private void InstallIxvetecService(string user, string password)
        {
            // sc.exe needs a space after each "=". The escaped quotes keep an executable path
            // containing spaces as one token, followed by the noopenfile argument. For example,
            // binPath= "\"C:\Program Files\App.exe\" noopenfile".
            RunServiceControl($"create {ServiceName} binPath= \"\\\"{Application.ExecutablePath}\\\" noopenfile\" start= auto obj= \"{user}\" password= \"{password}\"");
        }

        private void UninstallIxvetecService()
        {
            RunServiceControl($"delete {ServiceName}");
        }

        private static void RunServiceControl(string arguments)
        {
            // Runs without a window and waits for sc.exe to finish on the calling thread. Its
            // output and exit code are not read.
            using (var process = Process.Start(new ProcessStartInfo("sc.exe", arguments) { UseShellExecute = false, CreateNoWindow = true }))
                process.WaitForExit();
        }

        #endregion

        #region Certificates

        private void btnExportCert_Click(object sender, EventArgs e)
        {
            // The suggested file name carries today's date as yyyyMMdd, so backups from different
            // days don't overwrite each other.
            using (var dialog = new SaveFileDialog { Filter = "Backup de certificados (*.bkp)|*.bkp", FileName = "Certificados_" + DateTime.Now.ToString("yyyyMMdd") + ".bkp" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                try
                {
                    // The count shown is the number ExportCertificates returns. Any exception is
                    // shown as a message and not thrown.
                    var count = BackUpCertificatesDownloadCenter.ExportCertificates(dialog.FileName);
                    MessageBox.Show($"Backup de {count} certificado(s) salvo em {dialog.FileName}");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(MessageCenter.MessageErrorExecution + ex.Message);
                }
            }
        }

        private void btnImportCert_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Backup de certificados (*.bkp)|*.bkp" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                try
                {
                    // The count shown is the number ImportCertificates returns for the chosen
                    // backup file.
                    var count = BackUpCertificatesDownloadCenter.ImportCertificates(dialog.FileName);
                    MessageBox.Show($"{count} certificado(s) importado(s) do backup.");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(MessageCenter.MessageErrorExecution + ex.Message);
                }
            }
        }

        /// <summary>
        /// Installs into the user's trusted roots the chain certificates (.cer, .crt) shipped in
        /// the CadeiasCertificadoras folder beside the program.
        /// </summary>
        private void lblInstallCertChains_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var folder = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "CadeiasCertificadoras");
                // A missing folder gives an empty list. The store is still opened, and the message
                // reports 0.
                var files = Directory.Exists(folder)
                    ? Directory.GetFiles(folder).Where(f => f.EndsWith(".cer", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".crt", StringComparison.OrdinalIgnoreCase)).ToList()
                    : new List<string>();

                // The root store is opened read-write so Add can write to it. The using block
                // closes the store after all files are processed.
                using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    // The first file that fails to load or add stops the loop. Certificates added
                    // before it stay in the store, and the count message is skipped.
                    files.ForEach(f => store.Add(new X509Certificate2(f)));
                }

                // Counts the files found, not the certificates newly added, so a certificate
                // already installed is counted again.
                MessageBox.Show($"{files.Count} cadeia(s) certificadora(s) instalada(s).");
            }
            catch (Exception ex)
            {
                MessageBox.Show(MessageCenter.MessageErrorExecution + ex.Message);
            }
        }

        #endregion
    }
}
