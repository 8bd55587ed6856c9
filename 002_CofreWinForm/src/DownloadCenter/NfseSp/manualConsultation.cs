/*
 * Runs the São Paulo portal download for one month chosen by the user, on a background worker so
 * the window stays responsive. The click handler passes the month and year to the worker. The
 * worker sets that period on each selected company of every saved login and downloads it. The
 * completion handler runs on the UI thread and reports the count or the error.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CofreWinForm.DownloadCenter.Helper.NFSe_Services;
using NFSeBrasil.NfseSpPortal;
using static CofreWinForm.Data.info;

namespace CofreWinForm.DownloadCenter.NfseSp
{
    /// <summary>
    /// Downloads now, for a month chosen by the user, what the monthly job downloads for the
    /// selected companies; the files are named by date and time, so the monthly job's are kept.
    /// </summary>
    public class manualConsultation : Form
    {
        /// <summary>
        /// Items are the month numbers as strings, so the selection parses with int.Parse.
        /// </summary>
        private readonly ComboBox cbMonth = new ComboBox { Left = 12, Top = 30, Width = 60, DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// Lists the current year and the five years before it, newest first.
        /// </summary>
        private readonly ComboBox cbYear = new ComboBox { Left = 80, Top = 30, Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button btnDownload = new Button { Left = 170, Top = 28, Width = 90, Text = "Download" };
        private readonly Label lblStatus = new Label { Left = 12, Top = 62, Width = 360, Height = 40 };
        /// <summary>
        /// Its events are attached in the constructor, and RunWorkerAsync is only called while it
        /// is idle.
        /// </summary>
        private readonly BackgroundWorker bgWork = new BackgroundWorker();

        public manualConsultation()
        {
            Text = "Download Manual - NFS-e SP";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(380, 110);
            Controls.AddRange(new Control[] { new Label { Left = 12, Top = 12, AutoSize = true, Text = "Mês / Ano" }, cbMonth, cbYear, btnDownload, lblStatus });

            cbMonth.Items.AddRange(Enumerable.Range(1, 12).Select(m => (object)m.ToString()).ToArray());
            cbYear.Items.AddRange(Enumerable.Range(0, 6).Select(i => (object)DateTime.Now.AddYears(-i).Year.ToString()).ToArray());
            // Defaults to the previous month; in January this gives December of last year, which
            // the year list holds as its second item.
            var lastMonth = DateTime.Now.AddMonths(-1);
            cbMonth.SelectedItem = lastMonth.Month.ToString();
            cbYear.SelectedItem = lastMonth.Year.ToString();

            btnDownload.Click += btnDownload_Click;
            bgWork.DoWork += bgWork_DoWork;
            bgWork.RunWorkerCompleted += bgWork_RunWorkerCompleted;
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            // A second RunWorkerAsync during a run would throw InvalidOperationException, so
            // clicks during a run are ignored.
            if (bgWork.IsBusy)
                return;

            btnDownload.Enabled = false;
            lblStatus.Text = "Baixando os arquivos das empresas selecionadas...";
            // Index 0 holds the month and index 1 the year, as DoWork reads them.
            bgWork.RunWorkerAsync(new[] { int.Parse(cbMonth.Text), int.Parse(cbYear.Text) });
        }

        private void bgWork_DoWork(object sender, DoWorkEventArgs e)
        {
            var period = (int[])e.Argument;
            var count = 0;
            // Each login gets its own downloader, built from that login's config.
            foreach (var config in DownloadData.GetConfigAllOrByProcurator(""))
            {
                var download = new DownloadNfseSpPortal(config, NfseSp.NfseSpSpService, NfseSp.NfseCommon, MyInformation.sessionGuid);
                foreach (var client in config.ListClients.Where(x => x.Selected))
                {
                    // Overwrites the client's period in place before its download.
                    client.Month = period[0];
                    client.Year = period[1];
                    download.DownloadNfseSp(false, client);
                    // Counts companies attempted. An exception stops the whole loop and reaches
                    // the completion handler as e.Error, so later companies are skipped.
                    count++;
                }
            }
            e.Result = count;
        }

        private void bgWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            btnDownload.Enabled = true;
            // Error is checked first because reading Result after a failed run throws.
            lblStatus.Text = e.Error != null ? "Erro: " + e.Error.Message : $"{e.Result} empresa(s) baixada(s).";
            MessageBox.Show(e.Error != null ? "Não foi possível concluir o download, tente novamente em instantes." : "Operação concluída com Sucesso!");
        }
    }
}
