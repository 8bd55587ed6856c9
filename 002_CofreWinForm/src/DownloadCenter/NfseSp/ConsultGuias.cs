/*
 * Lets the user query a portal's tax payment slips by month, year, company and status, show them
 * in a grid, issue or download single slips, download all issued pending slips, and export the
 * list to Excel. A query or single-slip action starts on the UI thread, where
 * WaitUntilWeProcess(true) locks the inputs. The BackgroundWorker then runs Consult or
 * EmissionGuid, and RunWorkerCompleted unlocks the form. The worker reads and writes controls
 * through Invoke. Consult fills ListGuides, and the Excel export and the download-all button later
 * reuse it. The fields Emissao, InscMunicipal, Month and Year carry the clicked slip from the grid
 * handler to the worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static CofreWinForm.Data.info;
using NFSeBrasil.NfseSpPortal;
using NFSeBrasil.NfseSpPortal.Data;
using NFSeBrasil.NfseSpPortal.Data.Enum;
using NFSeBrasil.NfseSpPortal.Service;
using CofreWinForm.DownloadCenter.Helper.NFSe_Services;
using NFSeBrasil.Helper.Service;

namespace CofreWinForm.DownloadCenter.NfseSp
{
    public partial class ConsultGuias : Form
    {
        /// <summary>
        /// Static, so every instance of this form shares one service once it has been created or
        /// assigned.
        /// </summary>
        private static INfseSpService _nfseSpService;
        public static INfseSpService NfseSpSpService
        {
            get
            {
                // Lazy creation: the first get builds a NfseSpService, and later gets return the
                // same object until the setter replaces it.
                if (_nfseSpService == null)
                {
                    _nfseSpService = new NfseSpService();
                }
                return _nfseSpService;
            }
            set
            {
                _nfseSpService = value;
            }
        }
        private DownloadNfseSpPortal _nfseSp;
        public NFSeBrasil.NfseSpPortal.DownloadNfseSpPortal NfseSp
        {
            get
            {
                // When nothing has been assigned, each get builds a new portal from the first
                // entry of the unfiltered configuration list and does not store it. First() throws
                // if that list is empty.
                if (_nfseSp == null)
                {
                    return new DownloadNfseSpPortal(DownloadData.
                                                        GetConfigAllOrByProcurator("")
                                                          .First(), NfseSpSpService, NfseCommon, MyInformation.sessionGuid);
                }
                return _nfseSp;
            }
            set
            {
                _nfseSp = value;
            }
        }
        private string InscMunicipal { get; set; }
        private string Emissao { get; set; }
        private string Month { get; set; }
        private string Year { get; set; }
        /// <summary>
        /// Result of the last query, bound to the grid and reused by the Excel export and the
        /// download-all button; null until Consult has run.
        /// </summary>
        private List<IssGuide> ListGuides { get; set; }
        /// <summary>
        /// Reset at the start of each worker run and set when an error message has already been
        /// shown, so RunWorkerCompleted can skip its success box.
        /// </summary>
        private bool _workFailed;

        /// <summary>
        /// Static backing store for NfseCommon, created on first read and shared across form
        /// instances.
        /// </summary>
        private static INfseCommonService nfseCommon { get; set; }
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
        public ConsultGuias()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it fills combo boxes that the designer code
            // creates.
            Binding();
        }

        private void Binding()
        {
            BindingCbClientsSelected();
            // Selects the current month by its text, which matches one of the "1".."12" items the
            // designer adds.
            cbMonthConsult.SelectedItem = DateTime.Now.Month.ToString();
            BindingCbYear();
        }

        private void BindingCbClientsSelected()
        {
            // An empty procurator argument; the result is used as the full configuration list in
            // both this method and the NfseSp getter.
            var ListClientsSelected = DownloadData.GetConfigAllOrByProcurator("");
            var dictClients = new Dictionary<string, string>();
            // The first entry, value "-1", stands for all companies. Consult and the grid layout
            // check for that value.
            dictClients.Add("Todas as Empresas", "-1");
            if (ListClientsSelected.Count() > 0)
            {
                foreach (var item in ListClientsSelected)
                {
                    if (item != null && item.ListClients.Any())
                    {
                        foreach (var client in item.ListClients.Where(x => x.Selected))
                        {
                            // Display text is "registration - name" and the value is the bare
                            // registration. Dictionary.Add throws if the same display text appears
                            // twice, for example one client selected under two configurations.
                            dictClients.Add(client.InscMunicipal + " - " + client.Name, client.InscMunicipal);
                        }
                    }
                }
            }

            // A BindingSource over the dictionary exposes KeyValuePair items, which is why
            // Key/Value are the display/value members and why SelectedItem is later cast to
            // KeyValuePair<string, string>.
            cbListClients.DataSource = new BindingSource(dictClients, null);
            cbListClients.DisplayMember = "Key";
            cbListClients.ValueMember = "Value";

        }

        private void BindingCbYear()
        {
            var years = new List<KeyValuePair<string, string>>();

            // Builds six entries, from five years ago through the current year inclusive.
            for (int i = DateTime.Now.AddYears(-5).Year; i <= DateTime.Now.Year; i++)
            {
                years.Add(new KeyValuePair<string, string>(i.ToString(), i.ToString()));
            }
            // Four-digit year strings sort the same way as numbers, so the current year comes
            // first and is selected by default.
            cbYearConsult.DataSource = years.OrderByDescending(x => x.Key).ToList();
            cbYearConsult.DisplayMember = "Key";
            cbYearConsult.ValueMember = "Value";
        }

        private void btnConsult_Click(object sender, EventArgs e)
        {
            // Ignores a click while a job is running, since RunWorkerAsync would throw on a busy
            // worker.
            if (!bgWork.IsBusy)
            {
                WaitUntilWeProcess(true);
                bgWork.RunWorkerAsync("Consult");
            }
        }

        /// <summary>
        /// Runs on the worker thread. Reads the filters through Invoke, queries the portal with
        /// retries, toggles the download-all button, and binds ListGuides to the grid on the UI
        /// thread.
        /// </summary>
        private void Consult()
        {
            var inscMunic = string.Empty;
            // The SelectedValue is the bare registration, or "-1" for all companies.
            cbListClients.Invoke(new MethodInvoker(
                () => { inscMunic = cbListClients.SelectedValue.ToString(); }
                ));
            var month = string.Empty;
            cbMonthConsult.Invoke(new MethodInvoker(
                () => { month = cbMonthConsult.Text; }
                ));
            var year = string.Empty;
            cbYearConsult.Invoke(new MethodInvoker(
                () => { year = cbYearConsult.Text; }
                ));

            // Cleared before the attempts, so a run that fails on all three tries leaves an empty
            // list, not the previous result.
            ListGuides = new List<IssGuide>();
            int counter = 1;
            // The consult is tried at most three times. A success leaves the loop through the
            // break. After the third failure with a timeout or refused-connection message, a box
            // is shown and the method returns without touching the grid. Any other third failure
            // is thrown on to the caller.
            do
            {
                try
                {
                    string typeGuides;
                    // These Checked reads happen on the worker thread without Invoke.
                    // ReturnConsultInvoke reads the same buttons again through Invoke for the
                    // value passed to the service.
                    if (rbGuiasPendentes.Checked)
                    {
                        typeGuides = "pendentes";
                    }
                    else if (rbGuiasQuitadas.Checked)
                    {
                        typeGuides = "quitadas";
                        downloadallguides.Invoke(new MethodInvoker(
                        () =>
                        {
                            downloadallguides.Visible = false;
                        }
                        ));
                    }
                    else
                    {
                        typeGuides = "canceladas";
                        downloadallguides.Invoke(new MethodInvoker(
                        () =>
                        {
                            downloadallguides.Visible = false;
                        }
                        ));
                    }

                    lblMessageStatus.Invoke(new MethodInvoker(
                        () =>
                        {
                            var kvp = (KeyValuePair<string, string>)cbListClients.SelectedItem;
                            var company = kvp.Key;
                            lblMessageStatus.Text = "Consultando guias " + typeGuides + " de " + company + "...";
                        }
                        ));
                    ListGuides = NfseSp.ConsultGuides(inscMunic, month, year, ReturnConsultInvoke());
                    // Counts slips that already have a number: those neither null nor "EMITIR
                    // GUIA", the marker for a slip that has not been issued yet.
                    var countGuidesEmitted = ListGuides.FindAll(x => x.NumGuia != "EMITIR GUIA" && x.NumGuia != null).Count();
                    var pendingChecked = false;
                    rbGuiasPendentes.Invoke(new MethodInvoker(
                                  () =>
                                  {
                                      pendingChecked = rbGuiasPendentes.Checked;
                                  }
                                  ));
                    // The download-all button is shown only for pending slips when at least one
                    // of them has been issued.
                    if (countGuidesEmitted >= 1 && pendingChecked)
                    {
                        downloadallguides.Invoke(new MethodInvoker(
                        () =>
                        {
                            downloadallguides.Visible = true;
                        }
                        ));
                    }

                    lblMessageStatus.Invoke(new MethodInvoker(
                                  () =>
                                  {
                                      lblMessageStatus.Text = string.Empty;
                                  }
                                  ));
                    
                    break;
                }
                catch (Exception ex)
                {
                    if (counter == 3)
                    {
                        if (ex.Message.Contains("Timed out after 60 seconds"))
                        {
                            MessageBox.Show("Serviço indisponível ou lento no momento, tente novamente em instantes, caso o problema persista, entre em contato com o nosso suporte.");
                            _workFailed = true;
                            return;
                        }
                        else if (ex.Message.Contains("Nenhuma conexão pôde ser feita porque a máquina de destino as recusou ativamente"))
                        {
                            MessageBox.Show("Não foi possível concluir a operação, tente novamente em instantes, caso o problema persista, entre em contato com o nosso suporte.");
                            _workFailed = true;
                            return;
                        }
                        throw;
                    }
                    // Drops any assigned portal, so the next try gets a fresh one from the NfseSp
                    // getter.
                    _nfseSp = null;
                }
                counter++;
            } while (counter != 3 + 1);

            // Reached only through the break after a successful query, because the third failure
            // either returns or rethrows.
            dataGridCompanys.Invoke(new MethodInvoker(
                  () =>
                  {
                      dataGridCompanys.DataSource = ListGuides;
                      // Column names here are IssGuide property names that the grid generated
                      // through auto-binding. Renaming a property breaks these lookups.
                      if (ListGuides != null)
                      {
                          //Alterando o cabeçalho para ficar mais bonitinho
                          dataGridCompanys.Columns["InscMunicipal"].HeaderText = "Insc. Municipal";
                          dataGridCompanys.Columns["RazaoSocial"].HeaderText = "Rz Social";
                          dataGridCompanys.Columns["ValorTotal"].HeaderText = "Valor";
                          dataGridCompanys.Columns["NumGuia"].HeaderText = "Baixar/Emitir";

                          dataGridCompanys.Columns["InscMunicipal"].DisplayIndex = 0;
                          dataGridCompanys.Columns["RazaoSocial"].DisplayIndex = 1;
                          // Moves the slip-number column to the far right of the visible order.
                          dataGridCompanys.Columns["NumGuia"].DisplayIndex = dataGridCompanys.Columns.Count - 1;
                          //Removendo colunas não necessárias
                          if (inscMunic != "-1")
                          {
                              dataGridCompanys.Columns.Remove("InscMunicipal");
                              dataGridCompanys.Columns.Remove("RazaoSocial");
                          }
                          dataGridCompanys.Columns.Remove("EmitirGuiaUri");
                          dataGridCompanys.Columns.Remove("Emitida");
                          if (rbGuiasCanceladas.Checked || rbGuiasQuitadas.Checked)
                          {
                              dataGridCompanys.Columns.Remove("NumGuia");
                          }
                          else
                          {
                              // Only pending slips keep the clickable number column, underlined to
                              // look like a link.
                              dataGridCompanys.Columns["NumGuia"].DefaultCellStyle.Font = new Font("Segoe UI", 9, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
                          }

                      }
                  }));
        }

        /// <summary>
        /// Maps the radio buttons to the service's consult type, reading them through Invoke
        /// because it is called from the worker thread.
        /// </summary>
        public EnumGuideConsultType ReturnConsultInvoke()
        {
            var rbChecked = rbGuiasCanceladas.Checked;
            rbGuiasCanceladas.Invoke(new MethodInvoker(
                                    () =>
                                    {
                                        rbChecked = rbGuiasCanceladas.Checked;
                                    }
            ));
            // Canceladas wins first. Otherwise Quitadas unchecked means pendentes, so pendentes is
            // also the fallback if no button is checked.
            if (rbChecked)
            {
                return EnumGuideConsultType.canceladas;
            }
            rbChecked = false;
            rbGuiasQuitadas.Invoke(new MethodInvoker(
                                    () =>
                                    {
                                        rbChecked = rbGuiasQuitadas.Checked;
                                    }
            ));
            if (!rbChecked)
            {
                return EnumGuideConsultType.pendentes;
            }
            return EnumGuideConsultType.quitadas;

        }

        private void dataGridCompanys_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            //index 6 é a coluna do número da guia que será exibida quando for pendente
            //index quando mudar pra canceladas ou quitadas é 4 que era onde sempre tava o numero da guia
            if (e.ColumnIndex == 6 || e.ColumnIndex == 4)
            {
                // A click on the header row reports RowIndex -1 and is ignored.
                if (e.RowIndex == -1)
                {
                    return;
                }
                // The form locks before the cell is read. Every path that does not start the
                // worker unlocks it again.
                WaitUntilWeProcess(true);
                var row = dataGridCompanys.Rows[e.RowIndex];
                Emissao = Convert.ToString(row.Cells[e.ColumnIndex].Value);
                if (Emissao == "")
                {
                    WaitUntilWeProcess(false);
                    return;
                }

                // Column 0 holds the registration only when the all-companies layout kept that
                // column. If the value has letters, the registration is taken from the combo text
                // before the first hyphen, e.g. "12345678 - X" gives "12345678".
                InscMunicipal = row.Cells[0].Value.ToString();
                var isLetter = InscMunicipal.Any(x => Char.IsLetter(x));
                if (isLetter)
                {
                    InscMunicipal = cbListClients.Text.Split('-')[0].Trim();
                }
                // Captured on the UI thread here because EmissionGuid runs on the worker and reads
                // these fields.
                Month = cbMonthConsult.Text;
                Year = cbYearConsult.Text;

                if (Emissao == "EMITIR GUIA")
                {
                    if (MessageBox.Show("Tem certeza que deseja emitir a guia?", "Confirmar Emissão", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        //essa linha aqui eu troco o index da coluna para ele capturar o num da guia ex:3,4,5;
                        if (e.ColumnIndex == 6)
                        {
                            Emissao = row.Cells[5].Value.ToString();
                        }
                        else
                        {
                            Emissao = row.Cells[3].Value.ToString();
                        }

                        // RunWorkerAsync throws if a job is running. The form was locked before
                        // this, which keeps a second run from being started from here.
                        bgWork.RunWorkerAsync("EmissionGuid");
                    }
                    else
                    {
                        WaitUntilWeProcess(false);
                        return;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(Emissao))
                    {
                        WaitUntilWeProcess(false);
                        return;
                    }
                    bgWork.RunWorkerAsync("EmissionGuid");
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. Asks the portal to issue or download one slip, using the
        /// fields set by the grid click handler. The status label is cleared later by
        /// RunWorkerCompleted.
        /// </summary>
        private void EmissionGuid(string guideClicked)
        {
            lblMessageStatus.Invoke(new MethodInvoker(
                                  () =>
                                  {
                                      lblMessageStatus.Text = "Emitindo/Baixando Guia Selecionada";
                                  }
                                  ));
            string fileName = string.Empty;
            // Non-digit characters are stripped from the registration first, so a value such as
            // "1234567-8" is sent as digits only.
            NfseSp.DownloadPendingIssGuide(Utility.EnsureNumericOnly(InscMunicipal)
                                           , Month
                                           , Year
                                           , false
                                           , ref fileName
                                           , guideClicked
                                           , ""
                                           );
        }

        private void bgWork_DoWork(object sender, DoWorkEventArgs e)
        {
            _workFailed = false;
            try
            {

                // The argument is the string literal passed to RunWorkerAsync by btnConsult_Click
                // or the cell handler. Any other value does nothing and still reports success.
                if (e.Argument == "Consult")
                {
                    Consult();
                }
                else if (e.Argument == "EmissionGuid")
                {
                    EmissionGuid(Emissao);
                }
            }
            catch (Exception ex)
            {
                // This box is raised from the worker thread. RunWorkerCompleted still runs
                // afterwards but skips the success message.
                _workFailed = true;
                MessageBox.Show(ex.Message);
            }
        }

        private void bgWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompleted runs on the UI thread, so controls are touched directly. The
            // success box appears only after a run that showed no error.
            WaitUntilWeProcess(false);
            // Clears any status left by a run that returned early or threw before resetting the
            // label.
            lblMessageStatus.Text = string.Empty;
            if (!_workFailed)
            {
                MessageBox.Show("Operação concluída com Sucesso!");
            }
        }

        /// <summary>
        /// One switch for the busy state: true shows the spinner and disables every input, false
        /// reverses it. Calls must be paired, or the form stays locked.
        /// </summary>
        private void WaitUntilWeProcess(bool wait)
        {
            lbWaitLabel.Visible = wait;
            btnConsult.Enabled = !wait;
            dataGridCompanys.Enabled = !wait;
            cbListClients.Enabled = !wait;
            rbGuiasQuitadas.Enabled = !wait;
            rbGuiasCanceladas.Enabled = !wait;
            rbGuiasPendentes.Enabled = !wait;
            cbMonthConsult.Enabled = !wait;
            cbYearConsult.Enabled = !wait;
            downloadallguides.Enabled = !wait;
        }

        private void lblExpExcel_Click(object sender, EventArgs e)
        {
            // Nothing to export before the first query. After a failed query the list is empty,
            // and an empty table is passed on.
            if(ListGuides == null)
            {
                return;
            }
            // Seven text columns in a fixed order. Each row array below must match this order and
            // count.
            DataTable ListGuidesExcel = new DataTable();
            ListGuidesExcel.Columns.Add();
            ListGuidesExcel.Columns.Add();
            ListGuidesExcel.Columns.Add();
            ListGuidesExcel.Columns.Add();
            ListGuidesExcel.Columns.Add();
            ListGuidesExcel.Columns.Add();
            ListGuidesExcel.Columns.Add();

            ListGuidesExcel.Columns[0].ColumnName = "Inc. Municipal";
            ListGuidesExcel.Columns[1].ColumnName = "RzSocial";
            ListGuidesExcel.Columns[2].ColumnName = "Incidencia";
            ListGuidesExcel.Columns[3].ColumnName = "Vencimento";
            ListGuidesExcel.Columns[4].ColumnName = "Emissao";
            ListGuidesExcel.Columns[5].ColumnName = "Valor Total";
            ListGuidesExcel.Columns[6].ColumnName = "Num. da Guia";

            ListGuidesExcel.Columns[0].DataType = typeof(string);
            ListGuidesExcel.Columns[1].DataType = typeof(string);
            ListGuidesExcel.Columns[2].DataType = typeof(string);
            ListGuidesExcel.Columns[3].DataType = typeof(string);
            ListGuidesExcel.Columns[4].DataType = typeof(string);
            ListGuidesExcel.Columns[5].DataType = typeof(string);
            ListGuidesExcel.Columns[6].DataType = typeof(string);

            for (int i = 0; i < ListGuides.Count; i++)
            {
                // A row from a single-company query has no registration or name, so both come from
                // the combo text, split at the first hyphen.
                object[] obj = new object[] {
                                                string.IsNullOrEmpty(ListGuides[i].InscMunicipal) ? cbListClients.Text.Split('-')[0] : ListGuides[i].InscMunicipal,
                                                string.IsNullOrEmpty(ListGuides[i].RazaoSocial) ? cbListClients.Text.Split('-')[1] : ListGuides[i].RazaoSocial,
                                                ListGuides[i].Incidencia,
                                                ListGuides[i].Vencimento,
                                                ListGuides[i].Emissao,
                                                ListGuides[i].ValorTotal,
                                                ListGuides[i].NumGuia
                                            };
                ListGuidesExcel.Rows.Add(obj);
            }
            // Exports the table built above. The report name and flags are forwarded unchanged to
            // Utility.DumpExcel.
            Utility.DumpExcel(ListGuidesExcel, MessageCenter.NameReportCertificates, false, false, "Relatorio-download");
        }
        /// <summary>
        /// Runs entirely on the UI thread. The downloads happen one after another while the form is
        /// locked, and the window does not repaint until they finish.
        /// </summary>
        private void BtnDownloadAllGuides(object sender, EventArgs e)
        {
            WaitUntilWeProcess(true);
            string numGuia = string.Empty;
            string inscMunicipal = string.Empty;

            // Invoke from the UI thread runs the delegate directly, so this is the same as setting
            // the text.
            lblMessageStatus.Invoke(new MethodInvoker(
                                 () =>
                                 {
                                     lblMessageStatus.Text = "Baixando todas as guias emitidas...";
                                 }));

            try
            {
                // Uses the same "issued" filter as Consult. The first exception stops the loop, so
                // the slips after it are skipped and the error text is shown.
                foreach (var guide in ListGuides.Where(x => x.NumGuia != "EMITIR GUIA" && x.NumGuia != null))
                {
                    inscMunicipal = string.IsNullOrEmpty(guide.InscMunicipal) ? cbListClients.Text.Split('-')[0].Trim() : guide.InscMunicipal;
                    numGuia = guide.NumGuia;
                    DownloadAllGuides(numGuia, inscMunicipal);
                }

                lblMessageStatus.Text = string.Empty;
                MessageBox.Show("Operação concluída com Sucesso!");
            }
            catch (Exception ex)
            {
                lblMessageStatus.Text = string.Empty;
                MessageBox.Show(ex.Message);
            }
            // Runs on both the success and the error path, so the form always unlocks.
            WaitUntilWeProcess(false);
        }
        /// <summary>
        /// Called once per issued slip. Month and Year are re-read from the combo boxes on each
        /// call, so they follow the current filters even if those changed after the query.
        /// </summary>
        private void DownloadAllGuides(string selectedGuide, string inscMunicipal)
        {
            Month = cbMonthConsult.Text;
            Year = cbYearConsult.Text;
            string fileName = string.Empty;
            NfseSp.DownloadPendingIssGuide(Utility.EnsureNumericOnly(inscMunicipal)
                                           , Month
                                           , Year
                                           , false
                                           , ref fileName
                                           , selectedGuide
                                           , ""
                                           );
        }
    }
}
