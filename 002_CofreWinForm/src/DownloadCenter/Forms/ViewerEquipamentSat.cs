using CofreWinForm.DownloadCenter.Helper.Sat_Services;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter.Forms
{
    public partial class ViewerEquipamentSat : Form
    {
        /// <summary>
        /// Registro da empresa.
        /// </summary>
        public string Cnpj { get; set; }

        /// <summary>
        /// The timer reloads the grid every 20 seconds. It is stopped and disposed with the form.
        /// </summary>
        private System.Windows.Forms.Timer _timerBindRefresh;

        public ViewerEquipamentSat()
        {
            this.InitializeComponent();
            // DoubleBuffered here is an extension call that reduces flicker when the grid is
            // reloaded every 20 seconds.
            dataGridListDetailsEquip.DoubleBuffered(true);
        }

        /// <summary>
        /// Objecto para a newinstacia do ViewerEquipamentSat, essa página mostra todos os equipamentos Sat referente a empresa passado 
        /// como argumento. Ela também é usada na lista de monitoramento de sat da tela principal.
        /// </summary>
        /// <param name="cnpj"></param>
        public ViewerEquipamentSat(string cnpj)
        {
            this.InitializeComponent();
            dataGridListDetailsEquip.DoubleBuffered(true);
            this.Cnpj = cnpj;
            BindAllEqupamentsRefCnpj();
            BindRefresh();
        }

        /// <summary>
        /// Mostra todos os Sat Equips do CNPJ.
        /// </summary>
        private void BindAllEqupamentsRefCnpj()
        {
            // The status text and the CNPJ currently downloading are read from config on every
            // refresh. The reset button is hidden while this CNPJ is the one being queried.
            var sentStatus = string.Empty;
            ConfigDownCenter.GettingValue(Cnpj + ".SatStatus", ref sentStatus, "");
            lblStatus.Text = "Status : " + sentStatus;
            var satDownloading = string.Empty;
            ConfigDownCenter.GettingValue("SatDownloading", ref satDownloading, "");
            this.btnRestartSearchSat.Visible = (Cnpj != satDownloading);

            // Verifica se o certificado é de procuração.
            var certs = DownloadData.ListingAllCertificates();
            // A CNPJ that has no certificate gives null. The ?. turns that into false, so the grid
            // is still bound.
            var cert = certs.FirstOrDefault(i => i.CNPJ == Cnpj);

            // Se for, cancela o bind.
            if (cert?.IsProcuration == true)
            {
                this.labelWarning.Visible = true;
                // The grid is hidden but not shown again in the else branch, so it stays hidden if
                // the certificate later stops being a proxy.
                this.dataGridListDetailsEquip.Visible = false;
                return;
            }
            else
            {
                this.labelWarning.Visible = false;
            }

            // Bind dos SAT equipamentos.
            var values = DownloadData.ListingEquipamentsSat(this.Cnpj).Where(p => !string.IsNullOrEmpty(p.NumberSeries))
                    .Select(p => new EquipamentoSat { NumberSeries = p.NumberSeries, CertCnpj = p.CertCnpj, Situation = p.Situation, DtLastCommunication = p.DtLastCommunication, DtLastVerification = p.DtLastVerification })
            .ToList();

            dataGridListDetailsEquip.DataSource = values;

            // The columns are addressed by position. Reordering the EquipamentoSat properties
            // would put these headers on the wrong columns.
            dataGridListDetailsEquip.Columns[0].HeaderText = "CNPJ";
            dataGridListDetailsEquip.Columns[1].HeaderText = "Num. Série";
            dataGridListDetailsEquip.Columns[2].HeaderText = "Situação";
            dataGridListDetailsEquip.Columns[2].Width = 80;
            dataGridListDetailsEquip.Columns[3].HeaderText = "Ult. Comunic. Portal";
            dataGridListDetailsEquip.Columns[3].Width = 131;
            dataGridListDetailsEquip.Columns[4].Visible = false;
            dataGridListDetailsEquip.Columns[5].HeaderText = "Ult. Consulta";
        }

        /// <summary>
        /// Método que controla o refresh da pagina.
        /// </summary>
        private void timerBindRefresh_Tick(object sender, EventArgs e)
        {
            BindAllEqupamentsRefCnpj();
        }


        /// <summary>
        /// Cria e incia o Timer do bind de refresh da página, atualizando a cada 20 segundos.
        /// </summary>
        private void BindRefresh()
        {
            _timerBindRefresh = new Timer();
            _timerBindRefresh.Interval = 20000;
            _timerBindRefresh.Tick += new System.EventHandler(timerBindRefresh_Tick);
            _timerBindRefresh.Start();
            this.Disposed += (s, args) => { _timerBindRefresh.Stop(); _timerBindRefresh.Dispose(); };
        }

        /// <summary>
        /// Permite que o usuario resete a consulta dos equipamentos manualmente, caso haja algum erro.
        /// </summary>
        private void btnRestartSearchSat_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Tem certeza que deseja resetar a consulta dos equipamentos?", "Confirmação",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The certificate SAT value is cleared first, then the devices are removed, and
                // then the status text tells the user to wait for a new query.
                DownloadData.UpdateCertificateSat(DownloadData.GetCertificateCNPJByCnpj(this.Cnpj), null);
                DownloadData.RemoveAllEquipamentSat(this.Cnpj);
                var satStats = string.Empty;
                ConfigDownCenter.SettingValue(this.Cnpj + ".SatStatus", "Resetado - Esperando Consulta", ref satStats);
            }

            // The grid is rebound even when the user cancels, so the view is at least current.
            BindAllEqupamentsRefCnpj();
        }
    }
}
