/*
 * Runs and displays the XML download for one company as a row in an XPTable grid. DownloadCommand
 * only marks the customer as queued. HubDownloadObj's timer later calls StartDownload, which
 * starts a producer task and a consumer task. The producer pages S3 keys out of MongoDB for each
 * document type enabled in HubDataConfig and pushes them into a shared queue. The consumer pulls
 * keys from that queue and runs up to five concurrent S3 downloads, each handed with the CNPJ to
 * SaveOnFolderHelper. Both tasks share the queue, the file counters and the CancelDownload flag,
 * and they write status and progress straight into the row's cells.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Amazon.S3;
using CofreWinForm.AWSFactory;
using CofreWinForm.Data.info;
using CofreWinForm.Hub.Helper;
using CofreWinForm.Hub.Forms;
using CofreWinForm.MongoDbService;
using XmlLib.Enums;
using XPTable.Models;
using AmazonServiceException = Amazon.S3.AmazonS3Exception;

namespace CofreWinForm.Hub.Data
{
    /// <summary>
    /// Instances are created once per company by HubDownloadObj and reused for every download, so
    /// each new run has to reset the counters, flags and queue, which DownloadCommand does.
    /// </summary>
    public class HubDownloadCustomer
    {
        /// <summary>
        /// Backing field for the lazily built queue; setting it to null makes the next read of
        /// ListAwsS3KeysToDownload create a fresh empty queue.
        /// </summary>
        private ConcurrentQueue<string> listAwsS3KeysToDownload;

        #region Size of asked query.

        /// <summary>
        /// Page size for each MongoDB key query; a page shorter than this ends paging for that
        /// document type.
        /// </summary>
        private int TakeDefault => 500;

        #endregion

        #region Max number of simultaneous RunTasks

        /// <summary>
        /// Cap on downloads running at once for this customer, checked by the consumer loop before
        /// it starts another task.
        /// </summary>
        private int MaxSimultaneous => 5;

        #endregion

        #region Xp Row Control

        /// <summary>
        /// Row whose cells are indexed through XpTableHelper constants: status text, progress
        /// value, and the action button's label and style.
        /// </summary>
        public Row XpRow { get; set; }
        public string Name { get; set; }
        public string Cnpj { get; set; }

        #endregion

        #region DownloadStatus and FileCount

        /// <summary>
        /// TotalFiles grows page by page while keys are still being fetched, so the progress
        /// percentage can drop during a run.
        /// </summary>
        private int DownloadedFiles { get; set; }
        private int TotalFiles { get; set; }
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        // ReSharper disable once NotAccessedField.Local
        private DateTime? DtLastSuccessDownload { get; set; }

        #endregion

        #region Control Flags

        /// <summary>
        /// Read by HubDownloadObj's timer: queued customers are started in list order, and
        /// customers in progress count against its limit of ten.
        /// </summary>
        public bool DownloadProgress { get; set; }
        public bool DownloadQueue { get; set; }
        /// <summary>
        /// Polled by the producer, the consumer loop and every download attempt; Cancel clears it
        /// again after the row shows the cancellation.
        /// </summary>
        private bool CancelDownload { get; set; }

        #endregion

        private ConcurrentQueue<string> ListAwsS3KeysToDownload => listAwsS3KeysToDownload ?? (listAwsS3KeysToDownload = new ConcurrentQueue<string>());

        /// <summary>
        /// The row starts with name, CNPJ, an empty status, progress 0 and the download action
        /// button.
        /// </summary>
        public HubDownloadCustomer(string name, string cnpj)
        {
            Cnpj = cnpj;
            Name = name;
            XpRow = new Row(new Cell(name), new Cell(cnpj), new Cell(string.Empty), new Cell(0),
                new Cell(XpTableHelper.DownloadLabelText, XpTableHelper.CellStyleDownload));
        }

        /// <summary>
        /// Only flips flags; the running loops notice CancelDownload and call Cancel to update the
        /// row. Clearing DownloadQueue also keeps the timer from starting a customer that was
        /// queued but not yet running.
        /// </summary>
        public void CancelCommand()
        {
            CancelDownload = true;
            DownloadProgress = false;
            DownloadQueue = false;
        }

        public void DownloadCommand()
        {
            // The status cell text doubles as the record of a finished download, and a repeat
            // download needs the user's confirmation.
            var actualStatusLabel = XpRow.Cells[XpTableHelper.StatusIdx].Text;

            if (actualStatusLabel == XpTableHelper.DownloadDoneLabelText)
            {
                var msgDownloadMore = "Arquivos já foram baixados nessa empresa. Tem certeza que deseja baixar novamente?";
                var question = MessageBox.Show(msgDownloadMore, "Confirmar Download", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (question != MessageBoxResult.Yes) return;
            }

            TotalFiles = 0;
            DownloadedFiles = 0;

            CancelDownload = false;
            DownloadProgress = false;
            DownloadQueue = true;

            // The action button shows cancel while the customer is queued or running; Cancel and
            // FinishDownload switch it back to download.
            XpRow.Cells[XpTableHelper.ActionIdx].Text = XpTableHelper.CancelLabelText;
            XpRow.Cells[XpTableHelper.ActionIdx].CellStyle = XpTableHelper.CellStyleCancel;

            UpdateStatus("Aguardando Download");

            // Dropping the queue means keys left over from a cancelled run are not downloaded
            // again.
            listAwsS3KeysToDownload = null; //reset
        }

        #region Xml Table Update Methods

        private void UpdateStatus(string statusText)
        {
            XpRow.Cells[XpTableHelper.StatusIdx].Text = statusText;
        }

        private void UpdateProgressBar()
        {
            // Integer truncation: 3 of 7 files gives 3/7.0*100 = 42.857, stored as 42. A total of
            // zero shows 0 instead of dividing by zero.
            var fileDownloadedPercentual = TotalFiles == 0 ? 0 : (int)((DownloadedFiles / (double)TotalFiles) * 100);
            XpRow.Cells[XpTableHelper.ProgressBarIdx].Data = fileDownloadedPercentual;
        }

        private void Cancel()
        {
            XpRow.Cells[XpTableHelper.StatusIdx].Text = "Download Cancelado";
            XpRow.Cells[XpTableHelper.ProgressBarIdx].Data = 0;
            XpRow.Cells[XpTableHelper.ActionIdx].Text = XpTableHelper.DownloadLabelText;
            XpRow.Cells[XpTableHelper.ActionIdx].CellStyle = XpTableHelper.CellStyleDownload;
            // CancelDownload stays true during this sleep, so the other loop and any running
            // downloads that poll it within these two seconds also stop.
            Thread.Sleep(2000);
            CancelDownload = false;
        }

        #endregion

        public void StartDownload()
        {
            // Clearing DownloadQueue before returning keeps the timer from starting this customer
            // again on its next tick.
            DownloadProgress = true;
            DownloadQueue = false;
            CancelDownload = false;
            // Set in a finally block by the producer, even when it throws, so the consumer knows
            // that no more keys will arrive.
            var finishGetAwsS3 = false;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    GetMongoDbAwsS3KeysService();
                }
                finally
                {
                    finishGetAwsS3 = true;
                }
            });

            Task.Factory.StartNew(() =>
            {
                int countSimultaneous = 0;
                // Polls every 100 ms and ends only when the producer is done, the queue is empty
                // and no download task is still running.
                do
                {
                    if (CancelDownload)
                    {
                        Cancel();
                        return;
                    }

                    if (countSimultaneous >= MaxSimultaneous)
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    // An empty queue does not end the loop, because the producer may still be
                    // adding keys.
                    if (ListAwsS3KeysToDownload.Count == 0)
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    // The slot is counted before the task starts, so the next iteration already
                    // sees it as taken.
                    Interlocked.Increment(ref countSimultaneous);
                    Task.Factory.StartNew(() =>
                    {
                        // An empty key from TryDequeueAwsS3Key makes DownloadSingleFileAwsS3
                        // return at once, which frees the slot.
                        DownloadSingleFileAwsS3(TryDequeueAwsS3Key());

                        Interlocked.Decrement(ref countSimultaneous);
                    });
                } while (!finishGetAwsS3 || ListAwsS3KeysToDownload.Count != 0 || countSimultaneous > 0);

                DownloadProgress = false;
                // Called only on normal completion; a cancelled run returns earlier through
                // Cancel.
                FinishDownload();
            });
        }

        private string TryDequeueAwsS3Key()
        {
            // Up to five tries 50 ms apart, about 250 ms in all, then an empty string, which
            // callers treat as nothing to download.
            var loopCount = 0;
            do
            {
                if (ListAwsS3KeysToDownload.TryDequeue(out var awsS3Key))
                {
                    return awsS3Key;
                }
                else
                {
                    loopCount++;
                    Thread.Sleep(50);
                }
            } while (loopCount < 5);
            return string.Empty;
        }

        /// <summary>
        /// Retries the same key until it is saved, cancelled, or S3 answers AccessDenied or
        /// NoSuchKey. Other S3 errors wait 10 s; any other exception gives the key up.
        /// </summary>
        private void DownloadSingleFileAwsS3(string awsS3Key)
        {
            if (string.IsNullOrEmpty(awsS3Key))
            {
                return;
            }

            while (true)
            {
                try
                {
                    // Checked before every attempt, so a key that is waiting to retry stops at its
                    // next attempt after a cancel.
                    if (CancelDownload)
                    {
                        break;
                    }

                    string xmlContent;
                    using (var memoryStream = AWS.S3Files.DownloadStream(awsS3Key, true))
                    {
                        // Reads the whole object as text because SaveOnFolderHelper takes the XML
                        // content as a string.
                        var reader = new StreamReader(memoryStream);
                        xmlContent = reader.ReadToEnd();
                    }

                    var saveOnFolderHelper = new SaveOnFolderHelper(xmlContent, Cnpj);
                    {
                        saveOnFolderHelper.SaveXmlOnFolder(out _);

                        // Counted only after the save returns; the status reads like (12/500),
                        // downloaded over total keys listed so far.
                        DownloadedFiles++;
                        UpdateStatus($"Baixando ({DownloadedFiles}/{TotalFiles})");
                        UpdateProgressBar();
                    }
                }
                catch (AmazonServiceException e)
                {
                    var shouldBreak = false;
                    // Retrying cannot succeed for AccessDenied or NoSuchKey, so the key is given
                    // up.
                    if (e.ErrorCode == "AccessDenied")
                    {
                        shouldBreak = true;
                    }
                    else if (e.ErrorCode == "NoSuchKey")
                    {
                        shouldBreak = true;
                    }
                    else if (e.ErrorCode == "ExpiredToken")
                    {
                        // Refreshes both the shared credentials and the S3 client's context, then
                        // retries after the common wait. A failed refresh is ignored, so the next
                        // attempt may expire again.
                        try
                        {
                            AWS.Credentials.ContextRefresh();
                            ((AWSHelper.AWSCredentials)AWS.S3Files).ContextRefresh();
                        }
                        catch (Exception)
                        {
                            /*ignore*/
                        }
                    }

                    if (shouldBreak)
                    {
                        break;    //AccessDenied || NoSuchKey
                    }

                    // Every other S3 error code, including ExpiredToken, waits here and then
                    // retries the same key.
                    Thread.Sleep(10000);
                    continue;
                }
                catch (Exception)
                {
                }

                break;                            // If this line executes then we were successful or gave the key up
            }

        }

        /// <summary>
        /// Runs on the producer task, querying NFe, NFCe, CFe, NFSe and then CTe into the same
        /// queue, so downloads of earlier types can start while later types are still being listed.
        /// </summary>
        private void GetMongoDbAwsS3KeysService()
        {
            #region Download NFe

            if (HubDataConfig.DownloadNfe && HubDataConfig.DownloadNfeEmit)
            {
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.NFe, EnumXMLOrderTypes.TOMADOR);
            }

            if (HubDataConfig.DownloadNfe && HubDataConfig.DownloadNfeDest)
            {
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.NFe, EnumXMLOrderTypes.EMITENTE);
            }

            #endregion

            #region Download NFCe

            if (HubDataConfig.DownloadNfce)
            {
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.NFCe, EnumXMLOrderTypes.TOMADOR);
            }

            #endregion

            #region Download CFe / SAT

            if (HubDataConfig.DownloadCfe)
            {
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.CFe, EnumXMLOrderTypes.TOMADOR);
            }

            #endregion

            #region Download NFSe

            // NFSe has no per-role flags, so both order types are fetched.
            if (HubDataConfig.DownloadNfse)
            {
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.NFSe, EnumXMLOrderTypes.TOMADOR);
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.NFSe, EnumXMLOrderTypes.EMITENTE);
            }

            #endregion

            #region Download CTe

            if (HubDataConfig.DownloadCte && HubDataConfig.DownloadCteEmit)
            {
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.CTe, EnumXMLOrderTypes.TOMADOR);
            }

            if (HubDataConfig.DownloadCte && HubDataConfig.DownloadCteDest)
            {
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.CTe, EnumXMLOrderTypes.EMITENTE);
            }

            if (HubDataConfig.DownloadCte && HubDataConfig.DownloadCteTom)
            {
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.CTe, EnumXMLOrderTypes.TOMADOR_EMITENTE);
            }

            if (HubDataConfig.DownloadCte && HubDataConfig.DownloadCteRem)
            {
                GetMongoDbAwsS3KeysXmlType(EnumXmlType.CTe, EnumXMLOrderTypes.DESTINATARIO);
            }

            #endregion
        }

        /// <summary>
        /// Pages through keys with skip advancing by TakeDefault. With 1,234 keys the pages at skip
        /// 0, 500 and 1000 return 500, 500 and 234, and the short page stops the loop. With exactly
        /// 1,000 keys a third query returns nothing, and the empty-page check returns.
        /// </summary>
        private void GetMongoDbAwsS3KeysXmlType(EnumXmlType xmlType, EnumXMLOrderTypes xmlOrderType)
        {
            var skip = 0;
            string[] awsS3KeysArr;

            do
            {
                if (CancelDownload)
                {
                    Cancel();
                    return;
                }

                awsS3KeysArr = GetMongoDbAwsS3KeysService(xmlType, xmlOrderType, skip, TakeDefault);
                // A null or empty page ends this document type.
                if (awsS3KeysArr == null || awsS3KeysArr != null && awsS3KeysArr.Length == 0)
                {
                    return;
                }

                // The total is raised before the keys are enqueued, so the status denominator
                // already includes keys still waiting to download.
                this.TotalFiles += awsS3KeysArr.Length;

                foreach (var awsS3Key in awsS3KeysArr)
                {
                    if (CancelDownload)
                    {
                        Cancel();
                        return;
                    }

                    ListAwsS3KeysToDownload.Enqueue(awsS3Key);
                }

                skip += TakeDefault;
            } while (awsS3KeysArr?.Length >= TakeDefault);
        }

        /// <summary>
        /// Puts this customer's CNPJ into one of four filter arguments according to the order type
        /// and leaves the other three null. Only From's month and year and the day numbers of both
        /// dates are passed, so To's month and year never reach the query.
        /// </summary>
        private string[] GetMongoDbAwsS3KeysService(
            EnumXmlType xmlType,
            EnumXMLOrderTypes cnpjType,
            int skip,
            int take)
        {
            // Data Emissão
            var dtEmissionFrom = HubDownload.HubDownloadObj.DtEmissionFrom;
            // An exception here is thrown inside the producer task and is not observed; the
            // producer still sets finishGetAwsS3, so the consumer loop ends.
            if (dtEmissionFrom == null)
            {
                throw new Exception("Erro na Data 'De'");
            }

            var dtEmissionTo = HubDownload.HubDownloadObj.DtEmissionTo;
            if (dtEmissionTo == null)
            {
                throw new Exception("Erro na Data 'Até'");
            }

            // Cnpj's tomadores
            string cnpjTomLocal = null;
            string cnpjTomEstrangeiroStr = null;

            // Cnpj's Emitentes
            string cnpjEmitenteLocal = null;
            string cnpjEmitenteEstrangeiro = null;

            switch (cnpjType)
            {
                case EnumXMLOrderTypes.TOMADOR:
                    cnpjTomLocal = Cnpj;
                    break;
                case EnumXMLOrderTypes.EMITENTE:
                    cnpjEmitenteEstrangeiro = Cnpj;
                    break;
                case EnumXMLOrderTypes.DESTINATARIO:
                    cnpjTomEstrangeiroStr = Cnpj;
                    break;
                case EnumXMLOrderTypes.TOMADOR_EMITENTE:
                    cnpjEmitenteLocal = Cnpj;
                    break;
                default:
                    // Like the date checks, this throw ends the producer task.
                    throw new ArgumentOutOfRangeException(nameof(cnpjType), cnpjType, null);
            }

            return AWS.MongoDB.ListS3Path(MyInformation.sessionGuid, MyInformation.cnpj,
                cnpjEmitenteEstrangeiro, cnpjTomLocal,
                cnpjTomEstrangeiroStr, cnpjEmitenteLocal,
                dtEmissionFrom.Value.Month.ToString(), dtEmissionFrom.Value.Year.ToString(),
                dtEmissionFrom.Value.Day, dtEmissionTo.Value.Day,
                xmlType, HubDataConfig.DownloadEvents, skip, take);
        }

        private void FinishDownload()
        {
            UpdateStatus(XpTableHelper.DownloadDoneLabelText);
            // Forcing DownloadedFiles to TotalFiles makes the bar read 100 even when keys were
            // given up.
            DownloadedFiles = TotalFiles;
            UpdateProgressBar();
            XpRow.Cells[XpTableHelper.ActionIdx].Text = XpTableHelper.DownloadLabelText;
            XpRow.Cells[XpTableHelper.ActionIdx].CellStyle = XpTableHelper.CellStyleDownload;
        }
    }
}
