/*
 * Edits the São Paulo portal's monthly job for all saved logins at once. On open, it shows the
 * values of the first stored login. On save, it checks that a folder is given, then writes the
 * same folder, day and switches into every login's config. The list of companies stored for each
 * login is left as it was.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter.NfseSp
{
    /// <summary>
    /// General settings of the São Paulo portal's monthly job, for every saved login: the folder
    /// the files go to, the day of the month it runs, and whether it downloads the files and the
    /// guides.
    /// </summary>
    public class ConfigGeral : Form
    {
        /// <summary>
        /// Editable by hand or through btnChangePath; save only checks that it isn't empty.
        /// </summary>
        private readonly TextBox txtPathToSave = new TextBox { Left = 12, Top = 30, Width = 300 };
        private readonly Button btnChangePath = new Button { Left = 318, Top = 28, Width = 75, Text = "Alterar..." };
        /// <summary>
        /// Days 1 to 28 occur in every month.
        /// </summary>
        private readonly NumericUpDown numDayOfProcessing = new NumericUpDown { Left = 12, Top = 80, Width = 60, Minimum = 1, Maximum = 28 };
        private readonly CheckBox cbxAutomaticProcessing = new CheckBox { Left = 12, Top = 110, Width = 380, Text = "Baixar os arquivos de NFS-e/NFTS todo mês" };
        private readonly CheckBox cbxAutomaticGuideProcessing = new CheckBox { Left = 12, Top = 135, Width = 380, Text = "Baixar as guias de ISS todo mês" };
        private readonly Button btnSave = new Button { Left = 318, Top = 165, Width = 75, Text = "Salvar" };

        public ConfigGeral()
        {
            Text = "Configurações NFS-e SP";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(405, 200);
            Controls.AddRange(new Control[]
            {
                new Label { Left = 12, Top = 12, AutoSize = true, Text = "Pasta onde salvar os arquivos" }, txtPathToSave, btnChangePath,
                new Label { Left = 12, Top = 62, AutoSize = true, Text = "Dia do mês para o download" }, numDayOfProcessing,
                cbxAutomaticProcessing, cbxAutomaticGuideProcessing, btnSave
            });
            btnChangePath.Click += btnChangePath_Click;
            btnSave.Click += btnSave_Click;

            // An empty procurator asks for every login; with none stored, the fields keep their
            // defaults.
            var config = DownloadData.GetConfigAllOrByProcurator("").FirstOrDefault();
            if (config != null)
            {
                txtPathToSave.Text = config.PathToSave;
                // Clamps the stored day so Value stays in range, which would otherwise throw; e.g.
                // 31 shows as 28 and 0 shows as 1.
                numDayOfProcessing.Value = Math.Max(numDayOfProcessing.Minimum, Math.Min(numDayOfProcessing.Maximum, config.DayOfProcessing));
                cbxAutomaticProcessing.Checked = config.AutomaticProcessing;
                cbxAutomaticGuideProcessing.Checked = config.AutomaticGuideProcessing;
            }
        }

        private void btnChangePath_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current path and is disposed when the block ends.
            using (var dialog = new FolderBrowserDialog { SelectedPath = txtPathToSave.Text })
            {
                // Cancelling leaves the path unchanged.
                if (dialog.ShowDialog() == DialogResult.OK)
                    txtPathToSave.Text = dialog.SelectedPath;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Only an empty path is refused; a folder that doesn't exist passes this check.
            if (string.IsNullOrEmpty(txtPathToSave.Text))
            {
                MessageBox.Show("Informe a pasta onde salvar os arquivos.");
                return;
            }

            // A null company list keeps the companies stored for each login.
            foreach (var config in DownloadData.GetConfigAllOrByProcurator(""))
            {
                // The same four values overwrite every login's own values.
                config.PathToSave = txtPathToSave.Text;
                config.DayOfProcessing = (int)numDayOfProcessing.Value;
                config.AutomaticProcessing = cbxAutomaticProcessing.Checked;
                config.AutomaticGuideProcessing = cbxAutomaticGuideProcessing.Checked;
                DownloadData.InsertOrUpdateConfigNfseSp(config, null);
            }
            MessageBox.Show("As Configurações foram salvas com sucesso!");
            Close();
        }
    }
}
