/*
 * Runs the background work that fetches fiscal XML documents and files them locally. Timers poll
 * the local queue in DownloadData. NFC-e keys are handed to worker tasks that call
 * FazendaNFeService, and NF-e rows are sent a manifestation event through ManifestationServiceV2.
 * Every downloaded XML goes through SaveXmlInFolderAndSqLite (or its SAT and NFS-e variants). That
 * step writes the file, tries the cloud upload, emails it, records it in the local database and
 * can render a PDF. Two concurrent dictionaries track keys in flight, and status text from all
 * threads is shared through DownloadXmlStatus.
 */
namespace CofreWinForm.DownloadCenter
{
    using Data;
    using static Data.info;
    using Logging;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows.Forms;
    using System.Xml.XPath;
    using Upload;
    using XMLWatcher;
    using XmlLib;
    using XmlLib.Helper;
    using XmlLib.Interfaces;
    using XmlLib.Manifestation;
    using XmlLib.NFe;
    using Timer = System.Timers.Timer;

    internal static class DownloadXmlTask
    {
        /// <summary>
        /// Backing field for the NFC-e keys whose download task is currently running; it is created
        /// on first use by the property below.
        /// </summary>
        private static ConcurrentDictionary<string, XmlKeyCertificate> dicDownloadXmlNfce = null;

        /// <summary>
        /// Every read in this class goes through this property, so the dictionary exists before the
        /// first Count, TryAdd or TryRemove. Its Count is the number of occupied NFC-e slots that
        /// SearchingDownloadXmlNfce compares against MaximumXmlDownloadAtSameTimeNacionalPortal.
        /// </summary>
        private static ConcurrentDictionary<string, XmlKeyCertificate> DicDownloadXmlNfce
        {
            get
            {
                if (dicDownloadXmlNfce == null)
                {
                    dicDownloadXmlNfce = new ConcurrentDictionary<string, XmlKeyCertificate>();
                }

                return dicDownloadXmlNfce;
            }

            set => dicDownloadXmlNfce = value;
        }

        /// <summary>
        /// Period of the NFC-e polling timer in milliseconds: 4000 means SearchingDownloadXmlNfce
        /// runs every 4 seconds.
        /// </summary>
        internal static double IntervalOfTask = 4000;
        /// <summary>
        /// Pause in milliseconds after a successful NFC-e download. It runs before the finally
        /// block frees the dictionary slot, so each successful key holds its slot for at least 10
        /// seconds longer.
        /// </summary>
        internal static int IntervalOfDownloadXmlNfce = 10000;

        /// <summary>
        /// Starts the NFC-e poll. The timer is stored in timerConsulting, the same field
        /// ConsultingNFesToDownload assigns, so the field holds whichever timer was started last.
        /// System.Timers.Timer raises Elapsed on thread-pool threads, so a tick that runs longer
        /// than the interval can overlap the next one.
        /// </summary>
        internal static void ConsultingNFCesToDownload()
        {
            timerConsulting = new Timer { Interval = IntervalOfTask };
            timerConsulting.Elapsed += timerConsultingNfce_Elapsed;
            timerConsulting.Start();
        }

        /// <summary>
        /// Each tick only forwards to SearchingDownloadXmlNfce.
        /// </summary>
        private static void timerConsultingNfce_Elapsed(object sender, ElapsedEventArgs e)
        {
            SearchingDownloadXmlNfce();
        }

        /// <summary>
        /// Base NFC-e concurrency limit, used whenever the backing field below is zero.
        /// </summary>
        internal static int MaximumXmlDownloadAtSameTimeNacionalPortalDefault = 3;
        /// <summary>
        /// Zero means not set; the property getter then replaces it with the default.
        /// </summary>
        private static int _maximumXmlDownloadAtSameTimeNacionalPortal = 0;

        /// <summary>
        /// One NFC-e polling tick. It asks the queue for candidate keys and accepts only
        /// 44-character keys or keys containing a hyphen. It skips keys already in flight and
        /// starts one background task per accepted key until the slot limit is reached. Example
        /// with limit 3 and one key in flight: 3 - 1 = 2 passes the check, the listing returns up
        /// to 3 keys, the first two new ones are added, and then Count is 3 and the rest are
        /// skipped.
        /// </summary>
        private static void SearchingDownloadXmlNfce()
        {
            // With downloading switched off in settings, the tick only posts the paused status.
            if (ConfigDownCenter.DownloadXmlsActive)
            {
                // Posted at the start of every tick; messages from worker threads later overwrite
                // it.
                ChangeDownloadXmlStatus("Aguardando próximo processamento...");

                // Leaves before querying the database when every slot is taken: with limit 3 and 3
                // keys in flight, 3 - 3 = 0 returns.
                if (MaximumXmlDownloadAtSameTimeNacionalPortal - DicDownloadXmlNfce.Count <= 0)
                    return;

                // The listing is asked for as many keys as the full limit, not the number of free
                // slots; the Count check inside the loop trims the excess.
                var listKeys = DownloadData.ListingFilesNfceToDownload(MaximumXmlDownloadAtSameTimeNacionalPortal);

                foreach (var key in listKeys)
                {
                    // Checked again for each key because every TryAdd below raises Count.
                    if (DicDownloadXmlNfce.Count < MaximumXmlDownloadAtSameTimeNacionalPortal)
                    {
                        // Keys that are neither 44 characters long nor contain a hyphen are
                        // ignored by this tick.
                        if (key.XmlKey.Length == 44 || key.XmlKey.Contains("-"))
                        {
                            // A key already in the dictionary has a task running, so it is not
                            // started a second time.
                            if (!DicDownloadXmlNfce.TryGetValue(key.XmlKey, out _))
                            {
                                ChangeDownloadXmlStatus("Adicionando chave '" + key.XmlKey + "' para download...");
                                // The key is added before its task starts, so both the Count check
                                // for the following keys and the next tick already see the slot as
                                // taken. DownloadNfceKey's finally block is what frees it.
                                DicDownloadXmlNfce.TryAdd(key.XmlKey, key);

                                // Runs the download off the timer thread. The flag is true for
                                // keys starting with "NFCeNumSerie" and makes DownloadNfceKey skip
                                // its "Baixando" status message. Each foreach iteration has its
                                // own key variable, so every task receives its own key.
                                Task.Factory.StartNew(() => { DownloadNfceKey(key, key.XmlKey.StartsWith("NFCeNumSerie")); });
                            }
                        }
                    }
                }
            }
            else
            {
                ChangeDownloadXmlStatus("Download Pausado, ative em configurações");
            }
        }

