/*
 * A user control that shows three lists from HubApi in one grid: keys waiting in the download
 * queue, downloaded documents filtered by document type, and registered certificates, plus a
 * settings panel. A top-button click resets Skip, sets the view flags through
 * VisibleComponentsForm, stores a mode name in TypeBinding, disables the buttons and starts
 * bgWorker. bgWorker_DoWork picks a Binding method by that name; it calls HubApi, builds a
 * DataTable and pushes the table, arrows and labels onto the UI thread with Invoke.
 * bgWorker_RunWorkerCompleted then shows the grid and enables the buttons again. A one-minute
 * timer reloads the queue or downloaded list, and deletion runs on the worker and reloads about
 * five seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Data;
using CofreWinForm.Hub.Data;
using CofreWinForm.Data;
using static CofreWinForm.Data.info;
using System.Diagnostics;
using HubData.Data;
using System.ComponentModel;
using CofreWinForm.Hub.Helper;
using System.Drawing;
using HubData.Data.General;
using CofreWinForm.Hub.Controls;
using XmlLib.Helper;
using System.Threading;
using HubData.Data.Enums;
using CofreWinForm.Properties;

namespace CofreWinForm.DownloadCenter
{
    public partial class ControlHub : UserControl
    {
        /// <summary>
        /// Backing field for ConfigControl, which creates it lazily.
        /// </summary>
        private ConfigurationControl configControl;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so the Binding methods it
        /// reaches set controls through Invoke. BindDataGridStart creates it and starts it with a
        /// 60000 ms interval.
        /// </summary>
        internal System.Timers.Timer TimerConsulting;


        /// <summary>
        /// Counted in pages here: the arrows change it by one and the label shows Skip + 1. It goes
        /// to the HubApi list calls as is, and every fresh load resets it to 0.
        /// </summary>
        private int Skip { get; set; }
        /// <summary>
        /// Page size sent to HubApi. BindingButtons compares the server total against it.
        /// </summary>
        private int Take => 1000;
        /// <summary>
        /// Written by each deletion task with the shared counter's value after its decrement.
        /// </summary>
        private int CountSimultaneous { get; set; }
        /// <summary>
        /// IsCertificate, IsXmlPending and IsConfig are set together by VisibleComponentsForm, and
        /// every call there sets at most one of them. They decide what the arrows and the reload
        /// after deletion fetch, which cell deletion reads, and whether the type radios show.
        /// </summary>
        private bool IsCertificate { get; set; }
        private bool IsXmlPending { get; set; }
        private bool IsConfig { get; set; }
        /// <summary>
        /// Mode name that bgWorker_DoWork switches on: "BindXmlDownloaded", "BindXmlPending",
        /// "Certificate" or "Deleted". It must be set before RunWorkerAsync, and any other value
        /// makes the worker do nothing.
        /// </summary>
        private string TypeBinding { get; set; }
        /// <summary>
        /// The getter creates a ConfigurationControl docked to fill on first use. If null is
        /// assigned, the next get creates a new one.
        /// </summary>
        public ConfigurationControl ConfigControl
        {
            get
            {
                if (configControl == null)
                {
                    configControl = new ConfigurationControl();
                    configControl.Dock = DockStyle.Fill;
                }
                return configControl;
            }
            set
            {
                configControl = value;
            }
        }
        /// <summary>
        /// Holds the last certificate page loaded by BindingCertificate. GetCertificateList
        /// searches it when a row is edited, and it is null until the first certificate load.
        /// </summary>
        private List<Certificates> ListCertificate { get; set; }
        public DataGridViewCellEventArgs CNPJCellToRemove { get; set; }
        #region contructor
        /// <summary>
        /// Order matters here. The handles must exist before BindDataGridStart starts the first
        /// queue load on the worker. BindingConfig then fills the settings panel. The wait label
        /// that BindXmlPending showed is hidden again, and RunWorkerCompleted also hides it when
        /// that load ends.
        /// </summary>
        public ControlHub()
        {
            InitializeComponent();
            CreatingHandles(this);
            lbTotalFiles.Text = "";
            BindDataGridStart();
            BindingConfig();
            lbWaitLabel.Visible = false;
        }
        /// <summary>
        /// The workers set the controls through Invoke; under Mono a control whose handle is made
        /// on a worker thread is then no longer reached from this one, so all are made here.
        /// </summary>
        private static void CreatingHandles(Control control)
        {
            // Reading Handle forces the window handle to be created on the calling thread. The
            // recursion covers controls nested in panels and group boxes.
            var handle = control.Handle;
            foreach (Control child in control.Controls)
                CreatingHandles(child);
        }
        /// <summary>
        /// Opens on the queue view. Any exception from that start is ignored, so the refresh timer
        /// is still created. 60000 ms is one minute.
        /// </summary>
        private void BindDataGridStart()
        {
            try
            {
                IsXmlPending = true;
                VisibleButtonSelect("BindXmlPending");
                BindXmlPending();
            }
            catch (Exception)
            {
            }

            TimerConsulting = new System.Timers.Timer();
            TimerConsulting.Interval = 60000;
            TimerConsulting.Elapsed += timerConsulting_Elapsed;
            TimerConsulting.Start();
        }
        /// <summary>
        /// Runs on the timer's pool thread, not through bgWorker, and reloads the current page. It
        /// does nothing unless a form is open. At startup both click flags are false, so neither
        /// list is refreshed until the queue or downloaded button is clicked. The certificate view
        /// is never refreshed here.
        /// </summary>
        private void timerConsulting_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (CheckOpened())
            {
                if (_button1WasClicked)
                {
                    BindingXmlPending();
                }
                else if (_button2WasClicked)
                {
                    BindingXmlDownloaded();
                }
            }
        }
        /// <summary>
        /// True when Application.OpenForms holds at least one form.
        /// </summary>
        private bool CheckOpened()
        {
            if (Application.OpenForms.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets the arrows and the add and radio buttons, each through Invoke because callers run
        /// off the UI thread. The later checks set both arrows again, so the net result is that
        /// left is enabled exactly when Skip &gt; 0, and right exactly when listCount is at least
        /// 1000. For example, Skip 2 with 400 rows leaves left on and right off.
        /// </summary>
        private void BindingButtons(bool isCertificate, int total, int listCount)
        {
            try
            {
                lblLeft.Invoke(new Action(() => { lblLeft.Enabled = true; }));
                lblRigth.Invoke(new Action(() => { lblRigth.Enabled = true; }));
                // The add-keys button is always hidden. The add-certificate button follows the
                // flag passed in, and the four radios show only in the downloaded view, where none
                // of the three mode flags is set.
                btnAddXmls.Invoke(new Action(() => { btnAddXmls.Visible = false; }));
                btnAddCertificate.Invoke(new Action(() => { btnAddCertificate.Visible = isCertificate; }));
                rdbCfe.Invoke(new Action(() => { rdbCfe.Visible = !IsXmlPending && !IsCertificate && !IsConfig; }));
                rdbNfe.Invoke(new Action(() => { rdbNfe.Visible = !IsXmlPending && !IsCertificate && !IsConfig; }));
                rdbNfse.Invoke(new Action(() => { rdbNfse.Visible = !IsXmlPending && !IsCertificate && !IsConfig; }));
                rdbCte.Invoke(new Action(() => { rdbCte.Visible = !IsXmlPending && !IsCertificate && !IsConfig; }));

                if (Skip == 0)
                {
                    lblLeft.Invoke(new Action(() => { lblLeft.Enabled = false; }));
                }

                if (total <= Take)
                {
                    lblLeft.Invoke(new Action(() => { lblLeft.Enabled = false; }));
                    lblRigth.Invoke(new Action(() => { lblRigth.Enabled = false; }));
                }

                if (listCount < 1000)
                {
                    lblRigth.Invoke(new Action(() => { lblRigth.Enabled = false; }));
                }
                else
                {
                    lblRigth.Invoke(new Action(() => { lblRigth.Enabled = true; }));
                }

                if (Skip > 0)
                {
                    lblLeft.Invoke(new Action(() => { lblLeft.Enabled = true; }));
                }
            }
            catch (Exception e)
            {
                // Failures go to the console only; no message is shown.
                Console.WriteLine(e);
            }
        }
        /// <summary>
        /// For certificates the label shows the server total. Other views show the page and row
        /// count, for example "Página 3 - 1000 Arquivos" for Skip 2 with 1000 rows. The label is
        /// left as it was when the page is empty.
        /// </summary>
        private void StrLabelTotalPage(IReadOnlyCollection<object> arrayObj, int total)
        {
            if (IsCertificate)
            {
                lbTotalFiles.Invoke(new Action(() => { lbTotalFiles.Text = arrayObj.Any() ? string.Format($"Total: {total} Certificado(s) Cadastrado(s)") : "Total: 0 Certificado(s) Cadastrado(s)"; }));
            }
            else
            {
                if (arrayObj.Count > 0)
                {
                    lbTotalFiles.Invoke(new Action(() => { lbTotalFiles.Text = arrayObj.Any() ? $"Página {Skip + 1} - {arrayObj.Count} Arquivos" : "Página 1 - 0 Arquivo(s)"; }));
                }
            }

            if (arrayObj.Count > 0 && Skip == 0 && total == 0 && arrayObj.Count == 0)
            {
                lbTotalFiles.Invoke(new Action(() => { lbTotalFiles.Text = "-"; }));
            }
        }
        /// <summary>
        /// Reads the checked radio to choose the document type, falling back to Nfe when none is
        /// checked. A failed call shows the server message and leaves the grid as it was. A null
        /// list only resets the arrows and label, and a filled list is bound to the grid. The
        /// delete button is hidden after each load.
        /// </summary>
        private void BindingXmlDownloaded()
        {
            EnumXmlType xmlType = EnumXmlType.Nfe;
            if (rdbNfe.Checked)
                xmlType = EnumXmlType.Nfe;
            else if (rdbNfse.Checked)
                xmlType = EnumXmlType.Nfse;
            else if (rdbCte.Checked)
                xmlType = EnumXmlType.Cte;
            else if (rdbCfe.Checked)
                xmlType = EnumXmlType.Cfe;

            var returnJson = HubApi.ListXmlDownload(Skip, Take, xmlType);
            if (!returnJson.Success)
            {
                MessageBox.Show(returnJson.Message);
                return;
            };
            if (returnJson.ListXmlDownload == null)
            {
                BindingButtons(IsCertificate, 0, 0);
                StrLabelTotalPage(new List<XmlDownload>(), 0);
                return;
            }
            UpdateDataTableListXmlDownload(returnJson.ListXmlDownload);
            BindingButtons(IsCertificate, returnJson.Total, returnJson.ListXmlDownload.Count);
            StrLabelTotalPage(returnJson.ListXmlDownload, returnJson.Total);
            PositionBtnDeleted(false);
        }
        /// <summary>
        /// A null list and an empty list are handled alike. The grid keeps whatever table it
        /// already held, which is the empty one set by BindXmlPending, or the previous page after
        /// an arrow click.
        /// </summary>
        private void BindingXmlPending()
        {
            var returnJson = HubApi.ListXmlsPending(Skip, Take);
            if (!returnJson.Success)
            {
                MessageBox.Show(returnJson.Message);
                return;
            };
            if (returnJson.ListXmlDownload == null || returnJson.ListXmlDownload.Count == 0)
            {
                BindingButtons(IsCertificate, 0, 0);
                StrLabelTotalPage(new List<XmlDownload>(), 0);
                return;
            }
            UpdateDataTableListXmlQueue(returnJson.ListXmlDownload);
            BindingButtons(IsCertificate, returnJson.Total, returnJson.ListXmlDownload.Count);
            StrLabelTotalPage(returnJson.ListXmlDownload, returnJson.Total);
            PositionBtnDeleted(false);
        }
        /// <summary>
        /// The list is stored in ListCertificate before the grid is filled, so that an Editar click
        /// can find the full record by its CNPJ/CPF.
        /// </summary>
        private void BindingCertificate()
        {
            var returnJson = HubApi.ListCertificates(Skip, Take);
            if (!returnJson.Success)
            {
                MessageBox.Show(returnJson.Message);
                return;
            };
            if (returnJson.ListCertificates == null)
            {
                BindingButtons(IsCertificate, 0, 0);
                StrLabelTotalPage(new List<XmlDownload>(), 0);
                return;
            }

            ListCertificate = returnJson.ListCertificates;

            UpdateDataTableListCertificate(returnJson.ListCertificates);
            BindingButtons(IsCertificate, returnJson.Total, returnJson.ListCertificates.Count);
            StrLabelTotalPage(returnJson.ListCertificates, returnJson.Total);
            PositionBtnDeleted(false);
        }
        /// <summary>
        /// No ValueMember is set, so SelectedValue is the whole bound item. btnSave_Click casts it
        /// to KeyValuePair&lt;string, string&gt; and uses its Key. Only the Value is displayed.
        /// </summary>
        private void BindingConfig()
        {
            cbSelectApp.DataSource = new BindingSource(ConfigHubCenter.AppSettings, null);
            cbSelectApp.DisplayMember = "Value";

            SelectAppSettings();
            cbAutomaticDownload.Checked = HubDataConfig.AutomaticCofreDownload;
        }
        #endregion

        /// <summary>
        /// _button1WasClicked means the queue button was clicked last, and _button2WasClicked means
        /// the downloaded button was. Both are false after the certificate button. The timer and
        /// the column hiding in RunWorkerCompleted read them.
        /// </summary>
        private bool _button1WasClicked = false;
        private bool _button2WasClicked = false;

        #region controls
        /// <summary>
        /// When MyInformation.restrictCNPJs has any entry, a web page is opened instead and no list
        /// is loaded.
        /// </summary>
        private void btnBindXmlDownloaded_Click(object sender, EventArgs e)
        {
            if (MyInformation.restrictCNPJs.Any())
            {
                Process.Start("https://hub.portal.example");
                return;
            }
            _button1WasClicked = false;
            _button2WasClicked = true;
            BindXmlDownloaded();
        }
        /// <summary>
        /// Clears the grid and sets column sizing to None, since UpdateDataTableListXmlDownload
        /// sets fixed widths. It starts from page 0, disables the buttons and hides the grid until
        /// the worker completes. If the worker is still busy, RunWorkerAsync throws
        /// InvalidOperationException, which the empty catch swallows.
        /// </summary>
        private void BindXmlDownloaded()
        {
            try
            {
                lbWaitLabel.Visible = true;
                dataGridXmlHub.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                dataGridXmlHub.DataSource = new DataTable();
                TypeBinding = "BindXmlDownloaded";
                Skip = 0;
                VisibleButtonSelect("BindXmlDownloaded");
                EnableButtonsByAction(false);
                VisibleComponentsForm(false, false, false);
                bgWorker.RunWorkerAsync();
            }
            catch
            {

            }
        }
        /// <summary>
        /// The type radios belong only to the downloaded view, so they are hidden at once, before
        /// the load starts.
        /// </summary>
        private void btnBindXmlPending_Click(object sender, EventArgs e)
        {
            _button1WasClicked = true;
            _button2WasClicked = false;
            rdbCfe.Visible = false;
            rdbCte.Visible = false;
            rdbNfe.Visible = false;
            rdbNfse.Visible = false;

            BindXmlPending();
        }
        /// <summary>
        /// Same sequence as BindXmlDownloaded, except that the columns fill the grid width and the
        /// queue flag is set.
        /// </summary>
        private void BindXmlPending()
        {
            try
            {
                lbWaitLabel.Visible = true;
                dataGridXmlHub.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                dataGridXmlHub.DataSource = new DataTable();
                TypeBinding = "BindXmlPending";
                Skip = 0;
                VisibleButtonSelect("BindXmlPending");
                EnableButtonsByAction(false);
                VisibleComponentsForm(false, true, false);
                bgWorker.RunWorkerAsync();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Same sequence for certificates, with TypeBinding "Certificate" and the certificate flag
        /// set.
        /// </summary>
        private void btnBindCertificate_Click(object sender, EventArgs e)
        {
            _button1WasClicked = false;
            _button2WasClicked = false;
            rdbCfe.Visible = false;
            rdbCte.Visible = false;
            rdbNfe.Visible = false;
            rdbNfse.Visible = false;

            try
            {
                lbWaitLabel.Visible = true;
                dataGridXmlHub.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                dataGridXmlHub.DataSource = new DataTable();
                TypeBinding = "Certificate";
                Skip = 0;
                VisibleButtonSelect("Certificate");
                EnableButtonsByAction(false);
                VisibleComponentsForm(false, false, true);
                bgWorker.RunWorkerAsync();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Builds four string columns: key, document type text, download type text and date added.
        /// Its caller passes only non-empty lists, so the grid is bound before the four widths are
        /// set by index. An enum value the two text helpers don't know throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void UpdateDataTableListXmlQueue(List<XmlDownload> list)
        {
            DataTable tableTemp = new DataTable();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();

            tableTemp.Columns[0].ColumnName = "Chave";
            tableTemp.Columns[1].ColumnName = "Tipo";
            tableTemp.Columns[2].ColumnName = "Tipo do Download";
            tableTemp.Columns[3].ColumnName = "Data Add";

            tableTemp.Columns[0].DataType = typeof(string);
            tableTemp.Columns[1].DataType = typeof(string);
            tableTemp.Columns[2].DataType = typeof(string);
            tableTemp.Columns[3].DataType = typeof(string);

            foreach (var xml in list)
            {
                object[] rowValues =
                {
                    xml.XmlKey,
                    StrDownloadXmlType(xml.XmlType),
                    StrDownloadType(xml.DownloadType),
                    xml.DtOfAdd.ToLocalTime()
                };
                tableTemp.Rows.Add(rowValues);
            }
            if (tableTemp.Rows.Count > 0)
            {
                dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.DataSource = tableTemp; }));
            }
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[0].Width = 270; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[1].Width = 63; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[2].Width = 130; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[3].Width = 100; }));
        }
        /// <summary>
        /// Builds eleven columns. Other code depends on their positions: column 8 holds the key, 9
        /// the Danfe/Dacte link text, 10 "Ver Xml", and 0, 5 and 9 are hidden per type in
        /// RunWorkerCompleted. Only column 7 is typed DateTime. A note number of 0 is shown empty,
        /// and the issue date is formatted as a short date in the current culture.
        /// </summary>
        private void UpdateDataTableListXmlDownload(List<XmlDownload> list)
        {
            DataTable tableTemp = new DataTable();

            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();

            tableTemp.Columns[0].ColumnName = "Num. Nota";
            tableTemp.Columns[1].ColumnName = "Razão Emit.";
            tableTemp.Columns[2].ColumnName = "CNPJ Emit.";
            tableTemp.Columns[3].ColumnName = "Razão Dest.";
            tableTemp.Columns[4].ColumnName = "CNPJ Dest.";
            tableTemp.Columns[5].ColumnName = "Valor";
            tableTemp.Columns[6].ColumnName = "Data de Emissão";
            tableTemp.Columns[7].ColumnName = "Data de Download";
            tableTemp.Columns[8].ColumnName = "Chave";
            tableTemp.Columns[9].ColumnName = "Pdf";
            tableTemp.Columns[10].ColumnName = "Xml";

            tableTemp.Columns[0].DataType = typeof(string);
            tableTemp.Columns[1].DataType = typeof(string);
            tableTemp.Columns[2].DataType = typeof(string);
            tableTemp.Columns[3].DataType = typeof(string);
            tableTemp.Columns[4].DataType = typeof(string);
            tableTemp.Columns[5].DataType = typeof(string);
            tableTemp.Columns[6].DataType = typeof(string);
            tableTemp.Columns[7].DataType = typeof(DateTime);
            tableTemp.Columns[8].DataType = typeof(string);
            tableTemp.Columns[9].DataType = typeof(string);
            tableTemp.Columns[10].DataType = typeof(string);

            foreach (var xml in list)
            {
                object[] rowValues =
                {
                    xml.Info.NumNFe != 0 ? xml.Info.NumNFe.ToString() : "",
                    xml.Info.RzEmit, xml.Info.CnpjEmit,
                    xml.Info.RzDest, xml.Info.CnpjDest,
                    xml.Info.ValorNFe,
                    xml.Info.DtEmissionNFe.ToString("d"),
                    xml.DtOfDownload.ToLocalTime(),
                    xml.XmlKey,
                    GetTextPdfCollumn(xml.XmlType),
                    "Ver Xml"
                };
                tableTemp.Rows.Add(rowValues);
            }
            // Binds even an empty table, so the eleven columns exist before their widths are set
            // by index.
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.DataSource = tableTemp; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[0].Width = 63; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[1].Width = 63; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[2].Width = 96; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[3].Width = 75; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[4].Width = 96; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[5].Width = 75; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[6].Width = 75; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[7].Width = 100; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[8].Width = 150; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[9].Width = 61; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[10].Width = 61; }));
            // Underlining makes the Pdf and Xml cells look like links; CellMouseClick acts on
            // them.
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[9].DefaultCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Underline, GraphicsUnit.Point, 0); }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[10].DefaultCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Underline, GraphicsUnit.Point, 0); }));
        }
        /// <summary>
        /// Builds six columns. Columns 3 and 4 are typed DateTime but receive short-date strings,
        /// which the DataTable parses. Column 5 holds the "Editar" text that CellMouseClick checks,
        /// and column 1 the CNPJ/CPF used for editing and deletion.
        /// </summary>
        private void UpdateDataTableListCertificate(List<Certificates> list)
        {
            DataTable tableTemp = new DataTable();

            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();
            tableTemp.Columns.Add();

            tableTemp.Columns[0].ColumnName = "Nome";
            tableTemp.Columns[1].ColumnName = "CNPJ/CPF";
            tableTemp.Columns[2].ColumnName = "Status";
            tableTemp.Columns[3].ColumnName = "Salvo em";
            tableTemp.Columns[4].ColumnName = "Vencimento";
            tableTemp.Columns[5].ColumnName = "Editar";

            tableTemp.Columns[0].DataType = typeof(string);
            tableTemp.Columns[1].DataType = typeof(string);
            tableTemp.Columns[2].DataType = typeof(string);
            tableTemp.Columns[3].DataType = typeof(DateTime);
            tableTemp.Columns[4].DataType = typeof(DateTime);
            tableTemp.Columns[5].DataType = typeof(string);

            foreach (var cert in list)
            {
                object[] rowValues =
                {
                    cert.Name, cert.CnpjOrCpf,
                    GetConsultActive(cert), cert.DtCreated.ToString("d"),
                    cert.DtExpiration.ToString("d"),
                    "Editar"
                };
                tableTemp.Rows.Add(rowValues);
            }

            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.DataSource = tableTemp; }));
            dataGridXmlHub.Invoke(new Action(() => { dataGridXmlHub.Columns[5].DefaultCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Underline, GraphicsUnit.Point, 0); }));

            // The expiry date is parsed back from the cell, so it falls at midnight. A certificate
            // that expires today is therefore already earlier than DateTime.Now and is painted
            // red.
            for (int i = 0; i < dataGridXmlHub.RowCount; i++)
            {
                if (Convert.ToDateTime(dataGridXmlHub.Rows[i].Cells[4].Value.ToString()) < DateTime.Now)
                {
                    dataGridXmlHub.Rows[i].DefaultCellStyle.BackColor = ColorTranslator.FromHtml("#EE5B5B");
                }
            }

            // Warns once the page holds more than 900 certificates.
            if (list.Count > 900)
            {
                MessageBox.Show("O Limite máximo para visualização no App é de 1000 Certificados.\nAcesse o 'hub.portal.example' para melhor gerenciamento de seus certificados.");
            }
        }
        /// <summary>
        /// Both arrows are disabled first to block repeat clicks, and BindingButtons sets them
        /// again. Certificate and queue pages reload at once on the UI thread, where Invoke runs
        /// inline. The downloaded page goes through the worker.
        /// </summary>
        private void lblRigth_Click(object sender, EventArgs e)
        {
            lblRigth.Enabled = false;
            lblLeft.Enabled = false;
            Skip++;

            if (IsCertificate)
            {
                BindingCertificate();
                return;
            }

            if (IsXmlPending)
            {
                BindingXmlPending();
                return;
            }

            lbWaitLabel.Visible = true;
            TypeBinding = "BindXmlDownloaded";
            VisibleButtonSelect("BindXmlDownloaded");
            bgWorker.RunWorkerAsync();
        }
        /// <summary>
        /// The mirror of lblRigth_Click, stepping one page back. BindingButtons enables this arrow
        /// only when Skip &gt; 0.
        /// </summary>
        private void lblLeft_Click(object sender, EventArgs e)
        {
            lblRigth.Enabled = false;
            lblLeft.Enabled = false;
            Skip--;

            if (IsCertificate)
            {
                BindingCertificate();
                return;
            }

            if (IsXmlPending)
            {
                BindingXmlPending();
                return;
            }

            lbWaitLabel.Visible = true;
            TypeBinding = "BindXmlDownloaded";
            VisibleButtonSelect("BindXmlDownloaded");
            bgWorker.RunWorkerAsync();
        }
        /// <summary>
        /// The dialog is modal, so the current page reloads only after it closes.
        /// </summary>
        private void btnAddCertificate_Click(object sender, EventArgs e)
        {
            AddCertificate addCertificate = new AddCertificate(true);
            addCertificate.ShowDialog();
            BindingCertificate();
        }
        /// <summary>
        /// Only shows a service-unavailable message.
        /// </summary>
        private void btnAddXmls_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Serviço temporáriamente indisponível, em caso de dúvidas entre em contato com o suporte!");
        }
        /// <summary>
        /// Acts only on clicks in cells of columns 5, 9 or 10, and ignores the header row (RowIndex
        /// -1). The text checks keep views apart. In the downloaded view column 5 holds the value,
        /// not "Editar". The queue view has only four columns, and Pdf text exists only in the
        /// downloaded view.
        /// </summary>
        private void dataGridXmlHub_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex != 10 && e.ColumnIndex != 11 && e.ColumnIndex != 9 && e.ColumnIndex != 5)
                return;

            if (e.RowIndex < 0)
                return;

            switch (e.ColumnIndex)
            {
                case 5: //Editar Certificado
                    if (dataGridXmlHub.Rows[e.RowIndex].Cells[5].Value.ToString() != "Editar")
                        break;

                    var cnpj = dataGridXmlHub.Rows[e.RowIndex].Cells[1].Value.ToString();
                    // GetCertificateList returns null when the CNPJ/CPF isn't in the last loaded
                    // page.
                    var editCertificate = new EditCertificate(cnpj, true, GetCertificateList(cnpj));
                    editCertificate.ShowDialog();
                    BindingCertificate();
                    break;
                case 9: //Pdf
                    var text = dataGridXmlHub.Rows[e.RowIndex].Cells[9].Value.ToString();
                    if (text != "Ver Danfe" && text != "Ver Dacte")
                        break;

                    var key = dataGridXmlHub[8, e.RowIndex].Value.ToString();
                    // A document is opened only for a 44-character key that XmlHelper does not
                    // mark as CFe. Other keys are skipped without a message.
                    if (XmlHelper.XmlKeyIsFromCFe(key) || key.Length != 44)
                        break;

                    DownloadXml.OpenXmlDownloadDanfe(key);
                    break;
                case 10: //Xml
                    // Opens the XML for the key in column 8.
                    DownloadXml.OpenXmlDownload(dataGridXmlHub[8, e.RowIndex].Value.ToString());
                    break;
            }
        }

        /// <summary>
        /// The delete button shows only in the certificate and queue views, and only while at least
        /// one row is selected.
        /// </summary>
        private void dataGridXmlHub_SelectionChanged(object sender, EventArgs e)
        {
            if (IsCertificate || IsXmlPending)
            {
                btnDeleted.Visible = dataGridXmlHub.SelectedRows.Count != 0;
            }
        }
        /// <summary>
        /// Only a Yes answer proceeds; No, Cancel and closing the box all return. The grid, arrows
        /// and buttons stay disabled until the worker's RunWorkerCompleted runs after DeletedRows
        /// and its reload.
        /// </summary>
        private void btnDeleted_Click(object sender, EventArgs e)
        {
            if (dataGridXmlHub.SelectedRows.Count == 0)
            {
                MessageBox.Show(MessageCenter.MessageSelectCertificateRmove);
                return;
            }

            string typeOf = IsCertificate ? "Certificado" : "XML";
            if (MessageBox.Show($"Confirmar a Exclusão de {dataGridXmlHub.SelectedRows.Count} {typeOf}(s)? " +
                $"\n Obs: Somente Chaves adicionadas de forma Avulsa serão Excluídas!", "Confirmar Exclusão", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk) != DialogResult.Yes)
            {
                return;
            }
            dataGridXmlHub.Enabled = false;
            lblLeft.Enabled = false;
            lblRigth.Enabled = false;
            EnableButtonsByAction(false);
            lbWaitLabel.Visible = true;
            TypeBinding = "Deleted";
            bgWorker.RunWorkerAsync();
        }

        private void dataGridXmlHub_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
        /// <summary>
        /// No worker runs here. VisibleComponentsForm hides the grid and shows the settings panel.
        /// "Config" matches no case in VisibleButtonSelect, so all three tab images show as
        /// inactive.
        /// </summary>
        private void btnConfigHub_Click(object sender, EventArgs e)
        {
            btnAddXmls.Visible = false;
            btnAddCertificate.Visible = false;
            btnDeleted.Visible = false;
            rdbCfe.Visible = false;
            rdbNfe.Visible = false;
            rdbNfse.Visible = false;
            rdbCte.Visible = false;
            VisibleButtonSelect("Config");
            VisibleComponentsForm(true, false, false);
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Throws when nothing is selected. The catch below then shows the save-error
                // message.
                KeyValuePair<string, string> keyValuePair = (KeyValuePair<string, string>)cbSelectApp.SelectedValue;
                // The automatic download from the cloud is switched on only when the Hub's folders
                // can be written; a change of it alone is saved without the restart question.
                if (cbAutomaticDownload.Checked != HubDataConfig.AutomaticCofreDownload)
                {
                    if (cbAutomaticDownload.Checked && !HubDataConfig.ValidatePathsToSave())
                    {
                        MessageBox.Show(MessageCenter.MessageSaveErrorConfig);
                        return;
                    }
                    HubDataConfig.ActivateAutomaticDownload(cbAutomaticDownload.Checked);
                    // The download flag is already saved at this point. When the app type hasn't
                    // changed, the method ends with the success message.
                    if (HubDataConfig.AppType == keyValuePair.Key)
                    {
                        MessageBox.Show(MessageCenter.MessageSaveSuccess);
                        return;
                    }
                }
                if (HubDataConfig.AppType != keyValuePair.Key)
                {
                    // AppType is assigned before the question, so it stays changed even if the
                    // user answers No. On Yes, Application.Restart starts a new instance and
                    // Environment.Exit(0) ends this one.
                    HubDataConfig.AppType = keyValuePair.Key;
                    var dialogResult = MessageBox.Show(MessageCenter.MessageResetIxvetec, "Confirmation", MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.Yes)
                    {
                        Application.Restart();
                        Environment.Exit(0);
                    }
                    else if (dialogResult == DialogResult.No)
                    {
                        MessageBox.Show(MessageCenter.MessageNotResetIxvetec);
                    }
                }
                else
                {
                    MessageBox.Show("Essa configuração já encontra-se selecionada.");
                }
            }
            catch
            {
                MessageBox.Show(MessageCenter.MessageSaveErrorConfig);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Resets all three tab images to inactive, then marks the one named. An unknown name, such
        /// as "Config", leaves all three inactive.
        /// </summary>
        private void VisibleButtonSelect(string buttonSelect)
        {
            btnBindXmlDownloaded.BackgroundImage = Resources.xmls_baixados;
            btnBindXmlPending.BackgroundImage = Resources.xml_na_fila;
            btnBindCertificate.BackgroundImage = Resources.certificados;

            switch (buttonSelect)
            {
                case "BindXmlDownloaded":
                    btnBindXmlDownloaded.BackgroundImage = Resources.xmls_baixados_active;
                    break;
                case "BindXmlPending":
                    btnBindXmlPending.BackgroundImage = Resources.xml_na_fila_active;
                    break;
                case "Certificate":
                    btnBindCertificate.BackgroundImage = Resources.certificados_active;
                    break;
            }
        }
        /// <summary>
        /// Text for the queue grid's type column. An unlisted enum value throws.
        /// </summary>
        private string StrDownloadXmlType(EnumXmlType type)
        {
            switch (type)
            {
                case EnumXmlType.Nfe:
                    return "Nfe";
                case EnumXmlType.Cte:
                    return "Cte";
                case EnumXmlType.Nfse:
                    return "Nfse";
                case EnumXmlType.Nfce:
                    return "Nfce";
                case EnumXmlType.Cfe:
                    return "Cfe";
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        /// <summary>
        /// Text for the download-type column. DeletedRows compares cell 2 with the "Consulta
        /// Automática" text returned here.
        /// </summary>
        private string StrDownloadType(EnumDownloadType type)
        {
            switch (type)
            {
                case EnumDownloadType.AutomaticConsult:
                    return "Consulta Automática";
                case EnumDownloadType.SingleWithoutCertificate:
                    return "Avulsa sem Certificado";
                case EnumDownloadType.SingleWithCertificate:
                    return "Avulsa com Certificado";
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        /// <summary>
        /// The grid is always hidden here and is shown again only by RunWorkerCompleted. The paging
        /// arrows and total label are hidden in settings mode.
        /// </summary>
        private void VisibleComponentsForm(bool isConfig, bool isXmlPending, bool isCertificate)
        {
            IsConfig = isConfig;
            IsCertificate = isCertificate;
            IsXmlPending = isXmlPending;
            dataGridXmlHub.Visible = false;
            pnlConfig.Visible = isConfig;
            lblRigth.Visible = !isConfig;
            lblLeft.Visible = !isConfig;
            lbTotalFiles.Visible = !isConfig;
        }
        private Certificates GetCertificateList(string cnpj)
        {
            // List.Find returns null when no certificate has that CNPJ/CPF.
            return ListCertificate.Find(i => i.CnpjOrCpf == cnpj);
        }
        /// <summary>
        /// Checks NF-e, CT-e, NFC-e, NFS-e and Sat in that order, skipping null entries. The first
        /// one that is both active and processing names the status. Otherwise the text is
        /// "Aguardando Consulta".
        /// </summary>
        private string GetConsultActive(Certificates c)
        {
            string text = "Aguardando Consulta";
            if (c.Nfe != null && (c.Nfe.ActiveConsult && c.Nfe.IsProcessing))
                return "Consultando NF-e...";
            if (c.Cte != null && (c.Cte.ActiveConsult && c.Cte.IsProcessing))
                return "Consultando CT-e...";
            if (c.Nfce != null && (c.Nfce.ActiveConsult && c.Nfce.IsProcessing))
                return "Consultando NFC-e...";
            if (c.Nfse != null && (c.Nfse.ActiveConsult && c.Nfse.IsProcessing))
                return "Consultando NFS-e...";
            if (c.Sat != null && (c.Sat.ActiveConsult && c.Sat.IsProcessing))
                return "Consultando Sat...";
            return text;
        }
        /// <summary>
        /// NF-e and NFC-e map to "Ver Danfe" and CT-e to "Ver Dacte". Only these texts make column
        /// 9 clickable in CellMouseClick.
        /// </summary>
        private string GetTextPdfCollumn(EnumXmlType xmlType)
        {
            switch (xmlType)
            {
                case EnumXmlType.Nfe:
                case EnumXmlType.Nfce:
                    return "Ver Danfe";
                case EnumXmlType.Cte:
                    return "Ver Dacte";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Places the delete button 88 px left of the add button for the current view; with the
        /// designer values that is 502 - 88 = 414, or 515 - 88 = 427. Both add buttons are anchored
        /// right, so the result follows the control's width. Callers pass false, and
        /// SelectionChanged shows the button again.
        /// </summary>
        private void PositionBtnDeleted(bool visible)
        {
            if (IsCertificate)
            {
                var loc = btnAddCertificate.Location.X - 88;
                btnDeleted.Invoke(new Action(() => { btnDeleted.Location = new Point(loc, 0); }));
            }
            if (IsXmlPending)
            {
                var loc = btnAddXmls.Location.X - 88;
                btnDeleted.Invoke(new Action(() => { btnDeleted.Location = new Point(loc, 0); }));
            }
            btnDeleted.Invoke(new Action(() => { btnDeleted.Visible = visible; }));
        }
        /// <summary>
        /// Runs on the worker thread. At most 15 delete requests are in flight at once: the loop
        /// sleeps in 100 ms steps while the counter is 15. Rows whose cell 2 reads "Consulta
        /// Automática" are skipped. Certificates are deleted by the CNPJ/CPF in cell 1, pending
        /// keys by the key in cell 0. The started tasks are not awaited; UpdateInitTimer reloads
        /// the list after about five seconds.
        /// </summary>
        private void DeletedRows()
        {
            int countSimultaneous = 0;
            int countSuccess = 0;
            int countError = 0;
            foreach (DataGridViewRow rowSelected in dataGridXmlHub.SelectedRows)
            {
                if (rowSelected.Cells[2].Value.ToString() != "Consulta Automática")
                {
                    var success = false;

                    while (countSimultaneous == 15)
                    {
                        Thread.Sleep(100);
                    }

                    // The counter is raised before the task starts, so the wait loop above already
                    // sees the new request.
                    Interlocked.Increment(ref countSimultaneous);

                    Task.Factory.StartNew(() =>
                    {
                        if (IsCertificate)
                        {
                            var returnJson = HubApi.DeletedCertificate(rowSelected.Cells[1].Value.ToString());
                            if (returnJson != null)
                            {
                                success = returnJson.Success;
                            }
                        }
                        else if (IsXmlPending)
                        {
                            var returnJson = HubApi.DeletedXmlKey(rowSelected.Cells[0].Value.ToString());
                            if (returnJson != null)
                            {
                                success = returnJson.Success;
                            }
                        }

                        if (success)
                        {
                            countSuccess++;
                        }
                        else
                        {
                            countError--;
                        }

                        Interlocked.Decrement(ref countSimultaneous);
                        // Copies the local counter into the CountSimultaneous property.
                        CountSimultaneous = countSimultaneous;
                    });
                }
            }
            // Runs on this worker thread, so the worker stays busy through the wait and the
            // reload. RunWorkerCompleted fires only after both.
            UpdateInitTimer();
        }
        /// <summary>
        /// Maps the stored app type to a combo index: Hub 0, Nfe 1, NfeHub 2, and 1 for anything
        /// else. This relies on the order of ConfigHubCenter.AppSettings.
        /// </summary>
        private void SelectAppSettings()
        {

            switch (ConfigHubCenter.AppTypeSettings)
            {
                case EnumAppType.Nfe:
                    cbSelectApp.SelectedIndex = 1;
                    break;
                case EnumAppType.Hub:
                    cbSelectApp.SelectedIndex = 0;
                    break;
                case EnumAppType.NfeHub:
                    cbSelectApp.SelectedIndex = 2;
                    break;
                default:
                    cbSelectApp.SelectedIndex = 1;
                    break;
            }
        }
        #endregion

        #region background worker
        /// <summary>
        /// Runs on the worker thread. Each Binding method reaches the controls through Invoke.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            switch (TypeBinding)
            {
                case "BindXmlDownloaded":
                    BindingXmlDownloaded();
                    break;
                case "BindXmlPending":
                    BindingXmlPending();
                    break;
                case "Certificate":
                    BindingCertificate();
                    break;
                case "Deleted":
                    DeletedRows();
                    break;
            }
        }
        private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Runs on the UI thread once DoWork returns. In the downloaded view, CT-e hides columns 0
        /// and 5, CFe hides columns 0 and 9, and NFS-e hides column 9; NF-e shows all eleven. The
        /// nine indexes require the eleven-column table UpdateDataTableListXmlDownload binds.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lbWaitLabel.Visible = false;
            pnlConfig.Visible = IsConfig;
            dataGridXmlHub.Visible = !IsConfig;
            dataGridXmlHub.Enabled = true;
            if (rdbCte.Checked && _button2WasClicked)
            {
                dataGridXmlHub.Columns[0].Visible = false;
                dataGridXmlHub.Columns[5].Visible = false;
            }
            else if (rdbCfe.Checked && _button2WasClicked)
            {
                dataGridXmlHub.Columns[0].Visible = false;
                dataGridXmlHub.Columns[9].Visible = false;
            }
            else if (rdbNfse.Checked && _button2WasClicked)
            {
                dataGridXmlHub.Columns[9].Visible = false;
            }
            EnableButtonsByAction(true);
        }
        /// <summary>
        /// Sets the three tabs and the delete and add-certificate buttons to the argument. The
        /// add-keys button is disabled whatever is passed.
        /// </summary>
        private void EnableButtonsByAction(bool enable)
        {
            btnBindXmlPending.Enabled = enable;
            btnBindXmlDownloaded.Enabled = enable;
            btnBindCertificate.Enabled = enable;
            btnDeleted.Enabled = enable;
            btnAddCertificate.Enabled = enable;
            btnAddXmls.Enabled = false;
        }
        /// <summary>
        /// Waits five seconds by polling DateTime.Now in a loop with no sleep, then reloads once.
        /// </summary>
        public void UpdateInitTimer()
        {
            var start = false;
            var dateTime = DateTime.Now.AddSeconds(5);

            do
            {
                if (dateTime < DateTime.Now)
                {
                    start = true;
                    UpdateDataBindTimer();
                }
            } while (!start);
        }
        /// <summary>
        /// Reloads the queue or the certificate page for the current Skip. Certificates are first
        /// refreshed through HubService.GetListHubCertificates. The downloaded view is not reloaded
        /// here.
        /// </summary>
        private void UpdateDataBindTimer()
        {
            if (IsXmlPending)
            {
                BindingXmlPending();
            }
            if (IsCertificate)
            {
                HubService.GetListHubCertificates();
                BindingCertificate();
            }
        }
        #endregion
        /// <summary>
        /// CheckedChanged fires for the radio being cleared and for the one being checked, so one
        /// switch calls BindXmlDownloaded twice. The second call may find the worker busy.
        /// </summary>
        private void rdbCte_CheckedChanged(object sender, EventArgs e)
        {
            BindXmlDownloaded();
        }

        private void rdbNfe_CheckedChanged(object sender, EventArgs e)
        {
            BindXmlDownloaded();
        }

        private void rdbCfe_CheckedChanged(object sender, EventArgs e)
        {
            BindXmlDownloaded();
        }

        private void rdbNfse_CheckedChanged(object sender, EventArgs e)
        {
            BindXmlDownloaded();
        }
    }
}
