/*
 * Starts the desktop program and keeps it running from a tray icon. Main configures WinForms and
 * TLS, removes old startup shortcuts and exits early if this user already runs a copy. It then
 * starts the file copy, hooks unhandled-exception logging, and waits on info.MyInformation for a
 * signed-in session. After that it starts XML watchers and uploads, and starts the download-center
 * background tasks only when that feature is active. Finally ProcessIcon shows the tray icon and
 * blocks in the WinForms message loop until the application exits.
 */
using CofreWinForm.Atualization;
using CofreWinForm.Data;
using static CofreWinForm.Data.info;
using CofreWinForm.DownloadCenter;
using CofreWinForm.DownloadCenter.Helper;
using CofreWinForm.DownloadCenter.Helper.Sat_Services;
using CofreWinForm.Hub.Helper;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CofreWinForm
{
    static class Program
    {
        private delegate void GetApresentationCallBack(Apresentation apress);
        /// <summary>
        /// Created on first read of the NotifyDownloadXml property, so every caller shares one
        /// notifier.
        /// </summary>
        private static NotifyDownloadXml _notify;
        /// <summary>
        /// Shell folder id passed to SHGetSpecialFolderPath to get the all-users Start Menu folder.
        /// </summary>
        private const int CSIDL_COMMON_STARTMENU = 0x16;

        


        internal static NotifyDownloadXml NotifyDownloadXml
        {
            get { return _notify ?? (_notify = new NotifyDownloadXml()); }
        }

        [STAThread]
        static void Main(string[] args)
        {
            // Visual styles and text rendering must be set before any form or control is created,
            // so these calls come first.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Utility.Random.Next(0, 10);
            UserTls12();
            DeleteApplicationShortCut();
            MyPrefer.VerifyIniciateWithTheSystem();

            // Checked before any background work starts, so a second copy shows the message and
            // leaves without touching shared folders or data.
            if (ProcessExistForCurrentUser())
            {
                MessageBox.Show(MessageCenter.MessageProgramExecuted);
                return;
            }

            RoboCopy.RobocopyConfig roboConfig = new RoboCopy.RobocopyConfig();
            roboConfig.StartingRoboCopy();

            // Registered after the copy configuration has started, so exceptions thrown while it
            // starts are not logged by this handler.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            var information = info.MyInformation;
            // The login was closed without signing in: the program ends.
            if (information == null)
                return;

            Task.Factory.StartNew(DownloadToken.DownloadTokenHelper.StartDownloadTokens);

            // The first watcher is built with no path argument and is only started when XmlPath is
            // set; the second uses XmlPath2 and is created only when that value is non-empty.
            XMLWatcher.XmlWatcher watch = new XMLWatcher.XmlWatcher();
            if (MyPrefer != null && MyPrefer.XmlPath != null)
            {
                watch.RunSearch();
            }
            if (MyPrefer != null && !string.IsNullOrEmpty(MyPrefer.XmlPath2))
            {
                XMLWatcher.XmlWatcher watch2 = new XMLWatcher.XmlWatcher(MyPrefer.XmlPath2);
                watch2.RunSearch();
            }
            Upload.UploadXML.UploadXmls();




            // Null or false skips the whole block, so the download-center folders, database
            // tables, timers and tasks are not set up.
            if (info.MyInformation.DownloadCenterActive.HasValue && info.MyInformation.DownloadCenterActive.Value)
            {
                ConfigDownCenter.CreatingFolders();
                ConfigHubCenter.CreatingFolders();
                DownloadData downloadCenterData = new DownloadData();
                downloadCenterData.CreateDBTables();
                CertificateConsultTask.InitiateConsultingCertificateTimer();
                DownloadXmlTask.ConsultingNFesToDownload();
                DownloadXmlTask.QueueA1IsProcessingToLong();
                DownloadXmlTask.QueueManifestationExpired();
                Task.Factory.StartNew(DownloadXmlSatTask.ConsultingSatToDownload);
                Task.Factory.StartNew(DownloadXmlSatTask.RecheckinConsultingSat);
                Task.Factory.StartNew(Utility.TaskSendAllEmailsCertificateExpired);
                Task.Factory.StartNew(NfSeDownloadTask.ConsultingNFSesToDownload);
                Task.Factory.StartNew(NfSeDownloadTask.ConsultingNFSesSPToDownload);
                AutomaticCleanInAppData.CleanInAppData();
                // Certificate backup only runs when the automatic-backup setting is on.
                if (ConfigDownCenter.BkpCertsAutomatic)
                {
                    BackUpCertificatesDownloadCenter.BkpCertificates();
                }

                // Sistem Hub
                Task.Factory.StartNew(HubService.GetListHubCertificates);
                Task.Factory.StartNew(AutomaticCofreDownloadHelper.AutomaticCofreDownloadV2);
            }

            UpdateWyBuild.StartUpdate();

            Task.Factory.StartNew(() => { Utility.SavingTempXml(); });
            Task.Factory.StartNew(() => { Utility.VerifyIfIsNewVersion(); });


            // Must stay last: it blocks in the message loop, so anything placed after it would run
            // only after the application exits.
            ProcessIcon(args);
        }

        /// <summary>
        /// The using block disposes the tray icon once the message loop ends.
        /// </summary>
        private static void ProcessIcon(string[] args)
        {
            using (ProcessIcon pi = new ProcessIcon())
            {
                ProcessIconCofre.ProcessIcon = pi;
                ProcessIconCofre.ProcessIcon.Display();                
                NotifyDownloadXml.NotificationDownloadXml();
                // Any argument containing "noopenfile", for example "--noopenfile", keeps all
                // windows closed so the program starts in the tray only.
                if (!args.Any(i => i.Contains("noopenfile")))
                {
                    if (MyPreferences.SimplifiedUploadInterface)
                    {
                        Application.Run(new Configuration() { StartPosition = FormStartPosition.CenterScreen });
                    }
                    else if (info.MyInformation.DownloadCenterActive.GetValueOrDefault())
                    {
                        Application.Run(new DownloadCenterForm() { StartPosition = FormStartPosition.CenterScreen });
                    }
                }

                // Application.Run(form) returns when that form closes. This parameterless loop
                // then keeps the tray icon responsive until Application.Exit is called.
                Application.Run();
            }
        }

        private static bool ProcessExistForCurrentUser()
        {
            try
            {
                // The WMI query matches processes by executable file name, so the name of the
                // running entry assembly is used with ".exe".
                string processName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location) + ".exe";
                string curUser = null;

                curUser = WindowsIdentity.GetCurrent().Name;

                ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * from Win32_Process where Name='" + processName + "'");
                ManagementObjectCollection mc = mos.Get();

                // The result includes this process, so a count of one or less means no other copy
                // exists under any user.
                if (mc.Count <= 1)
                {
                    return false;
                }

                var count = 0;
                foreach (ManagementObject mo in mc)
                {
                    var argList = new object[2];
                    // GetOwner fills argList[0] with the owner's user name and argList[1] with the
                    // domain.
                    mo.InvokeMethod("GetOwner", argList);
                    string owner = (string)argList[0];
                    if (curUser.Substring(curUser.IndexOf('\\') + 1) == owner)
                    {
                        count++;
                    }
                }

                // This process is one of the matches, so more than one match means another copy by
                // the same user. Example: two copies under user A and one under user B gives count
                // 2 and returns true for A.
                if (count > 1)
                {
                    return true;
                }

            }
            catch (Exception)
            {
                // If the WMI query fails, any other process with the same name counts, whatever
                // its owner. Under Mono another copy is named after mono: it counts when its
                // command line runs this program and it belongs to the same user.
                string name = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
                // GetProcessesByName includes this process, while the Mono count excludes it by
                // Id, so "count > 1" still requires a second instance.
                int count = Process.GetProcessesByName(name).Count();
                count += Process.GetProcesses().Count(p => p.Id != Process.GetCurrentProcess().Id && MonoRunsForCurrentUser(p, name + ".exe"));
                return count > 1;
            }

            return false;
        }

        /// <summary>
        /// Reports whether a process is a Mono host running the given program file under the same
        /// Linux user id as this process. It reads /proc data, so on Windows, or if the process has
        /// exited, the exception path returns false.
        /// </summary>
        private static bool MonoRunsForCurrentUser(Process process, string program)
        {
            try
            {
                Func<string, string> uid = id => File.ReadAllLines("/proc/" + id + "/status").First(l => l.StartsWith("Uid:"));
                // The cmdline entries are NUL-separated, and each entry is compared by file name
                // only. The "Uid:" lines of /proc/<id>/status and /proc/self/status must match
                // exactly.
                return process.ProcessName.StartsWith("mono") && File.ReadAllText("/proc/" + process.Id + "/cmdline").Split('\0').Any(a => Path.GetFileName(a) == program) && uid(process.Id.ToString()) == uid("self");
            }
            catch (Exception)
            {
                return false;
            }
        }


        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string message = string.Empty;
            try
            {
                if (e.ExceptionObject == null)
                {
                    return;
                }
                // If the exception object is not an Exception, the cast throws and the catch shows
                // the box with an empty message part.
                Exception ex = (Exception)e.ExceptionObject;
                message = ex.Message;
                LogHelper.InsertExpectionLog("Unhandled Exception: " + message, ex, LogEnumType.ErrorGeneral);
            }
            catch (Exception ex)
            {
                // Reached when logging itself fails. The box shows the logging failure followed by
                // the original message.
                MessageBox.Show(MessageCenter.MessageErrorExecution + ex.Message + " \\ " + message);
            }
        }

        /// <summary>
        /// TLS 1.0, 1.1 and 1.2 are enabled for the whole process only when the "UseTls12" app
        /// setting parses as true, case-insensitively. A missing or invalid value leaves the
        /// default protocols.
        /// </summary>
        public static void UserTls12()
        {
            var stTls12 = ConfigurationManager.AppSettings["UseTls12"];
            bool valTls;
            bool.TryParse(stTls12, out valTls);
            if (!valTls)
            {
                return;
            }

            try
            {
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Removes the shortcut file named below from the user's Startup folder, the all-users
        /// Start Menu and the all-users Start Menu StartUp folder. Errors are ignored so startup
        /// continues.
        /// </summary>
        private static void DeleteApplicationShortCut()
        {
            try
            {
                var startup = System.Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                var shortcut = Path.Combine(startup, "IXVETEC.lnk");
                if (File.Exists(shortcut))
                    File.Delete(shortcut);


                // The buffer holds 260 characters, the Windows MAX_PATH length that this shell
                // call writes into.
                StringBuilder sb = new StringBuilder(260);
                SHGetSpecialFolderPath(IntPtr.Zero, sb, CSIDL_COMMON_STARTMENU, false);
                string commonDocuments = sb.ToString();
                shortcut = Path.Combine(commonDocuments, "IXVETEC.lnk");
                if (File.Exists(shortcut))
                    File.Delete(shortcut);
                shortcut = Path.Combine(commonDocuments, "Programs\\StartUp\\IXVETEC.lnk");
                if (File.Exists(shortcut))
                    File.Delete(shortcut);

            }
            catch (Exception)
            {


            }
        }

        [DllImport("shell32.dll")]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);
    }
}
