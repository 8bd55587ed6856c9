namespace CofreWinForm
{
    partial class DownloadXmlForm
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
            this.groupOrder = new System.Windows.Forms.GroupBox();
            this.rbAllTheSame = new System.Windows.Forms.RadioButton();
            this.rbYearMonthDest = new System.Windows.Forms.RadioButton();
            this.rbYearMonthEmit = new System.Windows.Forms.RadioButton();
            this.rbDestYearMonth = new System.Windows.Forms.RadioButton();
            this.rbEmitYearMonth = new System.Windows.Forms.RadioButton();
            this.cbRenameXmlNumber = new System.Windows.Forms.CheckBox();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupOrder.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupOrder: each choice's Tag is the layout it stands for.
            // 
            this.groupOrder.Controls.Add(this.rbAllTheSame);
            this.groupOrder.Controls.Add(this.rbYearMonthDest);
            this.groupOrder.Controls.Add(this.rbYearMonthEmit);
            this.groupOrder.Controls.Add(this.rbDestYearMonth);
            this.groupOrder.Controls.Add(this.rbEmitYearMonth);
            this.groupOrder.Location = new System.Drawing.Point(12, 12);
            this.groupOrder.Name = "groupOrder";
            this.groupOrder.Size = new System.Drawing.Size(330, 150);
            this.groupOrder.Text = "Organizar os XML baixados em pastas";
            this.rbAllTheSame.AutoSize = true;
            this.rbAllTheSame.Checked = true;
            this.rbAllTheSame.Location = new System.Drawing.Point(12, 22);
            this.rbAllTheSame.Name = "rbAllTheSame";
            this.rbAllTheSame.Tag = XmlLib.EnumXMLOrderTypes.AllTheSame;
            this.rbAllTheSame.Text = "Todos na mesma pasta";
            this.rbYearMonthDest.AutoSize = true;
            this.rbYearMonthDest.Location = new System.Drawing.Point(12, 46);
            this.rbYearMonthDest.Name = "rbYearMonthDest";
            this.rbYearMonthDest.Tag = XmlLib.EnumXMLOrderTypes.NfeEmitNfeDest;
            this.rbYearMonthDest.Text = "Ano \\ Mês \\ CNPJ Destinatário";
            this.rbYearMonthEmit.AutoSize = true;
            this.rbYearMonthEmit.Location = new System.Drawing.Point(12, 70);
            this.rbYearMonthEmit.Name = "rbYearMonthEmit";
            this.rbYearMonthEmit.Tag = XmlLib.EnumXMLOrderTypes.NfeEmitNfeRem;
            this.rbYearMonthEmit.Text = "Ano \\ Mês \\ CNPJ Emitente";
            this.rbDestYearMonth.AutoSize = true;
            this.rbDestYearMonth.Location = new System.Drawing.Point(12, 94);
            this.rbDestYearMonth.Name = "rbDestYearMonth";
            this.rbDestYearMonth.Tag = XmlLib.EnumXMLOrderTypes.NfeDestNfeEmit;
            this.rbDestYearMonth.Text = "CNPJ Destinatário \\ Ano \\ Mês";
            this.rbEmitYearMonth.AutoSize = true;
            this.rbEmitYearMonth.Location = new System.Drawing.Point(12, 118);
            this.rbEmitYearMonth.Name = "rbEmitYearMonth";
            this.rbEmitYearMonth.Tag = XmlLib.EnumXMLOrderTypes.NfeRemNfeEmit;
            this.rbEmitYearMonth.Text = "CNPJ Emitente \\ Ano \\ Mês";
            this.cbRenameXmlNumber.AutoSize = true;
            this.cbRenameXmlNumber.Location = new System.Drawing.Point(14, 172);
            this.cbRenameXmlNumber.Name = "cbRenameXmlNumber";
            this.cbRenameXmlNumber.Text = "Nomear os arquivos pelo número da nota";
            this.btnDownload.Location = new System.Drawing.Point(186, 204);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(75, 26);
            this.btnDownload.Text = "Baixar";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            this.btnCancel.Location = new System.Drawing.Point(267, 204);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // DownloadXmlForm
            // 
            this.AcceptButton = this.btnDownload;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(354, 242);
            this.Controls.Add(this.groupOrder);
            this.Controls.Add(this.cbRenameXmlNumber);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadXmlForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Baixar XML";
            this.groupOrder.ResumeLayout(false);
            this.groupOrder.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox groupOrder;
        private System.Windows.Forms.RadioButton rbAllTheSame;
        private System.Windows.Forms.RadioButton rbYearMonthDest;
        private System.Windows.Forms.RadioButton rbYearMonthEmit;
        private System.Windows.Forms.RadioButton rbDestYearMonth;
        private System.Windows.Forms.RadioButton rbEmitYearMonth;
        private System.Windows.Forms.CheckBox cbRenameXmlNumber;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.Button btnCancel;
    }
}
