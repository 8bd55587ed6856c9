namespace CofreWinForm.DownloadCenter.NfseSp
{
    partial class ConfigCompanies
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigCompanies));
            this.gbxCompanys = new System.Windows.Forms.GroupBox();
            this.lblUpdateCompany = new System.Windows.Forms.Label();
            this.lblSelectAll = new System.Windows.Forms.Label();
            this.lblExportExcel = new System.Windows.Forms.Label();
            this.lblUpdateUser = new System.Windows.Forms.Label();
            this.btnConfigCompany = new System.Windows.Forms.Button();
            this.lbWaitLabel = new System.Windows.Forms.Label();
            this.btnSearchCompany = new System.Windows.Forms.Button();
            this.txtSearchCompany = new System.Windows.Forms.TextBox();
            this.lblCountCompanys = new System.Windows.Forms.Label();
            this.dataGridCompanys = new System.Windows.Forms.DataGridView();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.bgWork = new System.ComponentModel.BackgroundWorker();
            this.gbxCompanys.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridCompanys)).BeginInit();
            this.SuspendLayout();
            // 
            // gbxCompanys
            // 
            this.gbxCompanys.AutoSize = true;
            this.gbxCompanys.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbxCompanys.Controls.Add(this.lblUpdateCompany);
            this.gbxCompanys.Controls.Add(this.lblSelectAll);
            this.gbxCompanys.Controls.Add(this.lblExportExcel);
            this.gbxCompanys.Controls.Add(this.lblUpdateUser);
            this.gbxCompanys.Controls.Add(this.btnConfigCompany);
            this.gbxCompanys.Controls.Add(this.lbWaitLabel);
            this.gbxCompanys.Controls.Add(this.btnSearchCompany);
            this.gbxCompanys.Controls.Add(this.txtSearchCompany);
            this.gbxCompanys.Controls.Add(this.lblCountCompanys);
            this.gbxCompanys.Controls.Add(this.dataGridCompanys);
            this.gbxCompanys.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbxCompanys.Location = new System.Drawing.Point(3, 57);
            this.gbxCompanys.MaximumSize = new System.Drawing.Size(531, 548);
            this.gbxCompanys.MinimumSize = new System.Drawing.Size(531, 548);
            this.gbxCompanys.Name = "gbxCompanys";
            this.gbxCompanys.Size = new System.Drawing.Size(531, 548);
            this.gbxCompanys.TabIndex = 2;
            this.gbxCompanys.TabStop = false;
            this.gbxCompanys.Text = "Empresas Cadastradas";
            // 
            // lblUpdateCompany
            // 
            this.lblUpdateCompany.AutoSize = true;
            this.lblUpdateCompany.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblUpdateCompany.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUpdateCompany.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblUpdateCompany.Location = new System.Drawing.Point(243, 43);
            this.lblUpdateCompany.Name = "lblUpdateCompany";
            this.lblUpdateCompany.Size = new System.Drawing.Size(103, 13);
            this.lblUpdateCompany.TabIndex = 18;
            this.lblUpdateCompany.Text = "Atualizar Empresas";
            this.lblUpdateCompany.Click += new System.EventHandler(this.lblUpdateCompany_Click);
            // 
            // lblSelectAll
            // 
            this.lblSelectAll.AutoSize = true;
            this.lblSelectAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSelectAll.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectAll.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblSelectAll.Location = new System.Drawing.Point(9, 512);
            this.lblSelectAll.Name = "lblSelectAll";
            this.lblSelectAll.Size = new System.Drawing.Size(94, 13);
            this.lblSelectAll.TabIndex = 17;
            this.lblSelectAll.Text = "Desmarcar Todos";
            this.lblSelectAll.Click += new System.EventHandler(this.lblSelectAll_Click);
            // 
            // lblExportExcel
            // 
            this.lblExportExcel.AutoSize = true;
            this.lblExportExcel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblExportExcel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExportExcel.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblExportExcel.Location = new System.Drawing.Point(352, 43);
            this.lblExportExcel.Name = "lblExportExcel";
            this.lblExportExcel.Size = new System.Drawing.Size(78, 13);
            this.lblExportExcel.TabIndex = 16;
            this.lblExportExcel.Text = "Exportar Excel";
            this.lblExportExcel.Click += new System.EventHandler(this.lblExportExcel_Click);
            // 
            // lblUpdateUser
            // 
            this.lblUpdateUser.AutoSize = true;
            this.lblUpdateUser.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblUpdateUser.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUpdateUser.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblUpdateUser.Location = new System.Drawing.Point(436, 43);
            this.lblUpdateUser.Name = "lblUpdateUser";
            this.lblUpdateUser.Size = new System.Drawing.Size(89, 13);
            this.lblUpdateUser.TabIndex = 15;
            this.lblUpdateUser.Text = "Limpar Pesquisa";
            this.lblUpdateUser.Click += new System.EventHandler(this.lblUpdateUser_Click);
            // 
            // btnConfigCompany
            // 
            this.btnConfigCompany.BackColor = System.Drawing.Color.White;
            this.btnConfigCompany.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnConfigCompany.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConfigCompany.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConfigCompany.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnConfigCompany.Location = new System.Drawing.Point(7, 43);
            this.btnConfigCompany.Name = "btnConfigCompany";
            this.btnConfigCompany.Size = new System.Drawing.Size(144, 23);
            this.btnConfigCompany.TabIndex = 11;
            this.btnConfigCompany.Text = "Configurar Selecionados";
            this.btnConfigCompany.UseVisualStyleBackColor = false;
            this.btnConfigCompany.Visible = false;
            this.btnConfigCompany.Click += new System.EventHandler(this.btnConfigCompany_Click);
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
            this.lbWaitLabel.Location = new System.Drawing.Point(207, 101);
            this.lbWaitLabel.Name = "lbWaitLabel";
            this.lbWaitLabel.Size = new System.Drawing.Size(105, 29);
            this.lbWaitLabel.TabIndex = 6;
            this.lbWaitLabel.Text = "Carregando";
            this.lbWaitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnSearchCompany
            // 
            this.btnSearchCompany.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(25)))), ((int)(((byte)(223)))));
            this.btnSearchCompany.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSearchCompany.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearchCompany.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSearchCompany.ForeColor = System.Drawing.Color.White;
            this.btnSearchCompany.Location = new System.Drawing.Point(450, 17);
            this.btnSearchCompany.Name = "btnSearchCompany";
            this.btnSearchCompany.Size = new System.Drawing.Size(75, 23);
            this.btnSearchCompany.TabIndex = 3;
            this.btnSearchCompany.Text = "Pesquisar";
            this.btnSearchCompany.UseVisualStyleBackColor = false;
            this.btnSearchCompany.Click += new System.EventHandler(this.btnSearchCompany_Click);
            // 
            // txtSearchCompany
            // 
            this.txtSearchCompany.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(239)))), ((int)(((byte)(248)))));
            this.txtSearchCompany.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearchCompany.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSearchCompany.Location = new System.Drawing.Point(8, 19);
            this.txtSearchCompany.Name = "txtSearchCompany";
            this.txtSearchCompany.Size = new System.Drawing.Size(437, 15);
            this.txtSearchCompany.TabIndex = 5;
            // 
            // lblCountCompanys
            // 
            this.lblCountCompanys.AutoSize = true;
            this.lblCountCompanys.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountCompanys.Location = new System.Drawing.Point(235, 514);
            this.lblCountCompanys.Name = "lblCountCompanys";
            this.lblCountCompanys.Size = new System.Drawing.Size(130, 13);
            this.lblCountCompanys.TabIndex = 4;
            this.lblCountCompanys.Text = "0 Empresas Cadastradas";
            // 
            // dataGridCompanys
            // 
            this.dataGridCompanys.AllowUserToAddRows = false;
            this.dataGridCompanys.BackgroundColor = System.Drawing.Color.White;
            this.dataGridCompanys.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridCompanys.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridCompanys.Location = new System.Drawing.Point(7, 72);
            this.dataGridCompanys.Name = "dataGridCompanys";
            this.dataGridCompanys.Size = new System.Drawing.Size(518, 436);
            this.dataGridCompanys.TabIndex = 3;
            this.dataGridCompanys.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridCompanys_CellContentClick);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 26);
            this.label2.MaximumSize = new System.Drawing.Size(524, 0);
            this.label2.MinimumSize = new System.Drawing.Size(524, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(524, 0);
            this.label2.TabIndex = 9;
            this.label2.Text = "Adicione ou remova as empresas para download de NFS-e, NFTS-e e Guias";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(158, 15);
            this.label1.TabIndex = 8;
            this.label1.Text = "Configurações de Empresas";
            // 
            // bgWork
            // 
            this.bgWork.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWork_DoWork);
            this.bgWork.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWork_RunWorkerCompleted);
            // 
            // ConfigCompanies
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(541, 591);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.gbxCompanys);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(557, 630);
            this.MinimumSize = new System.Drawing.Size(557, 630);
            this.Name = "ConfigCompanies";
            this.Text = "ConfigCompanies";
            this.Load += new System.EventHandler(this.ConfigCompanies_Load);
            this.gbxCompanys.ResumeLayout(false);
            this.gbxCompanys.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridCompanys)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbxCompanys;
        private System.Windows.Forms.Button btnConfigCompany;
        private System.Windows.Forms.Label lbWaitLabel;
        private System.Windows.Forms.Button btnSearchCompany;
        private System.Windows.Forms.TextBox txtSearchCompany;
        private System.Windows.Forms.Label lblCountCompanys;
        private System.Windows.Forms.DataGridView dataGridCompanys;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.BackgroundWorker bgWork;
        private System.Windows.Forms.Label lblUpdateUser;
        private System.Windows.Forms.Label lblExportExcel;
        private System.Windows.Forms.Label lblSelectAll;
        private System.Windows.Forms.Label lblUpdateCompany;
    }
}