        /// <summary>
        /// Downloads one NFC-e key on a worker thread. It picks the certificate whose CNPJ matches,
        /// rejects an expired one, asks FazendaNFeService for the XML, saves it and counts the
        /// success. Errors are sorted by message prefix, each with its own pause. The finally block
        /// always frees the key's slot in DicDownloadXmlNfce. Because every pause happens before
        /// finally, the pauses keep the slot busy and slow the polling loop down.
        /// </summary>
        public static void DownloadNfceKey(XmlKeyCertificate nfeKeyCert, bool isNumberNfce = false)
        {
            string xmlDownload = string.Empty;
            // Declared outside the try so the finally block can read it; it stays empty unless
            // DownloadNFeKey fills its out parameter.
            string xmlKeyMod = string.Empty;

            try
            {
                // A key flagged as A3 with no A3 certificate loaded is taken out of the in-flight
                // dictionary here, and execution then continues with the certificate lookup below.
                if (nfeKeyCert.isA3OutCert != null)
                {
                    if (nfeKeyCert.isA3OutCert.GetValueOrDefault() && Certificate.CertificateA3 == null)
                    {
                        TryToRemoveDownloadNFCeFromDictionary(nfeKeyCert.XmlKey);
                    }
                }

                // Number-and-series keys run without posting this status message.
                if (!isNumberNfce)
                    ChangeDownloadXmlStatus("Baixando Xml chave '" + Utility.TrimAndEnsureMaximumLength(nfeKeyCert.XmlKey, 44) + "'...");

                // ProxyConfiguration and UtilitaryXmlManifestationEventsCTeMethods are static, so
                // every concurrent task reassigns the same shared values on each call.
                FazendaNFeService fazendaNfeService = new FazendaNFeService();
                FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
                FazendaNFeService.UtilitaryXmlManifestationEventsCTeMethods = new DownloadXml();

                // Matched by CNPJ equality; when several certificates share the CNPJ, the first in
                // the list is used.
                var certificado = Certificate.ListAllCertificatesData.FirstOrDefault(i => i.CNPJ == nfeKeyCert.CertCnpj);

                if (certificado != null)
                {
                    // Checked against local time. The thrown message matches none of the catch's
                    // prefixes, so it ends in the generic branch with a 40-second pause.
                    if (certificado.ExpirationDate <= DateTime.Now)
                        throw new Exception("O certificado do CNPJ: " + certificado.CNPJ + ", expirou");

                    int? idCert = certificado.CertificateID;
                    string savePath = ConfigDownCenter.DirEvents;
                    // The first out value is discarded. The second flag (o) is passed on in
                    // SaveXmlInFolderAndSqLite's isNFeCancelled position, which decides the
                    // "\Canceladas" subfolder. xmlKeyMod is kept for the finally block.
                    xmlDownload = fazendaNfeService.DownloadNFeKey(nfeKeyCert.XmlKey, certificado.BinaryText, certificado.Password, MyInformation.sessionGuid, certificado.CNPJ, null, new DownloadXml(), out _, out bool o, out xmlKeyMod, savePath);

                    // An empty result skips saving and the pause; the finally block still frees
                    // the slot.
                    if (!string.IsNullOrEmpty(xmlDownload))
                    {
                        // saveDirectly is false, so the save updates the existing record from the
                        // parsed XML. The certificate ID is given, so the save looks the
                        // certificate up by ID.
                        if (SaveXmlInFolderAndSqLite(xmlDownload, nfeKeyCert.XmlKey, idCert, o, false, certificado.CNPJ, false, false, null, false, EnumXmlType.ignore))
                        {
                            // The success is counted only when the save returned true.
                            XmlLib.DownloadCount.DownloadCounting.SuccessCount(MyInformation.sessionGuid, certificado.CNPJ, nfeKeyCert.XmlKey, 1, false, 1);
                        }

                        Thread.Sleep(IntervalOfDownloadXmlNfce);
                    }
                }
                else
                {
                    // With no certificate for the key's CNPJ, the queued record is deleted before
                    // throwing; the generic catch branch then shows the message and pauses for 40
                    // seconds.
                    DownloadXml.RemoveDownloadXmlNFCe(nfeKeyCert.XmlKey);
                    throw new Exception("Certificado não encontrado");
                }
            }
            catch (Exception e)
            {
                // The two "invalid" prefixes remove the key for good: the queue record is deleted,
                // the key is logged as not downloaded and a 7-second pause follows. The captcha
                // and download-problem prefixes only pause for 40 seconds and leave the queue
                // record in place.
                if (e.Message.StartsWith("NfceInvalid"))
                {
                    ChangeDownloadXmlStatus("Nfce Inválida: " + Utility.TrimAndEnsureMaximumLength(nfeKeyCert.XmlKey, 180) + "..");
                    DownloadXml.RemoveDownloadXmlNFCe(nfeKeyCert.XmlKey);
                    LogHelper.NfeIxvetecInsertNotDownloadedKeys(nfeKeyCert.XmlKey, "Nfce não encontrada na base nacional", nfeKeyCert.CertCnpj);

                    // Freed here as well as in finally; TryRemove on a key that is already gone
                    // just returns false.
                    TryToRemoveDownloadNFCeFromDictionary(nfeKeyCert.XmlKey);
                    Thread.Sleep(7000);
                }
                else if (e.Message.StartsWith("CertificateInvalid"))
                {
                    ChangeDownloadXmlStatus("Certificado não autorizado a baixar Nfce: " + Utility.TrimAndEnsureMaximumLength(nfeKeyCert.XmlKey, 180) + "..");
                    DownloadXml.RemoveDownloadXmlNFCe(nfeKeyCert.XmlKey);
                    LogHelper.NfeIxvetecInsertNotDownloadedKeys(nfeKeyCert.XmlKey, "Certificado não autorizado a baixar Nfce", nfeKeyCert.CertCnpj);

                    TryToRemoveDownloadNFCeFromDictionary(nfeKeyCert.XmlKey);
                    Thread.Sleep(7000);
                }
                else if (e.Message.StartsWith("EmptyCaptchaTooManyTries"))
                {
                    // The 40-second pause runs while the key still occupies its slot, so the tick
                    // loop cannot restart this key meanwhile.
                    Thread.Sleep(40000);
                }
                else if (e.Message.StartsWith("DownloadProblem"))
                {
                    Thread.Sleep(40000);
                }
                else
                {
                    // Every other exception lands here, including an expired or missing
                    // certificate, with the message cut to 90 characters for the status line.
                    var error = e.Message;

                    ChangeDownloadXmlStatus("Erro no download: " + Utility.TrimAndEnsureMaximumLength(error, 90) + "..");
                    Thread.Sleep(40000);
                }
            }
            finally
            {
                // A number-and-series key can come back from the service with its real key in
                // xmlKeyMod. The queue record is deleted only when such a key came back, and both
                // the original and the returned key are removed from the in-flight dictionary.
                if (nfeKeyCert.XmlKey.StartsWith("NFCeNumSerie"))
                {
                    if (!string.IsNullOrEmpty(xmlKeyMod))
                    {
                        DownloadXml.RemoveDownloadXmlNFCe(nfeKeyCert.XmlKey);
                    }

                    TryToRemoveDownloadNFCeFromDictionary(nfeKeyCert.XmlKey);

                    TryToRemoveDownloadNFCeFromDictionary(xmlKeyMod);
                }
                else
                {
                    // Every other key gets its slot freed here, whatever the outcome.
                    TryToRemoveDownloadNFCeFromDictionary(nfeKeyCert.XmlKey);
                }
            }
        }

        /// <summary>
        /// Returns at once when the dictionary is empty. Otherwise it calls TryRemove under a lock
        /// on the dictionary object for three passes: neither success nor an exception ends the
        /// loop early, because continue jumps to the while check. Exception messages are only
        /// written to the console.
        /// </summary>
        private static void TryToRemoveDownloadNFCeFromDictionary(string downloadXmlKey)
        {
            if (DicDownloadXmlNfce.Count <= 0)
                return;

            int tryCount = 0;
            do
            {
                tryCount++;
                lock (DicDownloadXmlNfce)
                {
                    try
                    {
                        DicDownloadXmlNfce.TryRemove(downloadXmlKey, out _);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        continue;
                    }
                }
            } while (tryCount < 3);
        }

        /// <summary>
        /// Holds the last status message posted by any download thread; a null value reads back as
        /// an empty string.
        /// </summary>
        private static string _downloadXmlStatus;
        public static string DownloadXmlStatus
        {
            get
            {
                if (_downloadXmlStatus == null)
                {
                    _downloadXmlStatus = string.Empty;
                }
                return _downloadXmlStatus;
            }
            set => _downloadXmlStatus = value;
        }

        /// <summary>
        /// Default for the general concurrency limit, used by the getter below.
        /// </summary>
        internal static int MaximumXmlDownloadAtSameTimeDefault = 10;
        private static int _maximumXmlDownloadAtSameTime = 0;

        /// <summary>
        /// A stored zero reads as the default of 3. With the FasterVersionAndTxtAddKeysForTon
        /// preference on, the getter returns three times the stored value, so 3 becomes 9. The
        /// multiplication happens only on read, so toggling the preference takes effect on the next
        /// read.
        /// </summary>
        public static int MaximumXmlDownloadAtSameTimeNacionalPortal
        {
            get
            {
                if (_maximumXmlDownloadAtSameTimeNacionalPortal == 0)
                {
                    _maximumXmlDownloadAtSameTimeNacionalPortal = MaximumXmlDownloadAtSameTimeNacionalPortalDefault;
                }
                if (MyPreferences.FasterVersionAndTxtAddKeysForTon)
                {
                    return _maximumXmlDownloadAtSameTimeNacionalPortal * 3;
                }
                return _maximumXmlDownloadAtSameTimeNacionalPortal;
            }
            set => _maximumXmlDownloadAtSameTimeNacionalPortal = value;
        }
        /// <summary>
        /// Any stored value of 1 or less, including a set to 1, is replaced by the default of 10.
        /// Values of 2 and above stay as set: a stored 4 reads as 4, or as 12 with the faster
        /// preference on.
        /// </summary>
        public static int MaximumXmlDownloadAtSameTime
        {
            get
            {
                if (_maximumXmlDownloadAtSameTime <= 1)
                {
                    _maximumXmlDownloadAtSameTime = MaximumXmlDownloadAtSameTimeDefault;
                }
                if (MyPreferences.FasterVersionAndTxtAddKeysForTon)
                {
                    return _maximumXmlDownloadAtSameTime * 3;
                }
                return _maximumXmlDownloadAtSameTime;
            }
            set => _maximumXmlDownloadAtSameTime = value;
        }

