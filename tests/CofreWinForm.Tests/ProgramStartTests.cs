using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Amazon.S3.Model;
using AWSHelper.S3;
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// Program.Main as the README's start command runs it: CofreWinForm.exe in a process of its
    /// own, tray only (noopenfile), with this run's settings, session and stand-ins, the download
    /// centre active.
    /// </summary>
    public class ProgramStartTests : DownloadCentreJobs
    {
        [Fact]
        public void StartSendsTheQueuedXmlAndItsDownloadCentreMakesTheFirstConsult()
        {
            var nfe = AddNFe(Other, 901, autXml: CertCnpj);
            var queued = Path.Combine(info.MyPrefer.XmlPath, "inicio.xml");
            File.WriteAllText(queued, UploadTests.Nfe(901));
            // The program gets an AppData of its own, with this run's session (the download centre
            // on), preferences and download-centre database (the certificate, its settings).
            var appData = Folder("program-appdata");
            var cofre = Path.Combine(appData, "IXVETEC", "Cofre");
            Directory.CreateDirectory(Path.Combine(cofre, "Data"));
            var session = info.MyInformation;
            session.DownloadCenterActive = true;
            info.Save(session);
            File.Copy(info.pathConfigure, Path.Combine(cofre, "conf.dat"), true);
            session.DownloadCenterActive = false;
            info.Save(session);
            File.Copy(MyPreferences.pathConfigure, Path.Combine(cofre, "preferences.dat"), true);
            File.Copy(DownloadData.DataBaseFullName, Path.Combine(cofre, "Data", "downloadcenter.db"), true);

            var program = Folder("program");
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)), true);
            new XDocument(new XElement("configuration", new XElement("appSettings",
                ConfigurationManager.AppSettings.AllKeys.Select(k => new XElement("add", new XAttribute("key", k), new XAttribute("value", ConfigurationManager.AppSettings[k]))))))
                .Save(Path.Combine(program, "CofreWinForm.exe.config"));
            var start = new ProcessStartInfo("mono", "CofreWinForm.exe noopenfile") { UseShellExecute = false, WorkingDirectory = program };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = appData;
            using (var running = Process.Start(start))
            {
                try
                {
                    WaitFor(() => !File.Exists(queued) && S3.ListObjects(new ListObjectsRequest { BucketName = S3Client.BucketName, Prefix = "Cofre/XML/" + Cnpj + "/" })
                        .S3Objects.Any(o => o.Key.EndsWith("/43200312345678000195550010000009011123456789.xml")), 60);
                    // The consult timer's first run comes a minute after the start.
                    WaitFor(() => File.Exists(Organised(ConfigDownCenter.DirNFeCert, Other, nfe)), 120);
                    Assert.False(running.HasExited);
                }
                finally
                {
                    if (!running.HasExited)
                        running.Kill();
                }
            }
        }
    }
}
