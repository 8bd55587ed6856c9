using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using NFSeBrasil.Helper.Model.Request;
using NFSeBrasil.Helper.Service;
using NFSeBrasil.NfseSpPortal.Data;
using NFSeBrasil.NfseSpPortal.Data.Enum;
using NFSeBrasil.NfseSpPortal.Helper;
using NFSeBrasil.NfseSpPortal.Service;
using OpenQA.Selenium;

namespace NFSeBrasil.NfseSpPortal
{
    /// <summary>
    /// Drives the São Paulo NFS-e portal (setting NfseSpPortalUrl) in a headless Chrome: login by
    /// CPF/CNPJ and password or by certificate, the procurator's companies, the monthly file export
    /// and the ISS guides. The browser session belongs to the process, so every instance works in
    /// the session the last login opened; a call that needs the portal logs in with the config
    /// when no session is open.
    /// </summary>
    public class DownloadNfseSpPortal
    {
        private static IWebDriver driver;
        private static bool loggedIn;

        private readonly IConfigNfseSpPortal config;
        private readonly INfseSpService nfseSpService;
        private readonly INfseCommonService nfseCommon;
        private readonly string sessionGuid;

        public DownloadNfseSpPortal(IConfigNfseSpPortal config, INfseSpService nfseSpService, INfseCommonService nfseCommon, string sessionGuid)
        {
            this.config = config;
            this.nfseSpService = nfseSpService;
            this.nfseCommon = nfseCommon;
            this.sessionGuid = sessionGuid;
        }

        public IWebDriver DriverForAppProcess => driver;

        private static string PortalUrl => (ConfigurationManager.AppSettings["NfseSpPortalUrl"] ?? "https://nfe.prefeitura.sp.gov.br").TrimEnd('/');

        /// <summary>
        /// Logs in with CPF/CNPJ and password. On a refusal msg holds the portal's message.
        /// </summary>
        public bool LoginNfseSp(string cnpjProcurator, string password, ref string msg)
        {
            OpenLoginPage();
            driver.FindElement(By.Id("txtUsuario")).SendKeys(cnpjProcurator);
            driver.FindElement(By.Id("txtSenha")).SendKeys(password);
            Submit(driver.FindElement(By.Id("btnEntrar")));
            return LoggedIn(cnpjProcurator, ref msg);
        }

