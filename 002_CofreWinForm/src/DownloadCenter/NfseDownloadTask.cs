/*
 * Runs two endless polling loops that download NFS-e documents. The São Paulo loop reads each
 * stored portal config and logs in by certificate or by user and password through a browser
 * driver. For each selected client it downloads the previous month, stamps the client's last
 * processing date and saves the config. The other loop walks stored certificates and starts a
 * background download task for each certificate that is due. Both loops share the lazily created
 * DownloadData, NfseSp and NfseCommon services.
 */
using CofreWinForm.DownloadCenter.Helper.NFSe_Services;
using static CofreWinForm.Data.info;
using CofreWinForm.Util;
using Ionic.Zlib;
using NFSeBrasil;
using NFSeBrasil.Helper.Model.Request;
using NFSeBrasil.NfseSpPortal;
using NFSeBrasil.NfseSpPortal.Data;
using NFSeBrasil.NfseSpPortal.Helper;
using NFSeBrasil.NfseSpPortal.Service;
using OpenQA.Selenium;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;
using XmlLib;
using XmlLib.Interfaces;
using Certificate = CofreWinForm.DownloadCenter.Certificate;

namespace CofreWinForm.DownloadCenter
{
    public class NfSeDownloadTask
    {
        /// <summary>
        /// Created on the first read of DownloadData and reused by both loops.
        /// </summary>
        private static DownloadData downloadData;

        internal static Timer TimerConsulting;

        internal static DownloadData DownloadData
        {
            get
            {
                if (downloadData == null)
                    downloadData = new DownloadData();

                return downloadData;
            }
        }

        private static INfseSpService _nfseSp;

        /// <summary>
        /// When read while null, creates an NfseSpService; the setter lets another implementation
        /// replace it before the next pass.
        /// </summary>
        public static INfseSpService NfseSp
        {
            get
            {
                if (_nfseSp == null)
                    _nfseSp = new NfseSpService();
                return _nfseSp;
            }
            set
            {
                _nfseSp = value;
            }
        }

        /// <summary>
        /// Milliseconds: 7.2e+6 is 2 hours. Login failures and unhandled errors cut it to 600000
        /// (10 minutes), and a successful login restores 2 hours.
        /// </summary>
        internal static double IntervalOfDownloadTxtSp = 7.2e+6;

        /// <summary>
        /// Kills leftover chromedriver processes once, then loops forever. Each round waits 5
        /// minutes, runs a pass and sleeps for the current interval. Exceptions are swallowed, so
        /// if a pass throws, the interval sleep is skipped and the next round starts after the
        /// 5-minute wait.
        /// </summary>
        internal static void ConsultingNFSesSPToDownload()
        {
            NFSeBrasil.NfseSpPortal.Helper.Util.KillInProcessChromeDriver();
            do
            {
                try
                {
                    System.Threading.Thread.Sleep(300000);
                    DownloadFilesNfseSp();
                    System.Threading.Thread.Sleep((int)IntervalOfDownloadTxtSp);
                }
                catch
                {
                }
            } while (RepeaterMethods);
        }

