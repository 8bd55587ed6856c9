using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;

namespace NFSeBrasil.NfseSpPortal.Helper
{
    /// <summary>
    /// The Chrome sessions this process opens on the portal: each runs headless with a profile
    /// folder of its own, and is remembered until it is quit.
    /// </summary>
    public static class Util
    {
        private static readonly Dictionary<IWebDriver, (ChromeDriverService Service, string Profile)> Started =
            new Dictionary<IWebDriver, (ChromeDriverService, string)>();

        /// <summary>
        /// Starts chromedriver (found beside the program or on the PATH) and a headless Chrome.
        /// </summary>
        internal static IWebDriver StartChromeDriver()
        {
            var service = ChromeDriverService.CreateDefaultService();
            service.HideCommandPromptWindow = true;
            service.SuppressInitialDiagnosticInformation = true;
            var profile = Path.Combine(Path.GetTempPath(), "NfseSpPortal-" + Guid.NewGuid().ToString("N"));
            var options = new ChromeOptions();
            options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run", "--disable-background-networking",
                "--disable-component-update", "--disable-sync", "--user-data-dir=" + profile);
            var driver = new ChromeDriver(service, options, TimeSpan.FromSeconds(60));
            driver.Manage().Timeouts().PageLoad = TimeSpan.FromSeconds(60);
            lock (Started)
                Started[driver] = (service, profile);
            return driver;
        }

        internal static bool IsOpen(IWebDriver driver)
        {
            lock (Started)
                return driver != null && Started.ContainsKey(driver);
        }

        /// <summary>
        /// Closes the browser and its chromedriver, and removes the profile folder.
        /// </summary>
        public static void QuitInstanceDriver(IWebDriver driver)
        {
            if (driver == null)
                return;

            (ChromeDriverService Service, string Profile) started;
            lock (Started)
            {
                if (!Started.TryGetValue(driver, out started))
                    return;
                Started.Remove(driver);
            }

            try
            {
                driver.Quit();
            }
            catch (Exception)
            {
            }

            try
            {
                // A chromedriver still running after Quit is stopped through its own service.
                if (started.Service.IsRunning)
                    started.Service.Dispose();
            }
            catch (Exception)
            {
            }

            try
            {
                Directory.Delete(started.Profile, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Quits every Chrome session this process started and has not quit yet.
        /// </summary>
        public static void KillInProcessChromeDriver()
        {
            List<IWebDriver> drivers;
            lock (Started)
                drivers = Started.Keys.ToList();
            foreach (var driver in drivers)
                QuitInstanceDriver(driver);
        }
    }
}
