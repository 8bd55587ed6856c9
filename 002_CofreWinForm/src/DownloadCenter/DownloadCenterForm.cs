/*
 * Builds the download centre window in code and connects its certificate buttons to DownloadData
 * and Certificate. The constructor first builds the controls, then fills the certificate grid,
 * then adds the Hub tab and the NFS-e SP button. Each button handler finds the chosen certificate
 * by reading every certificate again and matching the hidden ID in the grid's first column. A
 * one-second timer calls RefreshDownloadStatus, which copies the shared download status into the
 * bottom label. The timer stops when the form closes.
 */
using CofreWinForm.DownloadCenter.Forms;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// Main window of the download centre: the registered certificates (add, remove, SAT
    /// equipment and settings of the selected one), the settings screen and the download status line. The Hub
    /// grid, the NFS-e SP portal screens and the download status come from the other parts of this
    /// class.
    /// </summary>
    public partial class DownloadCenterForm : Form
    {
        private TabControl tabControl;
        private TabPage tabCertificates;
        private TabPage tabConfiguration;
        private DataGridView dataGridCertificates;
        private TextBox txtCertificatePassword;
        private CheckBox cbProcuration;
        private Button btnAddCertificate;
        private Button btnRemoveCertificate;
        private Button btnEquipamentSat;
        private Button btnCertificateSettings;
        private FlowLayoutPanel panelButtons;
        private Label lbStatus;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so RefreshDownloadStatus can set
        /// lbStatus.Text directly.
        /// </summary>
        private Timer timerStatus;

        public DownloadCenterForm()
        {
            // Must run before BindingCertificates, because dataGridCertificates stays null until
            // InitializeComponent creates it.
            InitializeComponent();
            BindingCertificates();
            AddingHubTab();
            AddingNfseSpButton();
        }

        partial void AddingHubTab();

        partial void AddingNfseSpButton();

        partial void RefreshDownloadStatus();

        /// <summary>
        /// Docking is laid out from the last control in Controls to the first. lbStatus is added
        /// after tabControl, so it takes the bottom strip and tabControl fills the rest. In the
        /// same way, panelButtons takes the top of the tab before the grid fills what is left. The
        /// status timer starts here, and the FormClosed handler stops it.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl = new TabControl { Dock = DockStyle.Fill };
            tabCertificates = new TabPage("Certificados");
            tabConfiguration = new TabPage("Configurações");
            dataGridCertificates = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = Color.White
            };
            dataGridCertificates.DoubleBuffered(true);
            txtCertificatePassword = new TextBox { UseSystemPasswordChar = true, Width = 150 };
            cbProcuration = new CheckBox { Text = "Cert. de Procuração", AutoSize = true };
            btnAddCertificate = new Button { Text = "Adicionar certificado", AutoSize = true };
            btnRemoveCertificate = new Button { Text = "Remover certificado", AutoSize = true };
            btnEquipamentSat = new Button { Text = "Equipamentos SAT", AutoSize = true };
            btnCertificateSettings = new Button { Text = "Configurar", AutoSize = true };
            btnAddCertificate.Click += btnAddCertificate_Click;
            btnRemoveCertificate.Click += btnRemoveCertificate_Click;
            btnEquipamentSat.Click += btnEquipamentSat_Click;
            btnCertificateSettings.Click += btnCertificateSettings_Click;
            new ToolTip().SetToolTip(cbProcuration, MessageCenter.ResponseToolTip4);

            panelButtons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(3) };
            panelButtons.Controls.Add(new Label { Text = "Senha do certificado:", AutoSize = true, Margin = new Padding(3, 8, 3, 3) });
            panelButtons.Controls.AddRange(new Control[] { txtCertificatePassword, cbProcuration, btnAddCertificate, btnRemoveCertificate, btnEquipamentSat, btnCertificateSettings });
            tabCertificates.Controls.Add(dataGridCertificates);
            tabCertificates.Controls.Add(panelButtons);
            tabConfiguration.Controls.Add(new ConfigurationControl { Dock = DockStyle.Fill });
            tabControl.TabPages.Add(tabCertificates);
            tabControl.TabPages.Add(tabConfiguration);

            lbStatus = new Label { Dock = DockStyle.Bottom, Height = 22, TextAlign = ContentAlignment.MiddleLeft, BackColor = Color.FromArgb(237, 239, 248) };
            timerStatus = new Timer { Interval = 1000 };
            timerStatus.Tick += (sender, e) => RefreshDownloadStatus();
            timerStatus.Start();

            Controls.Add(tabControl);
            Controls.Add(lbStatus);
            Text = "NF-e IXVETEC - Central de Downloads";
            Size = new Size(820, 600);
            MinimumSize = new Size(640, 480);
            FormClosed += (sender, e) => timerStatus.Stop();
        }

        /// <summary>
        /// Lists the registered certificates with their CNPJ/CPF and expiry.
        /// </summary>
        internal void BindingCertificates()
        {
            // Column 0 must stay CertificateID, because SelectedCertificate reads Cells[0].
            // Procuracao shows "Sim" only for true; both false and null show "Não".
            dataGridCertificates.DataSource = DownloadData.ListingAllCertificates()
                .Select(i => new { i.CertificateID, i.CNPJ, Nome = i.CertName, Vencimento = i.ExpirationDate.ToShortDateString(), Procuracao = i.IsProcuration == true ? "Sim" : "Não" })
                .ToList();
            // Hides the ID column without removing it, so the value can still be read through
            // Cells[0].
            if (dataGridCertificates.Columns.Count > 0)
                dataGridCertificates.Columns[0].Visible = false;
        }

        private Certificate SelectedCertificate()
        {
            // CurrentRow is null when the grid has no rows. Callers then show their "select a
            // certificate" message.
            if (dataGridCertificates.CurrentRow == null)
                return null;

            var certificateId = Convert.ToInt32(dataGridCertificates.CurrentRow.Cells[0].Value);
            // The list is read from the database again, so the result reflects deletions made
            // since the last binding. If the row no longer exists, the result is null.
            return DownloadData.ListingAllCertificates().FirstOrDefault(i => i.CertificateID == certificateId);
        }

        private void btnAddCertificate_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Certificado digital (*.pfx;*.p12)|*.pfx;*.p12" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                // The message is shown whatever the outcome. The password box is always cleared,
                // and the grid is rebound so a new certificate appears.
                Certificate.AddCertificateFromFile(dialog.FileName, txtCertificatePassword.Text, cbProcuration.Checked, out var message);
                MessageBox.Show(message);
                txtCertificatePassword.Text = string.Empty;
                BindingCertificates();
            }
        }

        private void btnRemoveCertificate_Click(object sender, EventArgs e)
        {
            var certificate = SelectedCertificate();
            if (certificate == null)
            {
                MessageBox.Show(MessageCenter.MessageSelectCertificateRmove);
                return;
            }

            // The prompt shows the name and CNPJ. Any answer other than Yes leaves the certificate
            // in place.
            if (MessageBox.Show(string.Format(MessageCenter.MessageConfirmCertificateRmove, certificate.CertName, certificate.CNPJ), "Confirmação", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

            // Deletes only the certificate row. Rebinding then drops it from the grid.
            DownloadData.RemoveCertificate(certificate.CertificateID);
            BindingCertificates();
        }

        private void btnEquipamentSat_Click(object sender, EventArgs e)
        {
            var certificate = SelectedCertificate();
            if (certificate == null)
            {
                MessageBox.Show(MessageCenter.MessageSelectCertificateCnpj);
                return;
            }

            // The dialog is modal, owned by this form, and disposed when it closes.
            using (var viewer = new ViewerEquipamentSat(certificate.CNPJ) { StartPosition = FormStartPosition.CenterParent })
                viewer.ShowDialog(this);
        }

        private void btnCertificateSettings_Click(object sender, EventArgs e)
        {
            var certificate = SelectedCertificate();
            if (certificate == null)
            {
                MessageBox.Show(MessageCenter.MessageSelectCertificateCnpj);
                return;
            }

            using (var settings = new CertificateSettings(certificate) { StartPosition = FormStartPosition.CenterParent })
                settings.ShowDialog(this);
        }
    }
}
