using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// The portals of the download centre (SAT, São Paulo NFS-e, municipal NFS-e consult) served
    /// by a stubs/Servers process of their own, started once with the accounts, companies and
    /// error series of these tests; what they serve is read from Data (sat/, nfse/,
    /// nfsesp-guias.txt) at each request.
    /// </summary>
    internal static class PortalStandIns
    {
        internal const string PortalPassword = "senha-portal";
        internal const string ErrorSerie = "900000009";
        internal static readonly string Data = Folder("standins-portals");
        internal static readonly string Url;
        private static readonly Process server;

        static PortalStandIns()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";

            var start = new ProcessStartInfo("mono", "Servers.exe " + Url)
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "Servers", "bin", "Debug")),
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["STANDIN_StandInData"] = Data;
            start.EnvironmentVariables["STANDIN_SatPortalErrorSeries"] = ErrorSerie;
            start.EnvironmentVariables["STANDIN_NfseSpPortalUsers"] = Cnpj + "|" + PortalPassword;
            start.EnvironmentVariables["STANDIN_NfseSpPortalCompanies"] = Cnpj + "|12345|EMPRESA ALFA LTDA;" + Cnpj + "|67890|EMPRESA BETA LTDA";
            server = Process.Start(start);
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            WaitFor(() =>
            {
                try { using (new TcpClient("127.0.0.1", port)) return true; }
                catch (SocketException) { return false; }
            });

            SetAppSetting("UrlApi", CofreEnvironment.Url + "api");
            SetAppSetting("SatUseChrome", "true");
            SetAppSetting("SatPortalUrl", Url + "COMSAT/");
            SetAppSetting("OpenSslPath", "openssl");
            SetAppSetting("NfseUrl.Rio de Janeiro", Url + "WSNacional/nfse.asmx");
            SetAppSetting("NfseUrl.Franca", Url + "ServiceGinfesImpl");
            SetAppSetting("NfseSpPortalUrl", Url + "nfe-sp");
        }

        internal static void Prepare()
        {
            CofreEnvironment.Prepare();
        }

        internal static void Stopping()
        {
            try { if (!server.HasExited) server.Kill(); } catch (InvalidOperationException) { }
        }
    }

    /// <summary>
    /// The tests that use the portals; the portals' server is stopped after the last of them.
    /// </summary>
    [CollectionDefinition("Portals")]
    public class PortalCollection : ICollectionFixture<PortalsRunning>
    {
    }

    public class PortalsRunning : IDisposable
    {
        public PortalsRunning()
        {
            PortalStandIns.Prepare();
        }

        public void Dispose()
        {
            PortalStandIns.Stopping();
        }
    }
}
