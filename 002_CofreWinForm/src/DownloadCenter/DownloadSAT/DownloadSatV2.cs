using FazendaSchemas.Cfe;
using Ionic.Zip;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace CofreWinForm.DownloadCenter.DownloadSAT
{
    /// <summary>
    /// Scraper of the SEFAZ-SP CF-e/SAT portal (setting SatPortalUrl): signs in with the client
    /// certificate, lists the procurator's clients, selects a company, lists its SAT equipment and
    /// downloads the CF-e lots of each equipment per period, handing every CF-e, error return and
    /// equipment to IDownloadSatFile.
    /// </summary>
    public class DownloadSatV2
    {
        private static string PortalUrl => ConfigurationManager.AppSettings["SatPortalUrl"] ?? "https://satsp.fazenda.sp.gov.br/COMSAT/";
        private static readonly CultureInfo PortalCulture = new CultureInfo("pt-BR");

        private readonly IDownloadSatFile _downloadSatFile;
        private readonly string _certificateId;
        private IWebDriver _driver;
        private ChromeDriverService _driverService;
        private string _userDataDir;

        /// <summary>
        /// CNPJs the portal lists for a procuration certificate; null for any other certificate
        /// and when the session is opened again for the same procurator.
        /// </summary>
        public List<string> ListClientsProcurator { get; private set; }

        /// <summary>
        /// Signs in at once; without a driver (setting SatUseChrome) it starts its own headless
        /// Chrome.
        /// </summary>
        public DownloadSatV2(IDownloadSatFile downloadSatFile, string cnpj, string certificateId, X509Certificate2 certificate,
            bool? isProcuration, bool isReconnection, IWebDriver driver)
        {
            _downloadSatFile = downloadSatFile;
            _certificateId = certificateId;
            try
            {
                _driver = driver ?? InstanciateChrome();

                _driver.Navigate().GoToUrl(PortalUrl);
                // Reached without TLS client authentication, the sign-in page takes the certificate
                // in its field; otherwise the browser presents it.
                var certificateField = _driver.FindElements(By.Id("certificado")).FirstOrDefault();
                if (certificateField != null)
                    ((IJavaScriptExecutor)_driver).ExecuteScript("arguments[0].value = arguments[1];", certificateField, Convert.ToBase64String(certificate.RawData));
                _driver.FindElement(By.Id("btnCertificado")).Click();
                if (!WaitFor(By.Id("contribuintes")))
                    throw new Exception($"Portal SAT: acesso negado para o CNPJ {cnpj}.");

                if (isProcuration.GetValueOrDefault() && !isReconnection)
                    ListClientsProcurator = ReadCompanies().Keys.ToList();
            }
            catch (Exception)
            {
                // The caller gets no instance to end this browser session with.
                KillAndDisposeProcessDriver(0);
                throw;
            }
        }

        public bool BackPageSelectCompanyCnpj()
        {
            try
            {
                _driver.Navigate().GoToUrl(PortalUrl + "Contribuintes");
                return WaitFor(By.Id("contribuintes"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Leaves cnpjCompanySelected empty when the portal does not list the CNPJ or does not
        /// confirm the selection.
        /// </summary>
        public void SelectCompanyInPortalSat(string cnpj, bool? isProcuration, out string cnpjCompanySelected)
        {
            cnpjCompanySelected = string.Empty;
            if (!BackPageSelectCompanyCnpj() || !ReadCompanies().TryGetValue(cnpj, out var link))
                return;

            link.Click();
            if (WaitFor(By.Id("cnpjContribuinte")) && Digits(_driver.FindElement(By.Id("cnpjContribuinte")).Text) == cnpj)
                cnpjCompanySelected = cnpj;
        }

        /// <summary>
        /// Records every equipment the portal lists for the selected company, keeping its stored
        /// last consult.
        /// </summary>
        public void InsertUpdateAllEquipamentoSat(string cnpj, bool? isProcuration)
        {
            _driver.Navigate().GoToUrl(PortalUrl + "Equipamentos");
            WaitFor(By.Id("equipamentos"));
            foreach (var row in _driver.FindElements(By.CssSelector("#equipamentos tbody tr")))
            {
                var cells = row.FindElements(By.TagName("td"));
                DateTime? lastCommunication = null;
                if (DateTime.TryParse(cells[2].Text, PortalCulture, DateTimeStyles.None, out var date))
                    lastCommunication = date;
                _downloadSatFile.InsertUpdateSatEquipament(cells[0].Text.Trim(), cnpj, cells[1].Text.Trim(), lastCommunication, DateTime.Now, null);
            }
        }

        /// <summary>
        /// Downloads the lots of one equipment from its last consult (or the last days, when it was
        /// never consulted) until now, skipping keys already downloaded. Only a search read to
        /// the end moves the equipment's last consult and dtLastConsult forward; a lot that comes
        /// back as the portal's error return is logged and, unless continueOnLotError, ends the
        /// search with false. A non-empty pathDownload keeps a copy of each lot file there.
        /// </summary>
        public bool DownloadingSatPerEquipSearch(IEquipamentSat equipament, X509Certificate2 certificate, bool isRechecking,
            string pathDownload, ref DateTime dtLastConsult, string cnpjCompanySelected, int days, bool forceDownload, bool continueOnLotError)
        {
            try
            {
                var consultStart = DateTime.Now;
                var start = equipament.DtLastVerification ?? consultStart.AddDays(-days);

                _driver.Navigate().GoToUrl(PortalUrl + "Lotes");
                Fill("serie", equipament.NumberSeries);
                Fill("dataInicio", start.ToString("dd/MM/yyyy", PortalCulture));
                Fill("dataFim", consultStart.ToString("dd/MM/yyyy", PortalCulture));
                _driver.FindElement(By.Id("btnConsultar")).Click();
                if (!WaitFor(By.Id("lotes")))
                    return false;

                var lotLinks = _driver.FindElements(By.CssSelector("#lotes a.download")).Select(a => a.GetAttribute("href")).ToList();
                for (var i = 0; i < lotLinks.Count; i++)
                {
                    var lot = DownloadLot(lotLinks[i], certificate);
                    if (!string.IsNullOrEmpty(pathDownload))
                        File.WriteAllBytes(Path.Combine(pathDownload, $"{equipament.NumberSeries}.{consultStart:yyyyMMddHHmmss}.{i + 1}.lot"), lot);

                    if (!ZipFile.IsZipFile(new MemoryStream(lot), false))
                    {
                        // SaveLogError logs the return and then throws.
                        try
                        {
                            _downloadSatFile.SaveLogError(Encoding.UTF8.GetString(lot));
                        }
                        catch (Exception)
                        {
                        }

                        if (continueOnLotError) continue;
                        return false;
                    }

                    using (var zip = ZipFile.Read(new MemoryStream(lot)))
                        foreach (var entry in zip.Entries.Where(e => !e.IsDirectory))
                        {
                            string xmlSat;
                            using (var reader = new StreamReader(entry.OpenReader(), Encoding.UTF8))
                                xmlSat = reader.ReadToEnd();

                            if (_downloadSatFile.CheckKeyExistInDataBase(CfeKey(xmlSat), forceDownload))
                                continue;
                            if (!_downloadSatFile.DownloadedSatFile(xmlSat, cnpjCompanySelected, equipament.NumberSeries))
                                return false;
                        }
                }

                dtLastConsult = consultStart;
                _downloadSatFile.UpdateSatEquipamentLastConsult(cnpjCompanySelected, equipament.NumberSeries, consultStart);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void ExitSatPortal()
        {
            try
            {
                _driver?.Navigate().GoToUrl(PortalUrl + "Account/Logout");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Quits the given driver, or this session's own when none is given.
        /// </summary>
        public void QuitDisposeWebDriver(IWebDriver driver = null)
        {
            var webDriver = driver ?? _driver;
            try
            {
                webDriver?.Quit();
                webDriver?.Dispose();
            }
            catch (Exception)
            {
            }

            if (webDriver == _driver) _driver = null;
        }

        /// <summary>
        /// Ends the driver, the driver service and the browser profile this session started.
        /// processId is the one InstaciateFirefox hands out (this application's, tagging its
        /// Firefox), whose browsers OpenSslHelper.KillFirefoxAndGeckoDriver ends.
        /// </summary>
        public void KillAndDisposeProcessDriver(int processId)
        {
            QuitDisposeWebDriver();
            try
            {
                _driverService?.Dispose();
                _driverService = null;
                if (_userDataDir != null && Directory.Exists(_userDataDir)) Directory.Delete(_userDataDir, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Headless Chrome with a fresh profile; settings SatChromeDriverPath (the chromedriver
        /// file; default: looked up beside the program and in PATH) and SatChromeBinary (the
        /// browser; default: the driver's choice).
        /// </summary>
        private IWebDriver InstanciateChrome()
        {
            var driverPath = ConfigurationManager.AppSettings["SatChromeDriverPath"];
            _driverService = string.IsNullOrEmpty(driverPath)
                ? ChromeDriverService.CreateDefaultService()
                : ChromeDriverService.CreateDefaultService(Path.GetDirectoryName(driverPath), Path.GetFileName(driverPath));
            _driverService.HideCommandPromptWindow = true;
            _driverService.SuppressInitialDiagnosticInformation = true;

            _userDataDir = Path.Combine(Path.GetTempPath(), $"SatChrome.{_certificateId}.{Guid.NewGuid():N}");
            var options = new ChromeOptions();
            var binary = ConfigurationManager.AppSettings["SatChromeBinary"];
            if (!string.IsNullOrEmpty(binary)) options.BinaryLocation = binary;
            options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run",
                "--disable-background-networking", "--disable-component-update", "--disable-sync", "--user-data-dir=" + _userDataDir);
            return new ChromeDriver(_driverService, options, TimeSpan.FromSeconds(120));
        }

        /// <summary>
        /// The companies of the selection page by CNPJ, each with its selection link.
        /// </summary>
        private Dictionary<string, IWebElement> ReadCompanies()
        {
            var companies = new Dictionary<string, IWebElement>();
            foreach (var row in _driver.FindElements(By.CssSelector("#contribuintes tbody tr")))
                companies[Digits(row.FindElement(By.TagName("td")).Text)] = row.FindElement(By.CssSelector("a.selecionar"));
            return companies;
        }

        /// <summary>
        /// Waits for the element up to 30 seconds, as a click returns before the page it asks
        /// for is loaded.
        /// </summary>
        private bool WaitFor(By by)
        {
            for (var waited = 0; waited < 30000; waited += 250)
            {
                if (_driver.FindElements(by).Any()) return true;
                if (_driver.FindElements(By.Id("erro")).Any()) return false;
                System.Threading.Thread.Sleep(250);
            }
            return false;
        }

        private void Fill(string id, string value)
        {
            var field = _driver.FindElement(By.Id(id));
            field.Clear();
            field.SendKeys(value);
        }

        /// <summary>
        /// Fetches a lot file with the browser's session cookies and the client certificate, so
        /// no download folder of the browser is involved.
        /// </summary>
        private byte[] DownloadLot(string url, X509Certificate2 certificate)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = new CookieContainer();
            foreach (var cookie in _driver.Manage().Cookies.AllCookies)
                request.CookieContainer.Add(new System.Net.Cookie(cookie.Name, cookie.Value, cookie.Path, cookie.Domain));
            request.ClientCertificates.Add(certificate);

            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var lot = new MemoryStream())
            {
                stream.CopyTo(lot);
                return lot.ToArray();
            }
        }

        /// <summary>
        /// The key in the Id of infCFe (of the CF-e, or of its cancellation).
        /// </summary>
        private static string CfeKey(string xmlSat)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlSat);
            return xmlDoc.SelectSingleNode("//*[local-name()='infCFe']/@Id")?.Value.Replace("CFe", string.Empty);
        }

        private static string Digits(string text)
        {
            return new string((text ?? string.Empty).Where(char.IsDigit).ToArray());
        }
    }
}
