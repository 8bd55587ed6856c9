namespace CofreWinForm.DownloadCenter.Forms
{
    partial class ViewerEquipamentSat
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewerEquipamentSat));
            this.lblStatus = new System.Windows.Forms.Label();
            this.dataGridListDetailsEquip = new System.Windows.Forms.DataGridView();
            this.btnRestartSearchSat = new System.Windows.Forms.Button();
            this.labelWarning = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridListDetailsEquip)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblStatus.Location = new System.Drawing.Point(0, 12);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(35, 13);
            this.lblStatus.TabIndex = 52;
            this.lblStatus.Text = "label1";
            // 
            // dataGridListDetailsEquip
            // 
            this.dataGridListDetailsEquip.BackgroundColor = System.Drawing.Color.White;
            this.dataGridListDetailsEquip.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridListDetailsEquip.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridListDetailsEquip.Location = new System.Drawing.Point(3, 32);
            this.dataGridListDetailsEquip.MaximumSize = new System.Drawing.Size(576, 162);
            this.dataGridListDetailsEquip.MinimumSize = new System.Drawing.Size(576, 162);
            this.dataGridListDetailsEquip.Name = "dataGridListDetailsEquip";
            this.dataGridListDetailsEquip.ReadOnly = true;
            this.dataGridListDetailsEquip.Size = new System.Drawing.Size(576, 162);
            this.dataGridListDetailsEquip.TabIndex = 53;
            // 
            // btnRestartSearchSat
            // 
            this.btnRestartSearchSat.BackColor = System.Drawing.Color.White;
            this.btnRestartSearchSat.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRestartSearchSat.FlatAppearance.BorderSize = 0;
            this.btnRestartSearchSat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRestartSearchSat.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Underline);
            this.btnRestartSearchSat.ForeColor = System.Drawing.Color.Black;
            this.btnRestartSearchSat.Location = new System.Drawing.Point(474, 7);
            this.btnRestartSearchSat.Margin = new System.Windows.Forms.Padding(0);
            this.btnRestartSearchSat.Name = "btnRestartSearchSat";
            this.btnRestartSearchSat.Size = new System.Drawing.Size(104, 22);
            this.btnRestartSearchSat.TabIndex = 54;
            this.btnRestartSearchSat.Text = "Resetar Consulta";
            this.btnRestartSearchSat.UseVisualStyleBackColor = false;
            this.btnRestartSearchSat.Click += new System.EventHandler(this.btnRestartSearchSat_Click);
            // 
            // labelWarning
            // 
            this.labelWarning.AutoSize = true;
            this.labelWarning.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelWarning.Location = new System.Drawing.Point(0, 41);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new System.Drawing.Size(257, 13);
            this.labelWarning.TabIndex = 55;
            this.labelWarning.Text = "Certificado de Procuração configurado com sucesso.";
            // 
            // ViewerEquipamentSat
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(583, 204);
            this.Controls.Add(this.labelWarning);
            this.Controls.Add(this.btnRestartSearchSat);
            this.Controls.Add(this.dataGridListDetailsEquip);
            this.Controls.Add(this.lblStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewerEquipamentSat";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Visualizar Equipamentos - SAT";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridListDetailsEquip)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.DataGridView dataGridListDetailsEquip;
        private System.Windows.Forms.Button btnRestartSearchSat;
        private System.Windows.Forms.Label labelWarning;
    }
}
