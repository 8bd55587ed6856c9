/*
 * Runs SAT portal downloads as two endless loops. Each loop's kill step and work step take the
 * same lock, so they never drive the browser at the same moment. ConsultingSatToDownload runs
 * DownloadSatV2, which opens a portal session per due certificate. It selects the company, or each
 * client under a procuration, and downloads per equipment through DownloadXmlSat.
 * RecheckinConsultingSat runs RecheckingDownloadSatV2, which searches stored equipment again over
 * a longer window. Progress is kept in ConfigDownCenter keys such as "SatDownloading",
 * "<cnpj>.SatStatus" and "<cnpj>.SatLastRecheking".
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CofreWinForm;
using CofreWinForm.DownloadCenter.Helper;
using CofreWinForm.Util;
using FazendaSchemas;
using FazendaSchemas.Cfe;
using OpenQA.Selenium;
using Ionic.Zip;
using XmlLib;
using CofreWinForm.DownloadCenter.DownloadSAT;
using XmlLib.Fazenda;

namespace CofreWinForm.DownloadCenter.Helper.Sat_Services
{
    public class DownloadXmlSatTask
    {
        #region Methods

        /// <summary>
        /// Always true, so both loops keep running for the life of their thread.
        /// </summary>
        internal static bool RepeaterMethods => true;

        /// <summary>
        /// Shared by both loops. A browser kill in one loop cannot run while the other loop is
        /// inside its download pass. The lock is released during the sleeps.
        /// </summary>
        private static readonly object SatBrowserLock = new object();

        internal static void ConsultingSatToDownload() //PORTAL SAT DOWNLOADER
        {
            // Exceptions from a pass are caught and dropped, and the loop starts the next cycle.
            do
                try
                {
                    lock (SatBrowserLock) OpenSslHelper.KillFirefoxAndGeckoDriver();
                    // Waits 60 seconds outside the lock, which gives the other loop a chance to
                    // take it.
                    Thread.Sleep(60 * 1000);
                    lock (SatBrowserLock) DownloadSatV2();
                }
                catch (Exception)
                {
                }
            while (RepeaterMethods);
        }

        internal static void RecheckinConsultingSat() //PORTAL SAT DOWNLOADER
        {
            do
                try
                {
                    lock (SatBrowserLock) OpenSslHelper.KillFirefoxAndGeckoDriver();
                    // Waits 600 seconds, that is 10 minutes, between recheck passes.
                    Thread.Sleep(600 * 1000);
                    lock (SatBrowserLock) RecheckingDownloadSatV2();
                }
                catch (Exception)
                {
                }
            while (RepeaterMethods);
        }

        /// <summary>
        /// Returns at once when downloads are disabled or no certificate is listed. processId and
        /// sat are declared outside the loop, so the final cleanup can close the last session.
        /// </summary>
        public static void DownloadSatV2()
        {
            var processId = 0;
            DownloadSatV2 sat = null;
            if (!ConfigDownCenter.DownloadXmlsActive) return; //Verifying if the downloader service is active
            var listCertificates = DownloadData.ListingCertificatesForConsult(DateTime.Now);
            if (listCertificates.Count == 0) return;

            foreach (var c in listCertificates)
            {
                try
                {
                    var dtUltimaConsultaPortalSat = c.LastVerificationSat;
                    // Skips a certificate checked within the last 30 minutes. For example, a check
                    // at 10:00 stays skipped through 10:30 inclusive, because the test uses >=.
                    if (c.LastVerificationSat.AddMinutes(30) >= DateTime.Now) //Verificando se a ultima verificação da consulta do Sat
                        continue;
                    // Only certificates whose "<cnpj>.sat" setting maps to
                    // EnumDocumentTypesToList.Sat are processed.
                    if (ConfigDownCenter.GettingCertificateDocumentTypesToList($"{c.CNPJ}.sat") !=
                        EnumDocumentTypesToList.Sat)
                        continue;
                    var value = string.Empty;
                    // Clears the "SatDownloading" marker. DownloadXmlSat sets it to the
                    // certificate's CNPJ while equipment is being searched.
                    ConfigDownCenter.SettingValue("SatDownloading", string.Empty, ref value);

                    OpenSslHelper.GeneratingCertificateFilesForPhantomJs(c);

                    var certificate = FazendaNFeHelper.GetCertificate(c.BinaryText, c.Password);


                    sat = new DownloadSatV2(new DownloadSatFileService(), c.CNPJ,
                        c.CertificateID.ToString(), certificate, c.IsProcuration,
                        false, OpenSslHelper.InstaciateFirefox(c, out processId));
                    // A procuration certificate with listed clients loops over each client CNPJ. A
                    // certificate that is not a procuration, or has no listed clients, downloads
                    // for its own CNPJ only.
                    if (sat.ListClientsProcurator?.Count > 0)
                        if (c.IsProcuration.GetValueOrDefault())
                            foreach (var cnpj in sat.ListClientsProcurator)
                            {
                                var result = string.Empty;
                                ConfigDownCenter.GettingValue(c.CNPJ + "." + cnpj + ".Sat", ref result);
                                // A missing or unreadable value leaves dt at DateTime.MinValue, so
                                // that client counts as due.
                                DateTime.TryParse(result, out var dt);

                                // The stored value comes from ToLongDateString and has no time
                                // part, so it parses as midnight. A stamp made at any hour on day
                                // D keeps the client skipped only until 12:00 on D.
                                if (dt.AddHours(12) > DateTime.Now)
                                    continue;
                                DownloadXmlSat(c, sat, dtUltimaConsultaPortalSat, cnpj, processId);
                                // If going back to the company selection page fails, the browser
                                // session is torn down and rebuilt with a fresh profile before the
                                // next client.
                                if (!sat.BackPageSelectCompanyCnpj())
                                {
                                    sat.ExitSatPortal();
                                    sat.QuitDisposeWebDriver(null);
                                    sat.KillAndDisposeProcessDriver(processId);
                                    OpenSslHelper.RemoveProfileFirefox(c.CNPJ);
                                    sat = new DownloadSatV2(new DownloadSatFileService(), c.CNPJ,
                                        c.CertificateID.ToString(), certificate, c.IsProcuration,
                                        true, OpenSslHelper.InstaciateFirefox(c, out processId));
                                }

                                // Reached after each client's DownloadXmlSat call whatever its
                                // outcome, since that method returns nothing.
                                ConfigDownCenter.SettingValue(c.CNPJ + "." + cnpj + ".Sat", DateTime.Now.ToLongDateString(), ref value);
                            }

                        else DownloadXmlSat(c, sat, dtUltimaConsultaPortalSat, c.CNPJ, processId);
                    else DownloadXmlSat(c, sat, dtUltimaConsultaPortalSat, c.CNPJ, processId);
                    // Reached only when this certificate's pass did not throw. Setting
                    // LastVerificationSat to now starts the 30-minute skip above.
                    DownloadData.UpdateCertificateSat(c.CertificateID, DateTime.Now);
                    ConfigDownCenter.SettingValue(c.CNPJ + ".SatStatus", "Última consulta realizada com Sucesso", ref value);
                    ConfigDownCenter.SettingValue("SatDownloading", string.Empty, ref value);
                    sat.ExitSatPortal();
                    sat.QuitDisposeWebDriver(null);
                    OpenSslHelper.RemoveProfileFirefox(c.CNPJ);

                }
                catch (Exception)
                {
                    // This catch does not update LastVerificationSat.
                    sat?.ExitSatPortal();
                    sat?.QuitDisposeWebDriver(null);
                    OpenSslHelper.RemoveProfileFirefox(c.CNPJ);
                }
                // Runs after success or failure, so no browser or driver process is carried into
                // the next certificate.
                sat?.KillAndDisposeProcessDriver(processId);
                OpenSslHelper.KillFirefoxAndGeckoDriver();
            }

            // Final cleanup for the last session. After a normal pass it was already exited inside
            // the loop, so errors from exiting again are ignored.
            try
            {
                sat?.ExitSatPortal();
                sat?.QuitDisposeWebDriver();
            }
            catch (Exception)
            {
            }
            sat?.KillAndDisposeProcessDriver(processId);
            OpenSslHelper.KillFirefoxAndGeckoDriver();
        }

        /// <summary>
        /// Searches each certificate's stored equipment again, at most once every two days per
        /// certificate. The certificate named in "SatDownloading" is skipped. Unlike DownloadSatV2,
        /// it does not check DownloadXmlsActive or the 30-minute window, and it does not refresh
        /// equipment from the portal.
        /// </summary>
        public static void RecheckingDownloadSatV2()
        {
            var processId = 0;
            DownloadSatV2 sat = null;
            try
            {
                var listCertificates = DownloadData.ListingCertificatesForConsult(DateTime.Now);
                if (listCertificates.Count == 0) return;
                var downloadingCertificadoCnpj = string.Empty;
                // Read once, so the certificate named here is skipped for the whole pass.
                ConfigDownCenter.GettingValue("SatDownloading", ref downloadingCertificadoCnpj);
                foreach (var c in listCertificates)
                {
                    var dtUltimaConsultaPortalSat = c.LastVerificationSat;
                    if (downloadingCertificadoCnpj == c.CNPJ) continue;

                    var lastRecheking = string.Empty;
                    ConfigDownCenter.GettingValue(c.CNPJ + ".SatLastRecheking", ref lastRecheking);
                    double days;
                    // The first time a certificate is seen, only today's date is recorded. Its
                    // recheck happens on a later pass.
                    if (string.IsNullOrEmpty(lastRecheking))
                    {
                        ConfigDownCenter.SettingValue(c.CNPJ + ".SatLastRecheking", DateTime.Now.ToShortDateString(), ref lastRecheking);
                    }
                    else
                    {
                        var dtLastRecheking = DateTime.Parse(lastRecheking);
                        // A stamp less than two days old returns from the whole method, so later
                        // certificates wait for another pass. A stamp saved on the 10th parses as
                        // midnight, so the check passes from midnight on the 12th. A stamp that
                        // cannot be parsed throws to the outer catch.
                        if (Convert.ToDateTime(lastRecheking).AddDays(2) > DateTime.Now || string.IsNullOrEmpty(lastRecheking))
                            return;
                        // The window is 30 days when the last recheck is at least 30 days old.
                        // Otherwise it is DaysToGetSat without " dias": "7 dias" gives 7 days for
                        // a recheck 5 days ago, since now minus (now minus 7 days) is 7.
                        days = 30; //1 month
                        if ((DateTime.Now - dtLastRecheking).TotalDays < 30)
                            days = (DateTime.Now - DateTime.Now.AddDays(-Convert.ToInt32(ConfigDownCenter.DaysToGetSat.Replace(" dias", "")))).TotalDays;
                        try
                        {
                            if (ConfigDownCenter.GettingCertificateDocumentTypesToList(c.CNPJ + ".sat") != EnumDocumentTypesToList.Sat) continue;
                            OpenSslHelper.GeneratingCertificateFilesForPhantomJs(c);
                            var certificate = FazendaNFeHelper.GetCertificate(c.BinaryText, c.Password);

                            sat = new DownloadSatV2(new DownloadSatFileService(true), c.CNPJ,
                                c.CertificateID.ToString(), certificate, c.IsProcuration,
                                false, OpenSslHelper.InstaciateFirefox(c, out processId));
                            // If no company could be selected, the session is closed and the
                            // certificate is skipped.
                            sat.SelectCompanyInPortalSat(c.CNPJ, c.IsProcuration, out var cnpjCompanySelected);
                            if (string.IsNullOrEmpty(cnpjCompanySelected))
                            {
                                sat.ExitSatPortal();
                                sat.QuitDisposeWebDriver();
                                sat.KillAndDisposeProcessDriver(processId);
                                OpenSslHelper.RemoveProfileFirefox(c.CNPJ);
                                continue;
                            }
                            var listEquipamentsNotProcessed = DownloadData.ListingEquipamentsSat(c.CNPJ);
                            if (listEquipamentsNotProcessed.Count == 0)
                            {
                                sat.ExitSatPortal();
                                sat.QuitDisposeWebDriver();
                                sat.KillAndDisposeProcessDriver(processId);
                                OpenSslHelper.RemoveProfileFirefox(c.CNPJ);
                                continue;
                            }

                            foreach (var equip in listEquipamentsNotProcessed)
                            {
                                // Clears the in-memory verification time, so no equipment is
                                // skipped here the way DownloadXmlSat skips equipment verified
                                // within 5 hours.
                                equip.DtLastVerification = null;
                                if (equip.DtLastCommunication != null) equip.DtLastCommunicationUpdate = equip.DtLastCommunication.GetValueOrDefault();
                                // Every equipment is searched, even after a failure. The stamp
                                // becomes today on success or dtUltimaConsultaPortalSat on
                                // failure, so the last equipment decides the stored value.
                                // dtUltimaConsultaPortalSat is passed by ref and the search may
                                // change it.
                                if (sat.DownloadingSatPerEquipSearch(equip, certificate, true, string.Empty,
                                    ref dtUltimaConsultaPortalSat, cnpjCompanySelected, Convert.ToInt32(days), false, false))
                                {
                                    ConfigDownCenter.SettingValue(c.CNPJ + ".SatLastRecheking", DateTime.Now.ToShortDateString(), ref lastRecheking);
                                }
                                else ConfigDownCenter.SettingValue(c.CNPJ + ".SatLastRecheking", dtUltimaConsultaPortalSat.ToShortDateString(), ref lastRecheking);
                            }

                            sat.ExitSatPortal();
                        }
                        catch (Exception)
                        {
                            // A failure stores dtUltimaConsultaPortalSat as the recheck stamp. It
                            // starts as the certificate's LastVerificationSat.
                            ConfigDownCenter.SettingValue(c.CNPJ + ".SatLastRecheking", dtUltimaConsultaPortalSat.ToShortDateString(), ref lastRecheking);
                            sat?.ExitSatPortal();
                            sat?.QuitDisposeWebDriver();
                            sat?.KillAndDisposeProcessDriver(processId);
                        }
                        // Cleanup after each rechecked certificate, whether or not it failed.
                        sat?.QuitDisposeWebDriver();
                        sat?.KillAndDisposeProcessDriver(processId);
                        OpenSslHelper.RemoveProfileFirefox(c.CNPJ);
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions outside the per-certificate try, such as an unreadable stamp, end the
                // pass here.
                sat?.ExitSatPortal();
                sat?.QuitDisposeWebDriver();
                sat?.KillAndDisposeProcessDriver(processId);
            }

            try
            {
                sat?.ExitSatPortal();
                sat?.QuitDisposeWebDriver();
            }
            catch (Exception)
            {
            }

            sat?.KillAndDisposeProcessDriver(processId);
            OpenSslHelper.KillFirefoxAndGeckoDriver();
        }

        /// <summary>
        /// Downloads one company's SAT files in a portal session that is already open. It selects
        /// the company, updates its equipment records, then searches each equipment and stops at
        /// the first failed search. hourSearchInitialized is written back as the certificate's
        /// check time only when an exception occurs.
        /// </summary>
        private static void DownloadXmlSat(Certificate c, DownloadSatV2 sat,
            DateTime hourSearchInitialized, string cnpj, int processId)
        {
            try
            {
                var value = string.Empty;
                var certificate = FazendaNFeHelper.GetCertificate(c.BinaryText, c.Password);

                sat.SelectCompanyInPortalSat(cnpj, c.IsProcuration, out var cnpjCompanySelected);

                // An empty selected CNPJ ends this company without changing any status key.
                if (string.IsNullOrEmpty(cnpjCompanySelected))
                    return;

                var dtUltimaConsultaPortalSat = DateTime.Now;
                // The " dias" suffix is stripped and the rest must be an integer, or
                // Convert.ToInt32 throws into the catch. For example, "15 dias" makes days equal
                // 15.0.
                var daysToGetSat = Convert.ToInt32(ConfigDownCenter.DaysToGetSat.Replace(" dias", ""));
                var days = (dtUltimaConsultaPortalSat
                            - dtUltimaConsultaPortalSat.AddDays(-daysToGetSat)).TotalDays;

                sat.InsertUpdateAllEquipamentoSat(cnpj, c.IsProcuration);
                var listEquipamentsNotProcessed = DownloadData.ListingEquipamentsSat(cnpj);
                if (listEquipamentsNotProcessed.Count == 0)
                {
                    ConfigDownCenter.SettingValue(c.CNPJ + ".SatStatus", "Cnpj não possui equipamentos ativos.", ref value);
                    ConfigDownCenter.SettingValue("SatDownloading", string.Empty, ref value);
                    // A certificate whose IsProcuration is false gets its check time set to now
                    // and its session closed. A procuration certificate returns, so the caller
                    // moves on to its next client.
                    if (c.IsProcuration == false)
                    {
                        DownloadData.UpdateCertificateSat(c.CertificateID, DateTime.Now);
                        sat.ExitSatPortal();
                        sat.QuitDisposeWebDriver();
                        sat.KillAndDisposeProcessDriver(processId);
                    }

                    if (c.IsProcuration.GetValueOrDefault()) return;
                }

                var isSucess = false;
                foreach (var equipament in listEquipamentsNotProcessed)
                {
                    // Set for each equipment, so RecheckingDownloadSatV2 skips this certificate
                    // while the search is in progress.
                    ConfigDownCenter.SettingValue("SatDownloading", c.CNPJ, ref value);
                    // Equipment verified within the last 5 hours counts as a success without a new
                    // search. For example, a verification at 08:00 is skipped through 13:00
                    // inclusive.
                    if (equipament.DtLastVerification != null && (equipament.DtLastVerification.Value).AddHours(5) >= DateTime.Now)
                    {
                        isSucess = true;
                        continue;
                    }

                    ConfigDownCenter.SettingValue(c.CNPJ + ".SatStatus", $@"Equipamento {equipament.NumberSeries} sendo consultado...", ref value);
                    isSucess = sat.DownloadingSatPerEquipSearch(equipament, certificate, false, string.Empty,
                         ref dtUltimaConsultaPortalSat, cnpjCompanySelected, Convert.ToInt32(days), false, false);

                    // The first failed search stops the loop, and later equipment waits for
                    // another pass.
                    if (isSucess == false) break;
                }
                // On failure the session is closed, the marker is cleared and a status says the
                // download will resume.
                if (isSucess == false)
                {
                    sat.ExitSatPortal();
                    sat.QuitDisposeWebDriver();
                    sat.KillAndDisposeProcessDriver(processId);
                    ConfigDownCenter.SettingValue(c.CNPJ + ".SatStatus", "Processo interrompido, o download será retomado em instantes.", ref value);
                    ConfigDownCenter.SettingValue("SatDownloading", string.Empty, ref value);
                }
            }
            catch (Exception)
            {
                // Any exception closes the session and sets the certificate's check time back to
                // hourSearchInitialized, the LastVerificationSat read by the caller, so the
                // certificate stays due.
                sat.ExitSatPortal();
                sat?.QuitDisposeWebDriver();
                sat.KillAndDisposeProcessDriver(processId);
                DownloadData.UpdateCertificateSat(c.CertificateID, hourSearchInitialized);
                var value = string.Empty;
                ConfigDownCenter.SettingValue("SatDownloading", string.Empty, ref value);
            }
        }
        #endregion



    }
}
