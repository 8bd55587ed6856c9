namespace CofreWinForm.DownloadCenter.NfseSp
{
    partial class NfseSp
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NfseSp));
            this.btnGuiasManual = new System.Windows.Forms.Button();
            this.gbxLogin = new System.Windows.Forms.GroupBox();
            this.panelLogin = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.pbLogin = new System.Windows.Forms.ProgressBar();
            this.btnChangeCertPath = new System.Windows.Forms.Button();
            this.rbtnCertificate = new System.Windows.Forms.RadioButton();
            this.rbtnUserPassword = new System.Windows.Forms.RadioButton();
            this.lblUpdateUser = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblCnpj = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtCnpjLogin = new System.Windows.Forms.TextBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.gbxAddCompany = new System.Windows.Forms.GroupBox();
            this.btnConfigComp = new System.Windows.Forms.Button();
            this.btnDownloadManual = new System.Windows.Forms.Button();
            this.btnConfigSp = new System.Windows.Forms.Button();
            this.bgWork = new System.ComponentModel.BackgroundWorker();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.gbxLogin.SuspendLayout();
            this.panelLogin.SuspendLayout();
            this.gbxAddCompany.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnGuiasManual
            // 
            this.btnGuiasManual.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGuiasManual.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGuiasManual.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGuiasManual.Location = new System.Drawing.Point(239, 24);
            this.btnGuiasManual.Name = "btnGuiasManual";
            this.btnGuiasManual.Size = new System.Drawing.Size(81, 23);
            this.btnGuiasManual.TabIndex = 13;
            this.btnGuiasManual.Text = "Gerar Guias";
            this.btnGuiasManual.UseVisualStyleBackColor = true;
            this.btnGuiasManual.Visible = false;
            this.btnGuiasManual.Click += new System.EventHandler(this.btnGuiasManual_Click);
            // 
            // gbxLogin
            // 
            this.gbxLogin.Controls.Add(this.panelLogin);
            this.gbxLogin.Controls.Add(this.btnChangeCertPath);
            this.gbxLogin.Controls.Add(this.rbtnCertificate);
            this.gbxLogin.Controls.Add(this.rbtnUserPassword);
            this.gbxLogin.Controls.Add(this.lblUpdateUser);
            this.gbxLogin.Controls.Add(this.lblPassword);
            this.gbxLogin.Controls.Add(this.lblCnpj);
            this.gbxLogin.Controls.Add(this.txtPassword);
            this.gbxLogin.Controls.Add(this.txtCnpjLogin);
            this.gbxLogin.Controls.Add(this.btnLogin);
            this.gbxLogin.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbxLogin.Location = new System.Drawing.Point(12, 57);
            this.gbxLogin.Name = "gbxLogin";
            this.gbxLogin.Size = new System.Drawing.Size(533, 106);
            this.gbxLogin.TabIndex = 2;
            this.gbxLogin.TabStop = false;
            this.gbxLogin.Text = "Login";
            // 
            // panelLogin
            // 
            this.panelLogin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLogin.Controls.Add(this.label4);
            this.panelLogin.Controls.Add(this.pbLogin);
            this.panelLogin.Location = new System.Drawing.Point(203, 24);
            this.panelLogin.Name = "panelLogin";
            this.panelLogin.Size = new System.Drawing.Size(129, 60);
            this.panelLogin.TabIndex = 10;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(17, 13);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(91, 17);
            this.label4.TabIndex = 9;
            this.label4.Text = "Carregando...";
            // 
            // pbLogin
            // 
            this.pbLogin.Location = new System.Drawing.Point(7, 37);
            this.pbLogin.Name = "pbLogin";
            this.pbLogin.Size = new System.Drawing.Size(113, 11);
            this.pbLogin.TabIndex = 8;
            this.pbLogin.Value = 1;
            // 
            // btnChangeCertPath
            // 
            this.btnChangeCertPath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(227)))), ((int)(((byte)(232)))));
            this.btnChangeCertPath.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnChangeCertPath.FlatAppearance.BorderSize = 0;
            this.btnChangeCertPath.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeCertPath.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnChangeCertPath.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.btnChangeCertPath.Location = new System.Drawing.Point(278, 62);
            this.btnChangeCertPath.Margin = new System.Windows.Forms.Padding(2);
            this.btnChangeCertPath.Name = "btnChangeCertPath";
            this.btnChangeCertPath.Size = new System.Drawing.Size(70, 20);
            this.btnChangeCertPath.TabIndex = 14;
            this.btnChangeCertPath.Text = "Alterar...";
            this.btnChangeCertPath.UseVisualStyleBackColor = false;
            this.btnChangeCertPath.Visible = false;
            this.btnChangeCertPath.Click += new System.EventHandler(this.btnChangeCertPath_Click);
            // 
            // rbtnCertificate
            // 
            this.rbtnCertificate.AutoSize = true;
            this.rbtnCertificate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rbtnCertificate.Location = new System.Drawing.Point(124, 23);
            this.rbtnCertificate.Name = "rbtnCertificate";
            this.rbtnCertificate.Size = new System.Drawing.Size(89, 21);
            this.rbtnCertificate.TabIndex = 7;
            this.rbtnCertificate.Text = "Certificado";
            this.rbtnCertificate.UseVisualStyleBackColor = true;
            this.rbtnCertificate.CheckedChanged += new System.EventHandler(this.rbtnCertificate_CheckedChanged);
            // 
            // rbtnUserPassword
            // 
            this.rbtnUserPassword.AutoSize = true;
            this.rbtnUserPassword.Checked = true;
            this.rbtnUserPassword.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rbtnUserPassword.Location = new System.Drawing.Point(13, 23);
            this.rbtnUserPassword.Name = "rbtnUserPassword";
            this.rbtnUserPassword.Size = new System.Drawing.Size(111, 21);
            this.rbtnUserPassword.TabIndex = 6;
            this.rbtnUserPassword.TabStop = true;
            this.rbtnUserPassword.Text = "Usuário/Senha";
            this.rbtnUserPassword.UseVisualStyleBackColor = true;
            this.rbtnUserPassword.CheckedChanged += new System.EventHandler(this.rbtnUserPassword_CheckedChanged);
            // 
            // lblUpdateUser
            // 
            this.lblUpdateUser.AutoSize = true;
            this.lblUpdateUser.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblUpdateUser.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUpdateUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(25)))), ((int)(((byte)(223)))));
            this.lblUpdateUser.Location = new System.Drawing.Point(11, 81);
            this.lblUpdateUser.Name = "lblUpdateUser";
            this.lblUpdateUser.Size = new System.Drawing.Size(81, 13);
            this.lblUpdateUser.TabIndex = 4;
            this.lblUpdateUser.Text = "Trocar Usuário";
            this.lblUpdateUser.Click += new System.EventHandler(this.lblUpdateUser_Click);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPassword.Location = new System.Drawing.Point(203, 44);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(39, 13);
            this.lblPassword.TabIndex = 5;
            this.lblPassword.Text = "Senha";
            // 
            // lblCnpj
            // 
            this.lblCnpj.AutoSize = true;
            this.lblCnpj.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCnpj.Location = new System.Drawing.Point(8, 47);
            this.lblCnpj.Name = "lblCnpj";
            this.lblCnpj.Size = new System.Drawing.Size(54, 13);
            this.lblCnpj.TabIndex = 4;
            this.lblCnpj.Text = "CNPJ/CPF";
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(239)))), ((int)(((byte)(248)))));
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPassword.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPassword.Location = new System.Drawing.Point(206, 62);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(224, 15);
            this.txtPassword.TabIndex = 3;
            // 
            // txtCnpjLogin
            // 
            this.txtCnpjLogin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(239)))), ((int)(((byte)(248)))));
            this.txtCnpjLogin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtCnpjLogin.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCnpjLogin.Location = new System.Drawing.Point(11, 62);
            this.txtCnpjLogin.Name = "txtCnpjLogin";
            this.txtCnpjLogin.Size = new System.Drawing.Size(186, 15);
            this.txtCnpjLogin.TabIndex = 2;
            // 
            // btnLogin
            // 
            this.btnLogin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.btnLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLogin.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLogin.ForeColor = System.Drawing.Color.White;
            this.btnLogin.Location = new System.Drawing.Point(449, 61);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 1;
            this.btnLogin.Text = "Login";
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // gbxAddCompany
            // 
            this.gbxAddCompany.Controls.Add(this.btnConfigComp);
            this.gbxAddCompany.Controls.Add(this.btnDownloadManual);
            this.gbxAddCompany.Controls.Add(this.btnGuiasManual);
            this.gbxAddCompany.Controls.Add(this.btnConfigSp);
            this.gbxAddCompany.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbxAddCompany.Location = new System.Drawing.Point(12, 165);
            this.gbxAddCompany.Name = "gbxAddCompany";
            this.gbxAddCompany.Size = new System.Drawing.Size(532, 61);
            this.gbxAddCompany.TabIndex = 3;
            this.gbxAddCompany.TabStop = false;
            this.gbxAddCompany.Text = "Ações";
            // 
            // btnConfigComp
            // 
            this.btnConfigComp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(156)))), ((int)(((byte)(0)))));
            this.btnConfigComp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnConfigComp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConfigComp.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConfigComp.ForeColor = System.Drawing.Color.White;
            this.btnConfigComp.Location = new System.Drawing.Point(108, 24);
            this.btnConfigComp.Name = "btnConfigComp";
            this.btnConfigComp.Size = new System.Drawing.Size(127, 23);
            this.btnConfigComp.TabIndex = 11;
            this.btnConfigComp.Text = "Gerenciar Empresas";
            this.btnConfigComp.UseVisualStyleBackColor = false;
            this.btnConfigComp.Click += new System.EventHandler(this.btnConfigComp_Click);
            // 
            // btnDownloadManual
            // 
            this.btnDownloadManual.BackColor = System.Drawing.Color.White;
            this.btnDownloadManual.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDownloadManual.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDownloadManual.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDownloadManual.Location = new System.Drawing.Point(325, 24);
            this.btnDownloadManual.Name = "btnDownloadManual";
            this.btnDownloadManual.Size = new System.Drawing.Size(117, 23);
            this.btnDownloadManual.TabIndex = 12;
            this.btnDownloadManual.Text = "Download Manual";
            this.btnDownloadManual.UseVisualStyleBackColor = false;
            this.btnDownloadManual.Visible = false;
            this.btnDownloadManual.Click += new System.EventHandler(this.btnDownloadManual_Click);
            // 
            // btnConfigSp
            // 
            this.btnConfigSp.BackColor = System.Drawing.Color.DimGray;
            this.btnConfigSp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnConfigSp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConfigSp.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConfigSp.ForeColor = System.Drawing.Color.White;
            this.btnConfigSp.Location = new System.Drawing.Point(11, 24);
            this.btnConfigSp.Name = "btnConfigSp";
            this.btnConfigSp.Size = new System.Drawing.Size(94, 23);
            this.btnConfigSp.TabIndex = 10;
            this.btnConfigSp.Text = "Configurações";
            this.btnConfigSp.UseVisualStyleBackColor = false;
            this.btnConfigSp.Click += new System.EventHandler(this.btnConfigSp_Click);
            // 
            // bgWork
            // 
            this.bgWork.WorkerReportsProgress = true;
            this.bgWork.WorkerSupportsCancellation = true;
            this.bgWork.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWork_DoWork);
            this.bgWork.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgWork_ProgressChanged);
            this.bgWork.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWork_RunWorkerCompleted);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(189, 15);
            this.label1.TabIndex = 6;
            this.label1.Text = "NFS-e SP - Portal Nota do Milhão";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(524, 28);
            this.label2.TabIndex = 7;
            this.label2.Text = "Esse módulo é destinado para contadores da cidade de São Paulo/SP que desejam automatizar a consulta de NFS-es, NFTS-e e guias dos seus clientes.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(25)))), ((int)(((byte)(223)))));
            this.label3.Location = new System.Drawing.Point(201, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 15);
            this.label3.TabIndex = 8;
            this.label3.Text = "(Beta)";
            // 
            // NfseSp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(552, 169);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.gbxAddCompany);
            this.Controls.Add(this.gbxLogin);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "NfseSp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NFSe SP - Nota do Milhão (Beta)";
            this.Load += new System.EventHandler(this.NfseSp_Load);
            this.gbxLogin.ResumeLayout(false);
            this.gbxLogin.PerformLayout();
            this.panelLogin.ResumeLayout(false);
            this.panelLogin.PerformLayout();
            this.gbxAddCompany.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbxLogin;
        private System.Windows.Forms.TextBox txtCnpjLogin;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblCnpj;
        private System.Windows.Forms.GroupBox gbxAddCompany;
        private System.Windows.Forms.Label lblUpdateUser;
        private System.Windows.Forms.Button btnGuiasManual;
        private System.ComponentModel.BackgroundWorker bgWork;
        private System.Windows.Forms.Button btnConfigComp;
        private System.Windows.Forms.Button btnDownloadManual;
        private System.Windows.Forms.Button btnConfigSp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ProgressBar pbLogin;
        private System.Windows.Forms.Panel panelLogin;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rbtnCertificate;
        private System.Windows.Forms.RadioButton rbtnUserPassword;
        private System.Windows.Forms.Button btnChangeCertPath;
    }
}
