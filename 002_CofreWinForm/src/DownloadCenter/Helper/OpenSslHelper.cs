/*
 * Prepares per-certificate key files and a headless Firefox driven through Selenium.
 * GeneratingCertificateFilesForPhantomJs re-exports the certificate as a pfx in the temp folder
 * under a password derived from the certificate ID, then runs openssl to split it into .crt and
 * .key files. InstaciateFirefox builds a SatHelper profile from that same pfx path and password
 * and starts geckodriver on a free port. When the SatUseChrome setting is true, the Firefox
 * launcher returns null and profile removal does nothing. Cleanup kills driver processes and
 * deletes profiles.
 */
using CofreWinForm.DownloadCenter.Helper.Sat_Services;
using CofreWinForm.OldCodes;
using OpenQA.Selenium;
using OpenQA.Selenium.Firefox;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using Utilities;

namespace CofreWinForm.DownloadCenter.Helper
{
    public class OpenSslHelper
    {
        /// <summary>
        /// Roaming AppData temp folder, recomputed on each access. Files inside are named by CNPJ,
        /// so each certificate has one set that is overwritten on every run.
        /// </summary>
        static string appDataTemp => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre\\Temp";
        // método que cria os arquivos crt e key usados na extensão do firefox pra acessar certificados e evitar popup de solicitação de certificados do site

        public static void GeneratingCertificateFilesForPhantomJs(Certificate cert)
        {
            string pfxPath = appDataTemp + "\\" + cert.CNPJ + ".pfx";
            string crtPath = appDataTemp + "\\" + cert.CNPJ + ".crt";
            string keyPath = appDataTemp + "\\" + cert.CNPJ + ".key";
            // The key file gets the same password as the pfx; InstaciateFirefox rebuilds this
            // exact string to open the pfx later.
            string passPfx = $"PFX_PASSWORD_PLACEHOLDER.{cert.CertificateID}";
            string passKey = passPfx;

            if (!Directory.Exists(appDataTemp))
            {
                Directory.CreateDirectory(appDataTemp);
            }

            // Certificate.Password is already the plain password (DownloadData decrypts the stored
            // one), so it opens the original pfx bytes as it is.
            ExportPfxCert(cert.BinaryText, cert.Password, pfxPath, passPfx);
            // The crt and key steps both read the pfx written just before them, so this order is
            // required.
            CreateCrt(pfxPath, passPfx, crtPath);
            CreateKey(pfxPath, passPfx, keyPath, passKey);
        }

        public static IWebDriver InstaciateFirefox(Certificate cert, out int processId)
        {
            // Stays 0 when the Chrome setting causes an early return.
            processId = 0;

            if (UsingChrome())
            {
                return null;
            }

            // Uses the same path and password that GeneratingCertificateFilesForPhantomJs writes,
            // so that method needs to have run for this certificate.
            string pfxPath = appDataTemp + "\\" + cert.CNPJ + ".pfx";
            string pfxPass = $"PFX_PASSWORD_PLACEHOLDER.{cert.CertificateID}";
            var downloadFolder = appDataTemp + "\\XML\\" + cert.CNPJ;
            string profileName = cert.CNPJ ?? "";

            if (!Directory.Exists(appDataTemp))
            {
                Directory.CreateDirectory(appDataTemp);
            }

            if (!Directory.Exists(downloadFolder))
            {
                Directory.CreateDirectory(downloadFolder);
            }

            // The profile must exist on disk before CreateFirefoxOptionsWithCert loads it from the
            // profiles folder under the same name.
            CreateProfileFirefoxWithCert(pfxPath, pfxPass, profileName);

            var service = FirefoxDriverService.CreateDefaultService();
            service.Port = GetRandomTcpPort();
            service.HideCommandPromptWindow = true;
            var options = CreateFirefoxOptionsWithCert(profileName, "", downloadFolder, service.Port);
            // This is the id of the running application, not of Firefox or geckodriver.
            processId = Process.GetCurrentProcess().Id;
            return new FirefoxDriver(service, options);
        }


        /// <summary>
        /// Each kill is in its own try so a failure on one name still lets the others run; both
        /// driver names are tried, with and without ".exe". Firefox is matched by the marionette
        /// argument so that only driver-controlled instances are targeted.
        /// </summary>
        public static void KillFirefoxAndGeckoDriver()
        {
            try
            {
                ExecuteProgramHelper.KillAllProcessWithName("geckodriver.exe");
            }
            catch (Exception)
            {
            }

            try
            {
                ExecuteProgramHelper.KillAllProcessWithName("geckodriver");
            }
            catch (Exception)
            {
            }

            try
            {
                ExecuteProgramHelper.KillAllProcessWithAnyOfTheseArgs("firefox", new List<string>()
                {
                    "marionette"
                });
            }
            catch (Exception)
            {
            }
        }

        public static void RemoveProfileFirefox(string profileName)
        {
            if (UsingChrome())
            {
                return;
            }

            // Profiles are removed from the profiles folder by CNPJ name; failures to delete are
            // ignored.
            var profileDir = SatHelper.ProfilesFolderMain + @"\" + profileName + @"\";
            try
            {
                if (Directory.Exists(profileDir))
                    Directory.Delete(profileDir, true);
            }
            catch (Exception e)
            {
            }
        }

        #region Criar Arquivos de keys(.pfx, .key, .crt)
        private static bool UsingChrome()
        {
            // Case-insensitive match on "true"; a missing setting counts as false.
            return ConfigurationManager.AppSettings["SatUseChrome"]?.ToLower() == "true";
        }