        /// <summary>
        /// Logs in with the certificate: the portal's challenge is signed with its private key and
        /// sent with the certificate.
        /// </summary>
        public bool LoginNfseSp(X509Certificate2 cert, ref string msg)
        {
            OpenLoginPage();
            var challenge = driver.FindElement(By.Id("desafio")).GetAttribute("value");
            var signature = cert.GetRSAPrivateKey().SignData(Encoding.UTF8.GetBytes(challenge), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            ((IJavaScriptExecutor)driver).ExecuteScript("document.getElementById('certificado').value = arguments[0]; document.getElementById('assinatura').value = arguments[1];",
                Convert.ToBase64String(cert.RawData), Convert.ToBase64String(signature));
            Submit(driver.FindElement(By.Id("btnCertificado")));
            return LoggedIn(cert.Subject, ref msg);
        }

        public void QuitSession()
        {
            Util.QuitInstanceDriver(driver);
            loggedIn = false;
        }

        /// <summary>
        /// The companies the logged procurator represents on the portal, none selected. A driver
        /// handed in is used as the logged session.
        /// </summary>
        public List<NfseSpPortalCustomer> GetDataClientsFromProcurator(IWebDriver webDriver)
        {
            if (webDriver != null)
                driver = webDriver;
            else
                EnsureLogin();

            driver.Navigate().GoToUrl(PortalUrl + "/contribuintes.aspx");
            return driver.FindElements(By.XPath("//table[@id='tbContribuintes']//tr[td]"))
                .Select(row => row.FindElements(By.TagName("td")))
                .Select(cells => new NfseSpPortalCustomer { InscMunicipal = cells[0].Text.Trim(), Name = cells[1].Text.Trim() })
                .ToList();
        }

        /// <summary>
        /// The client's monthly job for client.Month/Year: with AutomaticProcessing, each chosen
        /// NFS-e/NFTS file in each chosen format; with AutomaticGuideProcessing, the PDF of each
        /// issued guide of the chosen situations. Files go to PathToSave.
        /// </summary>
        public void DownloadNfseSp(bool isErp, NfseSpPortalCustomer client)
        {
            EnsureLogin();
            nfseCommon.ChangeDownloadXmlStatus($"Baixando arquivos da NFS-e SP da empresa {client.InscMunicipal} - {client.Name}");
            SelectCompany(client.InscMunicipal);

            if (config.AutomaticProcessing)
            {
                foreach (var fileType in client.ListFileType ?? new List<TypeFilesNfsSp>())
                {
                    var exports = new[]
                    {
                        (client.NfseIssued, "emitidas", client.FileVersionNfs), (client.NfseReceived, "recebidas", client.FileVersionNfs),
                        (client.NfseBrokered, "intermediadas", client.FileVersionNfs), (client.Nftstaken, "nfts-tomados", client.FileVersionNfts),
                        (client.Nftsbrokered, "nfts-intermediados", client.FileVersionNfts)
                    };
                    foreach (var export in exports.Where(e => e.Item1))
                        ExportFile(export.Item2, client.FileSerie, export.Item3, fileType, client.Month, client.Year, isErp);
                }
            }

            if (config.AutomaticGuideProcessing)
            {
                var situations = new[] { (client.GuidePending, EnumGuideConsultType.pendentes), (client.GuidePaid, EnumGuideConsultType.quitadas), (client.GuideCanceled, EnumGuideConsultType.canceladas) };
                foreach (var situation in situations.Where(s => s.Item1))
                {
                    foreach (var guide in ListGuides(client.InscMunicipal, client.Month.ToString(), client.Year.ToString(), situation.Item2).Where(g => g.Emitida))
                    {
                        var bytes = Download(guide.EmitirGuiaUri, out var fileName);
                        nfseSpService.SaveFileByte(bytes, fileName, config.PathToSave, isErp);
                    }
                }
            }
        }

        /// <summary>
        /// The guides of one company, or of every company of the procurator for "-1", for a month.
        /// </summary>
        public List<IssGuide> ConsultGuides(string inscMunicipal, string month, string year, EnumGuideConsultType consultType)
        {
            EnsureLogin();
            var companies = inscMunicipal == "-1" ? GetDataClientsFromProcurator(null).Select(c => c.InscMunicipal).ToList() : new List<string> { inscMunicipal };
            var guides = new List<IssGuide>();
            foreach (var company in companies)
            {
                SelectCompany(company);
                guides.AddRange(ListGuides(company, month, year, consultType));
            }
            return guides;
        }

        /// <summary>
        /// Downloads the PDF of the pending guide whose row shows numGuia: its number, or, for a row
        /// still to be issued (the guide screen then hands over another cell of the row), that
        /// value; such a guide is issued. The file goes to pathToSave,
        /// or PathToSave when empty; fileName returns its name.
        /// </summary>
        public bool DownloadPendingIssGuide(string inscMunicipal, string month, string year, bool isErp, ref string fileName, string numGuia, string pathToSave)
        {
            var guides = ConsultGuides(inscMunicipal, month, year, EnumGuideConsultType.pendentes);
            var guide = guides.FirstOrDefault(g => g.NumGuia == numGuia)
                ?? guides.FirstOrDefault(g => !g.Emitida && new[] { g.Incidencia, g.Vencimento, g.Emissao, g.ValorTotal }.Contains(numGuia));
            if (guide == null)
                return false;

            var bytes = Download(guide.EmitirGuiaUri, out fileName);
            nfseSpService.SaveFileByte(bytes, fileName, string.IsNullOrEmpty(pathToSave) ? config.PathToSave : pathToSave, isErp);
            return true;
        }

        private void OpenLoginPage()
        {
            if (!Util.IsOpen(driver))
                driver = Util.StartChromeDriver();
            loggedIn = false;
            driver.Navigate().GoToUrl(PortalUrl + "/login.aspx");
        }

        /// <summary>
        /// The portal shows its exit link once logged in, and its message otherwise.
        /// </summary>
        private bool LoggedIn(string user, ref string msg)
        {
            loggedIn = driver.FindElements(By.Id("lnkSair")).Count > 0;
            msg = loggedIn ? string.Empty : driver.FindElements(By.Id("lblMensagem")).FirstOrDefault()?.Text ?? string.Empty;
            RequestLoginPortalSp.InsertLogLoginNfseSp($"Sessão {sessionGuid} - {user}: " + (loggedIn ? "login realizado." : "login recusado. " + msg));
            return loggedIn;
        }

        private void EnsureLogin()
        {
            if (loggedIn && Util.IsOpen(driver))
                return;

            var msg = string.Empty;
            var success = config.IsLoginWithCertificate
                ? LoginNfseSp(new X509Certificate2(config.BinaryCert, config.Password), ref msg)
                : LoginNfseSp(config.CnpjProcurator, config.Password, ref msg);
            if (!success)
                throw new InvalidOperationException("Login no portal da NFS-e SP não realizado. " + msg);
        }

        private void SelectCompany(string inscMunicipal)
        {
            driver.Navigate().GoToUrl(PortalUrl + "/contribuintes.aspx");
            Submit(driver.FindElement(By.XPath($"//table[@id='tbContribuintes']//tr[td[1][normalize-space()='{inscMunicipal}']]//a")));
        }

        /// <summary>
        /// Fills the export form of the selected company and saves the file it gives.
        /// </summary>
        private void ExportFile(string kind, SerieFilesNfsSp serie, TypeVersionFilesNfsSp version, TypeFilesNfsSp fileType, int month, int year, bool isErp)
        {
            driver.Navigate().GoToUrl(PortalUrl + "/exportacao.aspx");
            Choose("tipo", kind);
            Choose("serie", serie.ToString());
            Choose("versao", version.ToString());
            Choose("formato", fileType.ToString());
            Fill("mes", month.ToString());
            Fill("ano", year.ToString());
            Submit(driver.FindElement(By.Id("btnExportar")));

            var bytes = Download(driver.FindElement(By.Id("lnkArquivo")).GetAttribute("href"), out var fileName);
            nfseSpService.SaveFileTypeSelected(Encoding.UTF8.GetString(bytes), fileName, config.PathToSave, isErp);
        }

        /// <summary>
        /// Reads the guide list of the selected company: Incidência, Vencimento, Emissão, Valor and
        /// the guide link (its number, or "EMITIR GUIA").
        /// </summary>
        private List<IssGuide> ListGuides(string inscMunicipal, string month, string year, EnumGuideConsultType consultType)
        {
            driver.Navigate().GoToUrl(PortalUrl + "/guias.aspx");
            Choose("situacao", consultType.ToString());
            Fill("mes", month);
            Fill("ano", year);
            Submit(driver.FindElement(By.Id("btnConsultar")));

            var razaoSocial = driver.FindElement(By.Id("lblContribuinte")).Text.Split(new[] { " - " }, 2, StringSplitOptions.None).Last().Trim();
            return driver.FindElements(By.XPath("//table[@id='tbGuias']//tr[td]")).Select(row =>
            {
                var cells = row.FindElements(By.TagName("td"));
                var link = cells[4].FindElement(By.TagName("a"));
                return new IssGuide
                {
                    InscMunicipal = inscMunicipal,
                    RazaoSocial = razaoSocial,
                    Incidencia = cells[0].Text.Trim(),
                    Vencimento = cells[1].Text.Trim(),
                    Emissao = cells[2].Text.Trim(),
                    ValorTotal = cells[3].Text.Trim(),
                    NumGuia = link.Text.Trim(),
                    EmitirGuiaUri = link.GetAttribute("href"),
                    Emitida = link.Text.Trim() != "EMITIR GUIA"
                };
            }).ToList();
        }

        /// <summary>
        /// Clicks a form's button (or a link) and waits (up to a minute) until the page that answers it has
        /// loaded: the mark left on the old page is gone.
        /// </summary>
        private static void Submit(IWebElement button)
        {
            var script = (IJavaScriptExecutor)driver;
            script.ExecuteScript("window.nfseSpSubmitted = true;");
            button.Click();
            for (var until = DateTime.Now.AddMinutes(1); DateTime.Now < until; System.Threading.Thread.Sleep(100))
            {
                try
                {
                    if (true.Equals(script.ExecuteScript("return window.nfseSpSubmitted === undefined && document.readyState === 'complete';")))
                        return;
                }
                catch (WebDriverException)
                {
                    // The page is being replaced.
                }
            }
            throw new WebDriverTimeoutException("O portal da NFS-e SP não respondeu ao formulário.");
        }

        private void Choose(string select, string value)
        {
            driver.FindElement(By.XPath($"//select[@name='{select}']/option[@value='{value}']")).Click();
        }

        private void Fill(string input, string value)
        {
            var element = driver.FindElement(By.Name(input));
            element.Clear();
            element.SendKeys(value);
        }

        /// <summary>
        /// Gets a file of the portal within the browser's session (its cookies); fileName is the
        /// name the portal gives it.
        /// </summary>
        private byte[] Download(string url, out string fileName)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = new CookieContainer();
            foreach (var cookie in driver.Manage().Cookies.AllCookies)
                request.CookieContainer.Add(new Uri(url), new System.Net.Cookie(cookie.Name, cookie.Value, "/"));
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(stream);
                var disposition = response.Headers["Content-Disposition"] ?? string.Empty;
                var index = disposition.IndexOf("filename=", StringComparison.OrdinalIgnoreCase);
                fileName = index < 0 ? Path.GetFileName(response.ResponseUri.AbsolutePath) : disposition.Substring(index + 9).Trim('"', ' ');
                return stream.ToArray();
            }
        }
    }
}