        /// <summary>
        /// Shared by both polling starters; the field holds only the timer started last.
        /// </summary>
        internal static Timer timerConsulting;

        private static ConcurrentDictionary<string, XmlKeyCertificate> dicDownloadXml = null;
        /// <summary>
        /// Keyed by access key; TryToRemoveDownloadFromDictionary removes entries from it, and a
        /// null backing field is replaced on first read.
        /// </summary>
        private static ConcurrentDictionary<string, XmlKeyCertificate> DicDownloadXml
        {
            get => dicDownloadXml ?? (dicDownloadXml = new ConcurrentDictionary<string, XmlKeyCertificate>());

            set => dicDownloadXml = value;
        }

        internal static Timer timerProcessingTooLong;
        internal static Timer timerQueueManifestationExpired;

        internal static double IntervalOfProcessingTooLong = 7200000; // 2 Horas

        internal static double IntervalOfQueueManifestationExpired = 28800000; // 8 Horas
        /// <summary>
        /// Starts the 2-hour maintenance timer. Each tick writes both state flags false for every
        /// row GetManifestationIsProcessingTooLong returns. That is the same state
        /// SearchingDownloadXml writes after a failed attempt.
        /// </summary>
        internal static void QueueA1IsProcessingToLong()
        {
            timerProcessingTooLong = new Timer { Interval = IntervalOfProcessingTooLong };
            timerProcessingTooLong.Elapsed += timer_processing_exceeds_Elapsed;
            timerProcessingTooLong.Start();
        }

