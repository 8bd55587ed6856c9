using Newtonsoft.Json;
using System.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.IO.Compression;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter
{
    public partial class ConfigurationControl : UserControl
    {

        /// <summary>
        /// Designer-built layout; layout is suspended while controls are added and resumed at the
        /// end, so edits belong in the designer.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSave = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.lbDefaultDeviceName = new System.Windows.Forms.Label();
            this.txtDeviceName = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lbManagerDb = new System.Windows.Forms.Label();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.cbSaveXmlByNumNFe = new System.Windows.Forms.CheckBox();
            this.cbPrefixDestinatarioInCnpj = new System.Windows.Forms.CheckBox();
            this.cbSaveDirWithMonthName = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.cbAndPrintDanfe = new System.Windows.Forms.CheckBox();
            this.lbPrinterName = new System.Windows.Forms.Label();
            this.lbResetPrinter = new System.Windows.Forms.Label();
            this.cbDanfeAfterDownload = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.btnChangeDirXmlReport = new System.Windows.Forms.Button();
            this.txtDirXmlReport = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label32 = new System.Windows.Forms.Label();
            this.cbSelectApp = new System.Windows.Forms.ComboBox();
            this.cbSaveXmlOnCloud = new System.Windows.Forms.CheckBox();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.groupBox15 = new System.Windows.Forms.GroupBox();
            this.label21 = new System.Windows.Forms.Label();
            this.txtEmailToSendNotice = new System.Windows.Forms.TextBox();
            this.groupBox14 = new System.Windows.Forms.GroupBox();
            this.cbSkipTransportNFesActive = new System.Windows.Forms.CheckBox();
            this.cbMoveTransportNFes = new System.Windows.Forms.CheckBox();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.toolTipNFeCancelled = new ToolTipNFeIxvetec();
            this.toolTipEventsFolder = new ToolTipNFeIxvetec();
            this.cbDesactiveFolderCreateEvents = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtIntervalInMinutesOfConsultNFeCert = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cbIgnoreAlreadyDownloadedXmlKeys = new System.Windows.Forms.CheckBox();
            this.cbMakeDownloadOfCancelledNFe = new System.Windows.Forms.CheckBox();
            this.cbDownloadXmlsActive = new System.Windows.Forms.CheckBox();
            this.cbConsultNFesByCertActive = new System.Windows.Forms.CheckBox();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.toolTipNFeA3Page = new ToolTipNFeIxvetec();
            this.label16 = new System.Windows.Forms.Label();
            this.cbDayDownloadNotify = new System.Windows.Forms.ComboBox();
            this.cbActiveDownloadNotify = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btnChangeDirDanfe = new System.Windows.Forms.Button();
            this.txtDirDanfe = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnChangeDirEvents = new System.Windows.Forms.Button();
            this.txtDirEvents = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnChangeDirNFeCert = new System.Windows.Forms.Button();
            this.txtDirNFeCert = new System.Windows.Forms.TextBox();
            this.gbConfig = new System.Windows.Forms.GroupBox();
            this.lbCleanNFeCpf = new System.Windows.Forms.Label();
            this.txtOrganizationNFeCpf = new System.Windows.Forms.TextBox();
            this.cbOrganizationNFeCpf = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationNFeCpf = new System.Windows.Forms.Button();
            this.label30 = new System.Windows.Forms.Label();
            this.lbCleanNFeProcuration = new System.Windows.Forms.Label();
            this.txtOrganizationNFeProcuration = new System.Windows.Forms.TextBox();
            this.cbOrganizationNFeProc = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationNFeProc = new System.Windows.Forms.Button();
            this.label24 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lbCleanDanfe = new System.Windows.Forms.Label();
            this.txtOrganizationDanfe = new System.Windows.Forms.TextBox();
            this.cbOrganizationDanfe = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationDanfe = new System.Windows.Forms.Button();
            this.lbCleanNFe = new System.Windows.Forms.Label();
            this.txtOrganizationNFe = new System.Windows.Forms.TextBox();
            this.cbOrganizationNFe = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationNFe = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.btnChangeDirDacte = new System.Windows.Forms.Button();
            this.txtDirDacte = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.btnChangeDirCTe = new System.Windows.Forms.Button();
            this.txtDirCTe = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lbCleanCTeProcuration = new System.Windows.Forms.Label();
            this.txtOrganizationCTeProcuration = new System.Windows.Forms.TextBox();
            this.cbOrganizationCTeProc = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationCTeProc = new System.Windows.Forms.Button();
            this.label25 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.lbCleanDacte = new System.Windows.Forms.Label();
            this.txtOrganizationDacte = new System.Windows.Forms.TextBox();
            this.cbOrganizationDacte = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationDacte = new System.Windows.Forms.Button();
            this.lbCleanCTe = new System.Windows.Forms.Label();
            this.txtOrganizationCTe = new System.Windows.Forms.TextBox();
            this.cbOrganizationCTe = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationCTe = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.groupBox23 = new System.Windows.Forms.GroupBox();
            this.toolTipRetroactSat = new ToolTipNFeIxvetec();
            this.cbrRetroactSat = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.groupBox18 = new System.Windows.Forms.GroupBox();
            this.label33 = new System.Windows.Forms.Label();
            this.btnChangeDirSAT = new System.Windows.Forms.Button();
            this.txtDirSat = new System.Windows.Forms.TextBox();
            this.groupBox19 = new System.Windows.Forms.GroupBox();
            this.lbCleanSat = new System.Windows.Forms.Label();
            this.txtOrganizationSat = new System.Windows.Forms.TextBox();
            this.cbOrganizationSat = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationSat = new System.Windows.Forms.Button();
            this.label39 = new System.Windows.Forms.Label();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.groupBox16 = new System.Windows.Forms.GroupBox();
            this.label28 = new System.Windows.Forms.Label();
            this.btnChangeDirDanfeNFCe = new System.Windows.Forms.Button();
            this.txtDirDnafeNfce = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.btnChangeDirNFCe = new System.Windows.Forms.Button();
            this.txtDirNFCe = new System.Windows.Forms.TextBox();
            this.groupBox17 = new System.Windows.Forms.GroupBox();
            this.label34 = new System.Windows.Forms.Label();
            this.lbCleanNFCeDanfe = new System.Windows.Forms.Label();
            this.txtOrganizationDanfeNfce = new System.Windows.Forms.TextBox();
            this.cbOrganizationNfceDanfe = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationNFCeDanfe = new System.Windows.Forms.Button();
            this.lbCleanNFCe = new System.Windows.Forms.Label();
            this.txtOrganizationNFCe = new System.Windows.Forms.TextBox();
            this.cbOrganizationNfce = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationNFCe = new System.Windows.Forms.Button();
            this.label37 = new System.Windows.Forms.Label();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.label23 = new System.Windows.Forms.Label();
            this.btnChangeDirNFSe = new System.Windows.Forms.Button();
            this.txtDirNFSe = new System.Windows.Forms.TextBox();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.lbCleanNFSeTomad = new System.Windows.Forms.Label();
            this.txtOrganizationNFSeTomad = new System.Windows.Forms.TextBox();
            this.cbOrganizationNFSeTomad = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationNFSeTomad = new System.Windows.Forms.Button();
            this.label29 = new System.Windows.Forms.Label();
            this.lbCleanNFSePrest = new System.Windows.Forms.Label();
            this.txtOrganizationNFSePrest = new System.Windows.Forms.TextBox();
            this.cbOrganizationNFSePrest = new System.Windows.Forms.ComboBox();
            this.btnAddOrganizationNFSePres = new System.Windows.Forms.Button();
            this.label27 = new System.Windows.Forms.Label();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.txtProxyPassword = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.txtProxyUser = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.cbProxyRequiredPassword = new System.Windows.Forms.CheckBox();
            this.txtProxyPort = new System.Windows.Forms.TextBox();
            this.txtProxyAddress = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.rbManualProxy = new System.Windows.Forms.RadioButton();
            this.rbAutomatic = new System.Windows.Forms.RadioButton();
            this.rbWithouProxy = new System.Windows.Forms.RadioButton();
            this.tabPage9 = new System.Windows.Forms.TabPage();
            this.groupBoxOthers = new System.Windows.Forms.GroupBox();
            this.lblInstallCertChains = new System.Windows.Forms.LinkLabel();
            this.groupBox21 = new System.Windows.Forms.GroupBox();
            this.toolTipStartAsService = new ToolTipNFeIxvetec();
            this.cbStartAsService = new System.Windows.Forms.CheckBox();
            this.groupBox22 = new System.Windows.Forms.GroupBox();
            this.linkLbUsarAtual = new System.Windows.Forms.LinkLabel();
            this.txtSenhaService = new System.Windows.Forms.TextBox();
            this.lbUserService = new System.Windows.Forms.Label();
            this.txtUserService = new System.Windows.Forms.TextBox();
            this.lbSenhaService = new System.Windows.Forms.Label();
            this.groupBox20 = new System.Windows.Forms.GroupBox();
            this.label38 = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.btnImportCert = new System.Windows.Forms.Button();
            this.btnExportCert = new System.Windows.Forms.Button();
            this.cbBkpAutomatic = new System.Windows.Forms.CheckBox();
            this.tabPage10 = new System.Windows.Forms.TabPage();
            this.gbEnableSmtpConfig = new System.Windows.Forms.GroupBox();
            this.cbxEnableSmtpConfig = new System.Windows.Forms.CheckBox();
            this.gbSendMailSmtp = new System.Windows.Forms.GroupBox();
            this.txtEmailToSendNFe = new System.Windows.Forms.TextBox();
            this.lblMailSendAfterDownload = new System.Windows.Forms.Label();
            this.gbSmtpSettings = new System.Windows.Forms.GroupBox();
            this.cbxUseSsl = new System.Windows.Forms.CheckBox();
            this.txtFromSmtp = new System.Windows.Forms.TextBox();
            this.lblFromSmtp = new System.Windows.Forms.Label();
            this.lblPasswordSmtp = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtPasswordSmtp = new System.Windows.Forms.TextBox();
            this.txtUserNameSmtp = new System.Windows.Forms.TextBox();
            this.lblPortSmtp = new System.Windows.Forms.Label();
            this.txtPortSmtp = new System.Windows.Forms.TextBox();
            this.lblHostSmtp = new System.Windows.Forms.Label();
            this.txtHostSmtp = new System.Windows.Forms.TextBox();
            this.lineShape2 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            this.lineShape1 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            this.sqLiteCommand1 = new System.Data.SQLite.SQLiteCommand();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.groupBox15.SuspendLayout();
            this.groupBox14.SuspendLayout();
            this.groupBox13.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbConfig.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabPage8.SuspendLayout();
            this.groupBox23.SuspendLayout();
            this.groupBox18.SuspendLayout();
            this.groupBox19.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.groupBox16.SuspendLayout();
            this.groupBox17.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.tabPage9.SuspendLayout();
            this.groupBoxOthers.SuspendLayout();
            this.groupBox21.SuspendLayout();
            this.groupBox22.SuspendLayout();
            this.groupBox20.SuspendLayout();
            this.tabPage10.SuspendLayout();
            this.gbEnableSmtpConfig.SuspendLayout();
            this.gbSendMailSmtp.SuspendLayout();
            this.gbSmtpSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.btnSave);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 430);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(580, 39);
            this.panel1.TabIndex = 7;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnSave.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSave.FlatAppearance.BorderSize = 0;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnSave.Location = new System.Drawing.Point(455, 5);
            this.btnSave.Margin = new System.Windows.Forms.Padding(2);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(118, 29);
            this.btnSave.TabIndex = 12;
            this.btnSave.Text = "Salvar";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tabControl);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(580, 430);
            this.panel2.TabIndex = 8;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPage6);
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Controls.Add(this.tabPage3);
            this.tabControl.Controls.Add(this.tabPage8);
            this.tabControl.Controls.Add(this.tabPage7);
            this.tabControl.Controls.Add(this.tabPage5);
            this.tabControl.Controls.Add(this.tabPage4);
            this.tabControl.Controls.Add(this.tabPage9);
            this.tabControl.Controls.Add(this.tabPage10);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.ItemSize = new System.Drawing.Size(58, 30);
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(580, 430);
            this.tabControl.TabIndex = 6;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.White;
            this.tabPage1.Controls.Add(this.groupBox8);
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Controls.Add(this.groupBox11);
            this.tabPage1.Controls.Add(this.groupBox6);
            this.tabPage1.Controls.Add(this.groupBox5);
            this.tabPage1.Location = new System.Drawing.Point(4, 34);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(572, 392);
            this.tabPage1.TabIndex = 3;
            this.tabPage1.Text = "Geral";
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.lbDefaultDeviceName);
            this.groupBox8.Controls.Add(this.txtDeviceName);
            this.groupBox8.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox8.Location = new System.Drawing.Point(13, 339);
            this.groupBox8.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox8.Size = new System.Drawing.Size(554, 48);
            this.groupBox8.TabIndex = 39;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Nome do computador";
            // 
            // lbDefaultDeviceName
            // 
            this.lbDefaultDeviceName.AutoSize = true;
            this.lbDefaultDeviceName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbDefaultDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDefaultDeviceName.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lbDefaultDeviceName.Location = new System.Drawing.Point(170, 22);
            this.lbDefaultDeviceName.Name = "lbDefaultDeviceName";
            this.lbDefaultDeviceName.Size = new System.Drawing.Size(168, 13);
            this.lbDefaultDeviceName.TabIndex = 42;
            this.lbDefaultDeviceName.Text = "Usar nome padrão do computador";
            this.lbDefaultDeviceName.Click += new System.EventHandler(this.lbDefaultDeviceName_Click);
            // 
            // txtDeviceName
            // 
            this.txtDeviceName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtDeviceName.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtDeviceName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDeviceName.Location = new System.Drawing.Point(8, 19);
            this.txtDeviceName.Margin = new System.Windows.Forms.Padding(2);
            this.txtDeviceName.Name = "txtDeviceName";
            this.txtDeviceName.Size = new System.Drawing.Size(160, 13);
            this.txtDeviceName.TabIndex = 24;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lbManagerDb);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox2.Location = new System.Drawing.Point(13, 299);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(554, 36);
            this.groupBox2.TabIndex = 25;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Banco de dados local";
            // 
            // lbManagerDb
            // 
            this.lbManagerDb.AutoSize = true;
            this.lbManagerDb.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbManagerDb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbManagerDb.Location = new System.Drawing.Point(5, 15);
            this.lbManagerDb.Name = "lbManagerDb";
            this.lbManagerDb.Size = new System.Drawing.Size(134, 13);
            this.lbManagerDb.TabIndex = 38;
            this.lbManagerDb.Text = "Gerenciar Banco de dados";
            this.lbManagerDb.Click += new System.EventHandler(this.lbManagerDb_Click);
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.cbSaveXmlByNumNFe);
            this.groupBox11.Controls.Add(this.cbPrefixDestinatarioInCnpj);
            this.groupBox11.Controls.Add(this.cbSaveDirWithMonthName);
            this.groupBox11.Location = new System.Drawing.Point(13, 100);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(554, 95);
            this.groupBox11.TabIndex = 24;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Organização";
            // 
            // cbSaveXmlByNumNFe
            // 
            this.cbSaveXmlByNumNFe.AutoSize = true;
            this.cbSaveXmlByNumNFe.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbSaveXmlByNumNFe.Location = new System.Drawing.Point(8, 70);
            this.cbSaveXmlByNumNFe.Name = "cbSaveXmlByNumNFe";
            this.cbSaveXmlByNumNFe.Size = new System.Drawing.Size(184, 17);
            this.cbSaveXmlByNumNFe.TabIndex = 27;
            this.cbSaveXmlByNumNFe.Text = "Salvar NF-e pelo Número da nota";
            this.cbSaveXmlByNumNFe.UseVisualStyleBackColor = true;
            // 
            // cbPrefixDestinatarioInCnpj
            // 
            this.cbPrefixDestinatarioInCnpj.AutoSize = true;
            this.cbPrefixDestinatarioInCnpj.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbPrefixDestinatarioInCnpj.Location = new System.Drawing.Point(8, 47);
            this.cbPrefixDestinatarioInCnpj.Name = "cbPrefixDestinatarioInCnpj";
            this.cbPrefixDestinatarioInCnpj.Size = new System.Drawing.Size(346, 17);
            this.cbPrefixDestinatarioInCnpj.TabIndex = 26;
            this.cbPrefixDestinatarioInCnpj.Text = "Colocar o nome \'Destinatário\' e \'Emitente\' na organização dos CNPJ";
            this.cbPrefixDestinatarioInCnpj.UseVisualStyleBackColor = true;
            // 
            // cbSaveDirWithMonthName
            // 
            this.cbSaveDirWithMonthName.AutoSize = true;
            this.cbSaveDirWithMonthName.Checked = true;
            this.cbSaveDirWithMonthName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSaveDirWithMonthName.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbSaveDirWithMonthName.Location = new System.Drawing.Point(8, 24);
            this.cbSaveDirWithMonthName.Name = "cbSaveDirWithMonthName";
            this.cbSaveDirWithMonthName.Size = new System.Drawing.Size(416, 17);
            this.cbSaveDirWithMonthName.TabIndex = 22;
            this.cbSaveDirWithMonthName.Text = "Salvar as pastas de mês de emissão pelo nome do mês na organização das pastas";
            this.cbSaveDirWithMonthName.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.cbAndPrintDanfe);
            this.groupBox6.Controls.Add(this.lbPrinterName);
            this.groupBox6.Controls.Add(this.lbResetPrinter);
            this.groupBox6.Controls.Add(this.cbDanfeAfterDownload);
            this.groupBox6.Controls.Add(this.label10);
            this.groupBox6.Controls.Add(this.btnChangeDirXmlReport);
            this.groupBox6.Controls.Add(this.txtDirXmlReport);
            this.groupBox6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox6.Location = new System.Drawing.Point(13, 202);
            this.groupBox6.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox6.Size = new System.Drawing.Size(554, 96);
            this.groupBox6.TabIndex = 23;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Outros";
            // 
            // cbAndPrintDanfe
            // 
            this.cbAndPrintDanfe.AutoSize = true;
            this.cbAndPrintDanfe.Enabled = false;
            this.cbAndPrintDanfe.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbAndPrintDanfe.Location = new System.Drawing.Point(248, 72);
            this.cbAndPrintDanfe.Name = "cbAndPrintDanfe";
            this.cbAndPrintDanfe.Size = new System.Drawing.Size(70, 17);
            this.cbAndPrintDanfe.TabIndex = 39;
            this.cbAndPrintDanfe.Text = "E imprimir";
            this.cbAndPrintDanfe.UseVisualStyleBackColor = true;
            // 
            // lbPrinterName
            // 
            this.lbPrinterName.AutoSize = true;
            this.lbPrinterName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbPrinterName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Italic);
            this.lbPrinterName.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lbPrinterName.Location = new System.Drawing.Point(406, 74);
            this.lbPrinterName.Name = "lbPrinterName";
            this.lbPrinterName.Size = new System.Drawing.Size(58, 13);
            this.lbPrinterName.TabIndex = 38;
            this.lbPrinterName.Text = "Impressora";
            // 
            // lbResetPrinter
            // 
            this.lbResetPrinter.AutoSize = true;
            this.lbResetPrinter.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbResetPrinter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbResetPrinter.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lbResetPrinter.Location = new System.Drawing.Point(317, 73);
            this.lbResetPrinter.Name = "lbResetPrinter";
            this.lbResetPrinter.Size = new System.Drawing.Size(91, 13);
            this.lbResetPrinter.TabIndex = 37;
            this.lbResetPrinter.Text = "Alterar Impressora";
            this.lbResetPrinter.Click += new System.EventHandler(this.lbResetPrinter_Click);
            // 
            // cbDanfeAfterDownload
            // 
            this.cbDanfeAfterDownload.AutoSize = true;
            this.cbDanfeAfterDownload.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbDanfeAfterDownload.Location = new System.Drawing.Point(8, 72);
            this.cbDanfeAfterDownload.Name = "cbDanfeAfterDownload";
            this.cbDanfeAfterDownload.Size = new System.Drawing.Size(240, 17);
            this.cbDanfeAfterDownload.TabIndex = 36;
            this.cbDanfeAfterDownload.Text = "Gerar DANFE/DACTE após download do xml";
            this.cbDanfeAfterDownload.UseVisualStyleBackColor = true;
            this.cbDanfeAfterDownload.CheckedChanged += new System.EventHandler(this.cbDanfeAfterDownload_CheckedChanged);
            // 
            // label10
            // 
            this.label10.AutoEllipsis = true;
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label10.Location = new System.Drawing.Point(8, 23);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(215, 13);
            this.label10.TabIndex = 25;
            this.label10.Text = "Diretório para salvar relatórios do NF-e IXVETEC";
            // 
            // btnChangeDirXmlReport
            // 
            this.btnChangeDirXmlReport.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirXmlReport.FlatAppearance.BorderSize = 0;
            this.btnChangeDirXmlReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirXmlReport.Location = new System.Drawing.Point(291, 41);
            this.btnChangeDirXmlReport.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirXmlReport.Name = "btnChangeDirXmlReport";
            this.btnChangeDirXmlReport.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirXmlReport.TabIndex = 24;
            this.btnChangeDirXmlReport.Text = "Alterar...";
            this.btnChangeDirXmlReport.UseVisualStyleBackColor = false;
            this.btnChangeDirXmlReport.Click += new System.EventHandler(this.btnChangeDirXmlReport_Click);
            // 
            // txtDirXmlReport
            // 
            this.txtDirXmlReport.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtDirXmlReport.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirXmlReport.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.txtDirXmlReport.Location = new System.Drawing.Point(8, 43);
            this.txtDirXmlReport.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.txtDirXmlReport.Name = "txtDirXmlReport";
            this.txtDirXmlReport.Size = new System.Drawing.Size(281, 15);
            this.txtDirXmlReport.TabIndex = 23;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label32);
            this.groupBox5.Controls.Add(this.cbSelectApp);
            this.groupBox5.Controls.Add(this.cbSaveXmlOnCloud);
            this.groupBox5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox5.Location = new System.Drawing.Point(13, 8);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox5.Size = new System.Drawing.Size(554, 84);
            this.groupBox5.TabIndex = 13;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Geral";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label32.Location = new System.Drawing.Point(7, 26);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(106, 13);
            this.label32.TabIndex = 28;
            this.label32.Text = "Interface Hub / NF-e";
            // 
            // cbSelectApp
            // 
            this.cbSelectApp.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbSelectApp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSelectApp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSelectApp.FormattingEnabled = true;
            this.cbSelectApp.Items.AddRange(new object[] {
            "Hub",
            "NF-e IXVETEC",
            "Hub + NF-e IXVETEC"});
            this.cbSelectApp.Location = new System.Drawing.Point(117, 23);
            this.cbSelectApp.Name = "cbSelectApp";
            this.cbSelectApp.Size = new System.Drawing.Size(161, 21);
            this.cbSelectApp.TabIndex = 29;
            // 
            // cbSaveXmlOnCloud
            // 
            this.cbSaveXmlOnCloud.AutoSize = true;
            this.cbSaveXmlOnCloud.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbSaveXmlOnCloud.Location = new System.Drawing.Point(8, 52);
            this.cbSaveXmlOnCloud.Name = "cbSaveXmlOnCloud";
            this.cbSaveXmlOnCloud.Size = new System.Drawing.Size(324, 17);
            this.cbSaveXmlOnCloud.TabIndex = 22;
            this.cbSaveXmlOnCloud.Text = "Salvar Xml\'s baixados automaticamente na nuvem (Cofre IXVETEC)";
            this.cbSaveXmlOnCloud.UseVisualStyleBackColor = true;
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.groupBox15);
            this.tabPage6.Controls.Add(this.groupBox14);
            this.tabPage6.Controls.Add(this.groupBox13);
            this.tabPage6.Controls.Add(this.groupBox12);
            this.tabPage6.Location = new System.Drawing.Point(4, 34);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage6.Size = new System.Drawing.Size(572, 392);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.Text = "Download";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.label21);
            this.groupBox15.Controls.Add(this.txtEmailToSendNotice);
            this.groupBox15.Location = new System.Drawing.Point(11, 312);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Size = new System.Drawing.Size(555, 65);
            this.groupBox15.TabIndex = 42;
            this.groupBox15.TabStop = false;
            this.groupBox15.Text = "E-mail";
            // 
            // label21
            // 
            this.label21.AutoEllipsis = true;
            this.label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label21.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label21.Location = new System.Drawing.Point(9, 19);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(257, 13);
            this.label21.TabIndex = 37;
            this.label21.Text = "E-mail aviso do vencimento do certificado (opcional) ";
            // 
            // txtEmailToSendNotice
            // 
            this.txtEmailToSendNotice.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtEmailToSendNotice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtEmailToSendNotice.Location = new System.Drawing.Point(11, 35);
            this.txtEmailToSendNotice.Margin = new System.Windows.Forms.Padding(2);
            this.txtEmailToSendNotice.Name = "txtEmailToSendNotice";
            this.txtEmailToSendNotice.Size = new System.Drawing.Size(230, 13);
            this.txtEmailToSendNotice.TabIndex = 36;
            // 
            // groupBox14
            // 
            this.groupBox14.Controls.Add(this.cbSkipTransportNFesActive);
            this.groupBox14.Controls.Add(this.cbMoveTransportNFes);
            this.groupBox14.Location = new System.Drawing.Point(11, 244);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new System.Drawing.Size(555, 59);
            this.groupBox14.TabIndex = 41;
            this.groupBox14.TabStop = false;
            this.groupBox14.Text = "Transportador";
            // 
            // cbSkipTransportNFesActive
            // 
            this.cbSkipTransportNFesActive.AutoSize = true;
            this.cbSkipTransportNFesActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbSkipTransportNFesActive.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbSkipTransportNFesActive.Location = new System.Drawing.Point(12, 37);
            this.cbSkipTransportNFesActive.Name = "cbSkipTransportNFesActive";
            this.cbSkipTransportNFesActive.Size = new System.Drawing.Size(195, 17);
            this.cbSkipTransportNFesActive.TabIndex = 35;
            this.cbSkipTransportNFesActive.Text = "Pular NF-es A1/A3 de transportador";
            this.cbSkipTransportNFesActive.UseVisualStyleBackColor = true;
            // 
            // cbMoveTransportNFes
            // 
            this.cbMoveTransportNFes.AutoSize = true;
            this.cbMoveTransportNFes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbMoveTransportNFes.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbMoveTransportNFes.Location = new System.Drawing.Point(12, 19);
            this.cbMoveTransportNFes.Name = "cbMoveTransportNFes";
            this.cbMoveTransportNFes.Size = new System.Drawing.Size(201, 17);
            this.cbMoveTransportNFes.TabIndex = 34;
            this.cbMoveTransportNFes.Text = "Mover NF-es A1/A3 de transportador";
            this.cbMoveTransportNFes.UseVisualStyleBackColor = true;
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.toolTipNFeCancelled);
            this.groupBox13.Controls.Add(this.toolTipEventsFolder);
            this.groupBox13.Controls.Add(this.cbDesactiveFolderCreateEvents);
            this.groupBox13.Controls.Add(this.label9);
            this.groupBox13.Controls.Add(this.txtIntervalInMinutesOfConsultNFeCert);
            this.groupBox13.Controls.Add(this.label8);
            this.groupBox13.Controls.Add(this.cbIgnoreAlreadyDownloadedXmlKeys);
            this.groupBox13.Controls.Add(this.cbMakeDownloadOfCancelledNFe);
            this.groupBox13.Controls.Add(this.cbDownloadXmlsActive);
            this.groupBox13.Controls.Add(this.cbConsultNFesByCertActive);
            this.groupBox13.Location = new System.Drawing.Point(11, 98);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(555, 137);
            this.groupBox13.TabIndex = 40;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Download";
            // 
            // toolTipNFeCancelled
            // 
            this.toolTipNFeCancelled.Location = new System.Drawing.Point(225, 71);
            this.toolTipNFeCancelled.Name = "toolTipNFeCancelled";
            this.toolTipNFeCancelled.Size = new System.Drawing.Size(21, 19);
            this.toolTipNFeCancelled.TabIndex = 41;
            this.toolTipNFeCancelled.TextValue = null;
            this.toolTipNFeCancelled.TitleValue = null;
            // 
            // toolTipEventsFolder
            // 
            this.toolTipEventsFolder.Location = new System.Drawing.Point(454, 17);
            this.toolTipEventsFolder.Name = "toolTipEventsFolder";
            this.toolTipEventsFolder.Size = new System.Drawing.Size(21, 19);
            this.toolTipEventsFolder.TabIndex = 43;
            this.toolTipEventsFolder.TextValue = null;
            this.toolTipEventsFolder.TitleValue = null;
            // 
            // cbDesactiveFolderCreateEvents
            // 
            this.cbDesactiveFolderCreateEvents.AutoSize = true;
            this.cbDesactiveFolderCreateEvents.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbDesactiveFolderCreateEvents.Location = new System.Drawing.Point(258, 18);
            this.cbDesactiveFolderCreateEvents.Name = "cbDesactiveFolderCreateEvents";
            this.cbDesactiveFolderCreateEvents.Size = new System.Drawing.Size(196, 17);
            this.cbDesactiveFolderCreateEvents.TabIndex = 42;
            this.cbDesactiveFolderCreateEvents.Text = "Desativar Organização dos Eventos";
            this.cbDesactiveFolderCreateEvents.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoEllipsis = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.label9.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label9.Location = new System.Drawing.Point(166, 106);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(55, 17);
            this.label9.TabIndex = 35;
            this.label9.Text = "(minutos)";
            // 
            // txtIntervalInMinutesOfConsultNFeCert
            // 
            this.txtIntervalInMinutesOfConsultNFeCert.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtIntervalInMinutesOfConsultNFeCert.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtIntervalInMinutesOfConsultNFeCert.Location = new System.Drawing.Point(119, 105);
            this.txtIntervalInMinutesOfConsultNFeCert.Margin = new System.Windows.Forms.Padding(2);
            this.txtIntervalInMinutesOfConsultNFeCert.Name = "txtIntervalInMinutesOfConsultNFeCert";
            this.txtIntervalInMinutesOfConsultNFeCert.Size = new System.Drawing.Size(45, 13);
            this.txtIntervalInMinutesOfConsultNFeCert.TabIndex = 34;
            // 
            // label8
            // 
            this.label8.AutoEllipsis = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label8.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label8.Location = new System.Drawing.Point(9, 107);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(113, 16);
            this.label8.TabIndex = 33;
            this.label8.Text = "Intervalo de consulta:";
            // 
            // cbIgnoreAlreadyDownloadedXmlKeys
            // 
            this.cbIgnoreAlreadyDownloadedXmlKeys.AutoSize = true;
            this.cbIgnoreAlreadyDownloadedXmlKeys.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbIgnoreAlreadyDownloadedXmlKeys.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbIgnoreAlreadyDownloadedXmlKeys.Location = new System.Drawing.Point(12, 55);
            this.cbIgnoreAlreadyDownloadedXmlKeys.Name = "cbIgnoreAlreadyDownloadedXmlKeys";
            this.cbIgnoreAlreadyDownloadedXmlKeys.Size = new System.Drawing.Size(166, 17);
            this.cbIgnoreAlreadyDownloadedXmlKeys.TabIndex = 32;
            this.cbIgnoreAlreadyDownloadedXmlKeys.Text = "Descartar chaves já baixadas";
            this.cbIgnoreAlreadyDownloadedXmlKeys.UseVisualStyleBackColor = true;
            // 
            // cbMakeDownloadOfCancelledNFe
            // 
            this.cbMakeDownloadOfCancelledNFe.AutoSize = true;
            this.cbMakeDownloadOfCancelledNFe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbMakeDownloadOfCancelledNFe.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbMakeDownloadOfCancelledNFe.Location = new System.Drawing.Point(12, 73);
            this.cbMakeDownloadOfCancelledNFe.Name = "cbMakeDownloadOfCancelledNFe";
            this.cbMakeDownloadOfCancelledNFe.Size = new System.Drawing.Size(214, 17);
            this.cbMakeDownloadOfCancelledNFe.TabIndex = 31;
            this.cbMakeDownloadOfCancelledNFe.Text = "Fazer o download de NF-es canceladas";
            this.cbMakeDownloadOfCancelledNFe.UseVisualStyleBackColor = true;
            // 
            // cbDownloadXmlsActive
            // 
            this.cbDownloadXmlsActive.AutoSize = true;
            this.cbDownloadXmlsActive.Checked = true;
            this.cbDownloadXmlsActive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDownloadXmlsActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbDownloadXmlsActive.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbDownloadXmlsActive.Location = new System.Drawing.Point(12, 37);
            this.cbDownloadXmlsActive.Name = "cbDownloadXmlsActive";
            this.cbDownloadXmlsActive.Size = new System.Drawing.Size(205, 17);
            this.cbDownloadXmlsActive.TabIndex = 25;
            this.cbDownloadXmlsActive.Text = "Ativar Download de Xml\'s da Fazenda";
            this.cbDownloadXmlsActive.UseVisualStyleBackColor = true;
            // 
            // cbConsultNFesByCertActive
            // 
            this.cbConsultNFesByCertActive.AutoSize = true;
            this.cbConsultNFesByCertActive.Checked = true;
            this.cbConsultNFesByCertActive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbConsultNFesByCertActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbConsultNFesByCertActive.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbConsultNFesByCertActive.Location = new System.Drawing.Point(12, 19);
            this.cbConsultNFesByCertActive.Name = "cbConsultNFesByCertActive";
            this.cbConsultNFesByCertActive.Size = new System.Drawing.Size(168, 17);
            this.cbConsultNFesByCertActive.TabIndex = 24;
            this.cbConsultNFesByCertActive.Text = "Ativar Consulta por Certificado";
            this.cbConsultNFesByCertActive.UseVisualStyleBackColor = true;
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.toolTipNFeA3Page);
            this.groupBox12.Controls.Add(this.label16);
            this.groupBox12.Controls.Add(this.cbDayDownloadNotify);
            this.groupBox12.Controls.Add(this.cbActiveDownloadNotify);
            this.groupBox12.Location = new System.Drawing.Point(11, 7);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Size = new System.Drawing.Size(555, 82);
            this.groupBox12.TabIndex = 39;
            this.groupBox12.TabStop = false;
            this.groupBox12.Text = "Certificado A3";
            // 
            // toolTipNFeA3Page
            // 
            this.toolTipNFeA3Page.Location = new System.Drawing.Point(248, 48);
            this.toolTipNFeA3Page.Name = "toolTipNFeA3Page";
            this.toolTipNFeA3Page.Size = new System.Drawing.Size(18, 19);
            this.toolTipNFeA3Page.TabIndex = 39;
            this.toolTipNFeA3Page.TextValue = null;
            this.toolTipNFeA3Page.TitleValue = null;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label16.Location = new System.Drawing.Point(6, 25);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(536, 13);
            this.label16.TabIndex = 37;
            this.label16.Text = "Será realizado o Download das notas emitidas nos últimos 10 dias, por isso recomen" +
    "damos o download semanal.";
            // 
            // cbDayDownloadNotify
            // 
            this.cbDayDownloadNotify.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbDayDownloadNotify.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDayDownloadNotify.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbDayDownloadNotify.FormattingEnabled = true;
            this.cbDayDownloadNotify.Items.AddRange(new object[] {
            "seg",
            "ter",
            "qua",
            "qui",
            "sex",
            "sáb",
            "dom"});
            this.cbDayDownloadNotify.Location = new System.Drawing.Point(192, 48);
            this.cbDayDownloadNotify.Name = "cbDayDownloadNotify";
            this.cbDayDownloadNotify.Size = new System.Drawing.Size(50, 21);
            this.cbDayDownloadNotify.TabIndex = 40;
            this.cbDayDownloadNotify.Visible = false;
            // 
            // cbActiveDownloadNotify
            // 
            this.cbActiveDownloadNotify.AutoSize = true;
            this.cbActiveDownloadNotify.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbActiveDownloadNotify.Location = new System.Drawing.Point(10, 50);
            this.cbActiveDownloadNotify.Name = "cbActiveDownloadNotify";
            this.cbActiveDownloadNotify.Size = new System.Drawing.Size(180, 17);
            this.cbActiveDownloadNotify.TabIndex = 37;
            this.cbActiveDownloadNotify.Text = "Lembrete de Download Semanal";
            this.cbActiveDownloadNotify.UseVisualStyleBackColor = true;
            this.cbActiveDownloadNotify.CheckedChanged += new System.EventHandler(this.cbActiveDownloadNotify_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.gbConfig);
            this.tabPage2.Location = new System.Drawing.Point(4, 34);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(572, 392);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "NF-e";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.btnChangeDirDanfe);
            this.groupBox1.Controls.Add(this.txtDirDanfe);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.btnChangeDirEvents);
            this.groupBox1.Controls.Add(this.txtDirEvents);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnChangeDirNFeCert);
            this.groupBox1.Controls.Add(this.txtDirNFeCert);
            this.groupBox1.Location = new System.Drawing.Point(13, 3);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(546, 158);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Pasta de download do Xml";
            // 
            // label6
            // 
            this.label6.AutoEllipsis = true;
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(14, 105);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(85, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "Diretório DANFE";
            // 
            // btnChangeDirDanfe
            // 
            this.btnChangeDirDanfe.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirDanfe.FlatAppearance.BorderSize = 0;
            this.btnChangeDirDanfe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirDanfe.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnChangeDirDanfe.Location = new System.Drawing.Point(476, 115);
            this.btnChangeDirDanfe.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirDanfe.Name = "btnChangeDirDanfe";
            this.btnChangeDirDanfe.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirDanfe.TabIndex = 10;
            this.btnChangeDirDanfe.Text = "Alterar...";
            this.btnChangeDirDanfe.UseVisualStyleBackColor = false;
            this.btnChangeDirDanfe.Click += new System.EventHandler(this.btnChangeDirDanfe_Click);
            // 
            // txtDirDanfe
            // 
            this.txtDirDanfe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtDirDanfe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirDanfe.Location = new System.Drawing.Point(14, 120);
            this.txtDirDanfe.Margin = new System.Windows.Forms.Padding(2);
            this.txtDirDanfe.Name = "txtDirDanfe";
            this.txtDirDanfe.Size = new System.Drawing.Size(458, 13);
            this.txtDirDanfe.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoEllipsis = true;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 61);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(88, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Diretório Eventos";
            // 
            // btnChangeDirEvents
            // 
            this.btnChangeDirEvents.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirEvents.FlatAppearance.BorderSize = 0;
            this.btnChangeDirEvents.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirEvents.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnChangeDirEvents.Location = new System.Drawing.Point(476, 71);
            this.btnChangeDirEvents.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirEvents.Name = "btnChangeDirEvents";
            this.btnChangeDirEvents.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirEvents.TabIndex = 7;
            this.btnChangeDirEvents.Text = "Alterar...";
            this.btnChangeDirEvents.UseVisualStyleBackColor = false;
            this.btnChangeDirEvents.Click += new System.EventHandler(this.btnChangeDirEvents_Click);
            // 
            // txtDirEvents
            // 
            this.txtDirEvents.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtDirEvents.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirEvents.Location = new System.Drawing.Point(14, 76);
            this.txtDirEvents.Margin = new System.Windows.Forms.Padding(2);
            this.txtDirEvents.Name = "txtDirEvents";
            this.txtDirEvents.Size = new System.Drawing.Size(458, 13);
            this.txtDirEvents.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(149, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Diretório Xml (Com Certificado)";
            // 
            // btnChangeDirNFeCert
            // 
            this.btnChangeDirNFeCert.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirNFeCert.FlatAppearance.BorderSize = 0;
            this.btnChangeDirNFeCert.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirNFeCert.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnChangeDirNFeCert.Location = new System.Drawing.Point(476, 31);
            this.btnChangeDirNFeCert.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirNFeCert.Name = "btnChangeDirNFeCert";
            this.btnChangeDirNFeCert.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirNFeCert.TabIndex = 1;
            this.btnChangeDirNFeCert.Text = "Alterar...";
            this.btnChangeDirNFeCert.UseVisualStyleBackColor = false;
            this.btnChangeDirNFeCert.Click += new System.EventHandler(this.btnChangeDirNFeCert_Click);
            // 
            // txtDirNFeCert
            // 
            this.txtDirNFeCert.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtDirNFeCert.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirNFeCert.Location = new System.Drawing.Point(14, 34);
            this.txtDirNFeCert.Margin = new System.Windows.Forms.Padding(2);
            this.txtDirNFeCert.Name = "txtDirNFeCert";
            this.txtDirNFeCert.Size = new System.Drawing.Size(458, 13);
            this.txtDirNFeCert.TabIndex = 0;
            // 
            // gbConfig
            // 
            this.gbConfig.BackColor = System.Drawing.Color.Honeydew;
            this.gbConfig.Controls.Add(this.lbCleanNFeCpf);
            this.gbConfig.Controls.Add(this.txtOrganizationNFeCpf);
            this.gbConfig.Controls.Add(this.cbOrganizationNFeCpf);
            this.gbConfig.Controls.Add(this.btnAddOrganizationNFeCpf);
            this.gbConfig.Controls.Add(this.label30);
            this.gbConfig.Controls.Add(this.lbCleanNFeProcuration);
            this.gbConfig.Controls.Add(this.txtOrganizationNFeProcuration);
            this.gbConfig.Controls.Add(this.cbOrganizationNFeProc);
            this.gbConfig.Controls.Add(this.btnAddOrganizationNFeProc);
            this.gbConfig.Controls.Add(this.label24);
            this.gbConfig.Controls.Add(this.label3);
            this.gbConfig.Controls.Add(this.lbCleanDanfe);
            this.gbConfig.Controls.Add(this.txtOrganizationDanfe);
            this.gbConfig.Controls.Add(this.cbOrganizationDanfe);
            this.gbConfig.Controls.Add(this.btnAddOrganizationDanfe);
            this.gbConfig.Controls.Add(this.lbCleanNFe);
            this.gbConfig.Controls.Add(this.txtOrganizationNFe);
            this.gbConfig.Controls.Add(this.cbOrganizationNFe);
            this.gbConfig.Controls.Add(this.btnAddOrganizationNFe);
            this.gbConfig.Controls.Add(this.label2);
            this.gbConfig.Location = new System.Drawing.Point(13, 182);
            this.gbConfig.Margin = new System.Windows.Forms.Padding(2);
            this.gbConfig.Name = "gbConfig";
            this.gbConfig.Padding = new System.Windows.Forms.Padding(2);
            this.gbConfig.Size = new System.Drawing.Size(546, 189);
            this.gbConfig.TabIndex = 5;
            this.gbConfig.TabStop = false;
            this.gbConfig.Text = "Organização";
            // 
            // lbCleanNFeCpf
            // 
            this.lbCleanNFeCpf.AutoSize = true;
            this.lbCleanNFeCpf.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanNFeCpf.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanNFeCpf.Location = new System.Drawing.Point(503, 114);
            this.lbCleanNFeCpf.Name = "lbCleanNFeCpf";
            this.lbCleanNFeCpf.Size = new System.Drawing.Size(38, 13);
            this.lbCleanNFeCpf.TabIndex = 30;
            this.lbCleanNFeCpf.Text = "Limpar";
            this.lbCleanNFeCpf.Click += new System.EventHandler(this.lbCleanNFeCpf_Click);
            // 
            // txtOrganizationNFeCpf
            // 
            this.txtOrganizationNFeCpf.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationNFeCpf.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationNFeCpf.Location = new System.Drawing.Point(239, 111);
            this.txtOrganizationNFeCpf.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationNFeCpf.Name = "txtOrganizationNFeCpf";
            this.txtOrganizationNFeCpf.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationNFeCpf.TabIndex = 29;
            // 
            // cbOrganizationNFeCpf
            // 
            this.cbOrganizationNFeCpf.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationNFeCpf.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationNFeCpf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationNFeCpf.FormattingEnabled = true;
            this.cbOrganizationNFeCpf.Location = new System.Drawing.Point(9, 111);
            this.cbOrganizationNFeCpf.Name = "cbOrganizationNFeCpf";
            this.cbOrganizationNFeCpf.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationNFeCpf.TabIndex = 28;
            // 
            // btnAddOrganizationNFeCpf
            // 
            this.btnAddOrganizationNFeCpf.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationNFeCpf.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationNFeCpf.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationNFeCpf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationNFeCpf.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationNFeCpf.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationNFeCpf.Location = new System.Drawing.Point(170, 111);
            this.btnAddOrganizationNFeCpf.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationNFeCpf.Name = "btnAddOrganizationNFeCpf";
            this.btnAddOrganizationNFeCpf.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationNFeCpf.TabIndex = 27;
            this.btnAddOrganizationNFeCpf.Text = "Adicionar";
            this.btnAddOrganizationNFeCpf.UseVisualStyleBackColor = false;
            this.btnAddOrganizationNFeCpf.Click += new System.EventHandler(this.btnAddOrganizationNFeCpf_Click);
            // 
            // label30
            // 
            this.label30.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label30.Location = new System.Drawing.Point(6, 96);
            this.label30.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(492, 19);
            this.label30.TabIndex = 26;
            this.label30.Text = "Selecione qual será a organização das NF-es de Pessoa Física (Prod. Rural) - Xmls" +
    " e DANFES";
            // 
            // lbCleanNFeProcuration
            // 
            this.lbCleanNFeProcuration.AutoSize = true;
            this.lbCleanNFeProcuration.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanNFeProcuration.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanNFeProcuration.Location = new System.Drawing.Point(502, 72);
            this.lbCleanNFeProcuration.Name = "lbCleanNFeProcuration";
            this.lbCleanNFeProcuration.Size = new System.Drawing.Size(38, 13);
            this.lbCleanNFeProcuration.TabIndex = 25;
            this.lbCleanNFeProcuration.Text = "Limpar";
            this.lbCleanNFeProcuration.Click += new System.EventHandler(this.lbCleanNFeProcuration_Click);
            // 
            // txtOrganizationNFeProcuration
            // 
            this.txtOrganizationNFeProcuration.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationNFeProcuration.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationNFeProcuration.Location = new System.Drawing.Point(238, 69);
            this.txtOrganizationNFeProcuration.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationNFeProcuration.Name = "txtOrganizationNFeProcuration";
            this.txtOrganizationNFeProcuration.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationNFeProcuration.TabIndex = 24;
            // 
            // cbOrganizationNFeProc
            // 
            this.cbOrganizationNFeProc.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationNFeProc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationNFeProc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationNFeProc.FormattingEnabled = true;
            this.cbOrganizationNFeProc.Location = new System.Drawing.Point(8, 69);
            this.cbOrganizationNFeProc.Name = "cbOrganizationNFeProc";
            this.cbOrganizationNFeProc.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationNFeProc.TabIndex = 23;
            // 
            // btnAddOrganizationNFeProc
            // 
            this.btnAddOrganizationNFeProc.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationNFeProc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationNFeProc.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationNFeProc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationNFeProc.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationNFeProc.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationNFeProc.Location = new System.Drawing.Point(169, 69);
            this.btnAddOrganizationNFeProc.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationNFeProc.Name = "btnAddOrganizationNFeProc";
            this.btnAddOrganizationNFeProc.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationNFeProc.TabIndex = 22;
            this.btnAddOrganizationNFeProc.Text = "Adicionar";
            this.btnAddOrganizationNFeProc.UseVisualStyleBackColor = false;
            this.btnAddOrganizationNFeProc.Click += new System.EventHandler(this.btnAddOrganizationNFeProc_Click);
            // 
            // label24
            // 
            this.label24.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label24.Location = new System.Drawing.Point(5, 54);
            this.label24.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(394, 19);
            this.label24.TabIndex = 21;
            this.label24.Text = "Selecione qual será a organização das NF-es de certificados de autorização downlo" +
    "ad";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(7, 140);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(256, 19);
            this.label3.TabIndex = 1;
            this.label3.Text = "Selecione qual será a organização dos DANFES";
            // 
            // lbCleanDanfe
            // 
            this.lbCleanDanfe.AutoSize = true;
            this.lbCleanDanfe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanDanfe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanDanfe.Location = new System.Drawing.Point(503, 162);
            this.lbCleanDanfe.Name = "lbCleanDanfe";
            this.lbCleanDanfe.Size = new System.Drawing.Size(38, 13);
            this.lbCleanDanfe.TabIndex = 19;
            this.lbCleanDanfe.Text = "Limpar";
            this.lbCleanDanfe.Click += new System.EventHandler(this.lbCleanDanfe_Click);
            // 
            // txtOrganizationDanfe
            // 
            this.txtOrganizationDanfe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationDanfe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationDanfe.Location = new System.Drawing.Point(239, 159);
            this.txtOrganizationDanfe.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationDanfe.Name = "txtOrganizationDanfe";
            this.txtOrganizationDanfe.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationDanfe.TabIndex = 18;
            // 
            // cbOrganizationDanfe
            // 
            this.cbOrganizationDanfe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationDanfe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationDanfe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationDanfe.FormattingEnabled = true;
            this.cbOrganizationDanfe.Location = new System.Drawing.Point(9, 159);
            this.cbOrganizationDanfe.Name = "cbOrganizationDanfe";
            this.cbOrganizationDanfe.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationDanfe.TabIndex = 17;
            // 
            // btnAddOrganizationDanfe
            // 
            this.btnAddOrganizationDanfe.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationDanfe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationDanfe.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationDanfe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationDanfe.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationDanfe.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationDanfe.Location = new System.Drawing.Point(170, 158);
            this.btnAddOrganizationDanfe.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationDanfe.Name = "btnAddOrganizationDanfe";
            this.btnAddOrganizationDanfe.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationDanfe.TabIndex = 16;
            this.btnAddOrganizationDanfe.Text = "Adicionar";
            this.btnAddOrganizationDanfe.UseVisualStyleBackColor = false;
            this.btnAddOrganizationDanfe.Click += new System.EventHandler(this.btnAddOrganizationDanfe_Click);
            // 
            // lbCleanNFe
            // 
            this.lbCleanNFe.AutoSize = true;
            this.lbCleanNFe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanNFe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanNFe.Location = new System.Drawing.Point(501, 33);
            this.lbCleanNFe.Name = "lbCleanNFe";
            this.lbCleanNFe.Size = new System.Drawing.Size(38, 13);
            this.lbCleanNFe.TabIndex = 15;
            this.lbCleanNFe.Text = "Limpar";
            this.lbCleanNFe.Click += new System.EventHandler(this.lbCleanNFe_Click);
            // 
            // txtOrganizationNFe
            // 
            this.txtOrganizationNFe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationNFe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationNFe.Location = new System.Drawing.Point(237, 30);
            this.txtOrganizationNFe.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationNFe.Name = "txtOrganizationNFe";
            this.txtOrganizationNFe.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationNFe.TabIndex = 14;
            // 
            // cbOrganizationNFe
            // 
            this.cbOrganizationNFe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationNFe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationNFe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationNFe.FormattingEnabled = true;
            this.cbOrganizationNFe.Location = new System.Drawing.Point(7, 30);
            this.cbOrganizationNFe.Name = "cbOrganizationNFe";
            this.cbOrganizationNFe.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationNFe.TabIndex = 13;
            // 
            // btnAddOrganizationNFe
            // 
            this.btnAddOrganizationNFe.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationNFe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationNFe.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationNFe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationNFe.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationNFe.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationNFe.Location = new System.Drawing.Point(168, 30);
            this.btnAddOrganizationNFe.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationNFe.Name = "btnAddOrganizationNFe";
            this.btnAddOrganizationNFe.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationNFe.TabIndex = 12;
            this.btnAddOrganizationNFe.Text = "Adicionar";
            this.btnAddOrganizationNFe.UseVisualStyleBackColor = false;
            this.btnAddOrganizationNFe.Click += new System.EventHandler(this.btnAddOrganizationNFe_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(4, 14);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(243, 19);
            this.label2.TabIndex = 4;
            this.label2.Text = "Selecione qual será a organização das NF-es";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.groupBox3);
            this.tabPage3.Controls.Add(this.groupBox4);
            this.tabPage3.Location = new System.Drawing.Point(4, 34);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(572, 392);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "CT-e";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Controls.Add(this.btnChangeDirDacte);
            this.groupBox3.Controls.Add(this.txtDirDacte);
            this.groupBox3.Controls.Add(this.label13);
            this.groupBox3.Controls.Add(this.btnChangeDirCTe);
            this.groupBox3.Controls.Add(this.txtDirCTe);
            this.groupBox3.Location = new System.Drawing.Point(13, 7);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox3.Size = new System.Drawing.Size(546, 125);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Pasta de download do Xml";
            // 
            // label12
            // 
            this.label12.AutoEllipsis = true;
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(14, 65);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(85, 13);
            this.label12.TabIndex = 5;
            this.label12.Text = "Diretório DACTE";
            // 
            // btnChangeDirDacte
            // 
            this.btnChangeDirDacte.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirDacte.FlatAppearance.BorderSize = 0;
            this.btnChangeDirDacte.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirDacte.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnChangeDirDacte.Location = new System.Drawing.Point(476, 80);
            this.btnChangeDirDacte.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirDacte.Name = "btnChangeDirDacte";
            this.btnChangeDirDacte.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirDacte.TabIndex = 4;
            this.btnChangeDirDacte.Text = "Alterar...";
            this.btnChangeDirDacte.UseVisualStyleBackColor = false;
            this.btnChangeDirDacte.Click += new System.EventHandler(this.btnChangeDirDacte_Click);
            // 
            // txtDirDacte
            // 
            this.txtDirDacte.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtDirDacte.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirDacte.Location = new System.Drawing.Point(14, 83);
            this.txtDirDacte.Margin = new System.Windows.Forms.Padding(2);
            this.txtDirDacte.Name = "txtDirDacte";
            this.txtDirDacte.Size = new System.Drawing.Size(458, 13);
            this.txtDirDacte.TabIndex = 3;
            // 
            // label13
            // 
            this.label13.AutoEllipsis = true;
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(14, 22);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(66, 13);
            this.label13.TabIndex = 2;
            this.label13.Text = "Diretório Xml";
            // 
            // btnChangeDirCTe
            // 
            this.btnChangeDirCTe.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirCTe.FlatAppearance.BorderSize = 0;
            this.btnChangeDirCTe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirCTe.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnChangeDirCTe.Location = new System.Drawing.Point(476, 37);
            this.btnChangeDirCTe.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirCTe.Name = "btnChangeDirCTe";
            this.btnChangeDirCTe.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirCTe.TabIndex = 1;
            this.btnChangeDirCTe.Text = "Alterar...";
            this.btnChangeDirCTe.UseVisualStyleBackColor = false;
            this.btnChangeDirCTe.Click += new System.EventHandler(this.btnChangeDirCTe_Click);
            // 
            // txtDirCTe
            // 
            this.txtDirCTe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtDirCTe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirCTe.Location = new System.Drawing.Point(14, 40);
            this.txtDirCTe.Margin = new System.Windows.Forms.Padding(2);
            this.txtDirCTe.Name = "txtDirCTe";
            this.txtDirCTe.Size = new System.Drawing.Size(458, 13);
            this.txtDirCTe.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.BackColor = System.Drawing.Color.Honeydew;
            this.groupBox4.Controls.Add(this.lbCleanCTeProcuration);
            this.groupBox4.Controls.Add(this.txtOrganizationCTeProcuration);
            this.groupBox4.Controls.Add(this.cbOrganizationCTeProc);
            this.groupBox4.Controls.Add(this.btnAddOrganizationCTeProc);
            this.groupBox4.Controls.Add(this.label25);
            this.groupBox4.Controls.Add(this.label14);
            this.groupBox4.Controls.Add(this.lbCleanDacte);
            this.groupBox4.Controls.Add(this.txtOrganizationDacte);
            this.groupBox4.Controls.Add(this.cbOrganizationDacte);
            this.groupBox4.Controls.Add(this.btnAddOrganizationDacte);
            this.groupBox4.Controls.Add(this.lbCleanCTe);
            this.groupBox4.Controls.Add(this.txtOrganizationCTe);
            this.groupBox4.Controls.Add(this.cbOrganizationCTe);
            this.groupBox4.Controls.Add(this.btnAddOrganizationCTe);
            this.groupBox4.Controls.Add(this.label17);
            this.groupBox4.Location = new System.Drawing.Point(13, 139);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox4.Size = new System.Drawing.Size(546, 172);
            this.groupBox4.TabIndex = 7;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Organização";
            // 
            // lbCleanCTeProcuration
            // 
            this.lbCleanCTeProcuration.AutoSize = true;
            this.lbCleanCTeProcuration.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanCTeProcuration.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanCTeProcuration.Location = new System.Drawing.Point(501, 88);
            this.lbCleanCTeProcuration.Name = "lbCleanCTeProcuration";
            this.lbCleanCTeProcuration.Size = new System.Drawing.Size(38, 13);
            this.lbCleanCTeProcuration.TabIndex = 25;
            this.lbCleanCTeProcuration.Text = "Limpar";
            this.lbCleanCTeProcuration.Click += new System.EventHandler(this.lbCleanCTeProcuration_Click);
            // 
            // txtOrganizationCTeProcuration
            // 
            this.txtOrganizationCTeProcuration.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationCTeProcuration.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationCTeProcuration.Location = new System.Drawing.Point(237, 85);
            this.txtOrganizationCTeProcuration.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationCTeProcuration.Name = "txtOrganizationCTeProcuration";
            this.txtOrganizationCTeProcuration.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationCTeProcuration.TabIndex = 24;
            // 
            // cbOrganizationCTeProc
            // 
            this.cbOrganizationCTeProc.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationCTeProc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationCTeProc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationCTeProc.FormattingEnabled = true;
            this.cbOrganizationCTeProc.Location = new System.Drawing.Point(7, 85);
            this.cbOrganizationCTeProc.Name = "cbOrganizationCTeProc";
            this.cbOrganizationCTeProc.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationCTeProc.TabIndex = 23;
            // 
            // btnAddOrganizationCTeProc
            // 
            this.btnAddOrganizationCTeProc.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationCTeProc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationCTeProc.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationCTeProc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationCTeProc.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationCTeProc.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationCTeProc.Location = new System.Drawing.Point(168, 85);
            this.btnAddOrganizationCTeProc.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationCTeProc.Name = "btnAddOrganizationCTeProc";
            this.btnAddOrganizationCTeProc.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationCTeProc.TabIndex = 22;
            this.btnAddOrganizationCTeProc.Text = "Adicionar";
            this.btnAddOrganizationCTeProc.UseVisualStyleBackColor = false;
            this.btnAddOrganizationCTeProc.Click += new System.EventHandler(this.btnAddOrganizationCTeProc_Click);
            // 
            // label25
            // 
            this.label25.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label25.Location = new System.Drawing.Point(4, 67);
            this.label25.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(394, 19);
            this.label25.TabIndex = 21;
            this.label25.Text = "Selecione qual será a organização dos CT-es de certificados de autorização downl" +
    "oad";
            // 
            // label14
            // 
            this.label14.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.Location = new System.Drawing.Point(5, 115);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(258, 19);
            this.label14.TabIndex = 20;
            this.label14.Text = "Selecione qual será a organização dos DACTES";
            // 
            // lbCleanDacte
            // 
            this.lbCleanDacte.AutoSize = true;
            this.lbCleanDacte.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanDacte.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanDacte.Location = new System.Drawing.Point(501, 138);
            this.lbCleanDacte.Name = "lbCleanDacte";
            this.lbCleanDacte.Size = new System.Drawing.Size(38, 13);
            this.lbCleanDacte.TabIndex = 19;
            this.lbCleanDacte.Text = "Limpar";
            this.lbCleanDacte.Click += new System.EventHandler(this.lbCleanDacte_Click);
            // 
            // txtOrganizationDacte
            // 
            this.txtOrganizationDacte.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationDacte.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationDacte.Location = new System.Drawing.Point(237, 135);
            this.txtOrganizationDacte.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationDacte.Name = "txtOrganizationDacte";
            this.txtOrganizationDacte.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationDacte.TabIndex = 18;
            // 
            // cbOrganizationDacte
            // 
            this.cbOrganizationDacte.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationDacte.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationDacte.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationDacte.FormattingEnabled = true;
            this.cbOrganizationDacte.Location = new System.Drawing.Point(7, 134);
            this.cbOrganizationDacte.Name = "cbOrganizationDacte";
            this.cbOrganizationDacte.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationDacte.TabIndex = 17;
            // 
            // btnAddOrganizationDacte
            // 
            this.btnAddOrganizationDacte.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationDacte.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationDacte.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationDacte.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationDacte.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationDacte.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationDacte.Location = new System.Drawing.Point(168, 134);
            this.btnAddOrganizationDacte.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationDacte.Name = "btnAddOrganizationDacte";
            this.btnAddOrganizationDacte.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationDacte.TabIndex = 16;
            this.btnAddOrganizationDacte.Text = "Adicionar";
            this.btnAddOrganizationDacte.UseVisualStyleBackColor = false;
            this.btnAddOrganizationDacte.Click += new System.EventHandler(this.btnAddOrganizationDacte_Click);
            // 
            // lbCleanCTe
            // 
            this.lbCleanCTe.AutoSize = true;
            this.lbCleanCTe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanCTe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanCTe.Location = new System.Drawing.Point(501, 41);
            this.lbCleanCTe.Name = "lbCleanCTe";
            this.lbCleanCTe.Size = new System.Drawing.Size(38, 13);
            this.lbCleanCTe.TabIndex = 15;
            this.lbCleanCTe.Text = "Limpar";
            this.lbCleanCTe.Click += new System.EventHandler(this.lbCleanCTe_Click);
            // 
            // txtOrganizationCTe
            // 
            this.txtOrganizationCTe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationCTe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationCTe.Location = new System.Drawing.Point(237, 38);
            this.txtOrganizationCTe.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationCTe.Name = "txtOrganizationCTe";
            this.txtOrganizationCTe.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationCTe.TabIndex = 14;
            // 
            // cbOrganizationCTe
            // 
            this.cbOrganizationCTe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationCTe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationCTe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationCTe.FormattingEnabled = true;
            this.cbOrganizationCTe.Location = new System.Drawing.Point(7, 38);
            this.cbOrganizationCTe.Name = "cbOrganizationCTe";
            this.cbOrganizationCTe.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationCTe.TabIndex = 13;
            // 
            // btnAddOrganizationCTe
            // 
            this.btnAddOrganizationCTe.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationCTe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationCTe.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationCTe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationCTe.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationCTe.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationCTe.Location = new System.Drawing.Point(168, 38);
            this.btnAddOrganizationCTe.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationCTe.Name = "btnAddOrganizationCTe";
            this.btnAddOrganizationCTe.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationCTe.TabIndex = 12;
            this.btnAddOrganizationCTe.Text = "Adicionar";
            this.btnAddOrganizationCTe.UseVisualStyleBackColor = false;
            this.btnAddOrganizationCTe.Click += new System.EventHandler(this.btnAddOrganizationCTe_Click);
            // 
            // label17
            // 
            this.label17.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new System.Drawing.Point(4, 20);
            this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(243, 19);
            this.label17.TabIndex = 4;
            this.label17.Text = "Selecione qual será a organização dos CT-es";
            // 
            // tabPage8
            // 
            this.tabPage8.Controls.Add(this.groupBox23);
            this.tabPage8.Controls.Add(this.groupBox18);
            this.tabPage8.Controls.Add(this.groupBox19);
            this.tabPage8.Location = new System.Drawing.Point(4, 34);
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.Size = new System.Drawing.Size(572, 392);
            this.tabPage8.TabIndex = 7;
            this.tabPage8.Text = "SAT";
            this.tabPage8.UseVisualStyleBackColor = true;
            // 
            // groupBox23
            // 
            this.groupBox23.Controls.Add(this.toolTipRetroactSat);
            this.groupBox23.Controls.Add(this.cbrRetroactSat);
            this.groupBox23.Controls.Add(this.label22);
            this.groupBox23.Location = new System.Drawing.Point(13, 9);
            this.groupBox23.Name = "groupBox23";
            this.groupBox23.Size = new System.Drawing.Size(539, 57);
            this.groupBox23.TabIndex = 40;
            this.groupBox23.TabStop = false;
            this.groupBox23.Text = "Certificado SAT";
            // 
            // toolTipRetroactSat
            // 
            this.toolTipRetroactSat.Location = new System.Drawing.Point(254, 20);
            this.toolTipRetroactSat.Name = "toolTipRetroactSat";
            this.toolTipRetroactSat.Size = new System.Drawing.Size(21, 19);
            this.toolTipRetroactSat.TabIndex = 39;
            this.toolTipRetroactSat.TextValue = null;
            this.toolTipRetroactSat.TitleValue = null;
            // 
            // cbrRetroactSat
            // 
            this.cbrRetroactSat.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbrRetroactSat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbrRetroactSat.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbrRetroactSat.FormattingEnabled = true;
            this.cbrRetroactSat.Items.AddRange(new object[] {
            "5 dias",
            "10 dias",
            "15 dias",
            "30 dias",
            "40 dias",
            "50 dias",
            "60 dias"});
            this.cbrRetroactSat.Location = new System.Drawing.Point(187, 19);
            this.cbrRetroactSat.Name = "cbrRetroactSat";
            this.cbrRetroactSat.Size = new System.Drawing.Size(63, 21);
            this.cbrRetroactSat.TabIndex = 36;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(9, 23);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(176, 13);
            this.label22.TabIndex = 37;
            this.label22.Text = "Retroagir Download SAT (Opcional)";
            // 
            // groupBox18
            // 
            this.groupBox18.Controls.Add(this.label33);
            this.groupBox18.Controls.Add(this.btnChangeDirSAT);
            this.groupBox18.Controls.Add(this.txtDirSat);
            this.groupBox18.Location = new System.Drawing.Point(13, 75);
            this.groupBox18.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox18.Name = "groupBox18";
            this.groupBox18.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox18.Size = new System.Drawing.Size(546, 90);
            this.groupBox18.TabIndex = 12;
            this.groupBox18.TabStop = false;
            this.groupBox18.Text = "Pasta de download do Xml";
            // 
            // label33
            // 
            this.label33.AutoEllipsis = true;
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(14, 22);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(66, 13);
            this.label33.TabIndex = 2;
            this.label33.Text = "Diretório Xml";
            // 
            // btnChangeDirSAT
            // 
            this.btnChangeDirSAT.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirSAT.FlatAppearance.BorderSize = 0;
            this.btnChangeDirSAT.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirSAT.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnChangeDirSAT.Location = new System.Drawing.Point(476, 36);
            this.btnChangeDirSAT.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirSAT.Name = "btnChangeDirSAT";
            this.btnChangeDirSAT.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirSAT.TabIndex = 1;
            this.btnChangeDirSAT.Text = "Alterar...";
            this.btnChangeDirSAT.UseVisualStyleBackColor = false;
            this.btnChangeDirSAT.Click += new System.EventHandler(this.btnChangeDirSAT_Click);
            // 
            // txtDirSat
            // 
            this.txtDirSat.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtDirSat.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirSat.Location = new System.Drawing.Point(14, 40);
            this.txtDirSat.Margin = new System.Windows.Forms.Padding(2);
            this.txtDirSat.Name = "txtDirSat";
            this.txtDirSat.Size = new System.Drawing.Size(458, 13);
            this.txtDirSat.TabIndex = 0;
            // 
            // groupBox19
            // 
            this.groupBox19.BackColor = System.Drawing.Color.Honeydew;
            this.groupBox19.Controls.Add(this.lbCleanSat);
            this.groupBox19.Controls.Add(this.txtOrganizationSat);
            this.groupBox19.Controls.Add(this.cbOrganizationSat);
            this.groupBox19.Controls.Add(this.btnAddOrganizationSat);
            this.groupBox19.Controls.Add(this.label39);
            this.groupBox19.Location = new System.Drawing.Point(13, 174);
            this.groupBox19.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox19.Name = "groupBox19";
            this.groupBox19.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox19.Size = new System.Drawing.Size(546, 91);
            this.groupBox19.TabIndex = 11;
            this.groupBox19.TabStop = false;
            this.groupBox19.Text = "Organização";
            // 
            // lbCleanSat
            // 
            this.lbCleanSat.AutoSize = true;
            this.lbCleanSat.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanSat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanSat.Location = new System.Drawing.Point(501, 41);
            this.lbCleanSat.Name = "lbCleanSat";
            this.lbCleanSat.Size = new System.Drawing.Size(38, 13);
            this.lbCleanSat.TabIndex = 15;
            this.lbCleanSat.Text = "Limpar";
            this.lbCleanSat.Click += new System.EventHandler(this.lbCleanSat_Click);
            // 
            // txtOrganizationSat
            // 
            this.txtOrganizationSat.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationSat.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationSat.Location = new System.Drawing.Point(237, 38);
            this.txtOrganizationSat.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationSat.Name = "txtOrganizationSat";
            this.txtOrganizationSat.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationSat.TabIndex = 14;
            // 
            // cbOrganizationSat
            // 
            this.cbOrganizationSat.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationSat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationSat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationSat.FormattingEnabled = true;
            this.cbOrganizationSat.Location = new System.Drawing.Point(7, 38);
            this.cbOrganizationSat.Name = "cbOrganizationSat";
            this.cbOrganizationSat.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationSat.TabIndex = 13;
            // 
            // btnAddOrganizationSat
            // 
            this.btnAddOrganizationSat.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationSat.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationSat.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationSat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationSat.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationSat.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationSat.Location = new System.Drawing.Point(168, 38);
            this.btnAddOrganizationSat.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationSat.Name = "btnAddOrganizationSat";
            this.btnAddOrganizationSat.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationSat.TabIndex = 12;
            this.btnAddOrganizationSat.Text = "Adicionar";
            this.btnAddOrganizationSat.UseVisualStyleBackColor = false;
            this.btnAddOrganizationSat.Click += new System.EventHandler(this.btnAddOrganizationSat_Click);
            // 
            // label39
            // 
            this.label39.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label39.Location = new System.Drawing.Point(4, 20);
            this.label39.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(243, 19);
            this.label39.TabIndex = 4;
            this.label39.Text = "Selecione qual será a organização dos SATs";
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.groupBox16);
            this.tabPage7.Controls.Add(this.groupBox17);
            this.tabPage7.Location = new System.Drawing.Point(4, 34);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage7.Size = new System.Drawing.Size(572, 392);
            this.tabPage7.TabIndex = 6;
            this.tabPage7.Text = "NFC-e";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // groupBox16
            // 
            this.groupBox16.Controls.Add(this.label28);
            this.groupBox16.Controls.Add(this.btnChangeDirDanfeNFCe);
            this.groupBox16.Controls.Add(this.txtDirDnafeNfce);
            this.groupBox16.Controls.Add(this.label31);
            this.groupBox16.Controls.Add(this.btnChangeDirNFCe);
            this.groupBox16.Controls.Add(this.txtDirNFCe);
            this.groupBox16.Location = new System.Drawing.Point(13, 7);
            this.groupBox16.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox16.Size = new System.Drawing.Size(546, 125);
            this.groupBox16.TabIndex = 10;
            this.groupBox16.TabStop = false;
            this.groupBox16.Text = "Pasta de download do Xml";
            // 
            // label28
            // 
            this.label28.AutoEllipsis = true;
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(14, 65);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(85, 13);
            this.label28.TabIndex = 5;
            this.label28.Text = "Diretório DANFE";
            // 
            // btnChangeDirDanfeNFCe
            // 
            this.btnChangeDirDanfeNFCe.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirDanfeNFCe.FlatAppearance.BorderSize = 0;
            this.btnChangeDirDanfeNFCe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirDanfeNFCe.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnChangeDirDanfeNFCe.Location = new System.Drawing.Point(476, 79);
            this.btnChangeDirDanfeNFCe.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirDanfeNFCe.Name = "btnChangeDirDanfeNFCe";
            this.btnChangeDirDanfeNFCe.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirDanfeNFCe.TabIndex = 4;
            this.btnChangeDirDanfeNFCe.Text = "Alterar...";
            this.btnChangeDirDanfeNFCe.UseVisualStyleBackColor = false;
            this.btnChangeDirDanfeNFCe.Click += new System.EventHandler(this.btnChangeDirDanfeNFCe_Click);
            // 
            // txtDirDnafeNfce
            // 
            this.txtDirDnafeNfce.BackColor = System.Drawing.SystemColors.Menu;
            this.txtDirDnafeNfce.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirDnafeNfce.Location = new System.Drawing.Point(14, 83);
            this.txtDirDnafeNfce.Margin = new System.Windows.Forms.Padding(2);
            this.txtDirDnafeNfce.Name = "txtDirDnafeNfce";
            this.txtDirDnafeNfce.Size = new System.Drawing.Size(458, 13);
            this.txtDirDnafeNfce.TabIndex = 3;
            // 
            // label31
            // 
            this.label31.AutoEllipsis = true;
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(14, 22);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(66, 13);
            this.label31.TabIndex = 2;
            this.label31.Text = "Diretório Xml";
            // 
            // btnChangeDirNFCe
            // 
            this.btnChangeDirNFCe.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirNFCe.FlatAppearance.BorderSize = 0;
            this.btnChangeDirNFCe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirNFCe.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnChangeDirNFCe.Location = new System.Drawing.Point(476, 36);
            this.btnChangeDirNFCe.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirNFCe.Name = "btnChangeDirNFCe";
            this.btnChangeDirNFCe.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirNFCe.TabIndex = 1;
            this.btnChangeDirNFCe.Text = "Alterar...";
            this.btnChangeDirNFCe.UseVisualStyleBackColor = false;
            this.btnChangeDirNFCe.Click += new System.EventHandler(this.btnChangeDirNFCe_Click);
            // 
            // txtDirNFCe
            // 
            this.txtDirNFCe.BackColor = System.Drawing.SystemColors.Menu;
            this.txtDirNFCe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirNFCe.Location = new System.Drawing.Point(14, 40);
            this.txtDirNFCe.Margin = new System.Windows.Forms.Padding(2);
            this.txtDirNFCe.Name = "txtDirNFCe";
            this.txtDirNFCe.Size = new System.Drawing.Size(458, 13);
            this.txtDirNFCe.TabIndex = 0;
            // 
            // groupBox17
            // 
            this.groupBox17.BackColor = System.Drawing.Color.Honeydew;
            this.groupBox17.Controls.Add(this.label34);
            this.groupBox17.Controls.Add(this.lbCleanNFCeDanfe);
            this.groupBox17.Controls.Add(this.txtOrganizationDanfeNfce);
            this.groupBox17.Controls.Add(this.cbOrganizationNfceDanfe);
            this.groupBox17.Controls.Add(this.btnAddOrganizationNFCeDanfe);
            this.groupBox17.Controls.Add(this.lbCleanNFCe);
            this.groupBox17.Controls.Add(this.txtOrganizationNFCe);
            this.groupBox17.Controls.Add(this.cbOrganizationNfce);
            this.groupBox17.Controls.Add(this.btnAddOrganizationNFCe);
            this.groupBox17.Controls.Add(this.label37);
            this.groupBox17.Location = new System.Drawing.Point(13, 139);
            this.groupBox17.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox17.Name = "groupBox17";
            this.groupBox17.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox17.Size = new System.Drawing.Size(546, 172);
            this.groupBox17.TabIndex = 9;
            this.groupBox17.TabStop = false;
            this.groupBox17.Text = "Organização";
            // 
            // label34
            // 
            this.label34.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label34.Location = new System.Drawing.Point(5, 66);
            this.label34.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(258, 19);
            this.label34.TabIndex = 20;
            this.label34.Text = "Selecione qual será a organização dos DANFES";
            // 
            // lbCleanNFCeDanfe
            // 
            this.lbCleanNFCeDanfe.AutoSize = true;
            this.lbCleanNFCeDanfe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanNFCeDanfe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanNFCeDanfe.Location = new System.Drawing.Point(501, 89);
            this.lbCleanNFCeDanfe.Name = "lbCleanNFCeDanfe";
            this.lbCleanNFCeDanfe.Size = new System.Drawing.Size(38, 13);
            this.lbCleanNFCeDanfe.TabIndex = 19;
            this.lbCleanNFCeDanfe.Text = "Limpar";
            this.lbCleanNFCeDanfe.Click += new System.EventHandler(this.lbCleanNFCeDanfe_Click);
            // 
            // txtOrganizationDanfeNfce
            // 
            this.txtOrganizationDanfeNfce.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationDanfeNfce.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationDanfeNfce.Location = new System.Drawing.Point(237, 86);
            this.txtOrganizationDanfeNfce.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationDanfeNfce.Name = "txtOrganizationDanfeNfce";
            this.txtOrganizationDanfeNfce.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationDanfeNfce.TabIndex = 18;
            // 
            // cbOrganizationNfceDanfe
            // 
            this.cbOrganizationNfceDanfe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationNfceDanfe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationNfceDanfe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationNfceDanfe.FormattingEnabled = true;
            this.cbOrganizationNfceDanfe.Location = new System.Drawing.Point(7, 85);
            this.cbOrganizationNfceDanfe.Name = "cbOrganizationNfceDanfe";
            this.cbOrganizationNfceDanfe.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationNfceDanfe.TabIndex = 17;
            // 
            // btnAddOrganizationNFCeDanfe
            // 
            this.btnAddOrganizationNFCeDanfe.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationNFCeDanfe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationNFCeDanfe.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationNFCeDanfe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationNFCeDanfe.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationNFCeDanfe.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationNFCeDanfe.Location = new System.Drawing.Point(168, 85);
            this.btnAddOrganizationNFCeDanfe.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationNFCeDanfe.Name = "btnAddOrganizationNFCeDanfe";
            this.btnAddOrganizationNFCeDanfe.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationNFCeDanfe.TabIndex = 16;
            this.btnAddOrganizationNFCeDanfe.Text = "Adicionar";
            this.btnAddOrganizationNFCeDanfe.UseVisualStyleBackColor = false;
            this.btnAddOrganizationNFCeDanfe.Click += new System.EventHandler(this.btnAddOrganizationNFCeDanfe_Click);
            // 
            // lbCleanNFCe
            // 
            this.lbCleanNFCe.AutoSize = true;
            this.lbCleanNFCe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanNFCe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanNFCe.Location = new System.Drawing.Point(501, 41);
            this.lbCleanNFCe.Name = "lbCleanNFCe";
            this.lbCleanNFCe.Size = new System.Drawing.Size(38, 13);
            this.lbCleanNFCe.TabIndex = 15;
            this.lbCleanNFCe.Text = "Limpar";
            this.lbCleanNFCe.Click += new System.EventHandler(this.lbCleanNFCe_Click);
            // 
            // txtOrganizationNFCe
            // 
            this.txtOrganizationNFCe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationNFCe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationNFCe.Location = new System.Drawing.Point(237, 38);
            this.txtOrganizationNFCe.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationNFCe.Name = "txtOrganizationNFCe";
            this.txtOrganizationNFCe.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationNFCe.TabIndex = 14;
            // 
            // cbOrganizationNfce
            // 
            this.cbOrganizationNfce.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationNfce.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationNfce.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationNfce.FormattingEnabled = true;
            this.cbOrganizationNfce.Location = new System.Drawing.Point(7, 38);
            this.cbOrganizationNfce.Name = "cbOrganizationNfce";
            this.cbOrganizationNfce.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationNfce.TabIndex = 13;
            // 
            // btnAddOrganizationNFCe
            // 
            this.btnAddOrganizationNFCe.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationNFCe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationNFCe.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationNFCe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationNFCe.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationNFCe.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationNFCe.Location = new System.Drawing.Point(168, 38);
            this.btnAddOrganizationNFCe.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationNFCe.Name = "btnAddOrganizationNFCe";
            this.btnAddOrganizationNFCe.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationNFCe.TabIndex = 12;
            this.btnAddOrganizationNFCe.Text = "Adicionar";
            this.btnAddOrganizationNFCe.UseVisualStyleBackColor = false;
            this.btnAddOrganizationNFCe.Click += new System.EventHandler(this.btnAddOrganizationNFCe_Click);
            // 
            // label37
            // 
            this.label37.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label37.Location = new System.Drawing.Point(4, 20);
            this.label37.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(243, 19);
            this.label37.TabIndex = 4;
            this.label37.Text = "Selecione qual será a organização dos NFC-es";
            this.label37.Click += new System.EventHandler(this.label37_Click);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.groupBox9);
            this.tabPage5.Controls.Add(this.groupBox10);
            this.tabPage5.Location = new System.Drawing.Point(4, 34);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(572, 392);
            this.tabPage5.TabIndex = 5;
            this.tabPage5.Text = "NFS-e";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.label23);
            this.groupBox9.Controls.Add(this.btnChangeDirNFSe);
            this.groupBox9.Controls.Add(this.txtDirNFSe);
            this.groupBox9.Location = new System.Drawing.Point(13, 8);
            this.groupBox9.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox9.Size = new System.Drawing.Size(546, 90);
            this.groupBox9.TabIndex = 10;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Pasta de download do Xml";
            // 
            // label23
            // 
            this.label23.AutoEllipsis = true;
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(14, 22);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(66, 13);
            this.label23.TabIndex = 2;
            this.label23.Text = "Diretório Xml";
            // 
            // btnChangeDirNFSe
            // 
            this.btnChangeDirNFSe.BackColor = System.Drawing.Color.FromArgb(225, 227, 232);
            this.btnChangeDirNFSe.FlatAppearance.BorderSize = 0;
            this.btnChangeDirNFSe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeDirNFSe.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnChangeDirNFSe.Location = new System.Drawing.Point(476, 35);
            this.btnChangeDirNFSe.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeDirNFSe.Name = "btnChangeDirNFSe";
            this.btnChangeDirNFSe.Size = new System.Drawing.Size(63, 22);
            this.btnChangeDirNFSe.TabIndex = 1;
            this.btnChangeDirNFSe.Text = "Alterar...";
            this.btnChangeDirNFSe.UseVisualStyleBackColor = false;
            this.btnChangeDirNFSe.Click += new System.EventHandler(this.btnChangeDirNFSe_Click);
            // 
            // txtDirNFSe
            // 
            this.txtDirNFSe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtDirNFSe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDirNFSe.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtDirNFSe.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.txtDirNFSe.Location = new System.Drawing.Point(7, 39);
            this.txtDirNFSe.Margin = new System.Windows.Forms.Padding(2);
            this.txtDirNFSe.Name = "txtDirNFSe";
            this.txtDirNFSe.Size = new System.Drawing.Size(465, 16);
            this.txtDirNFSe.TabIndex = 0;
            // 
            // groupBox10
            // 
            this.groupBox10.BackColor = System.Drawing.Color.Honeydew;
            this.groupBox10.Controls.Add(this.lbCleanNFSeTomad);
            this.groupBox10.Controls.Add(this.txtOrganizationNFSeTomad);
            this.groupBox10.Controls.Add(this.cbOrganizationNFSeTomad);
            this.groupBox10.Controls.Add(this.btnAddOrganizationNFSeTomad);
            this.groupBox10.Controls.Add(this.label29);
            this.groupBox10.Controls.Add(this.lbCleanNFSePrest);
            this.groupBox10.Controls.Add(this.txtOrganizationNFSePrest);
            this.groupBox10.Controls.Add(this.cbOrganizationNFSePrest);
            this.groupBox10.Controls.Add(this.btnAddOrganizationNFSePres);
            this.groupBox10.Controls.Add(this.label27);
            this.groupBox10.Location = new System.Drawing.Point(13, 105);
            this.groupBox10.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox10.Size = new System.Drawing.Size(546, 119);
            this.groupBox10.TabIndex = 9;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Organização";
            // 
            // lbCleanNFSeTomad
            // 
            this.lbCleanNFSeTomad.AutoSize = true;
            this.lbCleanNFSeTomad.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanNFSeTomad.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanNFSeTomad.Location = new System.Drawing.Point(501, 89);
            this.lbCleanNFSeTomad.Name = "lbCleanNFSeTomad";
            this.lbCleanNFSeTomad.Size = new System.Drawing.Size(38, 13);
            this.lbCleanNFSeTomad.TabIndex = 20;
            this.lbCleanNFSeTomad.Text = "Limpar";
            this.lbCleanNFSeTomad.Click += new System.EventHandler(this.lbCleanNFSeTomad_Click);
            // 
            // txtOrganizationNFSeTomad
            // 
            this.txtOrganizationNFSeTomad.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationNFSeTomad.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationNFSeTomad.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtOrganizationNFSeTomad.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.txtOrganizationNFSeTomad.Location = new System.Drawing.Point(237, 88);
            this.txtOrganizationNFSeTomad.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationNFSeTomad.Name = "txtOrganizationNFSeTomad";
            this.txtOrganizationNFSeTomad.Size = new System.Drawing.Size(259, 16);
            this.txtOrganizationNFSeTomad.TabIndex = 19;
            // 
            // cbOrganizationNFSeTomad
            // 
            this.cbOrganizationNFSeTomad.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationNFSeTomad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationNFSeTomad.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbOrganizationNFSeTomad.FormattingEnabled = true;
            this.cbOrganizationNFSeTomad.Location = new System.Drawing.Point(7, 86);
            this.cbOrganizationNFSeTomad.Name = "cbOrganizationNFSeTomad";
            this.cbOrganizationNFSeTomad.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationNFSeTomad.TabIndex = 18;
            // 
            // btnAddOrganizationNFSeTomad
            // 
            this.btnAddOrganizationNFSeTomad.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationNFSeTomad.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationNFSeTomad.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationNFSeTomad.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationNFSeTomad.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationNFSeTomad.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationNFSeTomad.Location = new System.Drawing.Point(168, 86);
            this.btnAddOrganizationNFSeTomad.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationNFSeTomad.Name = "btnAddOrganizationNFSeTomad";
            this.btnAddOrganizationNFSeTomad.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationNFSeTomad.TabIndex = 17;
            this.btnAddOrganizationNFSeTomad.Text = "Adicionar";
            this.btnAddOrganizationNFSeTomad.UseVisualStyleBackColor = false;
            this.btnAddOrganizationNFSeTomad.Click += new System.EventHandler(this.btnAddOrganizationNFSeTomad_Click);
            // 
            // label29
            // 
            this.label29.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label29.Location = new System.Drawing.Point(4, 68);
            this.label29.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(330, 19);
            this.label29.TabIndex = 16;
            this.label29.Text = "Selecione qual será a organização das NFS-es (Serviço Tomado)";
            // 
            // lbCleanNFSePrest
            // 
            this.lbCleanNFSePrest.AutoSize = true;
            this.lbCleanNFSePrest.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCleanNFSePrest.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCleanNFSePrest.Location = new System.Drawing.Point(501, 41);
            this.lbCleanNFSePrest.Name = "lbCleanNFSePrest";
            this.lbCleanNFSePrest.Size = new System.Drawing.Size(38, 13);
            this.lbCleanNFSePrest.TabIndex = 15;
            this.lbCleanNFSePrest.Text = "Limpar";
            this.lbCleanNFSePrest.Click += new System.EventHandler(this.lbCleanNFSePrest_Click);
            // 
            // txtOrganizationNFSePrest
            // 
            this.txtOrganizationNFSePrest.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtOrganizationNFSePrest.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrganizationNFSePrest.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.txtOrganizationNFSePrest.Location = new System.Drawing.Point(237, 40);
            this.txtOrganizationNFSePrest.Margin = new System.Windows.Forms.Padding(2);
            this.txtOrganizationNFSePrest.Name = "txtOrganizationNFSePrest";
            this.txtOrganizationNFSePrest.Size = new System.Drawing.Size(259, 13);
            this.txtOrganizationNFSePrest.TabIndex = 14;
            // 
            // cbOrganizationNFSePrest
            // 
            this.cbOrganizationNFSePrest.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbOrganizationNFSePrest.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrganizationNFSePrest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbOrganizationNFSePrest.FormattingEnabled = true;
            this.cbOrganizationNFSePrest.Location = new System.Drawing.Point(7, 38);
            this.cbOrganizationNFSePrest.Name = "cbOrganizationNFSePrest";
            this.cbOrganizationNFSePrest.Size = new System.Drawing.Size(157, 21);
            this.cbOrganizationNFSePrest.TabIndex = 13;
            // 
            // btnAddOrganizationNFSePres
            // 
            this.btnAddOrganizationNFSePres.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnAddOrganizationNFSePres.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddOrganizationNFSePres.FlatAppearance.BorderSize = 0;
            this.btnAddOrganizationNFSePres.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddOrganizationNFSePres.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddOrganizationNFSePres.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnAddOrganizationNFSePres.Location = new System.Drawing.Point(168, 38);
            this.btnAddOrganizationNFSePres.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddOrganizationNFSePres.Name = "btnAddOrganizationNFSePres";
            this.btnAddOrganizationNFSePres.Size = new System.Drawing.Size(65, 21);
            this.btnAddOrganizationNFSePres.TabIndex = 12;
            this.btnAddOrganizationNFSePres.Text = "Adicionar";
            this.btnAddOrganizationNFSePres.UseVisualStyleBackColor = false;
            this.btnAddOrganizationNFSePres.Click += new System.EventHandler(this.btnAddOrganizationNFSePrest_Click);
            // 
            // label27
            // 
            this.label27.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label27.Location = new System.Drawing.Point(4, 20);
            this.label27.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(340, 19);
            this.label27.TabIndex = 4;
            this.label27.Text = "Selecione qual será a organização das NFS-es (Serviço Prestado)";
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.groupBox7);
            this.tabPage4.Location = new System.Drawing.Point(4, 34);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(572, 392);
            this.tabPage4.TabIndex = 4;
            this.tabPage4.Text = "Proxy";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.txtProxyPassword);
            this.groupBox7.Controls.Add(this.label19);
            this.groupBox7.Controls.Add(this.txtProxyUser);
            this.groupBox7.Controls.Add(this.label18);
            this.groupBox7.Controls.Add(this.cbProxyRequiredPassword);
            this.groupBox7.Controls.Add(this.txtProxyPort);
            this.groupBox7.Controls.Add(this.txtProxyAddress);
            this.groupBox7.Controls.Add(this.label11);
            this.groupBox7.Controls.Add(this.label15);
            this.groupBox7.Controls.Add(this.rbManualProxy);
            this.groupBox7.Controls.Add(this.rbAutomatic);
            this.groupBox7.Controls.Add(this.rbWithouProxy);
            this.groupBox7.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox7.Location = new System.Drawing.Point(5, 5);
            this.groupBox7.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox7.Size = new System.Drawing.Size(562, 307);
            this.groupBox7.TabIndex = 7;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Configurações de proxy";
            // 
            // txtProxyPassword
            // 
            this.txtProxyPassword.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtProxyPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProxyPassword.Enabled = false;
            this.txtProxyPassword.Location = new System.Drawing.Point(94, 202);
            this.txtProxyPassword.Margin = new System.Windows.Forms.Padding(2);
            this.txtProxyPassword.Name = "txtProxyPassword";
            this.txtProxyPassword.PasswordChar = '*';
            this.txtProxyPassword.Size = new System.Drawing.Size(164, 14);
            this.txtProxyPassword.TabIndex = 13;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(50, 205);
            this.label19.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(39, 13);
            this.label19.TabIndex = 12;
            this.label19.Text = "Senha";
            // 
            // txtProxyUser
            // 
            this.txtProxyUser.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtProxyUser.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProxyUser.Enabled = false;
            this.txtProxyUser.Location = new System.Drawing.Point(94, 177);
            this.txtProxyUser.Margin = new System.Windows.Forms.Padding(2);
            this.txtProxyUser.Name = "txtProxyUser";
            this.txtProxyUser.Size = new System.Drawing.Size(164, 14);
            this.txtProxyUser.TabIndex = 11;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(43, 180);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(47, 13);
            this.label18.TabIndex = 10;
            this.label18.Text = "Usuário";
            // 
            // cbProxyRequiredPassword
            // 
            this.cbProxyRequiredPassword.AutoSize = true;
            this.cbProxyRequiredPassword.Location = new System.Drawing.Point(94, 146);
            this.cbProxyRequiredPassword.Name = "cbProxyRequiredPassword";
            this.cbProxyRequiredPassword.Size = new System.Drawing.Size(181, 17);
            this.cbProxyRequiredPassword.TabIndex = 9;
            this.cbProxyRequiredPassword.Text = "O servidor proxy requer senha";
            this.cbProxyRequiredPassword.UseVisualStyleBackColor = true;
            this.cbProxyRequiredPassword.CheckedChanged += new System.EventHandler(this.cbProxyRequiredPassword_CheckedChanged);
            // 
            // txtProxyPort
            // 
            this.txtProxyPort.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtProxyPort.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProxyPort.Enabled = false;
            this.txtProxyPort.Location = new System.Drawing.Point(350, 110);
            this.txtProxyPort.Margin = new System.Windows.Forms.Padding(2);
            this.txtProxyPort.Name = "txtProxyPort";
            this.txtProxyPort.Size = new System.Drawing.Size(43, 14);
            this.txtProxyPort.TabIndex = 6;
            // 
            // txtProxyAddress
            // 
            this.txtProxyAddress.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtProxyAddress.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProxyAddress.Enabled = false;
            this.txtProxyAddress.Location = new System.Drawing.Point(94, 110);
            this.txtProxyAddress.Margin = new System.Windows.Forms.Padding(2);
            this.txtProxyAddress.Name = "txtProxyAddress";
            this.txtProxyAddress.Size = new System.Drawing.Size(239, 14);
            this.txtProxyAddress.TabIndex = 5;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(337, 113);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(10, 13);
            this.label11.TabIndex = 4;
            this.label11.Text = ":";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(34, 113);
            this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(55, 13);
            this.label15.TabIndex = 3;
            this.label15.Text = "Endereço";
            // 
            // rbManualProxy
            // 
            this.rbManualProxy.AutoSize = true;
            this.rbManualProxy.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbManualProxy.Location = new System.Drawing.Point(17, 73);
            this.rbManualProxy.Margin = new System.Windows.Forms.Padding(2);
            this.rbManualProxy.Name = "rbManualProxy";
            this.rbManualProxy.Size = new System.Drawing.Size(98, 19);
            this.rbManualProxy.TabIndex = 2;
            this.rbManualProxy.Text = "Proxy Manual";
            this.rbManualProxy.UseVisualStyleBackColor = true;
            this.rbManualProxy.CheckedChanged += new System.EventHandler(this.radioBoxChange_CheckedChanged);
            // 
            // rbAutomatic
            // 
            this.rbAutomatic.AutoSize = true;
            this.rbAutomatic.Checked = true;
            this.rbAutomatic.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbAutomatic.Location = new System.Drawing.Point(17, 49);
            this.rbAutomatic.Margin = new System.Windows.Forms.Padding(2);
            this.rbAutomatic.Name = "rbAutomatic";
            this.rbAutomatic.Size = new System.Drawing.Size(166, 19);
            this.rbAutomatic.TabIndex = 1;
            this.rbAutomatic.TabStop = true;
            this.rbAutomatic.Text = "Detectar automaticamente";
            this.rbAutomatic.UseVisualStyleBackColor = true;
            this.rbAutomatic.CheckedChanged += new System.EventHandler(this.radioBoxChange_CheckedChanged);
            // 
            // rbWithouProxy
            // 
            this.rbWithouProxy.AutoSize = true;
            this.rbWithouProxy.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbWithouProxy.Location = new System.Drawing.Point(17, 27);
            this.rbWithouProxy.Margin = new System.Windows.Forms.Padding(2);
            this.rbWithouProxy.Name = "rbWithouProxy";
            this.rbWithouProxy.Size = new System.Drawing.Size(81, 19);
            this.rbWithouProxy.TabIndex = 0;
            this.rbWithouProxy.Text = "Sem Proxy";
            this.rbWithouProxy.UseVisualStyleBackColor = true;
            this.rbWithouProxy.CheckedChanged += new System.EventHandler(this.radioBoxChange_CheckedChanged);
            // 
            // tabPage9
            // 
            this.tabPage9.Controls.Add(this.groupBoxOthers);
            this.tabPage9.Controls.Add(this.groupBox21);
            this.tabPage9.Controls.Add(this.groupBox20);
            this.tabPage9.Location = new System.Drawing.Point(4, 34);
            this.tabPage9.Name = "tabPage9";
            this.tabPage9.Size = new System.Drawing.Size(572, 392);
            this.tabPage9.TabIndex = 8;
            this.tabPage9.Text = "Outros";
            this.tabPage9.UseVisualStyleBackColor = true;
            // 
            // groupBoxOthers
            // 
            this.groupBoxOthers.Controls.Add(this.lblInstallCertChains);
            this.groupBoxOthers.Location = new System.Drawing.Point(10, 330);
            this.groupBoxOthers.Name = "groupBoxOthers";
            this.groupBoxOthers.Size = new System.Drawing.Size(552, 59);
            this.groupBoxOthers.TabIndex = 2;
            this.groupBoxOthers.TabStop = false;
            this.groupBoxOthers.Text = "Outros";
            // 
            // lblInstallCertChains
            // 
            this.lblInstallCertChains.AutoSize = true;
            this.lblInstallCertChains.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblInstallCertChains.Location = new System.Drawing.Point(22, 29);
            this.lblInstallCertChains.Name = "lblInstallCertChains";
            this.lblInstallCertChains.Size = new System.Drawing.Size(149, 13);
            this.lblInstallCertChains.TabIndex = 45;
            this.lblInstallCertChains.TabStop = true;
            this.lblInstallCertChains.Text = "Instalar Cadeias Certificadoras";
            this.lblInstallCertChains.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblInstallCertChains_LinkClicked);
            // 
            // groupBox21
            // 
            this.groupBox21.Controls.Add(this.toolTipStartAsService);
            this.groupBox21.Controls.Add(this.cbStartAsService);
            this.groupBox21.Controls.Add(this.groupBox22);
            this.groupBox21.Location = new System.Drawing.Point(10, 174);
            this.groupBox21.Name = "groupBox21";
            this.groupBox21.Size = new System.Drawing.Size(552, 149);
            this.groupBox21.TabIndex = 1;
            this.groupBox21.TabStop = false;
            this.groupBox21.Text = "Configurações de Inicialização";
            // 
            // toolTipStartAsService
            // 
            this.toolTipStartAsService.Location = new System.Drawing.Point(186, 22);
            this.toolTipStartAsService.Name = "toolTipStartAsService";
            this.toolTipStartAsService.Size = new System.Drawing.Size(21, 19);
            this.toolTipStartAsService.TabIndex = 6;
            this.toolTipStartAsService.TextValue = null;
            this.toolTipStartAsService.TitleValue = null;
            // 
            // cbStartAsService
            // 
            this.cbStartAsService.AutoSize = true;
            this.cbStartAsService.Location = new System.Drawing.Point(6, 22);
            this.cbStartAsService.Name = "cbStartAsService";
            this.cbStartAsService.Size = new System.Drawing.Size(179, 17);
            this.cbStartAsService.TabIndex = 0;
            this.cbStartAsService.Text = "Iniciar como serviço do windows";
            this.cbStartAsService.UseVisualStyleBackColor = true;
            this.cbStartAsService.CheckedChanged += new System.EventHandler(this.cbStartAsService_CheckedChanged);
            // 
            // groupBox22
            // 
            this.groupBox22.Controls.Add(this.linkLbUsarAtual);
            this.groupBox22.Controls.Add(this.txtSenhaService);
            this.groupBox22.Controls.Add(this.lbUserService);
            this.groupBox22.Controls.Add(this.txtUserService);
            this.groupBox22.Controls.Add(this.lbSenhaService);
            this.groupBox22.Location = new System.Drawing.Point(6, 45);
            this.groupBox22.Name = "groupBox22";
            this.groupBox22.Size = new System.Drawing.Size(274, 94);
            this.groupBox22.TabIndex = 5;
            this.groupBox22.TabStop = false;
            this.groupBox22.Text = "Credenciais do usuário Windows";
            // 
            // linkLbUsarAtual
            // 
            this.linkLbUsarAtual.AutoSize = true;
            this.linkLbUsarAtual.Location = new System.Drawing.Point(211, 28);
            this.linkLbUsarAtual.Name = "linkLbUsarAtual";
            this.linkLbUsarAtual.Size = new System.Drawing.Size(56, 13);
            this.linkLbUsarAtual.TabIndex = 5;
            this.linkLbUsarAtual.TabStop = true;
            this.linkLbUsarAtual.Text = "Usar Atual";
            this.linkLbUsarAtual.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLbUsarAtual_LinkClicked_1);
            // 
            // txtSenhaService
            // 
            this.txtSenhaService.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtSenhaService.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSenhaService.Location = new System.Drawing.Point(54, 51);
            this.txtSenhaService.Name = "txtSenhaService";
            this.txtSenhaService.PasswordChar = '*';
            this.txtSenhaService.Size = new System.Drawing.Size(148, 13);
            this.txtSenhaService.TabIndex = 4;
            this.txtSenhaService.UseSystemPasswordChar = true;
            // 
            // lbUserService
            // 
            this.lbUserService.AutoSize = true;
            this.lbUserService.Location = new System.Drawing.Point(7, 28);
            this.lbUserService.Name = "lbUserService";
            this.lbUserService.Size = new System.Drawing.Size(46, 13);
            this.lbUserService.TabIndex = 1;
            this.lbUserService.Text = "Usuário:";
            // 
            // txtUserService
            // 
            this.txtUserService.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtUserService.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtUserService.Location = new System.Drawing.Point(54, 25);
            this.txtUserService.Name = "txtUserService";
            this.txtUserService.Size = new System.Drawing.Size(148, 13);
            this.txtUserService.TabIndex = 3;
            // 
            // lbSenhaService
            // 
            this.lbSenhaService.AutoSize = true;
            this.lbSenhaService.Location = new System.Drawing.Point(12, 54);
            this.lbSenhaService.Name = "lbSenhaService";
            this.lbSenhaService.Size = new System.Drawing.Size(41, 13);
            this.lbSenhaService.TabIndex = 2;
            this.lbSenhaService.Text = "Senha:";
            // 
            // groupBox20
            // 
            this.groupBox20.Controls.Add(this.label38);
            this.groupBox20.Controls.Add(this.label36);
            this.groupBox20.Controls.Add(this.btnImportCert);
            this.groupBox20.Controls.Add(this.btnExportCert);
            this.groupBox20.Controls.Add(this.cbBkpAutomatic);
            this.groupBox20.Location = new System.Drawing.Point(10, 17);
            this.groupBox20.Name = "groupBox20";
            this.groupBox20.Size = new System.Drawing.Size(552, 151);
            this.groupBox20.TabIndex = 0;
            this.groupBox20.TabStop = false;
            this.groupBox20.Text = "Configurações de backup";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(16, 75);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(227, 13);
            this.label38.TabIndex = 16;
            this.label38.Text = "Importa os certificados cadastrados no sistema";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(16, 25);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(228, 13);
            this.label36.TabIndex = 15;
            this.label36.Text = "Exporta os certificados cadastrados no sistema";
            // 
            // btnImportCert
            // 
            this.btnImportCert.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnImportCert.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnImportCert.FlatAppearance.BorderSize = 0;
            this.btnImportCert.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnImportCert.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImportCert.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnImportCert.Location = new System.Drawing.Point(16, 92);
            this.btnImportCert.Margin = new System.Windows.Forms.Padding(2);
            this.btnImportCert.Name = "btnImportCert";
            this.btnImportCert.Size = new System.Drawing.Size(181, 21);
            this.btnImportCert.TabIndex = 14;
            this.btnImportCert.Text = "Importar backup de certificados";
            this.btnImportCert.UseVisualStyleBackColor = false;
            this.btnImportCert.Click += new System.EventHandler(this.btnImportCert_Click);
            // 
            // btnExportCert
            // 
            this.btnExportCert.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnExportCert.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExportCert.FlatAppearance.BorderSize = 0;
            this.btnExportCert.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExportCert.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExportCert.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnExportCert.Location = new System.Drawing.Point(16, 43);
            this.btnExportCert.Margin = new System.Windows.Forms.Padding(2);
            this.btnExportCert.Name = "btnExportCert";
            this.btnExportCert.Size = new System.Drawing.Size(181, 21);
            this.btnExportCert.TabIndex = 13;
            this.btnExportCert.Text = "Exportar backup de certificados";
            this.btnExportCert.UseVisualStyleBackColor = false;
            this.btnExportCert.Click += new System.EventHandler(this.btnExportCert_Click);
            // 
            // cbBkpAutomatic
            // 
            this.cbBkpAutomatic.AutoSize = true;
            this.cbBkpAutomatic.Checked = true;
            this.cbBkpAutomatic.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBkpAutomatic.Location = new System.Drawing.Point(16, 125);
            this.cbBkpAutomatic.Name = "cbBkpAutomatic";
            this.cbBkpAutomatic.Size = new System.Drawing.Size(158, 17);
            this.cbBkpAutomatic.TabIndex = 0;
            this.cbBkpAutomatic.Text = "Realizar backup automático";
            this.cbBkpAutomatic.UseVisualStyleBackColor = true;
            // 
            // tabPage10
            // 
            this.tabPage10.Controls.Add(this.gbEnableSmtpConfig);
            this.tabPage10.Controls.Add(this.gbSendMailSmtp);
            this.tabPage10.Controls.Add(this.gbSmtpSettings);
            this.tabPage10.Location = new System.Drawing.Point(4, 34);
            this.tabPage10.Name = "tabPage10";
            this.tabPage10.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage10.Size = new System.Drawing.Size(572, 392);
            this.tabPage10.TabIndex = 9;
            this.tabPage10.Text = "SMTP";
            this.tabPage10.UseVisualStyleBackColor = true;
            // 
            // gbEnableSmtpConfig
            // 
            this.gbEnableSmtpConfig.Controls.Add(this.cbxEnableSmtpConfig);
            this.gbEnableSmtpConfig.Location = new System.Drawing.Point(6, 6);
            this.gbEnableSmtpConfig.Name = "gbEnableSmtpConfig";
            this.gbEnableSmtpConfig.Size = new System.Drawing.Size(560, 58);
            this.gbEnableSmtpConfig.TabIndex = 2;
            this.gbEnableSmtpConfig.TabStop = false;
            this.gbEnableSmtpConfig.Text = "Habilitar";
            // 
            // cbxEnableSmtpConfig
            // 
            this.cbxEnableSmtpConfig.AutoSize = true;
            this.cbxEnableSmtpConfig.Location = new System.Drawing.Point(8, 24);
            this.cbxEnableSmtpConfig.Name = "cbxEnableSmtpConfig";
            this.cbxEnableSmtpConfig.Size = new System.Drawing.Size(215, 17);
            this.cbxEnableSmtpConfig.TabIndex = 0;
            this.cbxEnableSmtpConfig.Text = "Usar Configurações de Envio por SMTP";
            this.cbxEnableSmtpConfig.UseVisualStyleBackColor = true;
            this.cbxEnableSmtpConfig.CheckedChanged += new System.EventHandler(this.cbxEnableSmtpConfig_CheckedChanged);
            // 
            // gbSendMailSmtp
            // 
            this.gbSendMailSmtp.Controls.Add(this.txtEmailToSendNFe);
            this.gbSendMailSmtp.Controls.Add(this.lblMailSendAfterDownload);
            this.gbSendMailSmtp.Location = new System.Drawing.Point(6, 201);
            this.gbSendMailSmtp.Name = "gbSendMailSmtp";
            this.gbSendMailSmtp.Size = new System.Drawing.Size(560, 90);
            this.gbSendMailSmtp.TabIndex = 1;
            this.gbSendMailSmtp.TabStop = false;
            this.gbSendMailSmtp.Text = "E-Mail";
            // 
            // txtEmailToSendNFe
            // 
            this.txtEmailToSendNFe.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtEmailToSendNFe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtEmailToSendNFe.Location = new System.Drawing.Point(6, 48);
            this.txtEmailToSendNFe.Margin = new System.Windows.Forms.Padding(2);
            this.txtEmailToSendNFe.Name = "txtEmailToSendNFe";
            this.txtEmailToSendNFe.Size = new System.Drawing.Size(230, 13);
            this.txtEmailToSendNFe.TabIndex = 24;
            // 
            // lblMailSendAfterDownload
            // 
            this.lblMailSendAfterDownload.AutoEllipsis = true;
            this.lblMailSendAfterDownload.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblMailSendAfterDownload.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblMailSendAfterDownload.Location = new System.Drawing.Point(3, 26);
            this.lblMailSendAfterDownload.Name = "lblMailSendAfterDownload";
            this.lblMailSendAfterDownload.Size = new System.Drawing.Size(244, 15);
            this.lblMailSendAfterDownload.TabIndex = 23;
            this.lblMailSendAfterDownload.Text = "Após download enviar xml\'s para e-mail (opcional) ";
            // 
            // gbSmtpSettings
            // 
            this.gbSmtpSettings.Controls.Add(this.cbxUseSsl);
            this.gbSmtpSettings.Controls.Add(this.txtFromSmtp);
            this.gbSmtpSettings.Controls.Add(this.lblFromSmtp);
            this.gbSmtpSettings.Controls.Add(this.lblPasswordSmtp);
            this.gbSmtpSettings.Controls.Add(this.lblUserName);
            this.gbSmtpSettings.Controls.Add(this.txtPasswordSmtp);
            this.gbSmtpSettings.Controls.Add(this.txtUserNameSmtp);
            this.gbSmtpSettings.Controls.Add(this.lblPortSmtp);
            this.gbSmtpSettings.Controls.Add(this.txtPortSmtp);
            this.gbSmtpSettings.Controls.Add(this.lblHostSmtp);
            this.gbSmtpSettings.Controls.Add(this.txtHostSmtp);
            this.gbSmtpSettings.Location = new System.Drawing.Point(6, 70);
            this.gbSmtpSettings.Name = "gbSmtpSettings";
            this.gbSmtpSettings.Size = new System.Drawing.Size(560, 125);
            this.gbSmtpSettings.TabIndex = 0;
            this.gbSmtpSettings.TabStop = false;
            this.gbSmtpSettings.Text = "Dados SMTP (Credenciais)";
            // 
            // cbxUseSsl
            // 
            this.cbxUseSsl.AutoSize = true;
            this.cbxUseSsl.Location = new System.Drawing.Point(415, 83);
            this.cbxUseSsl.Name = "cbxUseSsl";
            this.cbxUseSsl.Size = new System.Drawing.Size(71, 17);
            this.cbxUseSsl.TabIndex = 1;
            this.cbxUseSsl.Text = "Usar SSL";
            this.cbxUseSsl.UseVisualStyleBackColor = true;
            // 
            // txtFromSmtp
            // 
            this.txtFromSmtp.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtFromSmtp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFromSmtp.Location = new System.Drawing.Point(293, 37);
            this.txtFromSmtp.Name = "txtFromSmtp";
            this.txtFromSmtp.Size = new System.Drawing.Size(190, 13);
            this.txtFromSmtp.TabIndex = 9;
            // 
            // lblFromSmtp
            // 
            this.lblFromSmtp.AutoSize = true;
            this.lblFromSmtp.Location = new System.Drawing.Point(290, 18);
            this.lblFromSmtp.Name = "lblFromSmtp";
            this.lblFromSmtp.Size = new System.Drawing.Size(101, 13);
            this.lblFromSmtp.TabIndex = 8;
            this.lblFromSmtp.Text = "From (DisplayName)";
            // 
            // lblPasswordSmtp
            // 
            this.lblPasswordSmtp.AutoSize = true;
            this.lblPasswordSmtp.Location = new System.Drawing.Point(215, 63);
            this.lblPasswordSmtp.Name = "lblPasswordSmtp";
            this.lblPasswordSmtp.Size = new System.Drawing.Size(38, 13);
            this.lblPasswordSmtp.TabIndex = 7;
            this.lblPasswordSmtp.Text = "Senha";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(7, 63);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(43, 13);
            this.lblUserName.TabIndex = 6;
            this.lblUserName.Text = "Usuário";
            // 
            // txtPasswordSmtp
            // 
            this.txtPasswordSmtp.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtPasswordSmtp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPasswordSmtp.Location = new System.Drawing.Point(215, 84);
            this.txtPasswordSmtp.Name = "txtPasswordSmtp";
            this.txtPasswordSmtp.PasswordChar = '*';
            this.txtPasswordSmtp.Size = new System.Drawing.Size(188, 13);
            this.txtPasswordSmtp.TabIndex = 5;
            // 
            // txtUserNameSmtp
            // 
            this.txtUserNameSmtp.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtUserNameSmtp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtUserNameSmtp.Location = new System.Drawing.Point(10, 83);
            this.txtUserNameSmtp.Name = "txtUserNameSmtp";
            this.txtUserNameSmtp.Size = new System.Drawing.Size(190, 13);
            this.txtUserNameSmtp.TabIndex = 4;
            // 
            // lblPortSmtp
            // 
            this.lblPortSmtp.AutoSize = true;
            this.lblPortSmtp.Location = new System.Drawing.Point(215, 18);
            this.lblPortSmtp.Name = "lblPortSmtp";
            this.lblPortSmtp.Size = new System.Drawing.Size(26, 13);
            this.lblPortSmtp.TabIndex = 3;
            this.lblPortSmtp.Text = "Port";
            // 
            // txtPortSmtp
            // 
            this.txtPortSmtp.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtPortSmtp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPortSmtp.Location = new System.Drawing.Point(215, 37);
            this.txtPortSmtp.Name = "txtPortSmtp";
            this.txtPortSmtp.Size = new System.Drawing.Size(62, 13);
            this.txtPortSmtp.TabIndex = 2;
            // 
            // lblHostSmtp
            // 
            this.lblHostSmtp.AutoSize = true;
            this.lblHostSmtp.Location = new System.Drawing.Point(7, 18);
            this.lblHostSmtp.Name = "lblHostSmtp";
            this.lblHostSmtp.Size = new System.Drawing.Size(29, 13);
            this.lblHostSmtp.TabIndex = 1;
            this.lblHostSmtp.Text = "Host";
            // 
            // txtHostSmtp
            // 
            this.txtHostSmtp.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.txtHostSmtp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtHostSmtp.Location = new System.Drawing.Point(10, 37);
            this.txtHostSmtp.Name = "txtHostSmtp";
            this.txtHostSmtp.Size = new System.Drawing.Size(190, 13);
            this.txtHostSmtp.TabIndex = 0;
            // 
            // lineShape2
            // 
            this.lineShape2.Name = "lineShape2";
            this.lineShape2.X1 = 11;
            this.lineShape2.X2 = 218;
            this.lineShape2.Y1 = 142;
            this.lineShape2.Y2 = 142;
            // 
            // lineShape1
            // 
            this.lineShape1.Name = "lineShape1";
            this.lineShape1.X1 = 9;
            this.lineShape1.X2 = 216;
            this.lineShape1.Y1 = 93;
            this.lineShape1.Y2 = 93;
            // 
            // sqLiteCommand1
            // 
            this.sqLiteCommand1.CommandText = null;
            // 
            // ConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "ConfigurationControl";
            this.Size = new System.Drawing.Size(580, 469);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            this.groupBox14.ResumeLayout(false);
            this.groupBox14.PerformLayout();
            this.groupBox13.ResumeLayout(false);
            this.groupBox13.PerformLayout();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbConfig.ResumeLayout(false);
            this.gbConfig.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabPage8.ResumeLayout(false);
            this.groupBox23.ResumeLayout(false);
            this.groupBox23.PerformLayout();
            this.groupBox18.ResumeLayout(false);
            this.groupBox18.PerformLayout();
            this.groupBox19.ResumeLayout(false);
            this.groupBox19.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.groupBox16.ResumeLayout(false);
            this.groupBox16.PerformLayout();
            this.groupBox17.ResumeLayout(false);
            this.groupBox17.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.tabPage9.ResumeLayout(false);
            this.groupBoxOthers.ResumeLayout(false);
            this.groupBoxOthers.PerformLayout();
            this.groupBox21.ResumeLayout(false);
            this.groupBox21.PerformLayout();
            this.groupBox22.ResumeLayout(false);
            this.groupBox22.PerformLayout();
            this.groupBox20.ResumeLayout(false);
            this.groupBox20.PerformLayout();
            this.tabPage10.ResumeLayout(false);
            this.gbEnableSmtpConfig.ResumeLayout(false);
            this.gbEnableSmtpConfig.PerformLayout();
            this.gbSendMailSmtp.ResumeLayout(false);
            this.gbSendMailSmtp.PerformLayout();
            this.gbSmtpSettings.ResumeLayout(false);
            this.gbSmtpSettings.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
