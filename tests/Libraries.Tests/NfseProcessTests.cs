/*
 * Integration tests that run the NFS-e download process and the São Paulo portal client against a
 * servers program started in its own process. NfseStandIns is the shared fixture. It writes the
 * note XML files and guide lines that the server reads, and starts the server on a free loopback
 * port, with environment variables naming that data. It also rewrites the app settings so the
 * libraries' URLs point at the server. NfseCommonRecorder and NfseSpFiles implement the callback
 * interfaces the libraries call: they record statuses, saved notes and certificate dates, or write
 * files. Both test classes share one fixture through the "Nfse" collection, so xUnit never runs
 * them in parallel against it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Threading;
using System.Xml;
using NFSeBrasil;
using NFSeBrasil.Helper.Model.Request;
using NFSeBrasil.Helper.Service;
using NFSeBrasil.NfseSpPortal;
using NFSeBrasil.NfseSpPortal.Data;
using NFSeBrasil.NfseSpPortal.Data.Enum;
using NFSeBrasil.NfseSpPortal.Helper;
using NFSeBrasil.NfseSpPortal.Service;
using XmlLib;
using XmlLib.NFSe;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The stand-in servers (stubs/Servers) in their own process with stored NFS-e, portal accounts,
    /// companies and ISS guides; the NFS-e and portal settings point at them. Chrome sessions the
    /// tests opened are quit at the end.
    /// </summary>
    public class NfseStandIns : IDisposable
    {
        /// <summary>
        /// Company, with registration CompanyIm, is the company being queried. Provider is the
        /// single supplier passed to the download, so notes that Provider issued to Company count
        /// as received.
        /// </summary>
        public const string Company = "11222333000181", CompanyIm = "12345", Provider = "99888777000166";

        private readonly Process server;

        public NfseStandIns()
        {
            // A random folder per fixture instance keeps one run's data apart from any other run
            // or from leftovers.
            Root = Path.Combine(Path.GetTempPath(), "nfse-tests-" + Guid.NewGuid().ToString("N"));
            var nfse = Directory.CreateDirectory(Path.Combine(Root, "standins", "nfse")).FullName;
            // Notes a and b are issued by the company, in different months. Note c is issued by
            // another company. Note d is issued by Provider to the company. For the March period
            // the download tests use, only a (number 201) and d (number 305) match.
            File.WriteAllText(Path.Combine(nfse, "a.xml"), Note("201", "2024-03-10T10:00:00", Company, CompanyIm, "33444555000199", "777"));
            File.WriteAllText(Path.Combine(nfse, "b.xml"), Note("190", "2024-02-20T10:00:00", Company, CompanyIm, "33444555000199", "777"));
            File.WriteAllText(Path.Combine(nfse, "c.xml"), Note("88", "2024-03-15T10:00:00", "55666777000188", "4444", "33444555000199", "777"));
            File.WriteAllText(Path.Combine(nfse, "d.xml"), Note("305", "2024-03-12T10:00:00", Provider, "55555", Company, CompanyIm));
            // Semicolon-separated guide lines. The first fields match the portal queries below:
            // registration, month, year, then a date, the amount and the state. The guide number
            // comes next; it is empty on the second line, which the portal then lists as a guide
            // not yet issued.
            File.WriteAllLines(Path.Combine(Root, "standins", "nfsesp-guias.txt"), new[]
            {
                "12345;3;2024;10/04/2024;150,00;pendentes;1001;05/04/2024",
                "12345;3;2024;10/04/2024;75,50;pendentes;;",
                "12345;2;2024;10/03/2024;90,00;quitadas;900;01/03/2024",
                "67890;3;2024;10/04/2024;40,00;pendentes;1002;05/04/2024",
            });

            // Binding port 0 lets the operating system pick a free port. The listener is stopped
            // at once so the server process can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/";
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Servers.exe");
            // Under Mono the exe is run through the mono launcher, with the quoted exe path as its
            // first argument. Otherwise the exe is started directly. The URL is the final argument
            // in both cases.
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : string.Empty) + url) { UseShellExecute = false };
            // The server takes its data folder and portal accounts from these variables. Users are
            // CNPJ|password pairs and companies are CNPJ|registration|name triples, each list
            // separated by semicolons. Company therefore owns two registrations, 12345 and 67890.
            start.EnvironmentVariables["STANDIN_StandInData"] = Path.Combine(Root, "standins");
            start.EnvironmentVariables["STANDIN_NfseSpPortalUsers"] = Company + "|senha-portal;" + Provider + "|outra";
            start.EnvironmentVariables["STANDIN_NfseSpPortalCompanies"] = Company + "|12345|EMPRESA ALFA LTDA;" + Company + "|67890|EMPRESA BETA LTDA;" + Provider + "|55555|OUTRA LTDA";
            server = Process.Start(start);

            // The libraries look up the service URL by a key that includes the municipality name,
            // so each municipality the tests use gets its own key.
            SetAppSetting("NfseUrl.Rio de Janeiro", url + "WSNacional/nfse.asmx");
            SetAppSetting("NfseUrl.Franca", url + "ServiceGinfesImpl");
            SetAppSetting("NfseSpPortalUrl", url + "nfe-sp");
            // Polls up to 100 times at 100 ms, about ten seconds, and returns on the first
            // accepted connection. If the server never listens, the loop simply ends, and the
            // tests then fail on their own calls.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string Root { get; }

        /// <summary>
        /// The file is read again on every access, so each caller gets its own byte array from the
        /// pfx beside the test assembly.
        /// </summary>
        public static byte[] Certificate => File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Nfse", "certificado.pfx"));

        public void Dispose()
        {
            // Chrome sessions the portal tests started are ended before the server is killed; then
            // the data folder is removed. An IOException from a file still in use is swallowed so
            // that disposal completes.
            Util.KillInProcessChromeDriver();
            server.Kill();
            server.Dispose();
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }

        private static string Note(string numero, string emission, string prestador, string prestadorIm, string tomador, string tomadorIm)
        {
            // Builds one CompNfse in the ABRASF namespace: its number, a verification code of CV
            // plus that number, the emission time and a fixed service value of 100.00. The
            // prestador's Cnpj sits directly under IdentificacaoPrestador, while the tomador's is
            // nested inside CpfCnpj.
            return "<CompNfse xmlns=\"http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd\"><Nfse><InfNfse>"
                + $"<Numero>{numero}</Numero><CodigoVerificacao>CV{numero}</CodigoVerificacao><DataEmissao>{emission}</DataEmissao>"
                + "<Servico><Valores><ValorServicos>100.00</ValorServicos></Valores></Servico>"
                + $"<PrestadorServico><IdentificacaoPrestador><Cnpj>{prestador}</Cnpj><InscricaoMunicipal>{prestadorIm}</InscricaoMunicipal></IdentificacaoPrestador>"
                + "<RazaoSocial>PRESTADOR</RazaoSocial><Endereco><Uf>SP</Uf></Endereco></PrestadorServico>"
                + $"<TomadorServico><IdentificacaoTomador><CpfCnpj><Cnpj>{tomador}</Cnpj></CpfCnpj><InscricaoMunicipal>{tomadorIm}</InscricaoMunicipal></IdentificacaoTomador>"
                + "<RazaoSocial>TOMADOR</RazaoSocial></TomadorServico></InfNfse></Nfse></CompNfse>";
        }

        /// <summary>
        /// Settings the libraries read through ConfigurationManager, written into the test assembly's config.
        /// </summary>
        internal static void SetAppSetting(string key, string value)
        {
            // Opens the configuration file of the running app domain, which is the file
            // ConfigurationManager.AppSettings reads for the test assembly.
            var map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            var config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            // Removing the key before adding it leaves exactly the new value. Adding to an
            // existing key in this collection would join the old and new values with a comma.
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, value);
            config.Save(ConfigurationSaveMode.Modified);
            // RefreshSection makes the next AppSettings read go back to the file that was just
            // saved.
            ConfigurationManager.RefreshSection("appSettings");
            // Mono's RefreshSection keeps the configuration it read first: drop it.
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            configSystem?.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(configSystem, null);
        }
    }

    /// <summary>
    /// The program's side of the NFS-e download, as the tray program gives it: status lines, the
    /// certificate date, the notes handed back, and XML-DSig signing (unsigned when Sign is off).
    /// </summary>
    public class NfseCommonRecorder : INfseCommonService
    {
        /// <summary>
        /// xUnit creates a new test class instance for every test, and each has its own recorder.
        /// So Status, Saved and CertificateDates start empty in each test and collect every call in
        /// order.
        /// </summary>
        public readonly List<string> Status = new List<string>();
        public readonly List<IXmlMongoDB> Saved = new List<IXmlMongoDB>();
        /// <summary>
        /// Each entry is the certificate id with the date exactly as the library passed it, null
        /// included.
        /// </summary>
        public readonly List<KeyValuePair<string, DateTime?>> CertificateDates = new List<KeyValuePair<string, DateTime?>>();
        /// <summary>
        /// When Sign is false, SignRequestNfSe returns the XML unchanged, which lets a test provoke
        /// a refusal.
        /// </summary>
        public bool Sign = true;

        public string DateCheckDownloadNfseBH { get; set; }
        public void ChangeDownloadXmlStatus(string status) => Status.Add(status);
        public void UpdateCertificateNfse(string certId, DateTime? lastVerificationNfse) => CertificateDates.Add(new KeyValuePair<string, DateTime?>(certId, lastVerificationNfse));
        public void SaveLogLastResponse(string contentLog, string cnpj) { }
        public void SaveXmlInListDownloaded(List<IXmlMongoDB> listNfse, string inscMunic, string cnpj, bool isA3) => Saved.AddRange(listNfse);
        /// <summary>
        /// Only the CNPJ is checked: any non-empty CNPJ passes, whatever the other arguments are.
        /// </summary>
        public bool ValidateData(string municipioName, string cnpj, string inscricaoMun, string password = "", string numNfseIni = "", string numNfseFin = "") => !string.IsNullOrEmpty(cnpj);
        public void UserTls12() { }
        /// <summary>
        /// The phrase comes back unchanged, so whatever the library means to hash reaches the
        /// server as given.
        /// </summary>
        public string EncodeBase64Sha1(string phrase) => phrase;

        public string SignRequestNfSe(XmlDocument document, X509Certificate2 cert)
        {
            if (!Sign)
                return document.OuterXml;
            // Signs with the certificate's private key, so the certificate must have been loaded
            // with its key.
            var signedXml = new SignedXml(document) { SigningKey = cert.PrivateKey };
            // An empty URI references the whole document. The enveloped transform keeps the
            // signature itself out of the digest, and C14N canonicalizes what remains.
            var reference = new Reference { Uri = "" };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform(true));
            reference.AddTransform(new XmlDsigC14NTransform());
            signedXml.AddReference(reference);
            signedXml.KeyInfo = new KeyInfo();
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(cert));
            signedXml.ComputeSignature();
            // The Signature element, with the certificate in KeyInfo, is imported and appended as
            // the last child of the document's root element.
            document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            return document.OuterXml;
        }
    }

    /// <summary>
    /// Stores what the portal gives in a folder, under the names the portal gives.
    /// </summary>
    public class NfseSpFiles : INfseSpService
    {
        /// <summary>
        /// Creates the target folder if needed, then writes the content under the given name,
        /// replacing any existing file of that name. isErp has no effect on either method.
        /// </summary>
        public void SaveFileTypeSelected(string contentTxtFile, string fileName, string fileFullPath, bool isErp) =>
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(fileFullPath).FullName, fileName), contentTxtFile);

        public void SaveFileByte(byte[] file, string fileName, string fileFullPath, bool isErp) =>
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(fileFullPath).FullName, fileName), file);
    }

    /// <summary>
    /// Collection fixture: one NfseStandIns for every class in the "Nfse" collection, created
    /// before the first of them runs and disposed after the last.
    /// </summary>
    [CollectionDefinition("Nfse")]
    public class NfseCollection : ICollectionFixture<NfseStandIns>
    {
    }

    [Collection("Nfse")]
    public class NfseProcessTests
    {
        /// <summary>
        /// Loaded once for the class, from the same pfx and password that the portal certificate
        /// login uses.
        /// </summary>
        private static readonly X509Certificate2 Cert = new X509Certificate2(NfseStandIns.Certificate, "senha123");
        private readonly NfseCommonRecorder common = new NfseCommonRecorder();

        public NfseProcessTests(NfseStandIns standIns)
        {
        }

        /// <summary>
        /// Downloads March for Company, with Provider as the only supplier. The dates are passed as
        /// short-date strings in the current culture. "7" is the certificate id that comes back
        /// through UpdateCertificateNfse. The prestado and tomado flags switch the issued and
        /// received queries on or off.
        /// </summary>
        private void Download(string municipio, bool prestado, bool tomado)
        {
            var providers = new List<IProviderNfseBrasil> { new Provider { Cnpj = NfseStandIns.Provider, InscMunicipal = "55555" } };
            new NfseProcess(common).DownloadNfSe(Cert, 3304557, NfseStandIns.Company, NfseStandIns.CompanyIm, new DateTime(2024, 3, 1).ToShortDateString(),
                new DateTime(2024, 3, 31).ToShortDateString(), municipio, false, "7", "", prestado, tomado, "", providers, "", "");
        }

        [Fact]
        public void Abrasf_DownloadsTheNotesIssuedInThePeriodAndThoseReceivedFromEachProvider()
        {
            Download("Rio de Janeiro", true, true);

            // Expects 201, issued by the company in March, and 305, issued to it by Provider. 190
            // is from February, and 88 belongs to another company.
            Assert.Equal(new[] { 201, 305 }, common.Saved.Cast<NFSe>().Select(n => n.NumNFe).OrderBy(n => n));
            // On the received note, the company must be recorded as the destination CNPJ.
            Assert.Equal(NfseStandIns.Company, common.Saved.Cast<NFSe>().Single(n => n.NumNFe == 305).CnpjDest);
        }

        [Fact]
        public void Ginfes_SendsTheSignedConsultAndDownloadsTheIssuedNotes()
        {
            Download("Franca", true, false);

            // Only 201 comes back, because the received query is off.
            Assert.Equal(201, common.Saved.Cast<NFSe>().Single().NumNFe);
        }

        [Fact]
        public void Ginfes_RefusalOfAnUnsignedConsult_IsShownAndNothingIsSaved()
        {
            // With signing off, the consult goes out unsigned. The server's E43 refusal must reach
            // the status lines, and no note may be saved.
            common.Sign = false;
            Download("Franca", true, false);

            Assert.Empty(common.Saved);
            Assert.Contains(common.Status, s => s.Contains("E43 - Assinatura do XML inválida ou ausente."));
        }

        [Fact]
        public void MunicipalityWithoutLayout_IsReportedAndSkipped()
        {
            // This name has no URL setting, so the process can only report the municipality as
            // unavailable.
            Download("Município Inexistente", true, true);

            Assert.Empty(common.Saved);
            Assert.Contains(common.Status, s => s.Contains("não disponível para o município Município Inexistente"));
        }

        [Fact]
        public void ServiceOutOfReach_PutsTheCertificateBackToThePeriodStart()
        {
            // The current URL is saved here and restored in finally, so later tests in the
            // collection still reach the server.
            var url = ConfigurationManager.AppSettings["NfseUrl.Rio de Janeiro"];
            try
            {
                // Nothing listens on port 1 at loopback, so the call fails on connection.
                NfseStandIns.SetAppSetting("NfseUrl.Rio de Janeiro", "http://127.0.0.1:1/");
                Download("Rio de Janeiro", true, false);
            }
            finally
            {
                NfseStandIns.SetAppSetting("NfseUrl.Rio de Janeiro", url);
            }

            Assert.Empty(common.Saved);
            // After the failure, the certificate's last-check date is set to the start of the
            // requested period, so that period is fetched again next time.
            Assert.Equal(new DateTime(2024, 3, 1), common.CertificateDates.Single(d => d.Key == "7").Value);
        }
    }

    /// <summary>
    /// The São Paulo NFS-e portal stand-in driven in headless Chrome (chromium + chromedriver).
    /// </summary>
    [Collection("Nfse")]
    public class NfseSpPortalTests
    {
        private readonly NfseStandIns standIns;

        public NfseSpPortalTests(NfseStandIns standIns)
        {
            this.standIns = standIns;
        }

        private DownloadNfseSpPortal Portal(ConfigNfseSpPortal config)
        {
            // A folder already set on the config is kept. Otherwise each portal gets a fresh
            // folder under the fixture root, and a test sees only its own files.
            config.PathToSave = config.PathToSave ?? Path.Combine(standIns.Root, "portal-" + Guid.NewGuid().ToString("N"));
            return new DownloadNfseSpPortal(config, new NfseSpFiles(), new NfseCommonRecorder(), "session-test");
        }

        /// <summary>
        /// A procurator login by CNPJ and password that matches the first account in
        /// STANDIN_NfseSpPortalUsers.
        /// </summary>
        private static ConfigNfseSpPortal ByPassword() => new ConfigNfseSpPortal { CnpjProcurator = NfseStandIns.Company, Password = "senha-portal" };

        [Fact]
        public void Login_WrongPasswordGivesThePortalsMessage_RightOneEnters()
        {
            var portal = Portal(ByPassword());
            string msg = null;

            // msg is passed by reference. A wrong password fills it with the portal's text, and a
            // successful login clears it to an empty string.
            Assert.False(portal.LoginNfseSp(NfseStandIns.Company, "errada", ref msg));
            Assert.Equal("CPF/CNPJ ou senha inválidos.", msg);
            Assert.True(portal.LoginNfseSp(NfseStandIns.Company, "senha-portal", ref msg));
            Assert.Equal(string.Empty, msg);
        }

        [Fact]
        public void Companies_WithoutASession_LogsInWithTheSavedCertificateAndListsTheProcuratorsCompanies()
        {
            var portal = Portal(new ConfigNfseSpPortal { IsLoginWithCertificate = true, BinaryCert = NfseStandIns.Certificate, Password = "senha123" });
            // Quitting first means the companies call has to log in by itself, using the
            // certificate and password stored in the config.
            portal.QuitSession();

            var companies = portal.GetDataClientsFromProcurator(null);

            // Only Company's two registrations are listed, in order; Provider's 55555 is left out.
            // None comes back selected.
            Assert.Equal(new[] { "12345 EMPRESA ALFA LTDA", "67890 EMPRESA BETA LTDA" }, companies.Select(c => c.InscMunicipal + " " + c.Name));
            Assert.All(companies, c => Assert.False(c.Selected));
        }

        [Fact]
        public void MonthlyExport_SavesEachChosenFileInTheChosenFormatAndVersion()
        {
            var config = ByPassword();
            config.AutomaticProcessing = true;
            var client = new NfseSpPortalCustomer
            {
                InscMunicipal = "12345", Name = "EMPRESA ALFA LTDA", Month = 3, Year = 2024, NfseIssued = true, NfseReceived = true,
                FileVersionNfs = TypeVersionFilesNfsSp.V3, ListFileType = new List<TypeFilesNfsSp> { TypeFilesNfsSp.Txt_Tabulado, TypeFilesNfsSp.Csv }
            };

            Portal(config).DownloadNfseSp(true, client);

            // File names join the direction, the registration and year-month. The tab-separated
            // text gets a _tab suffix, and the CSV keeps the plain name.
            Assert.Equal(new[] { "emitidas_12345_202403.csv", "emitidas_12345_202403_tab.txt", "recebidas_12345_202403.csv", "recebidas_12345_202403_tab.txt" },
                Directory.GetFiles(config.PathToSave).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(new[] { "1\t003\t12345\t202403\tAll", "2\t201\t2024-03-10T10:00:00\t11222333000181\t100.00\t33444555000199\tCV201", "9\t1" },
                File.ReadAllLines(Path.Combine(config.PathToSave, "emitidas_12345_202403_tab.txt")));
            // The CSV carries the same fields separated by semicolons. Here 305 is the note
            // Provider issued to the company.
            Assert.Contains("2;305;2024-03-12T10:00:00;99888777000166;100.00;11222333000181;CV305", File.ReadAllLines(Path.Combine(config.PathToSave, "recebidas_12345_202403.csv")));
        }

        [Fact]
        public void Guides_ListsPendingGuidesDownloadsOnesPdfAndIssuesTheOneNotYetIssued()
        {
            var config = ByPassword();
            var portal = Portal(config);

            var pending = portal.ConsultGuides("12345", "3", "2024", EnumGuideConsultType.pendentes);
            // The pending guides of 12345 for month 3 are 1001, already issued, and the unnumbered
            // one, shown as EMITIR GUIA with Emitida false. The quitadas line and registration
            // 67890 are left out.
            Assert.Equal(new[] { "1001 150,00 True", "EMITIR GUIA 75,50 False" }, pending.Select(g => $"{g.NumGuia} {g.ValorTotal} {g.Emitida}"));
            // "-1" covers every registration: the two pending guides of 12345 plus the one of
            // 67890.
            Assert.Equal(3, portal.ConsultGuides("-1", "3", "2024", EnumGuideConsultType.pendentes).Count);

            string fileName = null;
            // An issued guide is chosen by its number. fileName comes back by reference as guia_
            // plus that number .pdf, saved under PathToSave.
            Assert.True(portal.DownloadPendingIssGuide("12345", "3", "2024", false, ref fileName, "1001", ""));
            Assert.Equal("guia_1001.pdf", fileName);
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(config.PathToSave, fileName)));

            // A guide not yet issued is chosen by its amount. Issuing it gives number 1003, which
            // then appears in the pending list.
            Assert.True(portal.DownloadPendingIssGuide("12345", "3", "2024", false, ref fileName, "75,50", ""));
            Assert.Equal("guia_1003.pdf", fileName);
            Assert.Contains("1003", portal.ConsultGuides("12345", "3", "2024", EnumGuideConsultType.pendentes).Select(g => g.NumGuia));
        }
    }
}
