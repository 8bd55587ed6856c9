/*
 * Tests what happens after a download: DANFE, DANFE NFC-e and DACTE PDFs are generated and
 * printed, and e-mails are sent. DanfeTests knows a document's whole save has finished when the
 * API server writes its key to a download-count file. SmtpRelay starts a Python SMTP server and
 * the Servers process, and tells that process the SMTP port through an environment variable. xUnit
 * shares one SmtpRelay with EmailTests, which points UrlApi at it and reads the received mails
 * from the server's output. Printer, SMTP and notice settings are static and are restored in
 * finally or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CofreWinForm.DownloadCenter;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    public class DanfeTests : DownloadCentreJobs
    {
        /// <summary>Download counts reach the company API stand-in after the whole save.</summary>
        internal static bool Counted(string key)
        {
            var counts = Path.Combine(Folder("standins"), "downloadcount.txt");
            // Tabs on both sides keep a key from matching as part of a longer value on the same
            // line.
            return File.Exists(counts) && File.ReadAllText(counts).Contains("\t" + key + "\t");
        }

        private static void Rendered(string pdf, params string[] texts)
        {
            // Code page 1252 maps each byte to one character, so the checks search the raw PDF
            // bytes for literal text.
            var content = File.ReadAllText(pdf, System.Text.Encoding.GetEncoding(1252));
            Assert.StartsWith("%PDF", content);
            foreach (var text in texts)
                Assert.Contains(text, content);
        }

        [Fact]
        public void DownloadedNFeNFCeAndCTeGetTheirPdfsPrintedOnTheConfiguredPrinter()
        {
            // The program runs Printer.exe at BaseDirectory + "Printer.exe"; the test host's base
            // directory lacks the trailing separator a program's has.
            var printer = AppDomain.CurrentDomain.BaseDirectory + "Printer.exe";
            // When the two paths are the same, the file already exists and the copy, which would
            // throw, is skipped.
            if (!File.Exists(printer))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Printer.exe"), printer);
            var spool = Folder("spool-" + Guid.NewGuid().ToString("N"));
            // The Printer.exe process the program starts inherits this variable; each printer gets
            // a subfolder of the spool named after it.
            Environment.SetEnvironmentVariable("PRINTER_SPOOL", spool);
            ConfigDownCenter.DirDanfe = Folder("DANFES");
            ConfigDownCenter.DirDanfeNfce = Folder("DANFES NFC-e");
            ConfigDownCenter.DirDacte = Folder("DACTES");
            ConfigDownCenter.GenerateDanfeAfterDownload = true;
            ConfigDownCenter.PrintDanfeAfterDownload = true;
            ConfigDownCenter.PrinterOfPDFName = "Impressora Fiscal";
            try
            {
                var nfe = AddNFe(Other, 601, autXml: CertCnpj);
                // Model 65 with no dest, so under the \CNPJEmit organisation its PDF is filed
                // under Emitter.
                var nfce = AddNFe(null, 602, autXml: CertCnpj, model: 65);
                var cte = AddCTe(CertCnpj, 603);

                CertificateConsultTask.InitiateConsultingCertificateTimer();
                // Waits on the download counts, so every PDF has been saved by the time the files
                // are checked.
                WaitFor(() => Counted(nfe) && Counted(nfce) && Counted(cte), 60);

                Rendered(Organised(ConfigDownCenter.DirDanfe, Other, nfe, ".pdf"), "DANFE", nfe, "Parafuso", "1500.00");
                Rendered(Organised(ConfigDownCenter.DirDanfeNfce, Emitter, nfce, ".pdf"), "DANFE NFC-e", nfce, "Porca");
                Rendered(Organised(ConfigDownCenter.DirDacte, CertCnpj, cte, ".pdf"), "DACTE", cte, "Remetente Teste", "250.50");
                // Both lists are sorted, so print order does not matter; exactly these three PDFs
                // were spooled.
                Assert.Equal(new[] { cte, nfe, nfce }.Select(k => k + ".pdf").OrderBy(n => n),
                    Directory.GetFiles(Path.Combine(spool, "Impressora Fiscal")).Select(Path.GetFileName).OrderBy(n => n));

                // Without a printer the PDF is only saved.
                ConfigDownCenter.PrinterOfPDFName = string.Empty;
                var unprinted = AddNFe(Other, 604, autXml: CertCnpj);
                WaitFor(() => Counted(unprinted));
                Assert.True(File.Exists(Organised(ConfigDownCenter.DirDanfe, Other, unprinted, ".pdf")));
                // Still three files: the fourth PDF was saved but not sent to any printer.
                Assert.Equal(3, Directory.GetFiles(Path.Combine(spool, "Impressora Fiscal")).Length);

                // Named by number beside an older PDF of that name, the new PDF is the one printed.
                ConfigDownCenter.PrinterOfPDFName = "Impressora Fiscal";
                ConfigDownCenter.SaveXmlByNumNFe = true;
                // An "older" 605.pdf already sits where the number-named DANFE of NF-e 605 goes.
                File.WriteAllText(Organised(ConfigDownCenter.DirDanfe, Other, "605", ".pdf"), "older");
                var renamed = AddNFe(Other, 605, autXml: CertCnpj);
                WaitFor(() => Counted(renamed));
                // The spooled copy is "605 (1).pdf" and holds the new key, so the new PDF, not the
                // older file, was printed.
                Rendered(Path.Combine(spool, "Impressora Fiscal", "605 (1).pdf"), "DANFE", renamed);
            }
            finally
            {
                ConfigDownCenter.GenerateDanfeAfterDownload = false;
                ConfigDownCenter.PrintDanfeAfterDownload = false;
                ConfigDownCenter.SaveXmlByNumNFe = false;
            }
        }
    }

    /// <summary>
    /// A local SMTP server (python3 -m smtpd, DebuggingServer) whose messages are read from its
    /// output, and a second stand-in process relaying the company API's e-mails to it.
    /// </summary>
    public class SmtpRelay : IDisposable
    {
        private readonly List<Process> processes = new List<Process>();
        private readonly List<string> lines = new List<string>();
        /// <summary>
        /// SMTP port handed to the configuration and the Servers process; ApiUrl is the relay's API
        /// base.
        /// </summary>
        internal readonly int Port;
        internal readonly string ApiUrl;

        public SmtpRelay()
        {
            Prepare();
            // Binding to port 0 lets the system choose a free port, which is released again for
            // the server to take.
            Port = FreePort();
            // -u keeps Python's output unbuffered, so each received message reaches
            // OutputDataReceived as it is printed.
            Starting(new ProcessStartInfo("python3", "-u -m smtpd -n -c DebuggingServer 127.0.0.1:" + Port), Port);
            var apiPort = FreePort();
            // Servers.exe runs under mono from the stubs build folder, four levels above the test
            // output folder.
            var api = new ProcessStartInfo("mono", "Servers.exe http://127.0.0.1:" + apiPort + "/")
            {
                WorkingDirectory = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "Servers", "bin", "Debug"))
            };
            // Tells the Servers process which SMTP port to relay the API's e-mails to.
            api.EnvironmentVariables["STANDIN_SmtpPort"] = Port.ToString();
            Starting(api, apiPort);
            ApiUrl = "http://127.0.0.1:" + apiPort + "/api";
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Starting(ProcessStartInfo start, int port)
        {
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            var process = Process.Start(start);
            // Output events arrive on another thread, so additions lock the same list that
            // Messages reads.
            process.OutputDataReceived += (s, e) => { lock (lines) lines.Add(e.Data); };
            // Standard error is read and discarded so a full pipe cannot stall the process.
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            processes.Add(process);
            // Returns only once the port accepts a TCP connection, so nothing talks to the process
            // before it is listening.
            WaitFor(() =>
            {
                try { using (new TcpClient("127.0.0.1", port)) return true; }
                catch (SocketException) { return false; }
            });
        }

        /// <summary>The messages the SMTP server received, as it printed them.</summary>
        internal List<string> Messages
        {
            get
            {
                lock (lines)
                {
                    // Splitting on the DebuggingServer's marker and skipping the first piece drops
                    // the text before the first message: two messages give three pieces, and two
                    // are kept.
                    return string.Join("\n", lines).Split(new[] { "---------- MESSAGE FOLLOWS ----------" }, StringSplitOptions.None).Skip(1).ToList();
                }
            }
        }

        public void Dispose()
        {
            foreach (var process in processes)
            {
                // The process may exit between the check and Kill; the exception that can cause is
                // ignored.
                try { if (!process.HasExited) process.Kill(); } catch (InvalidOperationException) { }
                process.Dispose();
            }
        }
    }

    public class EmailTests : DownloadCentreJobs, IClassFixture<SmtpRelay>
    {
        private readonly SmtpRelay smtp;

        public EmailTests(SmtpRelay smtp)
        {
            this.smtp = smtp;
            // The base constructor has already set UrlApi to the default API, so this replaces it
            // with the relay's.
            SetAppSetting("UrlApi", smtp.ApiUrl);
        }

        public override void Dispose()
        {
            // The mail settings are cleared and UrlApi is restored before the base stops the
            // timers and removes the keys.
            ConfigDownCenter.UseSmtpSettings = false;
            ConfigDownCenter.EmailToSendNotice = string.Empty;
            SetAppSetting("UrlApi", Url + "api");
            base.Dispose();
        }

        [Fact]
        public void DownloadedXmlIsMailedToTheCertificateAddressWhenSmtpIsOn()
        {
            var address = string.Empty;
            ConfigDownCenter.SettingValue(CertCnpj + ".Email", "fiscal@cliente.test", ref address);
            // With SMTP off, the first download must not be mailed; waiting for its count makes
            // sure its whole save has finished before the check.
            ConfigDownCenter.UseSmtpSettings = false;
            var unmailed = AddNFe(Other, 701, autXml: CertCnpj);

            CertificateConsultTask.InitiateConsultingCertificateTimer();
            WaitFor(() => DanfeTests.Counted(unmailed));
            Assert.DoesNotContain(smtp.Messages, m => m.Contains(unmailed));

            // The SMTP settings point at the local server before SMTP is switched on.
            ConfigDownCenter.HostSmtp = "127.0.0.1";
            ConfigDownCenter.PortSmtp = smtp.Port.ToString();
            ConfigDownCenter.FromSmtp = "cofre@escritorio.test";
            ConfigDownCenter.UserNameSmtp = "cofre";
            ConfigDownCenter.PasswordSmtp = "senha";
            ConfigDownCenter.UseSmtpSettings = true;
            var mailed = AddNFe(Other, 702, autXml: CertCnpj);

            // The mail must go to the certificate's address and carry the XML's file name.
            WaitFor(() => smtp.Messages.Any(m => m.Contains("To: fiscal@cliente.test") && m.Contains(mailed + ".xml")));
        }

        [Fact]
        public void CertificateExpiringWithinFifteenDaysCausesOneWarningEmail()
        {
            // Replaces the first digit with 5, so "40000000000003" becomes "50000000000003", a
            // CNPJ distinct from CertCnpj.
            var expiring = "5" + CertCnpj.Substring(1);
            var pfx = Path.Combine(Folder("certificates"), expiring + ".pfx");
            // openssl makes a self-signed certificate valid for 10 days, whose CN ends in the
            // CNPJ, then packs it with its key into a .pfx with the password senha.
            foreach (var arguments in new[]
            {
                $"req -x509 -newkey rsa:2048 -keyout \"{pfx}.key\" -out \"{pfx}.pem\" -days 10 -nodes -subj \"/CN=EMPRESA VENCENDO LTDA:{expiring}\"",
                $"pkcs12 -export -in \"{pfx}.pem\" -inkey \"{pfx}.key\" -out \"{pfx}\" -passout pass:senha -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1"
            })
            {
                using (var openssl = Process.Start(new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardError = true }))
                {
                    // Standard error is read to its end before waiting, so a full pipe cannot keep
                    // openssl from exiting.
                    openssl.StandardError.ReadToEnd();
                    openssl.WaitForExit();
                }
            }
            Assert.True(Certificate.AddCertificateFromFile(pfx, "senha", false, out var message), message);
            ConfigDownCenter.EmailToSendNotice = "aviso@cliente.test";

            // Called twice on purpose: the Single below checks that the second run sends no second
            // warning.
            Utility.TaskSendAllEmailsCertificateExpired();
            Utility.TaskSendAllEmailsCertificateExpired();

            WaitFor(() => smtp.Messages.Any(m => m.Contains("To: aviso@cliente.test")));
            var warning = smtp.Messages.Single(m => m.Contains("To: aviso@cliente.test"));
            Assert.Contains("Subject: " + MessageCenter.MessageNotify15DaysWillExpire, warning);
        }
    }
}
