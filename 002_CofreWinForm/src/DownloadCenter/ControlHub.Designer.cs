namespace CofreWinForm.DownloadCenter
{
    partial class ControlHub
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlHub));
            this.pnlTop = new System.Windows.Forms.Panel();
            this.rdbNfse = new System.Windows.Forms.RadioButton();
            this.rdbCte = new System.Windows.Forms.RadioButton();
            this.rdbCfe = new System.Windows.Forms.RadioButton();
            this.btnAddCertificate = new System.Windows.Forms.Button();
            this.rdbNfe = new System.Windows.Forms.RadioButton();
            this.pnlBorder = new System.Windows.Forms.Panel();
            this.btnConfigHub = new System.Windows.Forms.Button();
            this.btnDeleted = new System.Windows.Forms.Button();
            this.btnBindXmlPending = new System.Windows.Forms.Button();
            this.btnAddXmls = new System.Windows.Forms.Button();
            this.btnBindCertificate = new System.Windows.Forms.Button();
            this.btnBindXmlDownloaded = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblLeft = new System.Windows.Forms.Label();
            this.lblRigth = new System.Windows.Forms.Label();
            this.lbTotalFiles = new System.Windows.Forms.Label();
            this.pnlDown = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lbWaitLabel = new System.Windows.Forms.Label();
            this.pnlConfig = new System.Windows.Forms.Panel();
            this.lblConfig = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label32 = new System.Windows.Forms.Label();
            this.cbSelectApp = new System.Windows.Forms.ComboBox();
            this.cbAutomaticDownload = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.dataGridXmlHub = new System.Windows.Forms.DataGridView();
            this.bgWorker = new System.ComponentModel.BackgroundWorker();
            this.pnlTop.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlDown.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlConfig.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridXmlHub)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.pnlTop.Controls.Add(this.rdbNfse);
            this.pnlTop.Controls.Add(this.rdbCte);
            this.pnlTop.Controls.Add(this.rdbCfe);
            this.pnlTop.Controls.Add(this.btnAddCertificate);
            this.pnlTop.Controls.Add(this.rdbNfe);
            this.pnlTop.Controls.Add(this.pnlBorder);
            this.pnlTop.Controls.Add(this.btnConfigHub);
            this.pnlTop.Controls.Add(this.btnDeleted);
            this.pnlTop.Controls.Add(this.btnBindXmlPending);
            this.pnlTop.Controls.Add(this.btnAddXmls);
            this.pnlTop.Controls.Add(this.btnBindCertificate);
            this.pnlTop.Controls.Add(this.btnBindXmlDownloaded);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(604, 42);
            this.pnlTop.TabIndex = 4;
            // 
            // rdbNfse
            // 
            this.rdbNfse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rdbNfse.AutoSize = true;
            this.rdbNfse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rdbNfse.Location = new System.Drawing.Point(542, 18);
            this.rdbNfse.Name = "rdbNfse";
            this.rdbNfse.Size = new System.Drawing.Size(52, 17);
            this.rdbNfse.TabIndex = 62;
            this.rdbNfse.TabStop = true;
            this.rdbNfse.Text = "NFSe";
            this.rdbNfse.UseVisualStyleBackColor = true;
            this.rdbNfse.Visible = false;
            this.rdbNfse.CheckedChanged += new System.EventHandler(this.rdbNfse_CheckedChanged);
            // 
            // rdbCte
            // 
            this.rdbCte.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rdbCte.AutoSize = true;
            this.rdbCte.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rdbCte.Location = new System.Drawing.Point(494, 18);
            this.rdbCte.Name = "rdbCte";
            this.rdbCte.Size = new System.Drawing.Size(45, 17);
            this.rdbCte.TabIndex = 61;
            this.rdbCte.TabStop = true;
            this.rdbCte.Text = "CTe";
            this.rdbCte.UseVisualStyleBackColor = true;
            this.rdbCte.Visible = false;
            this.rdbCte.CheckedChanged += new System.EventHandler(this.rdbCte_CheckedChanged);
            // 
            // rdbCfe
            // 
            this.rdbCfe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rdbCfe.AutoSize = true;
            this.rdbCfe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rdbCfe.Location = new System.Drawing.Point(442, 18);
            this.rdbCfe.Name = "rdbCfe";
            this.rdbCfe.Size = new System.Drawing.Size(44, 17);
            this.rdbCfe.TabIndex = 60;
            this.rdbCfe.TabStop = true;
            this.rdbCfe.Text = "CFe";
            this.rdbCfe.UseVisualStyleBackColor = true;
            this.rdbCfe.Visible = false;
            this.rdbCfe.CheckedChanged += new System.EventHandler(this.rdbCfe_CheckedChanged);
            // 
            // btnAddCertificate
            // 
            this.btnAddCertificate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddCertificate.BackColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnAddCertificate.BackgroundImage = global::CofreWinForm.Properties.Resources.AddCertificate;
            this.btnAddCertificate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnAddCertificate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddCertificate.FlatAppearance.BorderSize = 0;
            this.btnAddCertificate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddCertificate.Font = new System.Drawing.Font("Segoe UI", 7.5F);
            this.btnAddCertificate.ForeColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnAddCertificate.Location = new System.Drawing.Point(502, -1);
            this.btnAddCertificate.Name = "btnAddCertificate";
            this.btnAddCertificate.Size = new System.Drawing.Size(102, 42);
            this.btnAddCertificate.TabIndex = 58;
            this.btnAddCertificate.UseVisualStyleBackColor = false;
            this.btnAddCertificate.Visible = false;
            this.btnAddCertificate.Click += new System.EventHandler(this.btnAddCertificate_Click);
            // 
            // rdbNfe
            // 
            this.rdbNfe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rdbNfe.AutoSize = true;
            this.rdbNfe.Checked = true;
            this.rdbNfe.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rdbNfe.Location = new System.Drawing.Point(393, 18);
            this.rdbNfe.Name = "rdbNfe";
            this.rdbNfe.Size = new System.Drawing.Size(45, 17);
            this.rdbNfe.TabIndex = 59;
            this.rdbNfe.TabStop = true;
            this.rdbNfe.Text = "NFe";
            this.rdbNfe.UseVisualStyleBackColor = true;
            this.rdbNfe.Visible = false;
            this.rdbNfe.CheckedChanged += new System.EventHandler(this.rdbNfe_CheckedChanged);
            // 
            // pnlBorder
            // 
            this.pnlBorder.BackColor = System.Drawing.Color.FromArgb(102, 116, 179);
            this.pnlBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBorder.Location = new System.Drawing.Point(0, 41);
            this.pnlBorder.Name = "pnlBorder";
            this.pnlBorder.Size = new System.Drawing.Size(604, 1);
            this.pnlBorder.TabIndex = 0;
            // 
            // btnConfigHub
            // 
            this.btnConfigHub.BackColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnConfigHub.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnConfigHub.BackgroundImage")));
            this.btnConfigHub.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnConfigHub.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnConfigHub.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConfigHub.ForeColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnConfigHub.Location = new System.Drawing.Point(347, 1);
            this.btnConfigHub.Name = "btnConfigHub";
            this.btnConfigHub.Size = new System.Drawing.Size(24, 37);
            this.btnConfigHub.TabIndex = 0;
            this.btnConfigHub.UseVisualStyleBackColor = false;
            this.btnConfigHub.Click += new System.EventHandler(this.btnConfigHub_Click);
            // 
            // btnDeleted
            // 
            this.btnDeleted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleted.BackColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnDeleted.BackgroundImage = global::CofreWinForm.Properties.Resources.Deleted;
            this.btnDeleted.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnDeleted.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleted.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleted.ForeColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnDeleted.Location = new System.Drawing.Point(413, 1);
            this.btnDeleted.Name = "btnDeleted";
            this.btnDeleted.Size = new System.Drawing.Size(86, 42);
            this.btnDeleted.TabIndex = 0;
            this.btnDeleted.UseVisualStyleBackColor = false;
            this.btnDeleted.Visible = false;
            this.btnDeleted.Click += new System.EventHandler(this.btnDeleted_Click);
            // 
            // btnBindXmlPending
            // 
            this.btnBindXmlPending.BackColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnBindXmlPending.BackgroundImage = global::CofreWinForm.Properties.Resources.xml_na_fila;
            this.btnBindXmlPending.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBindXmlPending.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBindXmlPending.FlatAppearance.BorderSize = 0;
            this.btnBindXmlPending.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBindXmlPending.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnBindXmlPending.ForeColor = System.Drawing.Color.FromArgb(197, 203, 224);
            this.btnBindXmlPending.Location = new System.Drawing.Point(0, 0);
            this.btnBindXmlPending.Margin = new System.Windows.Forms.Padding(2);
            this.btnBindXmlPending.Name = "btnBindXmlPending";
            this.btnBindXmlPending.Size = new System.Drawing.Size(117, 42);
            this.btnBindXmlPending.TabIndex = 9;
            this.btnBindXmlPending.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnBindXmlPending.UseVisualStyleBackColor = false;
            this.btnBindXmlPending.Click += new System.EventHandler(this.btnBindXmlPending_Click);
            // 
            // btnAddXmls
            // 
            this.btnAddXmls.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddXmls.BackColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnAddXmls.BackgroundImage = global::CofreWinForm.Properties.Resources.AddKey;
            this.btnAddXmls.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnAddXmls.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddXmls.FlatAppearance.BorderSize = 0;
            this.btnAddXmls.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddXmls.Font = new System.Drawing.Font("Segoe UI", 7.5F);
            this.btnAddXmls.ForeColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnAddXmls.Location = new System.Drawing.Point(515, 0);
            this.btnAddXmls.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddXmls.Name = "btnAddXmls";
            this.btnAddXmls.Size = new System.Drawing.Size(89, 42);
            this.btnAddXmls.TabIndex = 57;
            this.btnAddXmls.UseVisualStyleBackColor = false;
            this.btnAddXmls.Visible = false;
            this.btnAddXmls.Click += new System.EventHandler(this.btnAddXmls_Click);
            // 
            // btnBindCertificate
            // 
            this.btnBindCertificate.BackColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnBindCertificate.BackgroundImage = global::CofreWinForm.Properties.Resources.certificados;
            this.btnBindCertificate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBindCertificate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBindCertificate.FlatAppearance.BorderSize = 0;
            this.btnBindCertificate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBindCertificate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnBindCertificate.ForeColor = System.Drawing.Color.FromArgb(197, 203, 224);
            this.btnBindCertificate.Location = new System.Drawing.Point(240, 0);
            this.btnBindCertificate.Margin = new System.Windows.Forms.Padding(2);
            this.btnBindCertificate.Name = "btnBindCertificate";
            this.btnBindCertificate.Size = new System.Drawing.Size(104, 42);
            this.btnBindCertificate.TabIndex = 56;
            this.btnBindCertificate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnBindCertificate.UseVisualStyleBackColor = false;
            this.btnBindCertificate.Click += new System.EventHandler(this.btnBindCertificate_Click);
            // 
            // btnBindXmlDownloaded
            // 
            this.btnBindXmlDownloaded.BackColor = System.Drawing.Color.FromArgb(227, 230, 240);
            this.btnBindXmlDownloaded.BackgroundImage = global::CofreWinForm.Properties.Resources.xmls_baixados;
            this.btnBindXmlDownloaded.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBindXmlDownloaded.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBindXmlDownloaded.FlatAppearance.BorderSize = 0;
            this.btnBindXmlDownloaded.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBindXmlDownloaded.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnBindXmlDownloaded.ForeColor = System.Drawing.Color.FromArgb(197, 203, 224);
            this.btnBindXmlDownloaded.Location = new System.Drawing.Point(117, 0);
            this.btnBindXmlDownloaded.Margin = new System.Windows.Forms.Padding(2);
            this.btnBindXmlDownloaded.Name = "btnBindXmlDownloaded";
            this.btnBindXmlDownloaded.Size = new System.Drawing.Size(120, 42);
            this.btnBindXmlDownloaded.TabIndex = 55;
            this.btnBindXmlDownloaded.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnBindXmlDownloaded.UseVisualStyleBackColor = false;
            this.btnBindXmlDownloaded.Click += new System.EventHandler(this.btnBindXmlDownloaded_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.Controls.Add(this.lblLeft);
            this.panel1.Controls.Add(this.lblRigth);
            this.panel1.Controls.Add(this.lbTotalFiles);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 298);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(604, 25);
            this.panel1.TabIndex = 2;
            // 
            // lblLeft
            // 
            this.lblLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLeft.AutoSize = true;
            this.lblLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblLeft.Enabled = false;
            this.lblLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLeft.Image = global::CofreWinForm.Properties.Resources.SetaEsquerda;
            this.lblLeft.Location = new System.Drawing.Point(559, 3);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.Size = new System.Drawing.Size(17, 20);
            this.lblLeft.TabIndex = 2;
            this.lblLeft.Text = "  ";
            this.lblLeft.Click += new System.EventHandler(this.lblLeft_Click);
            // 
            // lblRigth
            // 
            this.lblRigth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRigth.AutoSize = true;
            this.lblRigth.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblRigth.Enabled = false;
            this.lblRigth.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRigth.Image = global::CofreWinForm.Properties.Resources.SetaDireita;
            this.lblRigth.Location = new System.Drawing.Point(582, 3);
            this.lblRigth.Name = "lblRigth";
            this.lblRigth.Size = new System.Drawing.Size(17, 20);
            this.lblRigth.TabIndex = 1;
            this.lblRigth.Text = "  ";
            this.lblRigth.Click += new System.EventHandler(this.lblRigth_Click);
            // 
            // lbTotalFiles
            // 
            this.lbTotalFiles.AutoSize = true;
            this.lbTotalFiles.Location = new System.Drawing.Point(5, 6);
            this.lbTotalFiles.Name = "lbTotalFiles";
            this.lbTotalFiles.Size = new System.Drawing.Size(200, 13);
            this.lbTotalFiles.TabIndex = 1;
            this.lbTotalFiles.Text = "Página 1 - 100 Arquivos   /    Total: 1000";
            // 
            // pnlDown
            // 
            this.pnlDown.Controls.Add(this.panel2);
            this.pnlDown.Controls.Add(this.panel1);
            this.pnlDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDown.Location = new System.Drawing.Point(0, 42);
            this.pnlDown.Name = "pnlDown";
            this.pnlDown.Size = new System.Drawing.Size(604, 323);
            this.pnlDown.TabIndex = 6;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lbWaitLabel);
            this.panel2.Controls.Add(this.pnlConfig);
            this.panel2.Controls.Add(this.dataGridXmlHub);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(604, 298);
            this.panel2.TabIndex = 3;
            // 
            // lbWaitLabel
            // 
            this.lbWaitLabel.BackColor = System.Drawing.Color.White;
            this.lbWaitLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbWaitLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lbWaitLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Bold);
            this.lbWaitLabel.ForeColor = System.Drawing.SystemColors.InfoText;
            this.lbWaitLabel.Image = global::CofreWinForm.Properties.Resources.ajax_loader;
            this.lbWaitLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbWaitLabel.Location = new System.Drawing.Point(247, 43);
            this.lbWaitLabel.Name = "lbWaitLabel";
            this.lbWaitLabel.Size = new System.Drawing.Size(105, 29);
            this.lbWaitLabel.TabIndex = 7;
            this.lbWaitLabel.Text = "Carregando";
            this.lbWaitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlConfig
            // 
            this.pnlConfig.BackColor = System.Drawing.Color.White;
            this.pnlConfig.Controls.Add(this.lblConfig);
            this.pnlConfig.Controls.Add(this.groupBox5);
            this.pnlConfig.Controls.Add(this.btnSave);
            this.pnlConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlConfig.Location = new System.Drawing.Point(0, 0);
            this.pnlConfig.Name = "pnlConfig";
            this.pnlConfig.Size = new System.Drawing.Size(604, 298);
            this.pnlConfig.TabIndex = 8;
            this.pnlConfig.Visible = false;
            // 
            // lblConfig
            // 
            this.lblConfig.AutoSize = true;
            this.lblConfig.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConfig.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblConfig.Location = new System.Drawing.Point(8, 8);
            this.lblConfig.Name = "lblConfig";
            this.lblConfig.Size = new System.Drawing.Size(110, 21);
            this.lblConfig.TabIndex = 16;
            this.lblConfig.Text = "Configurações";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label32);
            this.groupBox5.Controls.Add(this.cbSelectApp);
            this.groupBox5.Controls.Add(this.cbAutomaticDownload);
            this.groupBox5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox5.Location = new System.Drawing.Point(8, 38);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox5.Size = new System.Drawing.Size(591, 54);
            this.groupBox5.TabIndex = 15;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Geral";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label32.Location = new System.Drawing.Point(7, 21);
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
            this.cbSelectApp.Location = new System.Drawing.Point(117, 18);
            this.cbSelectApp.Name = "cbSelectApp";
            this.cbSelectApp.Size = new System.Drawing.Size(161, 21);
            this.cbSelectApp.TabIndex = 29;
            // 
            // cbAutomaticDownload
            // 
            this.cbAutomaticDownload.AutoSize = true;
            this.cbAutomaticDownload.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cbAutomaticDownload.Location = new System.Drawing.Point(300, 20);
            this.cbAutomaticDownload.Name = "cbAutomaticDownload";
            this.cbAutomaticDownload.Size = new System.Drawing.Size(170, 17);
            this.cbAutomaticDownload.TabIndex = 30;
            this.cbAutomaticDownload.Text = "Download automático da nuvem";
            this.cbAutomaticDownload.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(0, 25, 223);
            this.btnSave.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSave.FlatAppearance.BorderSize = 0;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnSave.Location = new System.Drawing.Point(527, 265);
            this.btnSave.Margin = new System.Windows.Forms.Padding(2);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(68, 23);
            this.btnSave.TabIndex = 14;
            this.btnSave.Text = "Salvar";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // dataGridXmlHub
            // 
            this.dataGridXmlHub.AllowUserToAddRows = false;
            this.dataGridXmlHub.AllowUserToDeleteRows = false;
            this.dataGridXmlHub.BackgroundColor = System.Drawing.Color.White;
            this.dataGridXmlHub.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridXmlHub.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridXmlHub.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridXmlHub.Location = new System.Drawing.Point(0, 0);
            this.dataGridXmlHub.Name = "dataGridXmlHub";
            this.dataGridXmlHub.ReadOnly = true;
            this.dataGridXmlHub.Size = new System.Drawing.Size(604, 298);
            this.dataGridXmlHub.TabIndex = 0;
            this.dataGridXmlHub.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridXmlHub_CellContentClick);
            this.dataGridXmlHub.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridXmlHub_CellMouseClick);
            this.dataGridXmlHub.SelectionChanged += new System.EventHandler(this.dataGridXmlHub_SelectionChanged);
            // 
            // bgWorker
            // 
            this.bgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorker_DoWork);
            this.bgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgWorker_ProgressChanged);
            this.bgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorker_RunWorkerCompleted);
            // 
            // ControlHub
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.pnlDown);
            this.Controls.Add(this.pnlTop);
            this.Name = "ControlHub";
            this.Size = new System.Drawing.Size(604, 365);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlDown.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlConfig.ResumeLayout(false);
            this.pnlConfig.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridXmlHub)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlDown;
        private System.Windows.Forms.Label lbTotalFiles;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnBindCertificate;
        private System.Windows.Forms.Button btnBindXmlDownloaded;
        private System.Windows.Forms.DataGridView dataGridXmlHub;
        private System.Windows.Forms.Button btnBindXmlPending;
        private System.Windows.Forms.Button btnAddXmls;
        private System.Windows.Forms.Label lblRigth;
        private System.Windows.Forms.Label lblLeft;
        private System.Windows.Forms.Button btnAddCertificate;
        private System.ComponentModel.BackgroundWorker bgWorker;
        private System.Windows.Forms.Label lbWaitLabel;
        private System.Windows.Forms.Panel pnlConfig;
        private System.Windows.Forms.Button btnDeleted;
        private System.Windows.Forms.Panel pnlBorder;
        private System.Windows.Forms.Button btnConfigHub;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.ComboBox cbSelectApp;
        private System.Windows.Forms.CheckBox cbAutomaticDownload;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblConfig;
        private System.Windows.Forms.RadioButton rdbNfse;
        private System.Windows.Forms.RadioButton rdbCte;
        private System.Windows.Forms.RadioButton rdbCfe;
        private System.Windows.Forms.RadioButton rdbNfe;
    }
}
