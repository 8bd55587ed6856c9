using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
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
    /// centre active; a second start and the tray menu's exit.
    /// </summary>
    public class ProgramStartTests : DownloadCentreJobs
    {
        [Fact]
        public void StartSendsTheQueuedXmlAndItsDownloadCentreMakesTheFirstConsult()
        {
            var nfe = AddNFe(Other, 901, autXml: CertCnpj);
            var queued = Path.Combine(info.MyPrefer.XmlPath, "inicio.xml");
            File.WriteAllText(queued, UploadTests.Nfe(901));
            using (var running = Process.Start(Program("noopenfile")))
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

        /// <summary>
        /// CofreWinForm.exe ready to start in a folder of its own, with an AppData of its own holding
        /// this run's session (the download centre on), preferences and download-centre database.
        /// </summary>
        private ProcessStartInfo Program(string arguments, string display = null)
        {
            var appData = Folder("program-appdata");
            var program = Folder("program");
            // A second copy of the test starts from the same files, which the first one holds.
            if (!prepared)
            {
                Preparing(appData, program);
                prepared = true;
            }
            var start = new ProcessStartInfo("mono", "CofreWinForm.exe " + arguments) { UseShellExecute = false, WorkingDirectory = program };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = appData;
            if (display != null)
                start.EnvironmentVariables["DISPLAY"] = display;
            return start;
        }

        private bool prepared;

        private void Preparing(string appData, string program)
        {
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

            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)), true);
            new XDocument(new XElement("configuration", new XElement("appSettings",
                ConfigurationManager.AppSettings.AllKeys.Select(k => new XElement("add", new XAttribute("key", k), new XAttribute("value", ConfigurationManager.AppSettings[k]))))))
                .Save(Path.Combine(program, "CofreWinForm.exe.config"));
        }

        /// <summary>
        /// A user's display of its own with a system tray (Xvfb and trayer): the first copy's icon
        /// docks there, the menu is clicked and a message box answered
        /// with xdotool. The second copy must refuse to run and end once its message is closed;
        /// the menu's exit must end the first within seconds.
        /// </summary>
        [Fact]
        public void SecondStartIsRefusedAndTheTrayMenusExitEndsTheProgram()
        {
            var started = new List<Process>();
            try
            {
                var xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1280x900x24") { UseShellExecute = false, RedirectStandardOutput = true });
                started.Add(xvfb);
                var display = ":" + xvfb.StandardOutput.ReadLine();
                Func<string, string, string> x11 = (tool, arguments) =>
                {
                    var run = new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
                    run.EnvironmentVariables["DISPLAY"] = display;
                    using (var process = Process.Start(run))
                    {
                        var output = process.StandardOutput.ReadToEnd();
                        process.WaitForExit();
                        return output;
                    }
                };
                var trayer = new ProcessStartInfo("trayer", "--edge top --align right --widthtype pixel --width 200 --height 32") { UseShellExecute = false };
                trayer.EnvironmentVariables["DISPLAY"] = display;
                started.Add(Process.Start(trayer));

                var first = Process.Start(Program("noopenfile", display));
                started.Add(first);
                // The tray's panel gets a second child window when the icon docks (at its right end).
                WaitFor(() => Regex.IsMatch(x11("xwininfo", "-root -tree"), "\"panel\".*\\n\\s*2 children"), 90);

                var second = Process.Start(Program(string.Empty, display));
                started.Add(second);
                // The message box comes up in the middle of the screen: Enter closes it.
                WaitFor(() => { x11("xdotool", "mousemove 640 450 key Return"); return second.WaitForExit(2000); }, 60);
                Assert.Equal(0, second.ExitCode);
                Assert.False(first.HasExited);

                x11("xdotool", "mousemove 1267 13 click 3");
                Thread.Sleep(1500);
                // The menu's last entry is its exit.
                x11("xdotool", "key Up Return");
                Assert.True(first.WaitForExit(10000));
            }
            finally
            {
                started.Reverse();
                foreach (var process in started)
                {
                    try { if (!process.HasExited) process.Kill(); } catch (InvalidOperationException) { }
                }
            }
        }
    }
}
