/*
 * Lets the user pick which companies of each procurator are marked for download and keeps those
 * choices in DownloadData. The form opens in a waiting state. Load starts bgWork, whose DoWork
 * fetches the first procurator's client list from the portal in up to three tries and saves it.
 * RunWorkerCompleted then clears the wait state, binds the grid through Binding and
 * BingTableStyle, and calls back into the login form. ListClientsProcurator is the shared state:
 * searching, ticking a row, marking all and exporting all read or change the client lists it
 * holds, and the tick handlers save the changed lists back. Lazy properties supply the portal
 * services, two of them static and so shared by every instance of the form.
 */
using CofreWinForm.Data;
using static CofreWinForm.Data.info;
using CofreWinForm.DownloadCenter.Helper;
using CofreWinForm.DownloadCenter.Helper.NFSe_Services;
using CofreWinForm.Util;
using NFSeBrasil.Helper.Service;
using NFSeBrasil.NfseSpPortal;
using NFSeBrasil.NfseSpPortal.Data;
using NFSeBrasil.NfseSpPortal.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using XmlLib.Interfaces;

namespace CofreWinForm.DownloadCenter.NfseSp
{
    public partial class ConfigCompanies : Form
    {

        /// <summary>
        /// Keeps the login form so its ActiveButtonFormLogin can be called when the background load
        /// completes.
        /// </summary>
        public ConfigCompanies(NfseSp formLogin)
        {
            InitializeComponent();
            TextBoxHelper.GetAllTextBox(this, 20);
            FormLogin = formLogin;
            // Starts in the waiting state, with the wait label shown and the actions hidden or
            // disabled; only bgWork_RunWorkerCompleted leaves it.
            WaitUntilWeProcess(true);
        }

        #region Property

        /// <summary>
        /// Static backing field, so one service instance is shared by every ConfigCompanies form in
        /// the process until it is replaced through the setter.
        /// </summary>
        private static INfseSpService _nfseSp;
        private DownloadNfseSpPortal _serviceDownload;
        public NfseSp FormLogin { get; set; }
        private CheckBox HeaderCheckBox { get; set; }
        private int TotalCheckedCheckBoxes { get; set; }
        private int TotalCheckBoxes { get; set; }
        /// <summary>
        /// Setting this to null makes the next read of ListClientsProcurator reload from
        /// DownloadData, which lblUpdateUser_Click relies on.
        /// </summary>
        public List<IConfigNfseSpPortal> _listClientsProcurator { get; set; }

        public static INfseSpService NfseSp
        {
            get
            {
                if (_nfseSp == null)
                {
                    _nfseSp = new NfseSpService();
                }

                return _nfseSp;
            }
            set
            {
                _nfseSp = value;
            }
        }

        public List<IConfigNfseSpPortal> ListClientsProcurator
        {
            get
            {
                if (_listClientsProcurator == null)
                {
                    ListClientsProcurator = DownloadData.GetConfigAllOrByProcurator("");
                }
                return _listClientsProcurator;
            }
            set
            {
                _listClientsProcurator = value;
            }
        }

        static INfseCommonService nfseCommon { get; set; }
        public static INfseCommonService NfseCommon
        {
            get
            {
                if (nfseCommon == null)
                {
                    nfseCommon = new NfseCommonService();
                }

                return nfseCommon;
            }
        }

        public DownloadNfseSpPortal SpDownloadService
        {
            get
            {
                if (_serviceDownload == null)
                {
                    // Built from the first procurator on first read and then kept. Resetting
                    // _listClientsProcurator does not clear it, so it stays tied to the procurator
                    // object it was created with.
                    _serviceDownload = new DownloadNfseSpPortal(ListClientsProcurator.First(), NfseSp, NfseCommon, MyInformation.sessionGuid);
                }

                return _serviceDownload;
            }
        }
        #endregion
     
        #region Methods

