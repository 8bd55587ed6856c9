using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Amazon.S3;
using Amazon.S3.Model;
using AWSHelper.S3;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Setting;
using Logic.Users;
using Xunit;

namespace Logic.Tests
{
    /// <summary>
    /// What the back office gives Logic, made for the tests as examples/LogicHost makes it: the database (LogicDatabase),
    /// IoC with the UnityDependencyResolver, the stand-in servers (stubs/Servers, in this process on a free port) with
    /// the settings pointing at them, the MongoDB replacement's folder, the work folders of the app settings, S3 and
    /// STS on a local moto server (started on first use), and a company with its administrator as the current customer.
    /// The servers it starts as processes are stopped at the end of the run (LogicTestFramework).
    /// </summary>
    public static class LogicEnvironment
    {
        private static readonly object sync = new object();
        private static bool started;
        private static string motoUrl;
        private static readonly List<Process> servers = new List<Process>();

        public static readonly string Root = Path.Combine(Path.GetTempPath(), "logic-tests-" + Guid.NewGuid().ToString("N"));
        public static string StandIns { get; private set; }

        /// <summary>The database, IoC and the stand-ins; skips where EF6 cannot run.</summary>
        public static void Start()
        {
            LogicDatabase.Ensure();
            lock (sync)
            {
                if (started)
                    return;

                // The back office's application path ("/"): Mono's System.Web reads its configuration by it inside a
                // request (e.g. to make a cookie).
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                foreach (var folder in new[] { "tempS3DownFolder", "tempS3FilesDownload", "tempZipDownload", "cloudBerrySendS3", "tmpCofreAllFiles", "tempSuccess" })
                    Directory.CreateDirectory(ConfigurationManager.AppSettings[folder]);
                Environment.SetEnvironmentVariable("MongoDataFolder", Folder("mongodb"));
                Environment.SetEnvironmentVariable("STANDIN_StandInData", Folder("standins"));
                Environment.SetEnvironmentVariable("STANDIN_PayrollUsers", "folha@cofre.test|folha|11222333000181");
                var port = FreePort();
                StandIns = "http://127.0.0.1:" + port + "/";
                new Thread(() => Servers.Program.Main(new[] { StandIns })) { IsBackground = true }.Start();
                WaitForPort(port);

                IoC.Initialize(new UnityDependencyResolver());
                var settings = IoC.Resolve<ISettingService>();
                foreach (var setting in settings.GetAllSettingsToList())
                {
                    if (setting.Value != null && setting.Value.Contains("127.0.0.1:8089"))
                        settings.SetParam(setting.Name, setting.Value.Replace("127.0.0.1:8089", "127.0.0.1:" + port));
                }
                started = true;
            }
        }

        /// <summary>S3 and STS on a local moto server, with the bucket of the settings made.</summary>
        public static void StartS3()
        {
            Start();
            lock (sync)
            {
                if (motoUrl != null)
                    return;

                var port = FreePort();
                var url = "http://127.0.0.1:" + port;
                var moto = Process.Start(new ProcessStartInfo("python3", "-m moto.server -H 127.0.0.1 -p " + port)
                {
                    UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
                });
                moto.OutputDataReceived += (s, e) => { };
                moto.ErrorDataReceived += (s, e) => { };
                moto.BeginOutputReadLine();
                moto.BeginErrorReadLine();
                lock (servers)
                    servers.Add(moto);
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", url);
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_STS", url);
                WaitForPort(port);
                new AmazonS3Client("test", "test", new AmazonS3Config { ServiceURL = url, ForcePathStyle = true })
                    .PutBucket(new PutBucketRequest { BucketName = S3Client.BucketName });
                motoUrl = url;
            }
        }

        /// <summary>
        /// A real SMTP server on a free local port (Python's smtpd DebuggingServer, which prints each message it receives);
        /// the text it printed so far comes from the returned function.
        /// </summary>
        public static Func<string> StartSmtp(out int port)
        {
            port = FreePort();
            var output = new System.Text.StringBuilder();
            var smtp = Process.Start(new ProcessStartInfo("python3", "-u -m smtpd -n -c DebuggingServer 127.0.0.1:" + port)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
            smtp.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            smtp.ErrorDataReceived += (s, e) => { };
            smtp.BeginOutputReadLine();
            smtp.BeginErrorReadLine();
            lock (servers)
                servers.Add(smtp);
            WaitForPort(port);
            return () => { lock (output) return output.ToString(); };
        }

        /// <summary>
        /// A new active company (on MongoDB port 27000) with an active administrator, who becomes the current customer.
        /// </summary>
        public static Customer NewCurrentCustomer(string cnpj)
        {
            var db = new CofreEntities();
            var company = new Company { SocialName = "Empresa " + cnpj, FantasyName = "Empresa", CNPJorCPF = cnpj, Active = true, PortMongoDB = 27000, RegistrationDate = DateTime.Now };
            db.Companies.Add(company);
            db.SaveChanges();
            var customer = new Customer { CompanyID = company.CompanyID, Name = "Ana", Email = "ana." + cnpj + "@cofre.test", Active = true, IsAdmin = true, CanAccessCofre = true, CanAccessNfe = true, CanAccessFolha = true, DateOfBirth = new DateTime(1980, 1, 1), CreatedOn = DateTime.Now };
            db.Customers.Add(customer);
            db.SaveChanges();
            Assert.True(IoC.Resolve<ICustomerService>().SetCurrentCustomer(Guid.NewGuid(), customer.CustomerID));
            return IoC.Resolve<ICustomerService>().GetCurrentCustomer();
        }

        /// <summary>
        /// Runs the function as a new web request would: on a thread of its own, so the services (one set per call
        /// context) and their database contexts are new.
        /// </summary>
        public static T InNewRequest<T>(Func<T> function)
        {
            var result = default(T);
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { result = function(); }
                catch (Exception e) { error = e; }
            });
            thread.Start();
            thread.Join();
            if (error != null)
                throw new AggregateException(error);
            return result;
        }

        /// <summary>Numbers and dates as the back office reads them (pt-BR) for the length of the action.</summary>
        public static void InBackOfficeCulture(Action action)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                action();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>Stops the servers started as processes, each by its own handle.</summary>
        public static void StopServers()
        {
            lock (servers)
            {
                foreach (var server in servers)
                {
                    if (!server.HasExited)
                        server.Kill();
                }
                servers.Clear();
            }
        }

        public static string Folder(string name)
        {
            var folder = Path.Combine(Root, name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static void WaitForPort(int port)
        {
            for (var i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException) when (i < 150)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
