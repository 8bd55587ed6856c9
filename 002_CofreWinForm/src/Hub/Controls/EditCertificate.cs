/*
 * Dialog that shows a certificate's e-mail and its five consult flags. On Save it writes the
 * user's choices straight into the Certificates object it was given. When IsHub is set, it also
 * sends that object to HubApi.UpInsertCertificate, and it closes with DialogResult.OK only on
 * success.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CofreWinForm.DownloadCenter;
using CofreWinForm.Hub.Helper;
using HubData.Data.General;
using HubData.Data.Internal;

namespace CofreWinForm.Hub.Controls
{
    /// <summary>
    /// Edits a registered certificate: the e-mail it sends to and which of its document consults
    /// are on; for the Hub, the change is sent to it (HubApi.UpInsertCertificate "update").
    /// </summary>
    public class EditCertificate : Form
    {
        private TextBox txtSendMail;
        private CheckBox cbNfe;
        private CheckBox cbCte;
        private CheckBox cbNfce;
        private CheckBox cbNfse;
        private CheckBox cbSat;
        private Button btnSave;

        /// <summary>
        /// Cnpj is used only in the header label and is never sent or written back.
        /// </summary>
        private string Cnpj { get; }
        private bool IsHub { get; }
        private Certificates Certificate { get; }

        public EditCertificate(string cnpj, bool isHub, Certificates certificate)
        {
            Cnpj = cnpj;
            IsHub = isHub;
            Certificate = certificate;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            txtSendMail = new TextBox { Width = 260, Text = Certificate.SendMail };
            cbNfe = Consult("NF-e", Certificate.Nfe);
            cbCte = Consult("CT-e", Certificate.Cte);
            cbNfce = Consult("NFC-e", Certificate.Nfce);
            cbNfse = Consult("NFS-e", Certificate.Nfse);
            cbSat = Consult("SAT", Certificate.Sat);
            btnSave = new Button { Text = "Salvar", AutoSize = true };
            btnSave.Click += btnSave_Click;

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            panel.Controls.Add(new Label { Text = $"{Certificate.Name} - {Cnpj}", AutoSize = true });
            panel.Controls.Add(new Label { Text = "E-mail:", AutoSize = true });
            panel.Controls.Add(txtSendMail);
            panel.Controls.Add(new Label { Text = "Consultar:", AutoSize = true });
            panel.Controls.AddRange(new Control[] { cbNfe, cbCte, cbNfce, cbNfse, cbSat, btnSave });
            Controls.Add(panel);
            AcceptButton = btnSave;
            Text = "Editar certificado";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(300, 330);
        }

        /// <summary>
        /// A document type the certificate has no consult for cannot be turned on here.
        /// </summary>
        private static CheckBox Consult(string text, Consult consult)
        {
            // A null consult gives a disabled, unchecked box; for example, a certificate with no
            // Sat consult shows SAT greyed out and off.
            return new CheckBox { Text = text, AutoSize = true, Enabled = consult != null, Checked = consult?.ActiveConsult ?? false };
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The object is changed in place before the Hub call. If the Hub rejects the change,
            // the caller's Certificates instance already holds the edits while the dialog stays
            // open.
            Certificate.SendMail = txtSendMail.Text;
            // These null checks match the disabled boxes: a document type with no consult is
            // skipped rather than created.
            if (Certificate.Nfe != null) Certificate.Nfe.ActiveConsult = cbNfe.Checked;
            if (Certificate.Cte != null) Certificate.Cte.ActiveConsult = cbCte.Checked;
            if (Certificate.Nfce != null) Certificate.Nfce.ActiveConsult = cbNfce.Checked;
            if (Certificate.Nfse != null) Certificate.Nfse.ActiveConsult = cbNfse.Checked;
            if (Certificate.Sat != null) Certificate.Sat.ActiveConsult = cbSat.Checked;

            if (IsHub)
            {
                var returnJson = HubApi.UpInsertCertificate(Certificate, "update");
                if (!returnJson.Success)
                {
                    MessageBox.Show(returnJson.Message);
                    return;
                }
            }

            MessageBox.Show(MessageCenter.MessageSaveSuccess);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