        /// <summary>
        /// The label check tolerates an empty procurator list or a missing client list, and the
        /// read-only settings on columns 1 and 2 tolerate a grid without those columns.
        /// </summary>
        public void Binding()
        {
            lblSelectAll.Text = "Marcar Todos";
            if (ListClientsProcurator?.FirstOrDefault()?.ListClients?.Any(x => x.Selected == true) == true)
            {
                lblSelectAll.Text = "Desmarcar Todos";
            }

            if (ListClientsProcurator?.Count > 0)
            {
                btnSearchCompany.Enabled = true;
                // Each BingTableStyle call replaces the grid's DataSource, so with several
                // procurators the grid ends up showing the last one's table. Any null client lists
                // met along the way are fetched and saved.
                foreach (var listProcurator in ListClientsProcurator)
                {
                    BingTableStyle(listProcurator);
                }
            }
            else
                btnSearchCompany.Enabled = false;
            if (dataGridCompanys.Columns.Count > 2)
            {
                dataGridCompanys.Columns[1].ReadOnly = true;
                dataGridCompanys.Columns[2].ReadOnly = true;
            }

            lbWaitLabel.Visible = false;
            dataGridCompanys.AllowUserToAddRows = false;
            dataGridCompanys.AllowUserToDeleteRows = false;
            // Taken after binding, so it counts the rows of the table now shown.
            TotalCheckBoxes = dataGridCompanys.RowCount;
            TotalCheckedCheckBoxes = 0;
            if (HeaderCheckBox != null)
            {
                HeaderCheckBox.Visible = dataGridCompanys.Rows.Count > 0;
            }

        }
        private void btnSearchCompany_Click(object sender, EventArgs e)
        {
            // An empty search is refused with a message before any filtering.
            if (string.IsNullOrEmpty(txtSearchCompany.Text))
            {
                MessageBox.Show("Campo não pode ser vazio.");
                return;
            }

            try
            {
                var txtSearchUpper = txtSearchCompany.Text.ToUpper();
                // Matches from every procurator are gathered for display only; the held lists
                // stay complete. Matching ignores case.
                List<NfseSpPortalCustomer> NewList = new List<NfseSpPortalCustomer>();
                foreach (var listProcurator in ListClientsProcurator)
                {
                    NewList.AddRange(listProcurator.ListClients.Where(i => i.InscMunicipal.ToUpper().Contains(txtSearchUpper) || i.Name.ToUpper().Contains(txtSearchUpper)));
                }
                var firstProcurator = ListClientsProcurator.First();
                var heldList = firstProcurator.ListClients;
                // Swapping the matches into the first procurator lets BingTableStyle render them.
                // NewList is never null, so BingTableStyle neither fetches nor saves here.
                firstProcurator.ListClients = NewList;
                try
                {
                    BingTableStyle(firstProcurator);
                }
                finally
                {
                    // Restored in finally, so even a failed render leaves the full list in place
                    // for later saving and export.
                    firstProcurator.ListClients = heldList;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Método responsável por realizar a marcação do checkbox das empresas
        /// para download retornando para a lista de empresas presentes no download center
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridCompanys_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                if (e.RowIndex == -1)//clicou no cabeçalho
                    return;

                var gridChecks = dataGridCompanys.Rows[e.RowIndex];
                // EditedFormattedValue gives the checkbox state the click just produced, which is
                // not yet committed to the bound table; Convert.ToBoolean parses its "True" or
                // "False" text.
                var selected = gridChecks.Cells[0].EditedFormattedValue.ToString();
                var insc = gridChecks.Cells[2].Value.ToString();

                //Ao clicar inverter a selecção
                foreach (var item in ListClientsProcurator)
                {
                    // Rows are matched by InscMunicipal across every procurator, so a company
                    // listed under several procurators gets the same choice in each. Every
                    // procurator is saved after its loop, whether or not it held a match.
                    foreach (var item2 in item.ListClients)
                    {
                        if (item2.InscMunicipal == insc)
                        {
                            item2.Selected = Convert.ToBoolean(selected);
                        }
                    }

                    // salvando no banco
                    // Serializa a lista clientes antes de salvar
                    DownloadData.InsertOrUpdateConfigNfseSp(item, item.ListClients.ToByteArray());
                }
            }
            else if (e.ColumnIndex == 3)
            {
                if (e.RowIndex == -1)//clicou no cabeçalho
                    return;

                var gridChecks = dataGridCompanys.Rows[e.RowIndex];
                var name = gridChecks.Cells[1].Value.ToString();
                var insc = gridChecks.Cells[2].Value.ToString();
                // The processing day comes from the first procurator, whichever procurator owns
                // the clicked row.
                var day = ListClientsProcurator.First().DayOfProcessing;

                // Opens a modal dialog for this single company, identified by its name and
                // inscription.
                new ConfigSpNfse(day, false, false, name, insc, false) { StartPosition = FormStartPosition.CenterScreen }.ShowDialog();
            }

        }

        /// <summary>
        /// Builds columns Ativo, Empresa and Insc. Municipal with one row per customer in list
        /// order. For null or empty input it returns a table with no columns or rows, which is why
        /// Binding checks the column count and BingTableStyle sets widths only when there are rows.
        /// </summary>
        internal static DataTable ListAllCompany(List<NfseSpPortalCustomer> customers)
        {
            DataTable dataTable = new DataTable();
            if (customers?.Count > 0)
            {
                dataTable.Columns.Add("Ativo", typeof(bool));
                dataTable.Columns.Add("Empresa", typeof(string));
                dataTable.Columns.Add("Insc. Municipal", typeof(string));

                for (int i = 0; i < customers.Count; i++)
                {
                    // Rows.Add() appends a blank row first, so row i is filled from customers[i];
                    // two customers give rows 0 and 1.
                    dataTable.Rows.Add();
                    dataTable.Rows[i][0] = customers[i].Selected;
                    dataTable.Rows[i][1] = customers[i].Name;
                    dataTable.Rows[i][2] = customers[i].InscMunicipal;
                }
            }
            return dataTable;
        }

        /// <summary>
        /// When a procurator has no cached list, it is fetched from the portal and saved. The
        /// fetched list is assigned to that same procurator before it is saved.
        /// </summary>
        private void BingTableStyle(IConfigNfseSpPortal listProcurator)
        {
            if (listProcurator.ListClients == null)
            {
                // The first procurator reuses the cached SpDownloadService; any other gets a new
                // DownloadNfseSpPortal built for it with the same services and session.
                listProcurator.ListClients = listProcurator == ListClientsProcurator.First() ? SpDownloadService.GetDataClientsFromProcurator(null) : new DownloadNfseSpPortal(listProcurator, NfseSp, NfseCommon, MyInformation.sessionGuid).GetDataClientsFromProcurator(null);
                DownloadData.InsertOrUpdateConfigNfseSp(listProcurator, listProcurator.ListClients.ToByteArray());
            }

            var dataTable = ListAllCompany(listProcurator.ListClients);
            dataGridCompanys.DataSource = dataTable;

            // Widths are set only when rows exist, because an empty table has no columns to index.
            if (dataTable.Rows.Count > 0)
            {
                //ativo
                dataGridCompanys.Columns[0].Width = 50;
                //empresa
                dataGridCompanys.Columns[1].Width = 335;
                //insc municipal
                dataGridCompanys.Columns[2].Width = 70;
                btnConfigCompany.Visible = true;
            }
            else
                btnConfigCompany.Visible = false;

            // For example, a search matching 3 companies of which 1 is selected shows "1
            // Empresa(s) Selecionada(s), 3 Empresa(s) Listada(s)".
            lblCountCompanys.Text = string.Format("{0} Empresa(s) Selecionada(s), {1} Empresa(s) Listada(s)", listProcurator.ListClients?.Where(x => x.Selected == true).Count(), dataGridCompanys.Rows.Count);
        }

        #endregion

        /// <summary>
        /// Clears a search by dropping the held list, so Binding rereads every procurator from
        /// DownloadData and renders it again.
        /// </summary>
        private void lblUpdateUser_Click(object sender, EventArgs e)
        {
            _listClientsProcurator = null;
            Binding();
        }

        private void btnConfigCompany_Click(object sender, EventArgs e)
        {
            // Unlike the per-row call in dataGridCompanys_CellContentClick, this passes no company
            // name or inscription; the day still comes from the first procurator.
            new ConfigSpNfse(ListClientsProcurator.First().DayOfProcessing, true, false, string.Empty, string.Empty) { StartPosition = FormStartPosition.CenterScreen }.ShowDialog();
        }

        private void lblExportExcel_Click(object sender, EventArgs e)
        {
            DataTable dt = new DataTable();

            // Adiciona as colunas que serão preenchidas
            dt.Columns.Add();
            dt.Columns.Add();
            dt.Columns.Add();
            dt.Columns.Add();
            dt.Columns.Add();
            dt.Columns[0].ColumnName = "Insc. Municipal";
            dt.Columns[1].ColumnName = "Nome";
            dt.Columns[2].ColumnName = "Ativa";
            dt.Columns[3].ColumnName = "Versao da NFSe";
            dt.Columns[4].ColumnName = "Versao da NFTS";
            dt.Columns[0].DataType = typeof(string);
            dt.Columns[1].DataType = typeof(string);
            dt.Columns[2].DataType = typeof(string);
            dt.Columns[3].DataType = typeof(string);
            dt.Columns[4].DataType = typeof(string);

            // Only the first procurator's clients are exported: Selected becomes "SIM" or "NÃO",
            // and both file versions are written as they are.
            for (int i = 0; i < ListClientsProcurator.First().ListClients.Count; ++i)
            {
                // Preenche os dados nas colunas
                dt.Rows.Add(ListClientsProcurator.First().ListClients[i].InscMunicipal, ListClientsProcurator.First().ListClients[i].Name, ListClientsProcurator.First().ListClients[i].Selected == true ? "SIM" : "NÃO", ListClientsProcurator.First().ListClients[i].FileVersionNfs, ListClientsProcurator.First().ListClients[i].FileVersionNfts);

            }
            // Salva as alterações
            Utility.DumpExcel(dt, MessageCenter.NameReportCertificates, false, false, "Relatorio-download");
        }

        private void ConfigCompanies_Load(object sender, EventArgs e)
        {
            // The portal fetch runs on bgWork so it does not block the UI thread. The form keeps
            // the waiting state set by the constructor until the worker completes.
            bgWork.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the UI thread after the worker finishes, so touching controls here is allowed.
        /// WaitUntilWeProcess(false) must come before Binding(), because Binding hides the wait
        /// label and sets up the grid. A missing configuration or client list (the portal fetches
        /// failed) is not bound.
        /// </summary>
        private void bgWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            WaitUntilWeProcess(false);
            if (ListClientsProcurator.FirstOrDefault()?.ListClients != null)
                Binding();
            // Called whether or not the load succeeded.
            FormLogin.ActiveButtonFormLogin();
        }

        private void WaitUntilWeProcess(bool wait)
        {
            // Toggles the controls as a group: while the wait label shows, the rest are hidden and
            // search is disabled, and the reverse after loading. btnConfigCompany is left out; its
            // visibility follows BingTableStyle.
            lbWaitLabel.Visible = wait;
            lblExportExcel.Visible = !wait;
            lblUpdateUser.Visible = !wait;
            btnSearchCompany.Enabled = !wait;
            lblCountCompanys.Visible = !wait;
            lblSelectAll.Visible = !wait;
            lblUpdateCompany.Visible = !wait;
        }

        private void bgWork_DoWork(object sender, DoWorkEventArgs e)
        {
            int i = 0;
            do
            {
                // Makes at most three attempts and stops early once the first procurator has a
                // non-null list. Exceptions inside an attempt are swallowed so the next try still
                // runs; for example, a failed first try and a good second one give two fetches and
                // one save.
                i++;
                try
                {
                    // Unlike BingTableStyle, this always fetches again, replacing any list already
                    // loaded from the database.
                    ListClientsProcurator.First().ListClients = SpDownloadService.GetDataClientsFromProcurator(null);
                    if (ListClientsProcurator.First().ListClients != null)
                    {
                        // salvando no banco para carregar mais rapido nas próximas vezes
                        DownloadData.InsertOrUpdateConfigNfseSp(ListClientsProcurator.First(), ListClientsProcurator.First().ListClients.ToByteArray());
                    }
                }
                catch (Exception err)
                {
                }

                if (i >= 3)
                    break; // Quebra o loop depois de tentar três vezes
            }
            while (ListClientsProcurator.First()?.ListClients == null);

            // After three failed tries the user is told. RunWorkerCompleted then sees the null
            // list and skips Binding.
            if (ListClientsProcurator.First().ListClients == null)
            {
                MessageBox.Show("Erro ao carregar empresas, tente novamente em instantes.");
                return;
            }
        }

        private void lblSelectAll_Click(object sender, EventArgs e)
        {
            // The direction comes from the label text, which Binding set from the data.
            if (lblSelectAll.Text == "Desmarcar Todos")
            {
                lblSelectAll.Text = "Marcar Todos";
                // Only the first procurator's clients are changed here.
                foreach (var item in ListClientsProcurator.First().ListClients)
                {
                    item.Selected = false;
                }
            }
            else
            {
                lblSelectAll.Text = "Desmarcar Todos";
                foreach (var item in ListClientsProcurator.First().ListClients)
                {
                    item.Selected = true;
                }
            }
            // Saved before Binding rebuilds the grid. Binding recomputes the label from the data,
            // which agrees with the text set above unless the list is empty.
            DownloadData.InsertOrUpdateConfigNfseSp(ListClientsProcurator.First(), ListClientsProcurator.First().ListClients.ToByteArray());
            Binding();
        }

        private void lblUpdateCompany_Click(object sender, EventArgs e)
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is already running,
            // so a click during a load is ignored.
            if (!bgWork.IsBusy)
            {
                // Restores the waiting state, since the constructor sets it only for the first
                // load.
                WaitUntilWeProcess(true);
                bgWork.RunWorkerAsync();
            }
        }
    }
}
