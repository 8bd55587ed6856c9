/*
 * Builds browser profile folders under a configurable root for the SAT portal. A shared profile
 * has no certificate. A named profile also gets trusted root certificates and a PFX client
 * certificate, imported with certutil and pk12util. ProfilePath is computed once per instance and
 * cached, and for named profiles the first access deletes any existing folder. CreateNewProfile
 * then starts from a fresh copy of the template folder. Tool runs are synchronous and hidden, and
 * their failures are ignored.
 */
using CofreWinForm.Data;
using Ionic.Zip;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Utilities;

namespace CofreWinForm.DownloadCenter.Helper.Sat_Services
{
    class SatHelper
    {
        /// <summary>
        /// Public and static, so changing it affects only ProfilePath values not yet cached.
        /// </summary>
        public static string ProfilesFolderMain = System.Configuration.ConfigurationManager.AppSettings["PathFirefoxProfiles"] ?? @"C:\FirefoxProfiles"; //Pegando o caminho da variavel definida no app.config

        public static string CertsRootsFolderName = "CersToInstall";
        public static string ProfilesWithoutCertDefaultName = "ProfileWithoutCert";

        private string _profilePath;
        string PfxPath { get; set; }
        string PfxPassword { get; set; }
        string ProfileName { get; set; }
        string ProfilePath
        {
            get
            {
                // The first read fixes the path for this instance. Later reads return the cached
                // value without touching the disk.
                if (!string.IsNullOrEmpty(_profilePath)) return _profilePath;
                if (!Directory.Exists(ProfilesFolderMain)) Directory.CreateDirectory(ProfilesFolderMain);
                var path = $@"{ProfilesFolderMain}\{ProfileName}";
                try
                {
                    // Named profiles are deleted on first access, while the shared
                    // ProfileWithoutCert folder is kept and reused. A failed delete is ignored and
                    // leaves the old folder in place.
                    if (ProfileName != ProfilesWithoutCertDefaultName)
                        if (Directory.Exists(path)) Directory.Delete(path, true);
                }
                catch (Exception) { }


                _profilePath = path;
                return _profilePath;
            }
        }

        public SatHelper()
        {
            // PfxPath and PfxPassword stay null, so CreateNewProfile only copies the template
            // files.
            ProfileName = ProfilesWithoutCertDefaultName;
        }
        public SatHelper(string pfxPath, string pfxPassword, string profileName)
        {
            PfxPath = pfxPath;
            PfxPassword = pfxPassword;
            ProfileName = profileName;
        }

        /// <summary>
        /// Esse metodo é necessário para que o firefox aceite o certificado do portal do sat.
        /// </summary>
        public void ImportCertificatesRoots()
        {
            // Imports every file in CertUtil\CersToInstall under the base directory. GetFiles
            // throws if that folder does not exist.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + @"\CertUtil\" + CertsRootsFolderName);
            foreach (var certFile in dir.GetFiles())
            {
                var args = $"-A -n \"{certFile.Name}\" -t \"TC,Cw,Tw\" -i \"{certFile.FullName}\" -d \"{ProfilePath}\"";
                StartProcess("certutil", args);
            }
        }

        public void ImportCertificateToFirefoxProfile()
        {
            // The password goes through EscapeArgument, so quotes and trailing backslashes survive
            // Windows command-line parsing inside the surrounding quotes.
            var args = $" -i \"{PfxPath}\" -W \"{EscapeArgument(PfxPassword)}\" -d \"{ProfilePath}\"";
            StartProcess("pk12util", args);
        }

        public void CreateNewProfile()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory + "ProfileIxvetec";
            // Reading ProfilePath here runs the delete-and-cache step. A named profile therefore
            // finds no folder and is rebuilt, unless the delete failed.
            if (Directory.Exists(ProfilePath)) return;

            Directory.CreateDirectory(ProfilePath);
            Utilities.IxvetecHelper.CopyFilesRecursively(folder, ProfilePath);
            // The shared profile gets only the template files. For named profiles the root
            // certificates are imported before the PFX.
            if (ProfileName == ProfilesWithoutCertDefaultName) return;
            ImportCertificatesRoots();
            ImportCertificateToFirefoxProfile();
        }

        /// <summary>
        /// Follows the Windows argument-quoting rule. Backslashes are literal unless a quote
        /// follows: then each is doubled, plus one more to escape the quote. A trailing run is
        /// doubled because the caller adds a closing quote. For example, a\"b becomes a\\\"b, and
        /// ab\ becomes ab\\.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            var sb = new StringBuilder();
            var backslashes = 0;
            foreach (var ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (ch == '"') sb.Append('\\', backslashes * 2 + 1);
                else sb.Append('\\', backslashes);
                sb.Append(ch);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            return sb.ToString();
        }

        /// <summary>
        /// Waits for each tool to exit, so imports run one after another. A start error, such as a
        /// missing executable, is ignored and that import is skipped.
        /// </summary>
        private static void StartProcess(string programName, string args)
        {
            try
            {
                using (var process = Process.Start(CreateProcessStartInfo(programName, args)))
                {
                    process?.WaitForExit();
                }
            }
            catch (Exception) { }
        }
        private static ProcessStartInfo CreateProcessStartInfo(string programName, string args)
        {
            // UseShellExecute must be false, or the redirect settings make Process.Start throw.
            return new ProcessStartInfo
            {
                // Setting "{programName}Path" (certutilPath, pk12utilPath), else the copy in CertUtil.
                FileName = System.Configuration.ConfigurationManager.AppSettings[programName + "Path"] ?? @"CertUtil\" + programName + ".exe",
                Arguments = args,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };
        }
    }
}
