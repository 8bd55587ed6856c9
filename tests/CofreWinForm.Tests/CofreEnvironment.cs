using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Amazon.S3;
using Amazon.S3.Model;
using AWSHelper.S3;
using CofreWinForm.Data;
using Microsoft.Win32;
using Xunit;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// What the program finds on a user's machine, made for the tests: its AppData (file.db,
    /// log.db, conf.dat, preferences.dat) in a temporary folder, the Run key Mono's registry
    /// lacks, preferences pointing at temporary folders, the local S3 server (python3 -m
    /// moto.server) with the bucket, and the stand-in servers (stubs/Servers, in its own process)
    /// on free local ports with the settings pointing at them; both servers end with the test
    /// process. Every test class of 002 calls Prepare before it touches the program, so the
    /// program's paths are made here.
    /// </summary>
    internal static class CofreEnvironment
    {
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "cofre-tests-" + Process.GetCurrentProcess().Id);
        internal static readonly string Url;

        /// <summary>
        /// A client of the local S3 server, which the program and the stand-ins use too.
        /// </summary>
        internal static readonly AmazonS3Client S3;

        private static readonly List<Process> Servers = new List<Process>();

        /// <summary>
        /// The one UI thread of the tests, as the program has one: every form is made there.
        /// </summary>
        private static readonly Control Ui;
        private static Exception uiFailure;

        internal const string User = "ana@cofre.test";
        internal const string Password = "secret";
        internal const string InactiveUser = "bia@cofre.test";
        internal const string Cnpj = "12345678000195";

        static CofreEnvironment()
        {
            Control control = null;
            var ready = new ManualResetEvent(false);
            var uiThread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                // Without a handler, Mono ends the thread's message loop on an exception in a
                // window procedure (Xvfb counts as not interactive), and every later test waits on
                // it for ever: it is written out instead, and each test's own checks decide.
                Application.ThreadException += (s, e) => Console.WriteLine(e.Exception);
                // Mono raises a timer's Tick outside the window procedure: an exception there leaves
                // Application.Run, and under the test host's legacy policy the thread ended without a
                // word (the SAT viewer's refresh timer outlives its window and once ticked while a
                // test had deleted the database). It is written out too, and the loop runs again.
                while (true)
                {
                    try { Application.Run(); }
                    catch (Exception e) when (!(e is ThreadAbortException)) { Console.WriteLine("UI thread: " + e); }
                }
            }) { IsBackground = true };
            uiThread.SetApartmentState(ApartmentState.STA);
            uiThread.Start();
            ready.WaitOne();
            Ui = control;

            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "appdata"));
            // The folders of earlier runs go once their test process has ended.
            foreach (var folder in Directory.GetDirectories(Path.GetTempPath(), "cofre-tests-*"))
            {
                try
                {
                    Process.GetProcessById(int.Parse(folder.Substring(folder.LastIndexOf('-') + 1)));
                }
                catch (ArgumentException)
                {
                    try { Directory.Delete(folder, true); } catch (IOException) { }
                }
                catch (FormatException)
                {
                }
            }
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").Close();
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\IXVETEC\Cofre").Close();

            MyPreferences.Save(new MyPreferences
            {
                XmlPath = Folder("xml"),
                XmlPathSended = Folder("sent"),
                DownloadFolder = Folder("downloads")
            });

            Environment.SetEnvironmentVariable("STANDIN_SignInUsers",
                User + "|" + Password + "|" + Cnpj + "|Empresa Teste;" + InactiveUser + "|" + Password + "|" + Cnpj + "|Empresa Teste|cusinactive");
            Environment.SetEnvironmentVariable("STANDIN_StandInData", Folder("standins"));
            Environment.SetEnvironmentVariable("MongoDataFolder", Folder("mongodb"));
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Stopping();
            AppDomain.CurrentDomain.DomainUnload += (s, e) => Stopping();

            int s3Port = FreePort();
            Starting("python3", "-m moto.server -H 127.0.0.1 -p " + s3Port, null);
            var s3Url = "http://127.0.0.1:" + s3Port;
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", s3Url);
            S3 = new AmazonS3Client("test", "test", new AmazonS3Config { ServiceURL = s3Url, ForcePathStyle = true });
            WaitFor(() =>
            {
                try { S3.PutBucket(new PutBucketRequest { BucketName = S3Client.BucketName }); return true; }
                catch (Exception) { return false; }
            });

            int port = FreePort();
            // Mono's System.Web puts its own configuration system in place when the first
            // web-service client is made; under the test host that one reads another file than
            // the test assembly's: keep the client one.
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            var clientSystem = configSystem?.GetValue(null);
            new WebServiceClient().Dispose();
            configSystem?.SetValue(null, clientSystem);

            var prefix = "http://127.0.0.1:" + port + "/";
            Url = prefix;
            SetAppSetting("UrlCredentialForm", Url + "AWS/CredentialForm.asmx");
            foreach (var n in new[] { 1, 2, 3 })
                SetAppSetting("UrlUpload" + n, prefix.TrimEnd('/'));
            // The download centre window's Hub tab lists from the Hub API stand-in when it opens.
            SetAppSetting("UrlHubApi", Url + "hub/api");
            SetAppSetting("HubEncryptionKey", "cofre-hub-stand-in");
            // One key for the stored certificate passwords, which the program started by a test
            // reads too.
            SetAppSetting("EncryptionKey", "cofre-tests");
            // Servers.exe runs from its own folder: its assemblies are not the test's (another
            // System.Data.SQLite).
            Starting("mono", "Servers.exe " + prefix, Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "Servers", "bin", "Debug")));
            WaitFor(() =>
            {
                try { using (new TcpClient("127.0.0.1", port)) return true; }
                catch (SocketException) { return false; }
            });
        }

        internal static void Prepare()
        {
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// A server for the tests, with this process's environment (the settings above).
        /// </summary>
        private static void Starting(string program, string arguments, string folder)
        {
            var process = Process.Start(new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                WorkingDirectory = folder ?? Environment.CurrentDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            lock (Servers) Servers.Add(process);
        }

        private static void Stopping()
        {
            lock (Servers)
            {
                foreach (var process in Servers)
                {
                    try { if (!process.HasExited) process.Kill(); } catch (InvalidOperationException) { }
                }
                Servers.Clear();
            }
        }

        [System.Web.Services.WebServiceBinding(Name = "Probe", Namespace = "http://tempuri.org/")]
        private class WebServiceClient : System.Web.Services.Protocols.SoapHttpClientProtocol
        {
        }

        internal static string Folder(string name)
        {
            var folder = Path.Combine(Root, name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The settings the program reads through ConfigurationManager: the test assembly's
        /// config file, read once and changed in memory only, so test runs side by side do not
        /// meet in the shared file. (Mono's client configuration keeps the configuration it read
        /// in its field cfg.)
        /// </summary>
        internal static void SetAppSetting(string key, string value)
        {
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var cfg = configSystem.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic);
            lock (SettingsLock)
            {
                if (settings == null)
                {
                    var map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                    settings = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                    cfg.SetValue(configSystem, settings);
                }
                settings.AppSettings.Settings.Remove(key);
                settings.AppSettings.Settings.Add(key, value);
            }
        }

        private static readonly object SettingsLock = new object();
        private static System.Configuration.Configuration settings;

        internal static void WaitFor(Func<bool> condition, int seconds = 30)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                var failure = Interlocked.Exchange(ref uiFailure, null);
                if (failure != null)
                    throw new Exception("failed on the UI thread", failure);
                Assert.True(DateTime.Now < until, "timed out");
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Runs the action on the UI thread without waiting for it (a dialog it opens keeps
        /// running there).
        /// </summary>
        internal static void OnUiThread(Action action)
        {
            Ui.BeginInvoke(new MethodInvoker(() =>
            {
                try { action(); }
                catch (Exception e) { uiFailure = e; }
            }));
        }

        internal static T OnUiThread<T>(Func<T> function)
        {
            return (T)Ui.Invoke(function);
        }

        internal static T WaitForForm<T>() where T : Form
        {
            T form = null;
            WaitFor(() => (form = OpenForms().OfType<T>().FirstOrDefault(f => f.IsHandleCreated)) != null);
            return form;
        }

        /// <summary>
        /// Reads the text of the message box the program shows and closes it.
        /// </summary>
        internal static string WaitForMessageBox(int seconds = 30)
        {
            Form box = null;
            WaitFor(() => (box = OpenForms().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated)) != null, seconds);
            var text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            box.Invoke(new MethodInvoker(box.Close));
            WaitFor(() => !OpenForms().Contains(box));
            return text;
        }

        internal static Form[] OpenForms()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().ToArray();
            }
            catch (InvalidOperationException)
            {
                return new Form[0];
            }
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        internal static T StaticField<T>(Type owner, string name)
        {
            return (T)owner.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        /// <summary>
        /// Signs in through the Login form that reading the session opens, as on the first start.
        /// </summary>
        internal static void SigningIn()
        {
            if (File.Exists(info.pathConfigure))
                return;

            OnUiThread(() => { var information = info.MyInformation; });
            SigningInOn(WaitForForm<CofreIxvetec.Controls.Login>());
        }

        internal static void SigningInOn(CofreIxvetec.Controls.Login login)
        {
            // A refused attempt disables the button until its message box is closed.
            WaitFor(() => Field<Button>(login, "btnLogin").Enabled);
            login.BeginInvoke(new MethodInvoker(() =>
            {
                Field<TextBox>(login, "txtEmail").Text = User;
                Field<TextBox>(login, "txtPassword").Text = Password;
                Field<Button>(login, "btnLogin").PerformClick();
            }));
            WaitFor(() => !OpenForms().Contains(login));
        }
    }
}
