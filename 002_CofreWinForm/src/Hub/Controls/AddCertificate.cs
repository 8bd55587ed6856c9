/*
 * Dialog that takes a .pfx/.p12 path and its password and passes them to
 * Certificate.AddCertificateFromFile. When IsHub is set, it then looks up the certificate that was
 * just added and registers it through HubService. It closes with DialogResult.OK only when every
 * step succeeds.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CofreWinForm.DownloadCenter;
using CofreWinForm.Hub.Helper;

namespace CofreWinForm.Hub.Controls
{
    /// <summary>
    /// Adds a certificate file (.pfx/.p12) with its password to the download centre and, for the
    /// Hub, registers it with the Hub (HubService.AddCertificateHub).
    /// </summary>
    public class AddCertificate : Form
    {
        private TextBox txtFile;
        private Button btnSearchFile;
        private TextBox txtPassword;
        private CheckBox cbProcuration;
        private Button btnSave;

        private bool IsHub { get; }

        public AddCertificate(bool isHub)
        {
            IsHub = isHub;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            txtFile = new TextBox { ReadOnly = true, Width = 260 };
            btnSearchFile = new Button { Text = "Procurar...", AutoSize = true };
            txtPassword = new TextBox { UseSystemPasswordChar = true, Width = 150 };
            cbProcuration = new CheckBox { Text = "Cert. de Procuração", AutoSize = true };
            btnSave = new Button { Text = "Salvar", AutoSize = true };
            btnSearchFile.Click += btnSearchFile_Click;
            btnSave.Click += btnSave_Click;

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            panel.Controls.Add(new Label { Text = "Certificado digital:", AutoSize = true });
            panel.Controls.Add(txtFile);
            panel.Controls.Add(btnSearchFile);
            panel.Controls.Add(new Label { Text = "Senha do certificado:", AutoSize = true });
            panel.Controls.Add(txtPassword);
            panel.Controls.Add(cbProcuration);
            panel.Controls.Add(btnSave);
            Controls.Add(panel);
            AcceptButton = btnSave;
            Text = "Adicionar certificado";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(300, 280);
        }

        private void btnSearchFile_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Certificado digital (*.pfx;*.p12)|*.pfx;*.p12" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    txtFile.Text = dialog.FileName;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // These are the CNPJs listed before the add. Afterwards, the new certificate is picked
            // out as the one whose CNPJ is not among them.
            var before = Certificate.ListAllCertificatesData.Select(i => i.CNPJ).ToList();
            if (!Certificate.AddCertificateFromFile(txtFile.Text, txtPassword.Text, cbProcuration.Checked, out var message))
            {
                MessageBox.Show(message);
                return;
            }

            if (IsHub)
            {
                // First needs the add to have produced a CNPJ that was absent before. If the Hub
                // call then fails, the local add has already happened and the dialog stays open.
                var certificate = Certificate.ListAllCertificatesData.First(i => !before.Contains(i.CNPJ));
                var returnJson = HubService.AddCertificateHub(certificate);
                if (!returnJson.Success)
                {
                    MessageBox.Show(returnJson.Message);
                    return;
                }
            }

            // The success text shown here is the message returned by AddCertificateFromFile, not a
            // message from the Hub.
            MessageBox.Show(message);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