        static void ExportPfxCert(byte[] certData, string password, string certPath, string passPfx)
        {
            // Exportable is required for Export to include the private key; the bytes are opened
            // with the stored password and re-protected with passPfx.
            var cert = new X509Certificate2(certData, password, X509KeyStorageFlags.Exportable);
            byte[] pfxData = cert.Export(X509ContentType.Pfx, passPfx);

            File.WriteAllBytes(certPath, pfxData);
        }

        static void CreateCrt(string pfxFile, string passPfx, string crtFile)
        {
            // -nokeys writes only the certificates, unencrypted, to the .crt file.
            var startInfo = CreateProcessStartInfo($"pkcs12 -nokeys -in \"{pfxFile}\" -passin pass:{passPfx} -out \"{crtFile}\"");
            StartProcess(startInfo);
        }

        static void CreateKey(string pfxFile, string passPfx, string keyFile, string passKey)
        {
            // -nocerts writes only the private key, encrypted with passKey, to the .key file.
            var startInfo = CreateProcessStartInfo($"pkcs12 -nocerts -in \"{pfxFile}\" -passin pass:{passPfx} -out \"{keyFile}\" -passout pass:{passKey}");
            StartProcess(startInfo);
        }

        static ProcessStartInfo CreateProcessStartInfo(string args)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // Setting OpenSslPath, else openssl.exe resolved through the working directory and PATH.
            startInfo.FileName = ConfigurationManager.AppSettings["OpenSslPath"] ?? "openssl.exe";
            startInfo.Arguments = args;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            return startInfo;
        }

        static void StartProcess(ProcessStartInfo startInfo)
        {
            try
            {
                // Waiting for exit ensures each output file is complete before the next step.
                // Start failures are swallowed, so a missing openssl leaves the files absent
                // without an error here.
                using (var process = Process.Start(startInfo))
                    process?.WaitForExit();
            }
            catch (Exception e)
            {
            }
        }
        #endregion


        #region SERVICO E OPCOES DO FIREFOX REMOTO
        /// <summary>
        /// Creates the default certificate-less profile, then a geckodriver service with its
        /// console visible on a random free port.
        /// </summary>
        private static FirefoxDriverService CreateFirefoxService()
        {
            CreateProfileFirefox();
            var driverService = FirefoxDriverService.CreateDefaultService();
            driverService.HideCommandPromptWindow = false;
            driverService.Port = GetRandomTcpPort();
            return driverService;
        }

        private static void CreateProfileFirefox()
        {
            var satHelper = new SatHelper("", "", SatHelper.ProfilesWithoutCertDefaultName);
            satHelper.CreateNewProfile();
        }

        private static FirefoxOptions CreateFirefoxOptionsWithCert(string profileName, string proxyStr, string pathDownload, int driverPort = 0)
        {
            var fireFoxProfile = new FirefoxProfile(SatHelper.ProfilesFolderMain + "\\" + profileName);
            // The "-headless" argument below runs Firefox without a window. InstaciateFirefox
            // passes an empty proxy string here.
            var options = new FirefoxOptions() { Profile = fireFoxProfile, AcceptInsecureCertificates = false }; //PREFERENCIAS DO FIREFOX
            var proxy = new Proxy()
            {
                Kind = ProxyKind.Manual,
                IsAutoDetect = false,
                HttpProxy = proxyStr,
                SslProxy = proxyStr
            };

            options.AddArguments("-headless");
            options.Proxy = proxy; //PROXY
            // folderList 2 tells Firefox to use the custom download directory, and the saveToDisk
            // list makes HTML and XML responses download without a dialog.
            options.Profile.SetPreference("security.default_personal_cert", "Select Automatically"); //ELE NUNCA VAI PERGUNTAR QUAL PASTA DE DOWNLOAD VC QUER, SEMPRE USA A PASTA ESPECIFICADA NA PREFERENCIA ABAIXO
            options.Profile.SetPreference("browser.download.folderList", 2);
            options.Profile.SetPreference("services.sync.prefs.sync.browser.download.manager.showWhenStarting", false);
            options.Profile.SetPreference("browser.download.dir", pathDownload);
            options.Profile.SetPreference("browser.download.downloadDir", pathDownload);
            options.Profile.SetPreference("browser.download.defaultFolder", pathDownload);
            options.Profile.SetPreference("browser.helperApps.neverAsk.saveToDisk", "text/html,application/xhtml+xml,application/xml");
            options.Profile.SetPreference("webdriver_assume_untrusted_issuer", false);

            if (driverPort != 0)
            {
                // Adds an argument carrying this process id and the driver port, e.g. pid 1234 and
                // port 50000 give "scriptpid-1234|50000".
                options.AddArgument("scriptpid-" + Process.GetCurrentProcess().Id + "|" + driverPort);
            }
            return options;
        }

        private static void CreateProfileFirefoxWithCert(string pfxPath, string pfxPass, string profileName)
        {
            var satHelper = new SatHelper(pfxPath, pfxPass, profileName);
            satHelper.CreateNewProfile();
        }

        static int GetRandomTcpPort()
        {
            int portNumber;

            do
            {
                var rnd = new Random();
                // Picks from the dynamic range; Next excludes its upper bound, so 65534 is the
                // highest port it can return.
                portNumber = rnd.Next(49152, 65535);

            } while (!TcpPortAvailable(portNumber));

            return portNumber;
        }

        /// <summary>
        /// A port counts as free when no active TCP connection uses it as its local port.
        /// </summary>
        private static bool TcpPortAvailable(int port)
        {
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            TcpConnectionInformation[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpConnections();
            foreach (TcpConnectionInformation tcpInfo in tcpConnInfoArray)
            {
                if (tcpInfo.LocalEndPoint.Port == port)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