        /// <summary>
        /// Starts the 8-hour timer that removes expired manifestation rows from the queue.
        /// </summary>
        internal static void QueueManifestationExpired()
        {
            timerQueueManifestationExpired = new Timer { Interval = IntervalOfQueueManifestationExpired };
            timerQueueManifestationExpired.Elapsed += CleanQueueManifestationExpired;
            timerQueueManifestationExpired.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread every 2 hours; rows are reset one at a time.
        /// </summary>
        private static void timer_processing_exceeds_Elapsed(object sender, ElapsedEventArgs e)
        {
            foreach (DataRow xml in DownloadData.GetManifestationIsProcessingTooLong().Rows)
            {
                DownloadData.SetManifestationState(xml["XmlKey"].ToString(), false, false);
            }
        }

        /// <summary>
        /// For each row ListNfeExpiredDateManifestation returns, it logs the key as not downloaded
        /// with the 180-day reason and then deletes it from the queue. The empty catch means any
        /// failure ends the pass silently, and the remaining rows wait for the next tick 8 hours
        /// later.
        /// </summary>
        private static void CleanQueueManifestationExpired(object sender, ElapsedEventArgs e)
        {
            try
            {
                foreach (DataRow xml in DownloadData.ListNfeExpiredDateManifestation().Rows)
                {
                    string XmlKey = xml["XmlKey"].ToString();
                    // A database NULL arrives as DBNull.Value, whose ToString() is an empty
                    // string, so the null-conditional operator only matters if the indexer yields
                    // null.
                    string CnpjDest = xml["CNPJDest"]?.ToString();
                    LogHelper.NfeIxvetecInsertNotDownloadedKeys(XmlKey, "Documento com data de emissão maior que 180 dias", CnpjDest);
                    DownloadData.RemoveXmlFromKey(XmlKey);
                }
            }
            catch { }
        }

        /// <summary>
        /// Starts the NF-e manifestation poll every IntervalOfDownloadXml milliseconds (10 s). It
        /// overwrites timerConsulting if the NFC-e poll was started first.
        /// </summary>
        internal static void ConsultingNFesToDownload()
        {
            ChangeDownloadXmlStatus("Iniciando Download das NF-es pendentes...");
            timerConsulting = new Timer { Interval = IntervalOfDownloadXml };
            timerConsulting.Elapsed += timerConsulting_Elapsed;
            timerConsulting.Start();
        }

        private static void timerConsulting_Elapsed(object sender, ElapsedEventArgs e)
        {
            SearchingDownloadXml();
        }

        internal static double IntervalOfDownloadXml = 10000;
        /// <summary>
        /// One NF-e tick that sends manifestations; it downloads nothing. It reads up to 15 pending
        /// A1 rows and marks each as being worked on. Documents issued within the last 10 days get
        /// one manifestation event, and the result is written back with SetManifestationState and
        /// logged. Older documents are closed without sending.
        /// </summary>
        private static void SearchingDownloadXml()
        {
            if (ConfigDownCenter.DownloadXmlsActive)
            {
                ChangeDownloadXmlStatus("Aguardando próximo processamento...");

                // ToList runs the projection eagerly. A value that int.Parse or DateTime.Parse
                // cannot read throws out of the whole tick before any row is marked.
                var downloads = DownloadData.GetXmlPendingDownloadA1(15).Rows.Cast<DataRow>().Select(i => new DownloadXml
                {
                    XmlKey = i["XmlKey"].ToString(),
                    CertificateID = int.Parse(i["CertificateID"].ToString()),
                    RzEmit = i["RzEmit"].ToString(),
                    NumNFe = i["NumNFe"].ToString(),
                    ValorNFe = i["ValorNFe"].ToString(),
                    DateEmissaoNFe = DateTime.Parse(i["DateEmissaoNFe"].ToString()),
                    CNPJEmit = i["CNPJEmit"].ToString(),
                    CNPJDest = i["CNPJDest"].ToString(),
                    IEemit = i["IEemit"].ToString(),
                    UFemit = i["UFemit"].ToString(),
                    DateOfAdd = DateTime.Parse(i["DateOfAdd"].ToString())
                }).ToList();

                foreach (var xmlKeyCert in downloads)
                {
                    // The first flag is set true while this tick works on the row. Every branch
                    // below writes it back to false except the last else, which only logs.
                    DownloadData.SetManifestationState(xmlKeyCert.XmlKey, true, false);

                    // Example: a document issued 3 days ago gives a date 7 days ahead, so it is
                    // manifested. One issued 12 days ago gives a date 2 days past, so it falls to
                    // the next branch.
                    if (xmlKeyCert.DateEmissaoNFe.AddDays(10) >= DateTime.Now)
                    {
                        try
                        {
                            // A key that is not 44 characters long throws a marker message that
                            // the catch recognises; the catch then deletes the row.
                            if (xmlKeyCert.XmlKey.Length != 44)
                                throw new Exception("CHAVE_INVALIDA_NFSE");

                            // The same DownloadXml object fills both constructor arguments, with
                            // the recipient CNPJ used as both the certificate CNPJ and the
                            // destination.
                            DownloadXml downloadXml = new DownloadXml();
                            downloadXml.XmlKey = xmlKeyCert.XmlKey;
                            downloadXml.CertCnpj = xmlKeyCert.CNPJDest;
                            downloadXml.CNPJDest = xmlKeyCert.CNPJDest;
                            ManifestationServiceV2 manifestacao = new ManifestationServiceV2(downloadXml, downloadXml);
                            // One event per call, created for the recipient's CNPJ with the event
                            // type code passed as written.
                            List<ManifestationObj> manifestations = new List<ManifestationObj>
                        {
                            new ManifestationObj
                            {
                                xmlKey = xmlKeyCert.XmlKey,
                                CnpjCpfCreator = xmlKeyCert.CNPJDest,
                                tpEvento = 210210
                            }
                        };

                            ChangeDownloadXmlStatus("Manifestando NFe: '" + xmlKeyCert.XmlKey + "'");
                            // Only the first result is used. An empty result list yields null,
                            // which becomes an exception whose text the catch looks for.
                            var result = manifestacao.ManifestateNFes(manifestations).FirstOrDefault();

                            if (result == null)
                            {
                                throw new Exception("Erro no processo de manifestação - Chave: " + xmlKeyCert.XmlKey + " Cert: " + xmlKeyCert.CNPJDest);
                            }

                            // Every success path writes the first flag false and the second true.
                            // Codes 655 and 650 are logged as not downloaded; any other code goes
                            // to the auto-manifestation log.
                            if (result.success)
                            {
                                if (result.cStatCodReturn == 573) //Manifestação ja emitida
                                {
                                    DownloadData.SetManifestationState(xmlKeyCert.XmlKey, false, true);
                                    LogCertificates.InsertLogAutoManifestation($"Sucesso Chave: {xmlKeyCert.XmlKey} " +
                                        $"- CertCnpj: {xmlKeyCert.CNPJDest} cStat: {result.cStatCodReturn} - Message: {result.returnMessage} ");
                                }
                                else if (result.cStatCodReturn == 655 || result.cStatCodReturn == 650)
                                {
                                    DownloadData.SetManifestationState(xmlKeyCert.XmlKey, false, true);
                                    LogHelper.NfeIxvetecInsertNotDownloadedKeys(xmlKeyCert.XmlKey, $"Manifestação: CSTAT:{result.cStatCodReturn} - {result.returnMessage}", xmlKeyCert.CNPJDest);
                                }
                                else
                                {
                                    DownloadData.SetManifestationState(xmlKeyCert.XmlKey, false, true);
                                    LogCertificates.InsertLogAutoManifestation($"Sucesso Chave: {xmlKeyCert.XmlKey} " +
                                        $"- CertCnpj: {xmlKeyCert.CNPJDest} cStat: {result.cStatCodReturn} - Message: {result.returnMessage} ");
                                }
                            }
                            else
                            {
                                // On failure, code 999 and any unlisted code write both flags
                                // false and go to the auto-manifestation log. Codes 655 and 650
                                // are closed with the second flag true and logged as not
                                // downloaded, as in the success branch.
                                if (result.cStatCodReturn == 999) //Rejeição
                                {
                                    DownloadData.SetManifestationState(xmlKeyCert.XmlKey, false, false);
                                    LogCertificates.InsertLogAutoManifestation($"Erro Chave: {xmlKeyCert.XmlKey} - CertCnpj: " +
                                        $"{xmlKeyCert.CNPJDest} cStat: {result.cStatCodReturn} Message: {result.returnMessage} ");
                                }
                                else if (result.cStatCodReturn == 655 || result.cStatCodReturn == 650)
                                {
                                    LogHelper.NfeIxvetecInsertNotDownloadedKeys(xmlKeyCert.XmlKey, $"Manifestação: cod {result.cStatCodReturn}-{result.returnMessage}", xmlKeyCert.CNPJDest);
                                    DownloadData.SetManifestationState(xmlKeyCert.XmlKey, false, true);
                                }
                                else
                                {
                                    DownloadData.SetManifestationState(xmlKeyCert.XmlKey, false, false);
                                    LogCertificates.InsertLogAutoManifestation($"Erro Chave: {xmlKeyCert.XmlKey} - CertCnpj: {xmlKeyCert.CNPJDest} " +
                                            $"cStat: {result.cStatCodReturn} Message: {result.returnMessage} ");
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // The message checks are independent, so more than one can apply.
                            // Every exception ends with both flags written false, including an
                            // invalid key whose row has just been deleted.
                            if (exception.Message.Contains("Erro no processo de manifestação"))
                                LogCertificates.InsertLogAutoManifestation("Erro Chave: " + xmlKeyCert.XmlKey + " - CertCnpj: " + xmlKeyCert.CNPJDest + " Exceção: " + Utility.TrimAndEnsureMaximumLength(exception.Message, 60));

                            // The 10-second pause on a "(503)" message blocks the remaining rows
                            // of this tick.
                            if (exception.Message.Contains("(503)"))
                                Thread.Sleep(10000);

                            // Invalid keys are taken out of the in-flight dictionary and deleted
                            // from the queue.
                            if (exception.Message == "CHAVE_INVALIDA_NFSE")
                            {
                                TryToRemoveDownloadFromDictionary(xmlKeyCert.XmlKey);
                                DownloadData.RemoveXmlFromKey(xmlKeyCert.XmlKey);
                            }

                            DownloadData.SetManifestationState(xmlKeyCert.XmlKey, false, false);
                        }
                    }
                    else if (xmlKeyCert.DateEmissaoNFe <= DateTime.Now.AddDays(-10))
                    {
                        if (xmlKeyCert.XmlKey.Length != 44)
                        {
                            DownloadData.SetManifestationState(xmlKeyCert.XmlKey, false, true);
                        }
                        else
                        {
                            LogHelper.NfeIxvetecInsertNotDownloadedKeys(xmlKeyCert.XmlKey, "NF-e Emitida à mais de 10 dias, Use o utilitário de manifestação para dar manifestação conclusiva", xmlKeyCert.CNPJDest);
                            DownloadData.SetManifestationState(xmlKeyCert.XmlKey, false, true);
                        }
                    }
                    else
                    {
                        LogCertificates.InsertLogAutoManifestation("Erro Chave: " + xmlKeyCert.XmlKey + " - CertCnpj: " + xmlKeyCert.CNPJDest + " Exceção: Erro Desconhecido");
                    }
                }
            }
            else if (!ConfigDownCenter.DownloadXmlsActive)
            {
                ChangeDownloadXmlStatus("Download Pausado, ative em configurações");
            }
        }

        /// <summary>
        /// Downloads one NF-e or CT-e key. A key with CertificateId 0 has no certificate: only CT-e
        /// keys are fetched that way, and any other key is deleted from the queue and logged.
        /// Otherwise the certificate is found by CNPJ, including A3 consult-only certificates. The
        /// XML is fetched, saved and counted. Errors are sorted by message, and the finally block
        /// always frees the key in DicDownloadXml.
        /// </summary>
        private static void DownloadKey(XmlKeyCertificate nfeKeyCert)
        {
            string xmlDownload = string.Empty;

            try
            {
                // Keys rejected by IsXmlKeyValid throw CHAVE_INVALIDA; the catch deletes the row
                // and logs it.
                if (!DownloadXml.IsXmlKeyValid(nfeKeyCert.XmlKey))
                    throw new Exception("CHAVE_INVALIDA");

                if (nfeKeyCert.isA3OutCert != null)
                {
                    // Applies to keys flagged as A3 or tied to the A3 certificate ID. When neither
                    // an A3 certificate nor an A3 consult-only certificate is loaded, the key is
                    // freed and execution continues.
                    if (nfeKeyCert.isA3OutCert.GetValueOrDefault() || nfeKeyCert.CertificateId == Certificate.CertIdA3)
                    {
                        if (Certificate.CertificateA3 == null && Certificate.CertificateA3ConsultOnly == null)
                        {
                            TryToRemoveDownloadFromDictionary(nfeKeyCert.XmlKey);
                        }
                    }
                }


                ChangeDownloadXmlStatus($"Baixando Xml chave '{Utility.TrimAndEnsureMaximumLength(nfeKeyCert.XmlKey, 44)}'...");
                FazendaNFeService fazendaNfeService = new FazendaNFeService();
                FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
                FazendaNFeService.UtilitaryXmlManifestationEventsCTeMethods = new DownloadXml();
                int? idCert = null;
                bool isA3OutCert = false;
                if (nfeKeyCert.CertificateId == 0)
                {
                    if (XmlHelper.XmlKeyIsFromCTe(nfeKeyCert.XmlKey))
                    {
                        string certCnpj = string.Empty;
                        // IsWithoutCert is true only when the flag is explicitly false; a null
                        // flag compared with false gives false.
                        IAvulsaNFe avulsaNFe = new DownloadXml()
                        {
                            IsWithoutCert = nfeKeyCert.isA3OutCert == false
                        };
                        string savePath = ConfigDownCenter.DirEvents;
                        // Without certificate data, the service returns the CNPJ and the A3 flag
                        // through its out parameters, and both are used for the save and the
                        // count.
                        xmlDownload = fazendaNfeService.DownloadNFeKey(nfeKeyCert.XmlKey, null, null, MyInformation.sessionGuid, null, avulsaNFe, new DownloadXml(), out certCnpj, out isA3OutCert, out _, savePath);
                        if (!string.IsNullOrEmpty(xmlDownload))
                        {
                            // idCert is still null here, so the save picks the certificate as A3
                            // or by the returned CNPJ. isAvulso is true unless the save forces it
                            // false for A3.
                            if (SaveXmlInFolderAndSqLite(xmlDownload, nfeKeyCert.XmlKey, idCert, isA3OutCert, false, certCnpj, nfeKeyCert.isA3OutCert.GetValueOrDefault(), false, null, true, EnumXmlType.ignore))
                            {
                                XmlLib.DownloadCount.DownloadCounting.SuccessCount(MyInformation.sessionGuid, certCnpj, nfeKeyCert.XmlKey, 1, false, 1);
                            }
                        }
                    }
                    else
                    {
                        // Keys with no certificate that are not CT-e are deleted and logged with
                        // the unsupported-download reason.
                        DownloadData.RemoveXmlFromKey(nfeKeyCert.XmlKey);
                        LogHelper.NfeIxvetecInsertNotDownloadedKeys(nfeKeyCert.XmlKey, "Download Sem Certificado não é mais suportado", nfeKeyCert.CertCnpj);
                    }
                }
                else
                {
                    // Unlike the NFC-e path, this list also includes A3 consult-only certificates.
                    var certificado = Certificate.ListAllCertificatesDataWithA3Consult().FirstOrDefault(i => i.CNPJ == nfeKeyCert.CertCnpj);
                    if (certificado != null)
                    {
                        if (certificado.ExpirationDate <= DateTime.Now)
                            throw new Exception($"O certificado do CNPJ: {certificado.CNPJ}, expirou");

                        idCert = certificado.CertificateID;
                        string savePath = ConfigDownCenter.DirEvents;
                        IAvulsaNFe avulsaNFe = null;

                        xmlDownload = fazendaNfeService.DownloadNFeKey(nfeKeyCert.XmlKey, certificado.BinaryText,
                            certificado.Password, MyInformation.sessionGuid, certificado.CNPJ,
                            avulsaNFe, new DownloadXml(), out _, out isA3OutCert, out string xmlKeyMod, savePath);

                        // For A3 or A3-ID keys the certificate ID is dropped and isA3 is passed
                        // true, so the save selects Certificate.CertificateA3 instead of looking
                        // up by ID.
                        bool useIdCert = (nfeKeyCert.isA3OutCert.GetValueOrDefault() || nfeKeyCert.CertificateId == Certificate.CertIdA3);
                        if (useIdCert)
                        {
                            idCert = null;
                        }

                        if (!string.IsNullOrEmpty(xmlDownload))
                        {
                            if (SaveXmlInFolderAndSqLite(xmlDownload, nfeKeyCert.XmlKey, idCert, isA3OutCert, false, certificado.CNPJ, useIdCert, false, null, false, EnumXmlType.ignore))
                            {
                                XmlLib.DownloadCount.DownloadCounting.SuccessCount(MyInformation.sessionGuid, certificado.CNPJ, nfeKeyCert.XmlKey, 1, false, 1);
                            }
                        }
                        else
                        {
                            // An empty result sets the global error-message flag and posts the
                            // retry status; the queue record is kept and finally frees the slot.
                            bool countWasShowed = GlobalProprieties.ErrorInDownloadNFeIXVETECMsgShow;

                            GlobalProprieties.ErrorInDownloadNFeIXVETECMsgShow = true;
                            ChangeDownloadXmlStatus("Erro: Mais de 15 tentativas de Download sem sucesso. O site da Fazenda pode estar inconsistênte ou a conexão com a internet");
                        }
                    }
                    else
                    {
                        // The record is deleted and the thrown text matches none of the catch's
                        // markers, so the generic branch shows it.
                        DownloadXml.RemoveDownloadXml(nfeKeyCert.XmlKey);
                        throw new Exception("Certificado não encontrado");
                    }
                }
            }
            catch (Exception e)
            {
                // This pause happens before classification; the generic branch below also turns
                // "(503)" into its own status text.
                if (e.Message.Contains("(503)"))
                    Thread.Sleep(10000);

                // Freed at once here and again in finally, so later ticks can pick the key up
                // while this thread pauses.
                TryToRemoveDownloadFromDictionary(nfeKeyCert.XmlKey);

                // These markers delete the row and log readable text. The replacements match
                // prefixes, so CHAVE_INVALIDA_NFSE is logged as "Chave Inválida_NFSE".
                if (e.Message == "SEM_CERTIFICADO" || e.Message == "CHAVE_INVALIDA" || e.Message == "CHAVE_INVALIDA_NFSE")
                {
                    DownloadData.RemoveXmlFromKey(nfeKeyCert.XmlKey);
                    ChangeDownloadXmlStatus($"Erro: Certificado não encontrado para chave  nº '{nfeKeyCert.XmlKey}'..");

                    LogHelper.NfeIxvetecInsertNotDownloadedKeys(nfeKeyCert.XmlKey, e.Message.Replace("SEM_CERTIFICADO", "Certificado não encontrado").Replace("CHAVE_INVALIDA", "Chave Inválida"), nfeKeyCert.CertCnpj);
                }
                else if (e.Message.Contains("NOT_DOWNLOAD_XML"))
                {
                    // The prefix and its colon are stripped: "NOT_DOWNLOAD_XML:abc" logs "abc".
                    // The row is deleted and the status points to the log.
                    string error = e.Message.Replace("NOT_DOWNLOAD_XML:", string.Empty);
                    DownloadData.RemoveXmlFromKey(nfeKeyCert.XmlKey);
                    LogHelper.NfeIxvetecInsertNotDownloadedKeys(nfeKeyCert.XmlKey, error, nfeKeyCert.CertCnpj);
                    ChangeDownloadXmlStatus($"Erro: '{error}'. Nota movida para o log..");
                }
                else if (e.Message.Contains("LoginError."))
                {
                    // Account-state codes become readable text and the support sentence is
                    // appended. For example, "LoginError.exceedlimits" becomes the download-limits
                    // sentence followed by the contact request. The row stays queued and a
                    // 7-second pause follows.
                    string error = e.Message.Replace("LoginError.", string.Empty)
                        .Replace("compcancelled", "O acesso a essa conta está suspenso, ")
                        .Replace("compinactive", "O acesso a essa conta está suspenso, ")
                        .Replace("cusinactive", "O acesso a essa conta está suspenso, ")
                        .Replace("exceedlimits", "Essa conta excedeu os limites de download, ")
                        .Replace("testisover", "O período de uso do sistema expirou, ");
                    error += "por favor entre em contato com nosso suporte.";
                    ChangeDownloadXmlStatus($"Erro no download: {Utility.TrimAndEnsureMaximumLength(error, 180)}..");
                    Thread.Sleep(7000);
                }
                else if (xmlDownload.Contains("NFC-e"))
                {
                    ChangeDownloadXmlStatus($"Erro no download: {Utility.TrimAndEnsureMaximumLength(xmlDownload, 180)}..");
                    Thread.Sleep(7000);
                }
                else
                {
                    // The expired-certificate prefix is stripped. A "(503)" or "UnexpectedFailure"
                    // message is replaced by fixed text, and the later check wins when both are
                    // present.
                    string error = e.Message.Replace("CERTIFICADO_EXPIRADO:", string.Empty);

                    if (e.Message.Contains("(503)"))
                        error = "Portal Nacional Inconsistente";

                    if (e.Message.Contains("UnexpectedFailure"))
                        error = "O sistema da Sefaz pode estar momentaneamente indisponivel ou ocorreu um erro pontual.";

                    // For a message carrying the localized "parameter name: value" text, only
                    // NFC-e keys are deleted from the queue; other keys stay.
                    if (e.Message.Contains("Nome do parâmetro: value"))
                    {
                        if (XmlHelper.XmlKeyIsFromNFCe(nfeKeyCert.XmlKey))
                        {
                            DownloadData.RemoveXmlFromKey(nfeKeyCert.XmlKey);
                        }
                    }

                    ChangeDownloadXmlStatus($"Erro no download: {Utility.TrimAndEnsureMaximumLength(error, 90)}..");
                }
            }
            finally
            {
                TryToRemoveDownloadFromDictionary(nfeKeyCert.XmlKey);
            }
        }

        /// <summary>
        /// Files one downloaded XML. It parses the XML and picks a certificate, then builds the
        /// folder from the document type, the transport setting and the cancelled setting. It
        /// writes the file, tries the cloud upload and email, and updates or adds the database
        /// record. It can also render a PDF. It returns false only for empty input or a transport
        /// document skipped under saveDirectly; otherwise it returns true, even when the file write
        /// failed.
        /// </summary>
        internal static bool SaveXmlInFolderAndSqLite(string xmlSource, string originalXmlKey, int? certId, bool isNFeCancelled,
            bool saveDirectly, string certCNPJ, bool isA3, bool isRs, DownloadXml downloadXml = null, bool isAvulso = false,
            EnumXmlType type = EnumXmlType.ignore)
        {
            // Empty input pauses for 3 seconds and reports failure without touching disk or
            // database.
            if (string.IsNullOrEmpty(xmlSource))
            {
                Thread.Sleep(3000);
                return false;
            }

            // The parsed model drives routing and the database record; the text written to disk
            // below is always the original xmlSource.
            var xmlBase64Corrected = XmlNfe.GetXml(xmlSource, out string xmlSourceCorrected, new DownloadXml { CertCnpj = certCNPJ });

            // The requested key overrides the parsed one, so folder routing and the database
            // update use the queued key.
            xmlBase64Corrected.XmlKey = originalXmlKey;

            string savePath = string.Empty;
            string movingPath = string.Empty;

            Certificate certSelected = null;

            // Certificate order: by ID when given, else the A3 certificate when isA3, else by
            // CNPJ; any of these can leave it null.
            if (certId != null)
            {
                certSelected = Certificate.ListAllCertificatesData.FirstOrDefault(i => i.CertificateID == certId);
            }
            else
            {
                if (isA3)
                {
                    certSelected = Certificate.CertificateA3;
                }
                else if (!string.IsNullOrEmpty(certCNPJ))
                {
                    certSelected = Certificate.ListAllCertificatesData.FirstOrDefault(i => i.CNPJ == certCNPJ);
                }
            }

            if (XmlHelper.XmlKeyIsFromCTe(xmlBase64Corrected.XmlKey))
            {
                savePath = ConfigDownCenter.DirCTe;

                var typeOfOrg = OrganizationTypes.CTe;
                // && binds tighter than ||, so this reads as a procuration certificate, or the
                // certificate CNPJ equal to the emitter CNPJ with isRs set.
                if ((certSelected != null && certSelected.IsProcuration == true) || certSelected?.CNPJ == xmlBase64Corrected.CNPJEmit && isRs)
                {
                    typeOfOrg = OrganizationTypes.CTeProcuration;
                }

                movingPath = DownloadXml.MoutingSavePath(xmlBase64Corrected, typeOfOrg);

            }
            else if (XmlHelper.XmlKeyIsFromNFCe(xmlBase64Corrected.XmlKey))
            {
                savePath = ConfigDownCenter.DirNfCe;

                movingPath = DownloadXml.MoutingSavePath(xmlBase64Corrected, OrganizationTypes.NFCe);

            }
            else if (XmlHelper.XmlKeyIsFromCFe(xmlBase64Corrected.XmlKey))
            {
                savePath = ConfigDownCenter.DirSat;

                movingPath = DownloadXml.MoutingSavePath(xmlBase64Corrected, OrganizationTypes.SAT);

            }
            else
            {
                savePath = ConfigDownCenter.DirNFeCert;

                // True for series 910 to 969 inclusive: 915 gives true, while 909 and 970 give
                // false. A non-numeric series makes Convert.ToInt32 throw outside the try, so the
                // exception reaches the caller.
                bool isDevolution = Convert.ToInt32(xmlBase64Corrected.SerieNFe) >= 910
                    && !(Convert.ToInt32(xmlBase64Corrected.SerieNFe) > 969);

                // With an A3 certificate the document is never routed as avulso.
                if (isA3)
                {
                    isAvulso = false;
                }
                var typeOfOrg = OrganizationTypes.NFe;
                if ((certSelected != null && certSelected.IsProcuration == true) || certSelected?.CNPJ == xmlBase64Corrected.CNPJEmit && isRs)
                {
                    typeOfOrg = OrganizationTypes.NFeProcuration;
                }
                movingPath = DownloadXml.MoutingSavePath(xmlBase64Corrected, typeOfOrg, string.Empty,
                                                                                                          isDevolution,
                                                                                                          isAvulso);
            }

            // A missing base folder turns downloading off and shows a modal message box. Execution
            // still continues, and the path below then starts with the subpath alone.
            if (string.IsNullOrEmpty(savePath))
            {
                ConfigDownCenter.DownloadXmlsActive = false;

                MessageBox.Show($"O Download de Xml's foi pausado porque a pasta para salvar as NF-es não foi informada. \r\n" +
                                $"                                        Certifique-se de que o problema foi resolvido \r\n" +
                                $"                                        e ative novamente o download no menu de 'Configurações'.");
            }

            // Collapses doubled backslashes in the subpath before it is joined to the base folder.
            movingPath = movingPath.Replace(@"\\", @"\");
            string xmlPathAndName = string.Empty;

            try
            {
                string separator = string.Empty;

                // Applies to certificate-based downloads (a non-zero ID or A3) where the
                // certificate CNPJ is the carrier and not the recipient. Such documents are
                // skipped only when saveDirectly is set; otherwise they are saved normally.
                if (ConfigDownCenter.SkipTransportNFesActive)
                {
                    if ((certId != null && certId != 0 || isA3) && xmlBase64Corrected.CNPJDest != certCNPJ && certCNPJ == xmlBase64Corrected.CNPJCPFTrans)
                    {
                        if (saveDirectly)
                        {
                            return false;
                        }
                    }
                }
                // With the move option, the same carrier documents go under "\Transportadora".
                if (ConfigDownCenter.MoveTransportNFesActive)
                {
                    if ((certId != null && certId != 0 || isA3) && xmlBase64Corrected.CNPJDest != certCNPJ && certCNPJ == xmlBase64Corrected.CNPJCPFTrans)
                    {
                        separator = "\\Transportadora";
                    }
                }
                string separatorToCanceled = string.Empty;
                // Cancelled documents get their own subfolder only when downloading cancelled NF-e
                // is enabled.
                if (ConfigDownCenter.MakeDownloadOfCancelledNFe)
                {
                    if (isNFeCancelled)
                    {
                        separatorToCanceled = "\\Canceladas";
                    }
                }

                // Example: base "D:\NFe", carrier and cancelled both on, and subpath "\X" give
                // "D:\NFe\Transportadora\Canceladas\X".
                var folderPath = savePath + separator + separatorToCanceled + movingPath;


                if (XmlHelper.XmlKeyIsFromCTe(xmlBase64Corrected.XmlKey))
                {
                    xmlPathAndName = folderPath + @"\" + xmlBase64Corrected.XmlKey + ".xml";
                }
                else
                {
                    // With number naming, an existing "123.xml" makes this file fall back to
                    // "<key>.xml"; CT-e files are always named by key.
                    if (ConfigDownCenter.SaveXmlByNumNFe)
                    {
                        xmlPathAndName = folderPath + @"\" + xmlBase64Corrected.NumNFe + ".xml";
                        if (System.IO.File.Exists(xmlPathAndName))
                        {
                            xmlPathAndName = folderPath + @"\" + xmlBase64Corrected.XmlKey + ".xml";
                        }
                    }
                    else
                    {
                        xmlPathAndName = folderPath + @"\" + xmlBase64Corrected.XmlKey + ".xml";
                    }
                }


                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // SavingFile opens with FileMode.Create, so an existing file of the same name is
                // overwritten.
                SavingFile(xmlPathAndName, xmlSource);
            }
            catch (Exception e)
            {
                // On a write failure, the content and its intended path go to the temporary saver
                // table and the method carries on.
                DownloadData.InsertOrUpdateTempXmlSaver(xmlBase64Corrected.XmlKey, xmlPathAndName, xmlSource, false);
                LogHelper.InsertLog("The xml downloaded from fazenda but had problems to save. Error:" + e.Message, LogEnumType.ErrorTempXmlSaver);
            }

            // SaveFileInCloud retries a few times with a pause between attempts, so this call
            // returns even when both upload routes keep failing.
            SaveFileInCloud(xmlPathAndName, xmlSource);
            // The email reads the file back from disk, so after a failed write it finds nothing
            // and is skipped.
            SendFileEmail(certCNPJ, xmlPathAndName);

            // A normal download updates the record built from the parsed XML. With saveDirectly,
            // the caller's downloadXml is added as a new record instead, to the NFC-e table when
            // the type is NFCe. In that case downloadXml must not be null.
            if (saveDirectly == false)
            {
                (xmlBase64Corrected as DownloadXml).DateOfDownload = DateTime.Now;
                DownloadXml.UpdateDownloadXml(xmlBase64Corrected as DownloadXml);
            }
            else
            {
                downloadXml.DateOfDownload = DateTime.Now;
                if (type == EnumXmlType.NFCe)
                {
                    DownloadXml.AddDownloadXmlNfce(downloadXml, false);
                }
                else
                {
                    DownloadXml.AddDownloadXml(downloadXml, false);
                }
            }

            try
            {
                // A PDF failure is caught and reported as a plain save, and the method still
                // returns true.
                if (ConfigDownCenter.GenerateDanfeAfterDownload)
                {
                    GenerateAndPrintDanfe(xmlBase64Corrected, certId, xmlSource);
                }
            }
            catch (Exception)
            {
                ChangeDownloadXmlStatus("Salvo com sucesso...");
            }
            return true;
        }

        /// <summary>
        /// Files one SAT XML and returns its key through satXmlKey. Cancelled SAT documents go
        /// under "\Eventos\&lt;emitter CNPJ&gt;\&lt;referenced key&gt;". Others follow the SAT
        /// subpath with the same number-or-key naming as NF-e. The cloud upload and email follow,
        /// and only non-cancelled documents update the database record.
        /// </summary>
        internal static void SaveXmlSatInFolderAndSqLite(string xmlSat, string certCnpj, bool recheckin,
            out string satXmlKey)
        {
            satXmlKey = string.Empty;
            if (string.IsNullOrEmpty(xmlSat))
                return;

            var xmlModel = XmlNfe.GetXml(xmlSat, out string _, new DownloadXml());

            satXmlKey = xmlModel.XmlKey;

            // Equivalent to: not yet on base, or re-downloading allowed. An already stored key
            // with IgnoreAlreadyDownloadedXmlKeys on is skipped after a 3-second pause.
            if (DownloadData.XmlExistsOnBaseSat(xmlModel.XmlKey) == false || (DownloadData.XmlExistsOnBaseSat(xmlModel.XmlKey) && ConfigDownCenter.IgnoreAlreadyDownloadedXmlKeys == false))
            {
                // Cancellation is detected by the literal "<CFeCanc>" tag in the text.
                bool isSatCancelado = xmlSat.Contains("<CFeCanc>");

                string xmlPathAndName = string.Empty;
                string folderPath = string.Empty;

                try
                {
                    var savePath = ConfigDownCenter.DirSat;

                    if (isSatCancelado)
                    {
                        // Example: emitter CNPJ 111 and referenced key K give
                        // "<DirSat>\Eventos\111\K", and the file is named by the event's own key.
                        folderPath = savePath + @"\Eventos\" + xmlModel.CNPJEmit + @"\" + xmlModel.XmlKeyRef;



                        xmlPathAndName = folderPath + @"\" + xmlModel.XmlKey + ".xml";
                    }
                    else
                    {
                        string movingPath = DownloadXml.MoutingSavePath(xmlModel, OrganizationTypes.SAT);

                        // The missing-folder pause is checked only on this non-cancelled path.
                        if (string.IsNullOrEmpty(savePath))
                        {
                            ConfigDownCenter.DownloadXmlsActive = false;

                            MessageBox.Show($"O Download de Xml's foi pausado porque a pasta para salvar as Sat's não foi informada. \r\n" +
                                            $"                                        Certifique-se de que o problema foi resolvido \r\n" +
                                            $"                                        e ative novamente o download no menu de 'Configurações'.");
                        }

                        movingPath = movingPath.Replace(@"\\", @"\");

                        folderPath = savePath + movingPath;

                        if (ConfigDownCenter.SaveXmlByNumNFe)
                        {
                            xmlPathAndName = folderPath + @"\" + xmlModel.NumNFe + ".xml";
                            if (System.IO.File.Exists(xmlPathAndName))
                            {
                                xmlPathAndName = folderPath + @"\" + xmlModel.XmlKey + ".xml";
                            }
                        }
                        else
                        {
                            xmlPathAndName = folderPath + @"\" + xmlModel.XmlKey + ".xml";
                        }
                    }

                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    SavingFile(xmlPathAndName, xmlSat);
                }
                catch (Exception e)
                {
                    // The temporary saver entry is keyed by the document number here, not by the
                    // access key.
                    DownloadData.InsertOrUpdateTempXmlSaver(xmlModel.NumNFe, xmlPathAndName, xmlSat, false);
                    LogHelper.InsertLog("The xml downloaded from fazenda but had problems to save. Error:" + e.Message, LogEnumType.ErrorTempXmlSaver);
                }

                SaveFileInCloud(xmlPathAndName, xmlSat);
                SendFileEmail(certCnpj, xmlPathAndName);

                if (isSatCancelado == false)
                {
                    if (xmlModel is DownloadXml downloadXml)
                    {
                        downloadXml.DateOfDownload = DateTime.Now;
                        downloadXml.DateOfAdd = DateTime.Now;
                        // The certificate ID is looked up from the CNPJ before the record is
                        // updated.
                        downloadXml.CertificateID = DownloadData.GetCertificateCNPJByCnpj(certCnpj);
                        DownloadXml.UpdateDownloadXml(downloadXml);
                    }
                }
            }
            else
            {
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Files one NFS-e. It converts the object to the download model and returns early for a
        /// stored key when IgnoreAlreadyDownloadedXmlKeys is on. The file is always named by
        /// number, with no collision fallback, so a same-numbered file in that folder is
        /// overwritten. Success is counted before the upload and email, even after a failed write,
        /// and the record is added rather than updated.
        /// </summary>
        internal static void SaveXmlNfSeInFolderAndSqLite(IXmlMongoDB xmlNfSe, int? certId, bool isA3, string certCnpj = "")
        {
            if (xmlNfSe != null)
            {
                var xmlBase64Corrected = XmlNfe.convertNfseInXmlNFeDownload(xmlNfSe, out string _, new DownloadXml());

                // The duplicate check uses the converted key.
                if ((DownloadData.XmlExistsOnBase(xmlBase64Corrected.XmlKey) && ConfigDownCenter.IgnoreAlreadyDownloadedXmlKeys))
                    return;

                var savePath = ConfigDownCenter.DirNFSe;

                string movingPath = DownloadXml.MoutingSavePath(xmlBase64Corrected, OrganizationTypes.NFSe, certCnpj);

                if (string.IsNullOrEmpty(savePath))
                {
                    ConfigDownCenter.DownloadXmlsActive = false;

                    MessageBox.Show($"O Download de Xml's foi pausado porque a pasta para salvar as NF-es não foi informada. \r\n" +
                                    $"                                        Certifique-se de que o problema foi resolvido \r\n" +
                                    $"                                        e ative novamente o download no menu de 'Configurações'.");
                }
                movingPath = movingPath.Replace(@"\\", @"\");

                string xmlPathAndName = string.Empty;

                try
                {
                    string folderPath;
                    folderPath = savePath + movingPath;


                    xmlPathAndName = folderPath + @"\" + xmlBase64Corrected.NumNFe + ".xml";



                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    SavingFile(xmlPathAndName, xmlNfSe.Xml);
                }
                catch (Exception e)
                {
                    DownloadData.InsertOrUpdateTempXmlSaver(xmlBase64Corrected.NumNFe, xmlPathAndName, xmlNfSe.Xml, false);
                    LogHelper.InsertLog("The xml downloaded from fazenda but had problems to save. Error:" + e.Message, LogEnumType.ErrorTempXmlSaver);
                }

                // Makes sure a proxy configuration exists before SuccessCount is called.
                if (FazendaNFeService.ProxyConfiguration == null)
                {
                    FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
                }

                // Counted with the source object's InfNFeID, not the converted key.
                XmlLib.DownloadCount.DownloadCounting.SuccessCount(MyInformation.sessionGuid, certCnpj, xmlNfSe.InfNFeID, 1, false, 1);

                SaveFileInCloud(xmlPathAndName, xmlNfSe.Xml);
                SendFileEmail(certCnpj, xmlPathAndName);

                if (xmlBase64Corrected is DownloadXml downloadXml)
                {
                    downloadXml.DateOfDownload = DateTime.Now;
                    // CertA3AndOutCert is set only to true; otherwise the converted value is kept.
                    if (isA3)
                    {
                        downloadXml.CertA3AndOutCert = isA3;
                    }
                    downloadXml.CertificateID = DownloadData.GetCertificateCNPJByCnpj(certCnpj);
                    DownloadXml.AddDownloadXml(downloadXml, false);
                }
            }
            else
            {
                // A null document pauses for 3 seconds and saves nothing.
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Same three-pass removal as the NFC-e variant, on DicDownloadXml and without console
        /// output.
        /// </summary>
        private static void TryToRemoveDownloadFromDictionary(string downloadXmlKey)
        {
            if (DicDownloadXml.Count <= 0)
                return;

            int tryCount = 0;
            do
            {
                tryCount++;
                lock (DicDownloadXml)
                {
                    try
                    {
                        DicDownloadXml.TryRemove(downloadXmlKey, out _);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            } while (tryCount < 3);
        }

        /// <summary>
        /// Replaces the shared status text; the latest call from any thread wins.
        /// </summary>
        public static void ChangeDownloadXmlStatus(string status)
        {
            lock (DownloadXmlStatus)
            {
                DownloadXmlStatus = status;
            }
        }

        /// <summary>
        /// Writes the XML text, overwriting any existing file; WriteLine adds a line break after
        /// the content. Exceptions are rethrown to the caller.
        /// </summary>
        internal static void SavingFile(string fileFullPath, string xmlSource, bool createFolderIfDosentExists = false)
        {
            try
            {
                if (createFolderIfDosentExists)
                {
                    // Example: "C:\a\b\x.xml" gives "C:\a\b". A path with no backslash gives
                    // LastIndexOf -1, and Substring throws.
                    string path = fileFullPath.Substring(0, fileFullPath.LastIndexOf('\\'));

                    if (!System.IO.Directory.Exists(path))
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                }
                using (FileStream fileStreamXML = new FileStream(fileFullPath, FileMode.Create, FileAccess.Write))
                {
                    using (StreamWriter streamWriterXML = new StreamWriter(fileStreamXML))
                    {
                        streamWriterXML.WriteLine(xmlSource);
                        streamWriterXML.Close();
                    }
                    fileStreamXML.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Retries, pausing between attempts, until either the upload API or the XmlWatcher
        /// fallback reports success or the attempts run out.
        /// </summary>
        private static void SaveFileInCloud(string filePath, string xmlSource)
        {
            // The cloud step is skipped entirely when saving to the cloud is off.
            if (!ConfigDownCenter.SaveXmlOnCloud) return;

            bool sended;
            int tryCount = 0;

            do
            {
                tryCount++;
                try
                {
                    // The upload API is tried first, and the XmlWatcher route is used when it
                    // returns false or throws. That makes up to 3 rounds, and all failing rounds
                    // add about 6 seconds of pauses. An exception thrown by the fallback inside
                    // the catch is not handled here.
                    sended = UploadXML.UploadOnlyOneFile(xmlSource);
                    if (sended)
                        break;

                    XmlWatcher xmlWatcher = new XmlWatcher();
                    sended = xmlWatcher.SendingTheXMLToDataBase(filePath, true, true, xmlSource);
                }
                catch (Exception)
                {
                    XmlWatcher xmlWatcher = new XmlWatcher();
                    sended = xmlWatcher.SendingTheXMLToDataBase(filePath, true, true, xmlSource);
                }

                // The pause runs only when another round follows.
                if (!sended && tryCount < 3)
                    Thread.Sleep(3000);
            } while (!sended && tryCount < 3);
        }

        /// <summary>
        /// Sends the file to the certificate's own email address, falling back to the global
        /// address; with neither set, nothing is sent. Every exception, including a missing file,
        /// is swallowed.
        /// </summary>
        private static void SendFileEmail(string certCNPJ, string fileFullName)
        {
            try
            {
                string emailToSendNote = string.Empty;

                if (!string.IsNullOrEmpty(certCNPJ))
                {
                    emailToSendNote = ConfigDownCenter.GettingCertificateEmail(certCNPJ);
                    if (string.IsNullOrEmpty(emailToSendNote))
                    {
                        emailToSendNote = ConfigDownCenter.EmailToSendNFe;
                    }
                }
                else
                {
                    emailToSendNote = ConfigDownCenter.EmailToSendNFe;
                }
                if (string.IsNullOrEmpty(emailToSendNote))
                    return;

                var file = new System.IO.FileInfo(fileFullName);

                // The attachment name is the file name, and its content is read from disk at this
                // moment.
                DownloadCenter.Helper.EmailHelper.SendEmail(emailToSendNote, file.Name, File.ReadAllText(fileFullName));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Renders the PDF for a saved document into the folder for DANFE, DACTE or NFC-e DANFE,
        /// and prints it when saved with printing enabled and a printer name set. The certificate
        /// is matched by CNPJ first, then by ID; the A3 selection for the CNPJ also decides
        /// procuration routing.
        /// </summary>
        private static void GenerateAndPrintDanfe(IXmlNFeDownload xml, int? certId, string xmlSource)
        {
            string folderPathBase = string.Empty;
            string movingPath = string.Empty;
            // ListingAllCertificates is called a second time only when no certificate matches the
            // CNPJ.
            var certSelect = DownloadData.ListingAllCertificates().FirstOrDefault(i => i.CNPJ == xml.CertCnpj) ??
                DownloadData.ListingAllCertificates().FirstOrDefault(i => i.CertificateID == certId);

            var certA3Selected = DownloadXmlControl.GetCertificateA3Selected(xml.CertCnpj);

            if (XmlHelper.XmlKeyIsFromCTe(xml.XmlKey))
            {
                folderPathBase = ConfigDownCenter.DirDacte;
                // For CT-e, procuration on either the certificate or the A3 selection is enough.
                if ((certSelect != null && certSelect.IsProcuration == true) ||
                    (certA3Selected != null && certA3Selected.Procuration == true))
                {
                    movingPath = DownloadXml.MoutingSavePath(xml, OrganizationTypes.CTeProcuration);
                }
                else
                {
                    movingPath = DownloadXml.MoutingSavePath(xml, OrganizationTypes.Dacte);
                }
            }
            else if (XmlHelper.XmlKeyIsFromNFCe(xml.XmlKey))
            {
                folderPathBase = ConfigDownCenter.DirDanfeNfce;
                movingPath = DownloadXml.MoutingSavePath(xml, OrganizationTypes.DanfeNFCe);
            }
            else
            {
                folderPathBase = ConfigDownCenter.DirDanfe;
                // For NF-e, A3 procuration counts only when the A3 selection has a non-zero
                // certificate ID.
                if ((certSelect != null && certSelect.IsProcuration == true) ||
                    (certA3Selected != null && certA3Selected.Procuration == true && certA3Selected.CertificateId != 0))
                {
                    movingPath = DownloadXml.MoutingSavePath(xml, OrganizationTypes.NFeProcuration);
                }
                else
                {
                    movingPath = DownloadXml.MoutingSavePath(xml, OrganizationTypes.Danfe);
                }
            }

            var folderPath = folderPathBase + movingPath.Replace(@"\\", @"\");

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            string pdfFullName = string.Empty;

            if (XmlHelper.XmlKeyIsFromCTe(xml.XmlKey))
            {
                // DACTE files are always named by key.
                pdfFullName = folderPath + @"\" + xml.XmlKey + ".pdf";

                var saved = DanfeDacte.DanfeDacteHelper.SavingDacte(xmlSource, pdfFullName);

                if (saved && ConfigDownCenter.PrintDanfeAfterDownload && !string.IsNullOrEmpty(ConfigDownCenter.PrinterOfPDFName))
                {
                    DanfeDacte.DanfeDacteHelper.PrintFormPdfData(pdfFullName);
                }
            }
            else if (XmlHelper.XmlKeyIsFromNFCe(xml.XmlKey))
            {
                if (ConfigDownCenter.SaveXmlByNumNFe)
                {
                    // Number-based names go through GetFreeFilePath, while key-based names are
                    // used as given.
                    pdfFullName = DanfeDacte.DanfeDacteHelper.GetFreeFilePath(folderPath + @"\" + xml.NumNFe + ".pdf");
                }
                else
                {
                    pdfFullName = folderPath + @"\" + xml.XmlKey + ".pdf";
                }

                var saved = DanfeDacte.DanfeDacteHelper.SavingDanfeNfce(xmlSource, xml.XmlKey, pdfFullName);

                if (saved && ConfigDownCenter.PrintDanfeAfterDownload && !string.IsNullOrEmpty(ConfigDownCenter.PrinterOfPDFName))
                {
                    DanfeDacte.DanfeDacteHelper.PrintFormPdfData(pdfFullName);
                }
            }
            else
            {
                if (ConfigDownCenter.SaveXmlByNumNFe)
                {
                    pdfFullName = DanfeDacte.DanfeDacteHelper.GetFreeFilePath(folderPath + @"\" + xml.NumNFe + ".pdf");
                }
                else
                {
                    pdfFullName = folderPath + @"\" + xml.XmlKey + ".pdf";
                }

                var saved = DanfeDacte.DanfeDacteHelper.SavingDanfe(xmlSource, xml.XmlKey, pdfFullName);

                // Printing needs a successful save, the print option on and a non-empty printer
                // name.
                if (saved && ConfigDownCenter.PrintDanfeAfterDownload && !string.IsNullOrEmpty(ConfigDownCenter.PrinterOfPDFName))
                {
                    DanfeDacte.DanfeDacteHelper.PrintFormPdfData(pdfFullName);
                }
            }
        }
    }
}