        /// <summary>
        /// One pass over all portal configs. The ".Control" flag of each procurator is set false
        /// when a client download starts and true only after all clients finish. A flag left false
        /// by an interrupted pass forces the next pass to process the clients again.
        /// </summary>
        private static void DownloadFilesNfseSp()
        {
            var configs = DownloadData.GetConfigAllOrByProcurator();
            if (configs == null || configs.Count == 0)
                return;

            IWebDriver driver = null;

            foreach (var ipSp in configs)
            {
                // Configs with both automatic flags off are skipped.
                if (!ipSp.AutomaticProcessing && !ipSp.AutomaticGuideProcessing)
                    continue;

                bool? isRunning = null;
                var msgErro = string.Empty;
                try
                {
                    XmlLib.FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
                    var loginSuccess = false;

                    // A config whose certificate has expired is skipped; the others still run.
                    if (ipSp.IsLoginWithCertificate)
                    {
                        var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(ipSp.BinaryCert, ipSp.Password);
                        if (cert.NotAfter.Date < DateTime.Now)
                        {
                            RequestLoginPortalSp.InsertLogLoginNfseSp("Certificado Expirado");
                            // Because this is a continue inside the try, the driver cleanup and
                            // config save at the end of the loop body do not run for this config.
                            continue;
                        }
                    }

                    if (ipSp?.ListClients is null)
                        continue;
                    foreach (var client in ipSp.ListClients.Where(x => x.Selected).ToList())
                    {


                        // Clients already processed in the current month are skipped with a log
                        // entry.
                        if (client.DateLastProcessing != null && client.DateLastProcessing.Value.Month == DateTime.Now.Month)
                        {
                            RequestLoginPortalSp.InsertLogLoginNfseSp($"Último download realizado {client.DateLastProcessing}, aguarde até dia {ipSp.DayOfProcessing} do próximo mês.");
                            continue;
                        }

                        ConfigDownCenter.GettingValue(ipSp.CnpjProcurator + ".Control", ref isRunning, false);

                        // && binds tighter than ||, so a client runs when it was not processed
                        // this month and today is the processing day, or when the flag is not
                        // true. For example, on day 10 with DayOfProcessing 5, the client is
                        // skipped if the flag is true but runs if an earlier pass left it false.
                        if ((client.DateLastProcessing is null || client.DateLastProcessing.Value < new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) && ipSp.DayOfProcessing == DateTime.Now.Day || isRunning != true)
                        {

                            // Marks the procurator as in progress before any download, so a crash
                            // before the end of the client loop makes the next pass retry.
                            ConfigDownCenter.SettingValue(ipSp.CnpjProcurator + ".Control", false, ref isRunning);

                            // AddMonths(-1) also carries the year back, so a January run targets
                            // December of the prior year.
                            var newDate = DateTime.Now.AddMonths(-1);
                            client.Month = newDate.Month;
                            client.Year = newDate.Year;

                            var download = new DownloadNfseSpPortal(ipSp, NfseSp, NfseCommon, MyInformation.sessionGuid);
                            try
                            {
                                // A login is attempted only while no login has succeeded for this
                                // config. Later clients reuse the flag until an exception clears
                                // it.
                                if (!loginSuccess)
                                {
                                    // Up to three attempts (cont 1 to 3). The certificate is
                                    // rebuilt from the stored bytes on each attempt.
                                    for (var cont = 1; cont < 4; cont++)
                                    {
                                        loginSuccess = ipSp.IsLoginWithCertificate ? download.LoginNfseSp(new System.Security.Cryptography.X509Certificates.X509Certificate2(ipSp.BinaryCert, ipSp.Password), ref msgErro) : download.LoginNfseSp(ipSp.UserName, ipSp.Password, ref msgErro);
                                        if (loginSuccess)
                                            break;
                                    }

                                    if (!loginSuccess)
                                    {
                                        RequestLoginPortalSp.InsertLogLoginNfseSp("Erro, muitas tentativas de Login sem sucesso.");
                                        IntervalOfDownloadTxtSp = 600000d;
                                        // Moves on to the next client, which tries to log in again
                                        // because loginSuccess is still false.
                                        continue;
                                    }
                                    else
                                        IntervalOfDownloadTxtSp = 7.2e+6;
                                }

                                // Keeps the driver of the latest download object so the cleanup
                                // after the client loop can quit it.
                                driver = download.DriverForAppProcess;
                                download.DownloadNfseSp(true, client);
                                // Finds the client by its municipal registration and stamps the
                                // date, then saves the serialized client list at once. Clients
                                // already finished keep their stamp even if a later client fails.
                                ipSp.ListClients.Find(i => i.InscMunicipal.Equals(client.InscMunicipal)).DateLastProcessing = DateTime.Now;
                                DownloadData.InsertOrUpdateConfigNfseSp(ipSp, ipSp.ListClients.ToByteArray());
                            }
                            catch (Exception ex)
                            {
                                // Quits the session and clears loginSuccess so the next client
                                // logs in again. This client's date is not stamped, so it is
                                // retried on a later pass.
                                download.QuitSession();
                                loginSuccess = false;
                                RequestLoginPortalSp.InsertLogLoginNfseSp($"Erro, Cliente {client.Name} - {ex.Message} - {ex.StackTrace}");
                            }
                        }
                    }
                    // Reached only if the client loop completes without an escaping exception.
                    ConfigDownCenter.SettingValue(ipSp.CnpjProcurator + ".Control", true, ref isRunning);

                }
                catch (Exception ex)
                {
                    // The ".Control" flag stays false here, so the next pass retries regardless of
                    // the processing day.
                    RequestLoginPortalSp.InsertLogLoginNfseSp($"Erro - {ex.Message} - {ex.StackTrace}");
                    IntervalOfDownloadTxtSp = 600000d;
                }
                // Runs for every config that was not skipped by a continue: it quits the driver,
                // kills chromedriver processes and saves the config again.
                NFSeBrasil.NfseSpPortal.Helper.Util.QuitInstanceDriver(driver);
                NFSeBrasil.NfseSpPortal.Helper.Util.KillInProcessChromeDriver();
                DownloadData.InsertOrUpdateConfigNfseSp(ipSp, ipSp.ListClients.ToByteArray());
            }


        }

