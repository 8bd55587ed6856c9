/*
 * Shows the download center's settings, which are held in static ConfigDownCenter properties, and
 * lets the user edit them. The constructor builds the controls, and then Binding copies each
 * stored value into its control. The Save button runs Saving. Saving validates the form, writes
 * the controls back into ConfigDownCenter and installs or removes the background service when the
 * start-as-service choice calls for it. It may also restart the application when the selected app
 * type changes. After a completed save Binding runs again, so the form shows what was actually
 * stored, including values that Saving cleared or refused. The clean and add-organization handlers
 * only edit text boxes, so their changes are stored on the next Save.
 */
using CofreWinForm.DownloadCenter.Componentes;
using CofreWinForm.DownloadCenter.Helper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter
{
    public partial class ConfigurationControl : UserControl
    {
        /// <summary>
        /// Reused for each tooltip lookup in Binding. After Binding it holds the last entry loaded,
        /// not the data of any one particular tooltip.
        /// </summary>
        public ToolTipDictionary toolTipDictionary;

        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Panel panel2;
        private Button btnSave;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineShape1;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineShape2;
        private TabPage tabPage5;
        private GroupBox groupBox9;
        private Label label23;
        private Button btnChangeDirNFSe;
        private TextBox txtDirNFSe;
        private GroupBox groupBox10;
        private Label lbCleanNFSePrest;
        private TextBox txtOrganizationNFSePrest;
        private ComboBox cbOrganizationNFSePrest;
        private Button btnAddOrganizationNFSePres;
        private Label label27;
        private Label lbCleanNFSeTomad;
        private TextBox txtOrganizationNFSeTomad;
        private ComboBox cbOrganizationNFSeTomad;
        private Button btnAddOrganizationNFSeTomad;
        private Label label29;
        private TabControl tabControl;
        private TabPage tabPage1;
        private GroupBox groupBox8;
        private Label lbDefaultDeviceName;
        private TextBox txtDeviceName;
        private GroupBox groupBox2;
        private Label lbManagerDb;
        private GroupBox groupBox11;
        private CheckBox cbSaveXmlByNumNFe;
        private CheckBox cbPrefixDestinatarioInCnpj;
        private CheckBox cbSaveDirWithMonthName;
        private GroupBox groupBox6;
        private CheckBox cbAndPrintDanfe;
        /// <summary>
        /// Shows the stored printer name. Saving never copies this label back, so here it is for
        /// display only.
        /// </summary>
        private Label lbPrinterName;
        private Label lbResetPrinter;
        private CheckBox cbDanfeAfterDownload;
        private Label label10;
        private Button btnChangeDirXmlReport;
        private TextBox txtDirXmlReport;
        private GroupBox groupBox5;
        private CheckBox cbSaveXmlOnCloud;
        private TabPage tabPage6;
        private GroupBox groupBox15;
        private Label label21;
        private TextBox txtEmailToSendNotice;
        private GroupBox groupBox14;
        private CheckBox cbSkipTransportNFesActive;
        private CheckBox cbMoveTransportNFes;
        private GroupBox groupBox13;
        private ToolTipNFeIxvetec toolTipEventsFolder;
        /// <summary>
        /// Its Checked state is copied straight to and from EnableCreateFolderSaveEvents, with no
        /// inversion in either direction.
        /// </summary>
        private CheckBox cbDesactiveFolderCreateEvents;
        /// <summary>
        /// Its SelectedItem is saved as a string. While nothing is selected, Saving leaves both the
        /// notification day and the notification on/off setting unchanged.
        /// </summary>
        private ComboBox cbDayDownloadNotify;
        private CheckBox cbActiveDownloadNotify;
        private Label label9;
        private TextBox txtIntervalInMinutesOfConsultNFeCert;
        private Label label8;
        private CheckBox cbIgnoreAlreadyDownloadedXmlKeys;
        private CheckBox cbMakeDownloadOfCancelledNFe;
        private CheckBox cbDownloadXmlsActive;
        private CheckBox cbConsultNFesByCertActive;
        private GroupBox groupBox12;
        private ToolTipNFeIxvetec toolTipNFeA3Page;
        private Label label16;
        private TabPage tabPage2;
        private GroupBox groupBox1;
        private Label label6;
        private Button btnChangeDirDanfe;
        private TextBox txtDirDanfe;
        private Label label5;
        private Button btnChangeDirEvents;
        private TextBox txtDirEvents;
        private Label label1;
        private Button btnChangeDirNFeCert;
        private TextBox txtDirNFeCert;
        private GroupBox gbConfig;
        private Label lbCleanNFeCpf;
        private TextBox txtOrganizationNFeCpf;
        private ComboBox cbOrganizationNFeCpf;
        private Button btnAddOrganizationNFeCpf;
        private Label label30;
        private Label lbCleanNFeProcuration;
        private TextBox txtOrganizationNFeProcuration;
        private ComboBox cbOrganizationNFeProc;
        private Button btnAddOrganizationNFeProc;
        private Label label24;
        private Label label3;
        private Label lbCleanDanfe;
        private TextBox txtOrganizationDanfe;
        private ComboBox cbOrganizationDanfe;
        private Button btnAddOrganizationDanfe;
        private Label lbCleanNFe;
        private TextBox txtOrganizationNFe;
        private ComboBox cbOrganizationNFe;
        private Button btnAddOrganizationNFe;
        private Label label2;
        private TabPage tabPage3;
        private GroupBox groupBox3;
        private Label label12;
        private Button btnChangeDirDacte;
        private TextBox txtDirDacte;
        private Label label13;
        private Button btnChangeDirCTe;
        private TextBox txtDirCTe;
        private GroupBox groupBox4;
        private Label lbCleanCTeProcuration;
        private TextBox txtOrganizationCTeProcuration;
        private ComboBox cbOrganizationCTeProc;
        private Button btnAddOrganizationCTeProc;
        private Label label25;
        private Label label14;
        private Label lbCleanDacte;
        private TextBox txtOrganizationDacte;
        private ComboBox cbOrganizationDacte;
        private Button btnAddOrganizationDacte;
        private Label lbCleanCTe;
        private TextBox txtOrganizationCTe;
        private ComboBox cbOrganizationCTe;
        private Button btnAddOrganizationCTe;
        private Label label17;
        private TabPage tabPage8;
        private GroupBox groupBox18;
        private Label label33;
        private Button btnChangeDirSAT;
        private TextBox txtDirSat;
        private GroupBox groupBox19;
        private Label lbCleanSat;
        private TextBox txtOrganizationSat;
        private ComboBox cbOrganizationSat;
        private Button btnAddOrganizationSat;
        private Label label39;
        private TabPage tabPage7;
        private GroupBox groupBox16;
        private Label label28;
        private Button btnChangeDirDanfeNFCe;
        private TextBox txtDirDnafeNfce;
        private Label label31;
        private Button btnChangeDirNFCe;
        private TextBox txtDirNFCe;
        private GroupBox groupBox17;
        private Label label34;
        private Label lbCleanNFCeDanfe;
        private TextBox txtOrganizationDanfeNfce;
        private ComboBox cbOrganizationNfceDanfe;
        private Button btnAddOrganizationNFCeDanfe;
        private Label lbCleanNFCe;
        private TextBox txtOrganizationNFCe;
        private ComboBox cbOrganizationNfce;
        private Button btnAddOrganizationNFCe;
        private Label label37;
        private TabPage tabPage4;
        private GroupBox groupBox7;
        private TextBox txtProxyPassword;
        private Label label19;
        private TextBox txtProxyUser;
        private Label label18;
        private CheckBox cbProxyRequiredPassword;
        private TextBox txtProxyPort;
        private TextBox txtProxyAddress;
        private Label label11;
        private Label label15;
        private RadioButton rbManualProxy;
        private RadioButton rbAutomatic;
        private RadioButton rbWithouProxy;
        private TabPage tabPage9;
        private GroupBox groupBox21;
        /// <summary>
        /// Saving compares this box with the stored StartAsService value to decide whether a
        /// service failure is reported and rolled back.
        /// </summary>
        private CheckBox cbStartAsService;
        private GroupBox groupBox22;
        private LinkLabel linkLbUsarAtual;
        private TextBox txtSenhaService;
        private Label lbUserService;
        private TextBox txtUserService;
        private Label lbSenhaService;
        private GroupBox groupBox20;
        private Label label38;
        private Label label36;
        private Button btnImportCert;
        private Button btnExportCert;
        private CheckBox cbBkpAutomatic;
        private ToolTipNFeIxvetec toolTipStartAsService;
        private GroupBox groupBox23;
        private ToolTipNFeIxvetec toolTipRetroactSat;
        /// <summary>
        /// Its Text, whether typed or picked, is stored as the DaysToGetSat string.
        /// </summary>
        private ComboBox cbrRetroactSat;
        private Label label22;
        private Label label32;
        /// <summary>
        /// Its items are KeyValuePair&lt;string,string&gt; values. Saving casts SelectedValue to
        /// that type and compares its Key with the stored app type.
        /// </summary>
        private ComboBox cbSelectApp;
        private GroupBox groupBoxOthers;
        private LinkLabel lblInstallCertChains;
        private TabPage tabPage10;
        private GroupBox gbSmtpSettings;
        private GroupBox gbSendMailSmtp;
        private Label lblPasswordSmtp;
        private Label lblUserName;
        private TextBox txtPasswordSmtp;
        private TextBox txtUserNameSmtp;
        private Label lblPortSmtp;
        private TextBox txtPortSmtp;
        private Label lblHostSmtp;
        private TextBox txtHostSmtp;
        private GroupBox gbEnableSmtpConfig;
        /// <summary>
        /// When it is unchecked at save time, the SMTP host, port, sender, user and password are
        /// stored as empty strings. The SSL flag keeps its previous value.
        /// </summary>
        private CheckBox cbxEnableSmtpConfig;
        private TextBox txtEmailToSendNFe;
        private Label lblMailSendAfterDownload;
        private Label lblFromSmtp;
        private TextBox txtFromSmtp;
        private CheckBox cbxUseSsl;
        private ToolTipNFeIxvetec toolTipNFeCancelled;
        private SQLiteCommand sqLiteCommand1;

        /// <summary>
        /// Reads the stored UseSmtpSettings, not the checkbox. Saving writes that setting before it
        /// tests this property, so inside Saving it reflects the checkbox of the current save.
        /// </summary>
        private bool visibleEmail => ConfigDownCenter.UseSmtpSettings;

        /// <summary>
        /// Order matters: the controls must exist before Binding writes to them, so
        /// InitializeComponent runs first.
        /// </summary>
        public ConfigurationControl()
        {
            InitializeComponent();
            // Runs on this control after InitializeComponent, when its child text boxes already
            // exist.
            TextBoxHelper.GetAllTextBox(this, 20);
            Binding();
            BindingComboBoxs();
            // A missing key yields null, which is not equal to "true", so the app selector and its
            // label stay hidden. The comparison is case sensitive, so "True" also hides them.
            var visible = ConfigurationManager.AppSettings["VisibilityLayoutHub"];
            cbSelectApp.Visible = visible == "true";
            label32.Visible = visible == "true";
        }

        /// <summary>
        /// Copies the stored settings into the controls one to one and sets the enabled state of
        /// the controls that depend on a checkbox. Saving calls it again after a save, so fields
        /// that were cleared, rejected or rolled back show their stored values.
        /// </summary>
        private void Binding()
        {
            cbrRetroactSat.Text = ConfigDownCenter.DaysToGetSat;
            txtDirCTe.Text = ConfigDownCenter.DirCTe;
            txtDirNFSe.Text = ConfigDownCenter.DirNFSe;
            txtDirDacte.Text = ConfigDownCenter.DirDacte;
            txtDirDanfe.Text = ConfigDownCenter.DirDanfe;
            txtDirDnafeNfce.Text = ConfigDownCenter.DirDanfeNfce;
            txtDirEvents.Text = ConfigDownCenter.DirEvents;
            txtDirNFeCert.Text = ConfigDownCenter.DirNFeCert;
            txtDirNFCe.Text = ConfigDownCenter.DirNfCe;
            txtDirSat.Text = ConfigDownCenter.DirSat;
            txtDirXmlReport.Text = ConfigDownCenter.DirXmlReport;
            txtEmailToSendNotice.Text = ConfigDownCenter.EmailToSendNotice;
            txtEmailToSendNFe.Text = ConfigDownCenter.EmailToSendNFe;
            txtIntervalInMinutesOfConsultNFeCert.Text = ConfigDownCenter.IntervalInMinutesOfConsultNFeCert;
            txtOrganizationCTe.Text = ConfigDownCenter.OrganizationCTe;
            txtOrganizationCTeProcuration.Text = ConfigDownCenter.OrganizationCTeProcuration;
            txtOrganizationDacte.Text = ConfigDownCenter.OrganizationDacte;
            txtOrganizationDanfe.Text = ConfigDownCenter.OrganizationDanfe;
            txtOrganizationDanfeNfce.Text = ConfigDownCenter.OrganizationDanfeNfce;
            txtOrganizationNFe.Text = ConfigDownCenter.OrganizationNFe;
            txtOrganizationNFCe.Text = ConfigDownCenter.OrganizationNFCe;
            txtOrganizationSat.Text = ConfigDownCenter.OrganizationSat;
            txtOrganizationNFeCpf.Text = ConfigDownCenter.OrganizationNFeCpf;
            txtOrganizationNFeProcuration.Text = ConfigDownCenter.OrganizationNFeProcuration;
            txtOrganizationNFSePrest.Text = ConfigDownCenter.OrganizationNFSePrestad;
            txtOrganizationNFSeTomad.Text = ConfigDownCenter.OrganizationNFSeTomad;
            cbConsultNFesByCertActive.Checked = ConfigDownCenter.ConsultNFesByCertActive;
            cbDownloadXmlsActive.Checked = ConfigDownCenter.DownloadXmlsActive;
            cbSaveXmlOnCloud.Checked = ConfigDownCenter.SaveXmlOnCloud;
            cbSaveDirWithMonthName.Checked = ConfigDownCenter.SaveDirWithMonthName;
            cbPrefixDestinatarioInCnpj.Checked = ConfigDownCenter.PrefixDestinatarioInCnpj;
            cbSaveXmlByNumNFe.Checked = ConfigDownCenter.SaveXmlByNumNFe;
            cbActiveDownloadNotify.Checked = ConfigDownCenter.EnableNotification;
            cbDayDownloadNotify.SelectedItem = ConfigDownCenter.DateViewNotification;
            cbDesactiveFolderCreateEvents.Checked = ConfigDownCenter.EnableCreateFolderSaveEvents;
            cbBkpAutomatic.Checked = ConfigDownCenter.BkpCertsAutomatic;
            lbPrinterName.Text = ConfigDownCenter.PrinterOfPDFName;
            cbDanfeAfterDownload.Checked = ConfigDownCenter.GenerateDanfeAfterDownload;
            cbAndPrintDanfe.Checked = ConfigDownCenter.PrintDanfeAfterDownload;
            // The print option is enabled only when the generate-after-download box is checked as
            // loaded. This line does not react to later clicks.
            cbAndPrintDanfe.Enabled = cbDanfeAfterDownload.Checked;
            cbIgnoreAlreadyDownloadedXmlKeys.Checked = ConfigDownCenter.IgnoreAlreadyDownloadedXmlKeys;
            cbMakeDownloadOfCancelledNFe.Checked = ConfigDownCenter.MakeDownloadOfCancelledNFe;
            cbMoveTransportNFes.Checked = ConfigDownCenter.MoveTransportNFesActive;
            cbSkipTransportNFesActive.Checked = ConfigDownCenter.SkipTransportNFesActive;
            // Proxy controls are filled by LoadProxyPreferences, and Saving writes them back
            // through SaveProxyPreferences.
            LoadProxyPreferences();

            //Tooltips
            toolTipDictionary = new ToolTipDictionary("InfoConfigA3");
            // Each tooltip control gets the title and text of one named entry. A new dictionary
            // object is created for each name.
            toolTipNFeA3Page.TextValue = toolTipDictionary.Text;
            toolTipNFeA3Page.TitleValue = toolTipDictionary.Title;

            toolTipDictionary = new ToolTipDictionary("NfeCancelled");
            toolTipNFeCancelled.TextValue = toolTipDictionary.Text;
            toolTipNFeCancelled.TitleValue = toolTipDictionary.Title;

            toolTipDictionary = new ToolTipDictionary("InfoFolderEvents");
            toolTipEventsFolder.TextValue = toolTipDictionary.Text;
            toolTipEventsFolder.TitleValue = toolTipDictionary.Title;

            toolTipDictionary = new ToolTipDictionary("StartAsServiceInfo");
            toolTipStartAsService.TextValue = toolTipDictionary.Text;
            toolTipStartAsService.TitleValue = toolTipDictionary.Title;

            toolTipDictionary = new ToolTipDictionary("InfoRetroactSat");
            toolTipRetroactSat.TextValue = toolTipDictionary.Text;
            toolTipRetroactSat.TitleValue = toolTipDictionary.Title;

            toolTipDictionary = new ToolTipDictionary("InfoFolderEvents");
            toolTipEventsFolder.TextValue = toolTipDictionary.Text;
            toolTipEventsFolder.TitleValue = toolTipDictionary.Title;
            txtDeviceName.Text = ConfigDownCenter.DeviceName;

            //Smtp
            cbxEnableSmtpConfig.Checked = ConfigDownCenter.UseSmtpSettings;
            // Called after the checkbox is set, so the state of the SMTP controls follows the
            // stored flag. The field values below are filled whatever that state is.
            CheckUseSmtpState(cbxEnableSmtpConfig.Checked);
            txtHostSmtp.Text = ConfigDownCenter.HostSmtp;
            txtPortSmtp.Text = ConfigDownCenter.PortSmtp;
            txtFromSmtp.Text = ConfigDownCenter.FromSmtp;
            txtUserNameSmtp.Text = ConfigDownCenter.UserNameSmtp;
            txtPasswordSmtp.Text = ConfigDownCenter.PasswordSmtp;
            cbxUseSsl.Checked = ConfigDownCenter.UseSslSmtp;
            txtEmailToSendNFe.Text = ConfigDownCenter.EmailToSendNFe;

            //Start as service
            cbStartAsService.Checked = ConfigDownCenter.StartAsService;
            txtUserService.Text = ConfigDownCenter.UserStartAsService;
            txtSenhaService.Text = ConfigDownCenter.PasswordStartAsService;
            // The service user and password boxes can be edited only when start-as-service is
            // checked as loaded.
            txtUserService.Enabled = cbStartAsService.Checked;
            txtSenhaService.Enabled = cbStartAsService.Checked;
        }

        /// <summary>
        /// Runs the whole save in a fixed order: validation, plain settings, SMTP, notice e-mail,
        /// folders and organization patterns, printer, proxy, device name, service install or
        /// removal, then app type. Settings written before a failure stay written; only
        /// StartAsService is rolled back.
        /// </summary>
        private void Saving()
        {
            // When ValidadeFields returns false, nothing is stored and this method shows no
            // message of its own.
            if (!ValidadeFields())
            {
                return;
            }

            ConfigDownCenter.DaysToGetSat = cbrRetroactSat.Text;
            ConfigDownCenter.ConsultNFesByCertActive = cbConsultNFesByCertActive.Checked;
            ConfigDownCenter.DownloadXmlsActive = cbDownloadXmlsActive.Checked;
            ConfigDownCenter.SaveXmlOnCloud = cbSaveXmlOnCloud.Checked;
            ConfigDownCenter.SaveXmlByNumNFe = cbSaveXmlByNumNFe.Checked;
            ConfigDownCenter.BkpCertsAutomatic = cbBkpAutomatic.Checked;
            // Both values share one guard, so with no day selected the on/off checkbox is not
            // saved either. For example, a checked box with no day picked leaves
            // EnableNotification at its previous value.
            if (cbDayDownloadNotify.SelectedItem != null)
            {
                // The ToString of the selected item is what gets stored.
                ConfigDownCenter.DateViewNotification = cbDayDownloadNotify.SelectedItem.ToString();
                ConfigDownCenter.EnableNotification = cbActiveDownloadNotify.Checked;
            }

            ConfigDownCenter.EnableCreateFolderSaveEvents = cbDesactiveFolderCreateEvents.Checked;
            ConfigDownCenter.EmailToSendNotice = txtEmailToSendNotice.Text.Trim();

            // Stored first because visibleEmail reads this setting a few lines below.
            ConfigDownCenter.UseSmtpSettings = cbxEnableSmtpConfig.Checked;
            if (ConfigDownCenter.UseSmtpSettings)
            {
                ConfigDownCenter.HostSmtp = txtHostSmtp.Text;
                ConfigDownCenter.PortSmtp = txtPortSmtp.Text;
                ConfigDownCenter.FromSmtp = txtFromSmtp.Text;
                ConfigDownCenter.UserNameSmtp = txtUserNameSmtp.Text;
                ConfigDownCenter.PasswordSmtp = txtPasswordSmtp.Text;
                ConfigDownCenter.UseSslSmtp = cbxUseSsl.Checked;
            }
            else
            {
                // Because the stored values are cleared and Binding reloads them after the save,
                // turning SMTP back on later starts from empty fields. UseSslSmtp is not cleared.
                ConfigDownCenter.HostSmtp = string.Empty;
                ConfigDownCenter.PortSmtp = string.Empty;
                ConfigDownCenter.FromSmtp = string.Empty;
                ConfigDownCenter.UserNameSmtp = string.Empty;
                ConfigDownCenter.PasswordSmtp = string.Empty;
            }

            // The NFe e-mail is considered only when SMTP is enabled in this save. Otherwise the
            // stored address keeps its previous value.
            if (visibleEmail)
            {
                // A case-sensitive substring test on the untrimmed text. A rejected address shows
                // a message, keeps the previous stored address and lets the rest of the save
                // continue; Binding later puts the stored address back in the box.
                if (txtEmailToSendNFe.Text.Contains("@cofresieg.com.br"))
                {
                    MessageBox.Show($"O E-mail {txtEmailToSendNFe.Text} não é permitido. E-mails do domínio @cofresieg.com.br não são permitidos.");
                }
                else
                {
                    ConfigDownCenter.EmailToSendNFe = txtEmailToSendNFe.Text.Trim();
                }
            }

            // Folders and organization patterns are stored trimmed. The interval is stored as
            // trimmed text and is not parsed here.
            ConfigDownCenter.IntervalInMinutesOfConsultNFeCert = txtIntervalInMinutesOfConsultNFeCert.Text.Trim();
            ConfigDownCenter.DirCTe = txtDirCTe.Text.Trim();
            ConfigDownCenter.DirDacte = txtDirDacte.Text.Trim();
            ConfigDownCenter.DirDanfe = txtDirDanfe.Text.Trim();
            ConfigDownCenter.DirDanfeNfce = txtDirDnafeNfce.Text.Trim();
            ConfigDownCenter.DirEvents = txtDirEvents.Text.Trim();
            ConfigDownCenter.DirNFeCert = txtDirNFeCert.Text.Trim();
            ConfigDownCenter.DirNfCe = txtDirNFCe.Text.Trim();
            ConfigDownCenter.DirSat = txtDirSat.Text.Trim();
            ConfigDownCenter.DirNFSe = txtDirNFSe.Text.Trim();
            ConfigDownCenter.DirXmlReport = txtDirXmlReport.Text.Trim();
            ConfigDownCenter.OrganizationCTe = txtOrganizationCTe.Text.Trim();
            ConfigDownCenter.OrganizationCTeProcuration = txtOrganizationCTeProcuration.Text.Trim();
            ConfigDownCenter.OrganizationDacte = txtOrganizationDacte.Text.Trim();
            ConfigDownCenter.OrganizationDanfe = txtOrganizationDanfe.Text.Trim();
            ConfigDownCenter.OrganizationDanfeNfce = txtOrganizationDanfeNfce.Text.Trim();
            ConfigDownCenter.OrganizationNFe = txtOrganizationNFe.Text.Trim();
            ConfigDownCenter.OrganizationNFCe = txtOrganizationNFCe.Text.Trim();
            ConfigDownCenter.OrganizationSat = txtOrganizationSat.Text.Trim();
            ConfigDownCenter.OrganizationNFeCpf = txtOrganizationNFeCpf.Text.Trim();
            ConfigDownCenter.OrganizationNFeProcuration = txtOrganizationNFeProcuration.Text.Trim();
            ConfigDownCenter.OrganizationNFSePrestad = txtOrganizationNFSePrest.Text.Trim();
            ConfigDownCenter.OrganizationNFSeTomad = txtOrganizationNFSeTomad.Text.Trim();
            ConfigDownCenter.SaveDirWithMonthName = cbSaveDirWithMonthName.Checked;
            ConfigDownCenter.PrefixDestinatarioInCnpj = cbPrefixDestinatarioInCnpj.Checked;
            ConfigDownCenter.GenerateDanfeAfterDownload = cbDanfeAfterDownload.Checked;
            ConfigDownCenter.PrintDanfeAfterDownload = cbAndPrintDanfe.Checked;
            ConfigDownCenter.IgnoreAlreadyDownloadedXmlKeys = cbIgnoreAlreadyDownloadedXmlKeys.Checked;
            ConfigDownCenter.MakeDownloadOfCancelledNFe = cbMakeDownloadOfCancelledNFe.Checked;
            ConfigDownCenter.MoveTransportNFesActive = cbMoveTransportNFes.Checked;
            ConfigDownCenter.SkipTransportNFesActive = cbSkipTransportNFesActive.Checked;
            // Asks for a printer only when printing is on and no printer name is stored yet. This
            // line never replaces a name that is already stored.
            if (cbAndPrintDanfe.Checked && string.IsNullOrEmpty(ConfigDownCenter.PrinterOfPDFName))
            {
                ChangePrinter();
            }

            SaveProxyPreferences();
            // Unlike the other text fields, the device name is stored without trimming.
            ConfigDownCenter.DeviceName = txtDeviceName.Text;

            // Failures from the service lookup or from installing or removing the service are
            // caught. When the save changes the start-as-service choice, the failure is shown, the
            // stored StartAsService flag goes back to its previous value, and the success message
            // is not shown; otherwise it is discarded (Mono has no service manager, so the lookup
            // throws on every save).
            bool previousStartAsService = ConfigDownCenter.StartAsService;
            // The three service settings are written before the lookup, so they stay stored even
            // when the lookup or the install fails.
            try
            {
                ConfigDownCenter.StartAsService = cbStartAsService.Checked;
                ConfigDownCenter.UserStartAsService = txtUserService.Text;
                ConfigDownCenter.PasswordStartAsService = txtSenhaService.Text;

                // Looks the service up by its exact, case-sensitive name among the installed
                // services.
                bool serviceExists = ServiceController.GetServices().Any(s => s.ServiceName == "IxvetecService");
                // Work happens only when the box and the installed state differ: checked and
                // absent installs, unchecked and present removes. For example, with the box
                // checked and the service already present, no call is made, and the new user and
                // password are only stored.
                if (cbStartAsService.Checked && serviceExists == false)
                {
                    string user = ConfigDownCenter.UserStartAsService;
                    string password = ConfigDownCenter.PasswordStartAsService;
                    InstallIxvetecService(user, password);
                }
                else if (!cbStartAsService.Checked && serviceExists == true)
                {
                    UninstallIxvetecService();
                }
            }
            catch (Exception ex) when (cbStartAsService.Checked != previousStartAsService)
            {
                // Only the flag is restored; the user and password keep their new values. Binding
                // then reloads the checkbox from the restored flag, and the return skips the
                // success message and the app type step.
                ConfigDownCenter.StartAsService = previousStartAsService;
                MessageBox.Show(ex.Message);
                Binding();
                return;
            }
            catch (Exception)
            {
            }

            // Reached on success, and also when a failure did not change the start-as-service
            // choice. In that second case the message appears even though the lookup or install
            // failed.
            MessageBox.Show(MessageCenter.MessageSaveSuccess);
            // Precondition: cbSelectApp must have a selected KeyValuePair<string,string> entry for
            // this unboxing cast to succeed.
            var appType = (KeyValuePair<string, string>)cbSelectApp.SelectedValue;
            // The new app type is stored before the user is asked, so answering No still leaves it
            // saved. The answer only decides whether the restart happens now.
            if (CofreWinForm.Hub.Data.HubDataConfig.AppType != appType.Key)
            {
                CofreWinForm.Hub.Data.HubDataConfig.AppType = appType.Key;
                DialogResult dialogResult = MessageBox.Show(MessageCenter.MessageResetIxvetec, "Confirmation", MessageBoxButtons.YesNo);
                if (dialogResult == DialogResult.Yes)
                {
                    // Restart starts a new instance of the application, and Exit(0) then ends this
                    // process, so none of the remaining code in this method runs.
                    Application.Restart();
                    Environment.Exit(0);
                }
                else if (dialogResult == DialogResult.No)
                {
                    MessageBox.Show(MessageCenter.MessageNotResetIxvetec);
                    Binding();
                }
            }
            else
            {
                Binding();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Saving();
        }

        /// <summary>
        /// Passes the field by ref, so ChangingFolder can work on this text box and could also
        /// replace the field's reference. Each folder button uses this pattern with its own text
        /// box.
        /// </summary>
        private void btnChangeDirNFeCert_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirNFeCert);
        }

        private void btnChangeDirEvents_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirEvents);
        }

        private void btnChangeDirDanfe_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirDanfe);
        }

        #region CT-e
        private void btnChangeDirCTe_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirCTe);
        }

        private void btnChangeDirDacte_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirDacte);
        }

        #endregion CT-e

        #region Report
        private void btnChangeDirXmlReport_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirXmlReport);
        }
        #endregion

        private void btnChangeDirNFSe_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirNFSe);
        }

        private void btnChangeDirSAT_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirSat);
        }

        #region NFC-e
        private void btnChangeDirNFCe_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirNFCe);
        }

        private void btnChangeDirDanfeNFCe_Click(object sender, EventArgs e)
        {
            ChangingFolder(ref txtDirDnafeNfce);
        }

        #endregion NFC-e

        /// <summary>
        /// Clears the pattern only in the box. It is stored as an empty string on the next Save.
        /// </summary>
        private void lbCleanNFe_Click(object sender, EventArgs e)
        {
            txtOrganizationNFe.Text = string.Empty;
        }

        private void lbCleanNFeProcuration_Click(object sender, EventArgs e)
        {
            txtOrganizationNFeProcuration.Text = string.Empty;
        }

        private void lbCleanCTeProcuration_Click(object sender, EventArgs e)
        {
            txtOrganizationCTeProcuration.Text = string.Empty;
        }

        private void lbCleanDanfe_Click(object sender, EventArgs e)
        {
            txtOrganizationDanfe.Text = string.Empty;
        }

        private void lbCleanCTe_Click(object sender, EventArgs e)
        {
            txtOrganizationCTe.Text = string.Empty;
        }

        private void lbCleanDacte_Click(object sender, EventArgs e)
        {
            txtOrganizationDacte.Text = string.Empty;
        }

        private void lbCleanNFSePrest_Click(object sender, EventArgs e)
        {
            txtOrganizationNFSePrest.Text = string.Empty;
        }

        private void lbCleanNFSeTomad_Click(object sender, EventArgs e)
        {
            txtOrganizationNFSeTomad.Text = string.Empty;
        }

        private void lbCleanNFeCpf_Click(object sender, EventArgs e)
        {
            txtOrganizationNFeCpf.Text = string.Empty;
        }

        private void lbCleanNFCe_Click(object sender, EventArgs e)
        {
            txtOrganizationNFCe.Text = string.Empty;
        }

        private void lbCleanNFCeDanfe_Click(object sender, EventArgs e)
        {
            txtOrganizationDanfeNfce.Text = string.Empty;
        }

        private void lbCleanSat_Click(object sender, EventArgs e)
        {
            txtOrganizationSat.Text = string.Empty;
        }

        /// <summary>
        /// Builds a grouping pattern by appending keys, each after a backslash. For example, text
        /// "\A" plus key "B" gives "\A\B". Picking "SemAgrupamento" replaces everything with that
        /// token alone. Picking "B" while the text is "SemAgrupamento" first strips the token,
        /// which gives "\B".
        /// </summary>
        private void btnAddOrganizationNFe_Click(object sender, EventArgs e)
        {
            // Replace removes every occurrence of the token anywhere in the text, not only when it
            // is the whole value.
            txtOrganizationNFe.Text = txtOrganizationNFe.Text.Replace("SemAgrupamento", string.Empty);
            // Same precondition as in Saving: this unboxing needs a selected
            // KeyValuePair<string,string> entry.
            var cbxData = (KeyValuePair<string, string>)cbOrganizationNFe.SelectedValue;
            if (cbxData.Key == "SemAgrupamento")
            {
                txtOrganizationNFe.Text = "SemAgrupamento";
                return;
            }

            // Keys already in the text are not checked for, so picking "B" twice after "\A" gives
            // "\A\B\B".
            txtOrganizationNFe.Text += "\\" + cbxData.Key;
        }
    }
}
