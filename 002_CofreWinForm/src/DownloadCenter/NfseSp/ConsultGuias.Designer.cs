namespace CofreWinForm.DownloadCenter.NfseSp
{
    partial class ConsultGuias
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbWaitLabel;
        private System.Windows.Forms.DataGridView dataGridCompanys;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbListClients;
        private System.Windows.Forms.Button btnConsult;
        private System.Windows.Forms.ComboBox cbYearConsult;
        private System.Windows.Forms.ComboBox cbMonthConsult;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rbGuiasPendentes;
        private System.Windows.Forms.RadioButton rbGuiasQuitadas;
        private System.Windows.Forms.RadioButton rbGuiasCanceladas;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.ComponentModel.BackgroundWorker bgWork;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblMessageStatus;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblExpExcel;
        private System.Windows.Forms.Button downloadallguides;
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConsultGuias));
            this.lbWaitLabel = new System.Windows.Forms.Label();
            this.dataGridCompanys = new System.Windows.Forms.DataGridView();
            this.label1 = new System.Windows.Forms.Label();
            this.cbListClients = new System.Windows.Forms.ComboBox();
            this.btnConsult = new System.Windows.Forms.Button();
            this.cbYearConsult = new System.Windows.Forms.ComboBox();
            this.cbMonthConsult = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.rbGuiasPendentes = new System.Windows.Forms.RadioButton();
            this.rbGuiasQuitadas = new System.Windows.Forms.RadioButton();
            this.rbGuiasCanceladas = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.bgWork = new System.ComponentModel.BackgroundWorker();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblExpExcel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblMessageStatus = new System.Windows.Forms.Label();
            this.downloadallguides = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridCompanys)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbWaitLabel
            // 
            this.lbWaitLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbWaitLabel.BackColor = System.Drawing.Color.White;
            this.lbWaitLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lbWaitLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Bold);
            this.lbWaitLabel.ForeColor = System.Drawing.SystemColors.InfoText;
            this.lbWaitLabel.Image = global::CofreWinForm.Properties.Resources.ajax_loader;
            this.lbWaitLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbWaitLabel.Location = new System.Drawing.Point(717, 4);
            this.lbWaitLabel.Name = "lbWaitLabel";
            this.lbWaitLabel.Size = new System.Drawing.Size(27, 29);
            this.lbWaitLabel.TabIndex = 8;
            this.lbWaitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbWaitLabel.Visible = false;
            // 
            // dataGridCompanys
            // 
            this.dataGridCompanys.AllowUserToAddRows = false;
            this.dataGridCompanys.BackgroundColor = System.Drawing.Color.White;
            this.dataGridCompanys.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridCompanys.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridCompanys.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dataGridCompanys.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridCompanys.GridColor = System.Drawing.SystemColors.ControlText;
            this.dataGridCompanys.Location = new System.Drawing.Point(0, 0);
            this.dataGridCompanys.Name = "dataGridCompanys";
            this.dataGridCompanys.ReadOnly = true;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridCompanys.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridCompanys.Size = new System.Drawing.Size(762, 343);
            this.dataGridCompanys.TabIndex = 7;
            this.dataGridCompanys.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridCompanys_CellContentClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label1.Location = new System.Drawing.Point(5, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(145, 25);
            this.label1.TabIndex = 9;
            this.label1.Text = "Consultar Guias";
            // 
            // cbListClients
            // 
            this.cbListClients.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.cbListClients.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbListClients.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbListClients.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbListClients.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbListClients.FormattingEnabled = true;
            this.cbListClients.Location = new System.Drawing.Point(13, 91);
            this.cbListClients.Name = "cbListClients";
            this.cbListClients.Size = new System.Drawing.Size(601, 21);
            this.cbListClients.TabIndex = 10;
            // 
            // btnConsult
            // 
            this.btnConsult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConsult.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(25)))), ((int)(((byte)(223)))));
            this.btnConsult.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnConsult.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConsult.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConsult.ForeColor = System.Drawing.Color.White;
            this.btnConsult.Location = new System.Drawing.Point(620, 91);
            this.btnConsult.Name = "btnConsult";
            this.btnConsult.Size = new System.Drawing.Size(75, 23);
            this.btnConsult.TabIndex = 11;
            this.btnConsult.Text = "Consultar";
            this.btnConsult.UseVisualStyleBackColor = false;
            this.btnConsult.Click += new System.EventHandler(this.btnConsult_Click);
            // 
            // cbYearConsult
            // 
            this.cbYearConsult.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbYearConsult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbYearConsult.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbYearConsult.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbYearConsult.FormattingEnabled = true;
            this.cbYearConsult.Location = new System.Drawing.Point(79, 49);
            this.cbYearConsult.Name = "cbYearConsult";
            this.cbYearConsult.Size = new System.Drawing.Size(60, 21);
            this.cbYearConsult.TabIndex = 20;
            // 
            // cbMonthConsult
            // 
            this.cbMonthConsult.BackColor = System.Drawing.Color.FromArgb(237, 239, 248);
            this.cbMonthConsult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMonthConsult.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbMonthConsult.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbMonthConsult.FormattingEnabled = true;
            this.cbMonthConsult.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12"});
            this.cbMonthConsult.Location = new System.Drawing.Point(13, 49);
            this.cbMonthConsult.Name = "cbMonthConsult";
            this.cbMonthConsult.Size = new System.Drawing.Size(60, 21);
            this.cbMonthConsult.TabIndex = 19;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label3.Location = new System.Drawing.Point(10, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 13);
            this.label3.TabIndex = 21;
            this.label3.Text = "Empresa";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label4.Location = new System.Drawing.Point(158, 35);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 13);
            this.label4.TabIndex = 25;
            this.label4.Text = "Status da Guia";
            // 
            // rbGuiasPendentes
            // 
            this.rbGuiasPendentes.AutoSize = true;
            this.rbGuiasPendentes.Checked = true;
            this.rbGuiasPendentes.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.rbGuiasPendentes.Location = new System.Drawing.Point(159, 52);
            this.rbGuiasPendentes.Name = "rbGuiasPendentes";
            this.rbGuiasPendentes.Size = new System.Drawing.Size(76, 17);
            this.rbGuiasPendentes.TabIndex = 26;
            this.rbGuiasPendentes.TabStop = true;
            this.rbGuiasPendentes.Text = "Pendentes";
            this.rbGuiasPendentes.UseVisualStyleBackColor = true;
            // 
            // rbGuiasQuitadas
            // 
            this.rbGuiasQuitadas.AutoSize = true;
            this.rbGuiasQuitadas.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.rbGuiasQuitadas.Location = new System.Drawing.Point(241, 53);
            this.rbGuiasQuitadas.Name = "rbGuiasQuitadas";
            this.rbGuiasQuitadas.Size = new System.Drawing.Size(67, 17);
            this.rbGuiasQuitadas.TabIndex = 27;
            this.rbGuiasQuitadas.Text = "Quitadas";
            this.rbGuiasQuitadas.UseVisualStyleBackColor = true;
            // 
            // rbGuiasCanceladas
            // 
            this.rbGuiasCanceladas.AutoSize = true;
            this.rbGuiasCanceladas.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.rbGuiasCanceladas.Location = new System.Drawing.Point(314, 53);
            this.rbGuiasCanceladas.Name = "rbGuiasCanceladas";
            this.rbGuiasCanceladas.Size = new System.Drawing.Size(81, 17);
            this.rbGuiasCanceladas.TabIndex = 28;
            this.rbGuiasCanceladas.Text = "Canceladas";
            this.rbGuiasCanceladas.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 7.25F);
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(11, 34);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(25, 12);
            this.label5.TabIndex = 30;
            this.label5.Text = "Mês:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 7.25F);
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(77, 35);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(25, 12);
            this.label6.TabIndex = 29;
            this.label6.Text = "Ano:";
            // 
            // bgWork
            // 
            this.bgWork.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWork_DoWork);
            this.bgWork.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWork_RunWorkerCompleted);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblExpExcel);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.lblMessageStatus);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lbWaitLabel);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.btnConsult);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.cbListClients);
            this.panel1.Controls.Add(this.rbGuiasCanceladas);
            this.panel1.Controls.Add(this.cbMonthConsult);
            this.panel1.Controls.Add(this.rbGuiasQuitadas);
            this.panel1.Controls.Add(this.cbYearConsult);
            this.panel1.Controls.Add(this.rbGuiasPendentes);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.downloadallguides);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(762, 120);
            this.panel1.TabIndex = 0;
            // 
            // lblExpExcel
            // 
            this.lblExpExcel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExpExcel.AutoSize = true;
            this.lblExpExcel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblExpExcel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Underline);
            this.lblExpExcel.Location = new System.Drawing.Point(701, 99);
            this.lblExpExcel.Name = "lblExpExcel";
            this.lblExpExcel.Size = new System.Drawing.Size(56, 13);
            this.lblExpExcel.TabIndex = 55;
            this.lblExpExcel.Text = "Exp. Excel";
            this.lblExpExcel.Click += new System.EventHandler(this.lblExpExcel_Click);
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.White;
            this.label7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label7.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label7.Location = new System.Drawing.Point(193, 2);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(42, 31);
            this.label7.TabIndex = 32;
            this.label7.Text = "Status";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMessageStatus
            // 
            this.lblMessageStatus.BackColor = System.Drawing.Color.White;
            this.lblMessageStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblMessageStatus.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessageStatus.ForeColor = System.Drawing.Color.Black;
            this.lblMessageStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMessageStatus.Location = new System.Drawing.Point(238, 2);
            this.lblMessageStatus.Name = "lblMessageStatus";
            this.lblMessageStatus.Size = new System.Drawing.Size(473, 31);
            this.lblMessageStatus.TabIndex = 31;
            this.lblMessageStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // downloadallguides
            // 
            this.downloadallguides.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.downloadallguides.BackColor = System.Drawing.Color.Green;
            this.downloadallguides.Cursor = System.Windows.Forms.Cursors.Hand;
            this.downloadallguides.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.downloadallguides.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.downloadallguides.ForeColor = System.Drawing.Color.White;
            this.downloadallguides.Location = new System.Drawing.Point(401, 49);
            this.downloadallguides.Name = "downloadallguides";
            this.downloadallguides.Size = new System.Drawing.Size(80, 23);
            this.downloadallguides.TabIndex = 56;
            this.downloadallguides.Text = "Baixar Todas";
            this.downloadallguides.UseVisualStyleBackColor = false;
            this.downloadallguides.Visible = false;
            this.downloadallguides.Click += new System.EventHandler(this.BtnDownloadAllGuides);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.dataGridCompanys);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 120);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(762, 343);
            this.panel2.TabIndex = 1;
            // 
            // ConsultGuias
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(762, 463);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(778, 502);
            this.Name = "ConsultGuias";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Consultar Guias";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridCompanys)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