        /// <summary>
        /// One-time migration guarded by a stored flag. The flag is set only when DropOldDataBase
        /// returns true, so a failed drop is retried on the next call.
        /// </summary>
        public static void DropOldDataBaseNfseSp()
        {

            bool? controlFlow = null;
            controlFlow = ConfigDownCenter.GettingValue("MigrationNfseSpOldTableToNew", ref controlFlow, false);

            if (controlFlow != true)
            {
                if (DownloadData.DropOldDataBase())
                    ConfigDownCenter.SettingValue("MigrationNfseSpOldTableToNew", true, ref controlFlow);
            }
        }

        private static NFSeBrasil.Helper.Service.INfseCommonService nfseCommon { get; set; }
        /// <summary>
        /// Created on first read; unlike NfseSp it has no setter.
        /// </summary>
        public static NFSeBrasil.Helper.Service.INfseCommonService NfseCommon
        {
            get
            {
                if (nfseCommon == null)
                    nfseCommon = new NfseCommonService();
                return nfseCommon;
            }
        }

        /// <summary>
        /// Always true, so both polling loops never exit.
        /// </summary>
        internal static bool RepeaterMethods
        {
            get { return true; }
        }

        /// <summary>
        /// Waits 1 minute, searches, then waits 19 minutes (1140000 ms), so a round takes about 20
        /// minutes plus run time. If the search throws, the 19-minute wait is skipped.
        /// </summary>
        internal static void ConsultingNFSesToDownload()
        {
            do
            {
                try
                {
                    System.Threading.Thread.Sleep(60000);
                    SearchingDownloadXmlNfSe();
                    System.Threading.Thread.Sleep(1140000);
                }
                catch (Exception)
                {
                }
            } while (RepeaterMethods);
        }

        /// <summary>
        /// When downloads are active, each certificate whose document types include NFS-e is
        /// processed at most once every 12 hours. The date range runs from its last verification to
        /// today.
        /// </summary>
        public static void SearchingDownloadXmlNfSe()
        {
            if (ConfigDownCenter.DownloadXmlsActive)
            {
                List<Certificate> certificates = DownloadData.ListingAllCertificates();

                if (certificates.Count == 0)
                    return;

                foreach (Certificate certificate in certificates)
                {
                    // For example, a certificate last verified at 08:00 becomes due after 20:00.
                    if (certificate.LastVerificationNfse.AddHours(12) < System.DateTime.Now)
                    {
                        var documentTypes = ConfigDownCenter.GettingCertificateDocumentTypesToList(certificate.CNPJ);
                        if (documentTypes == EnumDocumentTypesToList.All
                            || documentTypes == EnumDocumentTypesToList.NfSe
                            || documentTypes == EnumDocumentTypesToList.CTeAndNfSe
                            || documentTypes == EnumDocumentTypesToList.NfSeAndNFe)
                        {
                            System.Security.Cryptography.X509Certificates.X509Certificate2 certA1;
                            DateTime retroactiveDate;
                            // Bad certificate bytes, a wrong password or an unparsable retroactive
                            // date write an error status and skip only this certificate.
                            try
                            {
                                certA1 = new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate.BinaryText, certificate.Password);

                                retroactiveDate = DateTime.Parse(ConfigDownCenter.GettingCertificateRetroactiveDate(certificate.CNPJ));
                            }
                            catch (Exception ex)
                            {
                                DownloadXmlTask.ChangeDownloadXmlStatus($"Erro, Certificado {certificate.CNPJ} - {ex.Message}");
                                continue;
                            }

                            // A never-verified certificate starts at its retroactive date, but no
                            // earlier than one month ago. A date three months back becomes one
                            // month ago, while a date one week back is kept.
                            if (certificate.LastVerificationNfse == DateTime.MinValue)
                                certificate.LastVerificationNfse = retroactiveDate >= DateTime.Now.AddMonths(-1) ? retroactiveDate : DateTime.Now.AddMonths(-1);

                            var passwordNfse = NfseHelper.GettingMunicipioPassword(certificate.CNPJ);
                            var phraseOrLogin = NfseHelper.GettingMunicipioPhraseOrLogin(certificate.CNPJ);

                            NfsePrestador prestador = new NfsePrestador(certificate.CNPJ);
                            var list = prestador.ListingAllPrestByCnpjCert();

                            // Each row gives the CNPJ in column 0 and the municipal registration
                            // in column 1. listProviders stays null when there are no rows.
                            var hasProviders = list.Rows.Count > 0;

                            List<XmlLib.NFSe.IProviderNfseBrasil> listProviders = null;

                            if (hasProviders)
                            {
                                listProviders = new List<XmlLib.NFSe.IProviderNfseBrasil>();
                                for (int x = 0; x < list.Rows.Count; x++)
                                {
                                    var i = new Provider
                                    {
                                        Cnpj = list.Rows[x][0].ToString(),
                                        InscMunicipal = list.Rows[x][1].ToString()
                                    };

                                    listProviders.Add(i);
                                }
                            }

                            var tomado = NfseHelper.GetEnableNfseServiceTomado(certificate.CNPJ);
                            var prestado = NfseHelper.GetEnableNfseServicePrestado(certificate.CNPJ);

                            // Certificates of this municipality wait 180000 ms (3 minutes) before
                            // their download starts.
                            if (certificate.MunincipioName == "Belo Horizonte")
                                System.Threading.Thread.Sleep(180000);

                            try
                            {
                                // The verification time is set to now before the task starts.
                                // Exceptions thrown inside the task never reach this catch, which
                                // restores the old time only if the update or task creation fails.
                                NfseCommon.UpdateCertificateNfse(certificate.CertificateID.ToString(), System.DateTime.Now);
                                System.Threading.Tasks.Task.Factory.StartNew(() => {
                                    new NFSeBrasil.NfseProcess(NfseCommon).DownloadNfSe(certA1, certificate.MunincipioId, certificate.CNPJ, certificate.InscMuninincipal, certificate.LastVerificationNfse.ToShortDateString(), System.DateTime.Now.ToShortDateString(), certificate.MunincipioName, false, certificate.CertificateID.ToString(), passwordNfse, prestado, tomado, phraseOrLogin, listProviders, "", "");
                                });
                            }
                            catch (System.Exception)
                            {
                                NfseCommon.UpdateCertificateNfse(certificate.CertificateID.ToString(), certificate.LastVerificationNfse);
                            }
                        }
                    }
                }
            }
            else
                DownloadXmlTask.ChangeDownloadXmlStatus("Download Pausado, ative em configurações");
        }        
    }
}
