/*
 * Stores the user's preferences in two places. Instance fields for folders, proxy and service
 * login go to preferences.dat through BinaryFormatter. Load writes a default file when none exists
 * and recreates every configured folder, and Save clears info's cached copy so info.MyPrefer
 * rereads the file. The registry properties read and write under the program's key in
 * HKEY_CURRENT_USER, or under the Windows Run key, on every access with no caching. Several
 * booleans are stored as the presence of a registry value, and two more as marker files beside the
 * executable.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.Serialization.Formatters.Binary;

namespace CofreWinForm.Data
{
    [Serializable()]
    public class MyPreferences
    {
        internal static string path = (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre");
        internal static string pathConfigure = path + "\\preferences.dat";

        /// <summary>
        /// These defaults are built from the current user profile when a new object is made; after
        /// Load, the values saved in preferences.dat are used instead.
        /// </summary>
        internal string XmlPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Cofre\\XML";
        /// <summary>
        /// Optional second XML folder; Load creates it only when it is non-empty.
        /// </summary>
        internal string XmlPath2 = String.Empty;
        internal string XmlPathSended = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Cofre\\XML Enviados";
        internal string DownloadFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Cofre\\Downloads";
        internal string XmlRoboCopyPath = string.Empty;
        internal bool RemoveFileSended;
        internal bool StartAsService;

        // Proxy negocies
        internal int ProxyOption = 1;
        internal string ProxyAdress = String.Empty;
        internal string ProxyPort = String.Empty;
        internal string ProxyUser = String.Empty;
        internal string ProxyPassword = String.Empty;

        internal string UserServiceLogin = String.Empty;
        internal string PasswordServiceLogin = String.Empty;

        // Start with the system (WIndows)
        internal void VerifyIniciateWithTheSystem()
        {
            // FirstTimeExecutationStar consumes its flag on this read, so autostart is turned on
            // only the first time this runs for the user, and later calls leave the user's choice
            // alone.
            if (this.FirstTimeExecutationStar)
                this.IniciateWithTheSystem = true;
        }

        internal bool IniciateWithTheSystem
        {
            get
            {
                // A missing Run key reads as false. Only the presence of the value counts, not its
                // content.
                RegistryKey rkApp = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);

                if (rkApp != null)
                {
                    string startAtt = "Cofre";
                    if (rkApp.GetValue(startAtt) == null)
                        return false;
                    else
                        return true;
                }
                else
                    return false;
            }

            set
            {

                // Does nothing when the registry already matches, which is also what stops the
                // self-assignment below.
                if (value != this.IniciateWithTheSystem)
                {
                    RegistryKey rkApp = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);

                    if (rkApp != null)
                    {
                        // The stored command is the quoted executable path followed by
                        // -noopenfile.
                        string startAtt = "Cofre";
                        // The | evaluates both sides. Given the guard above, true always reaches
                        // SetValue and false always reaches DeleteValue.
                        if (rkApp.GetValue(startAtt) == null | value == true)
                            rkApp.SetValue(startAtt, "\"" + Application.ExecutablePath.ToString() + "\" -noopenfile");
                        else
                            rkApp.DeleteValue(startAtt);
                    }
                    // Reassigning the property re-enters the setter. It stops once the registry
                    // matches the value; when the Run key is missing nothing is written or reread.
                    if (rkApp != null)
                        this.IniciateWithTheSystem = value;

                }

            }

        }

        /// <summary>
        /// Returns true on the first read for the user profile and writes "False" so that every
        /// later read returns false. Creating a missing key also counts as a first read. Only
        /// whether the value exists is checked, never its content.
        /// </summary>
        internal bool FirstTimeExecutationStar
        {
            get
            {
                string rootRegX = @"SOFTWARE\IXVETEC\Cofre";
                bool result = false;

                RegistryKey software = Registry.CurrentUser.OpenSubKey(rootRegX, true);

                if (software != null)
                {
                    // Firsttime execute  
                    string firstTimeExecutationAtt = "FirstTimeExecutationStar";

                    // Gets att.
                    object FirstTime = software.GetValue(firstTimeExecutationAtt);


                    if (FirstTime == null)
                    {
                        result = true;
                        software.SetValue(firstTimeExecutationAtt, "False");
                    }


                }
                else
                {
                    result = true;

                    // Creates And Open
                    RegistryKey software2 = Registry.CurrentUser.CreateSubKey(rootRegX);

                    // Firsttime execute  
                    string firstTimeExecutationAtt = "FirstTimeExecutationStar";

                    software2.SetValue(firstTimeExecutationAtt, "False");
                }

                return result;
            }
        }

        /// <summary>
        /// Same one-shot pattern as FirstTimeExecutationStar but with its own registry value, so
        /// the two flags are consumed separately: info.Load reads this one and
        /// VerifyIniciateWithTheSystem reads the other.
        /// </summary>
        internal bool FirstTimeExecutation
        {
            get
            {
                string rootRegX = @"SOFTWARE\IXVETEC\Cofre";
                bool result = false;

                RegistryKey software = Registry.CurrentUser.OpenSubKey(rootRegX, true);

                if (software != null)
                {
                    // Firsttime execute  
                    string firstTimeExecutationAtt = "FirstTimeExecutation";

                    // Gets att.
                    object FirstTime = software.GetValue(firstTimeExecutationAtt);


                    if (FirstTime == null)
                    {
                        result = true;
                        software.SetValue(firstTimeExecutationAtt, "False");
                    }


                }
                else
                {
                    result = true;

                    // Creates And Open
                    RegistryKey software2 = Registry.CurrentUser.CreateSubKey(rootRegX);

                    // Firsttime execute  
                    string firstTimeExecutationAtt = "FirstTimeExecutation";

                    software2.SetValue(firstTimeExecutationAtt, "False");
                }

                return result;
            }
        }


        /// <summary>
        /// Overwrites preferences.dat in place when it exists and otherwise creates the folder and
        /// the file.
        /// </summary>
        internal static void Save(MyPreferences myPreferences)
        {
            FileStream fileStream = null;

            if (!File.Exists(pathConfigure))
            {
                MyPreferences.CreateFolder(path);
                fileStream = File.Create(pathConfigure);
            }
            else
                fileStream = new FileStream(pathConfigure, FileMode.Open);

            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(fileStream, myPreferences);

            fileStream.Dispose();

            // Clearing info's cache makes the next info.MyPrefer read go through Load and pick up
            // what was just written.
            info.myPreferences = null;
        }

        internal static MyPreferences Load()
        {
            if (File.Exists(pathConfigure))
                using (FileStream fileStream = new FileStream(pathConfigure, FileMode.Open))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();

                    var obj = binaryFormatter.Deserialize(fileStream) as MyPreferences;

                    // Folders the user deleted are recreated, so callers can write into them right
                    // after loading.
                    CreateFolder(obj.DownloadFolder);
                    CreateFolder(obj.XmlPath);
                    if (!string.IsNullOrEmpty(obj.XmlPath2))
                        CreateFolder(obj.XmlPath2);
                    CreateFolder(obj.XmlPathSended);

                    return obj;
                }
            else
            {
                // On a first run the defaults are written at once, so later loads take the file
                // branch.
                MyPreferences others = new MyPreferences();
                MyPreferences.Save(others);

                return others;

            }
        }

        internal static bool PreferencesFileExist()
        {
            if (File.Exists(pathConfigure))
                return true;

            return false;
        }

        private static void CreateFolder(string folderName)
        {
            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(folderName))
                Directory.CreateDirectory(folderName);
        }

        /// <summary>
        /// This method is used to control visibility of the section "Kept Folder" in Preferences.
        /// WindowsRegistry: KeptFolderOptVisible
        /// </summary>
        internal static bool KeptFolderOptMarked
        {
            get
            {
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software != null)
                {
                    // Only the presence of the value counts; the stored "true" text is never read
                    // back.
                    string keptFolderAtt = "KeptFolderOptVisible";
                    if (software.GetValue(keptFolderAtt) == null)
                        return false;
                    else
                        return true;
                }
                else
                    return false;
            }

            set
            {

                // Same guarded, self-reassigning pattern as IniciateWithTheSystem: true writes the
                // value, false deletes it, and the recursion ends once the registry matches.
                if (value != KeptFolderOptMarked)
                {
                    RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                    if (software != null)
                    {
                        string keptFolderAtt = "KeptFolderOptVisible";
                        if (software.GetValue(keptFolderAtt) == null | value == true)
                            software.SetValue(keptFolderAtt, "true");
                        else
                            software.DeleteValue(keptFolderAtt);
                    }

                    if (software != null)
                        KeptFolderOptMarked = value;
                }

            }

        }

        //Folders path to RoboCopy service read and upload
        internal static string FoldersPathRoboCopy
        {
            get
            {
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                // Returns null when the program key is missing and an empty string when only the
                // value is missing, so callers must handle both.
                if (software == null)
                    return null;

                string foldersPathRoboCopy = "FoldersPathRoboCopy";

                object oFoldersPaths = software.GetValue(foldersPathRoboCopy);

                string FoldersPaths = String.Empty;
                if (oFoldersPaths != null)
                    FoldersPaths = oFoldersPaths.ToString();

                return FoldersPaths;
            }

            set
            {
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);
                if (software == null)
                    return;

                string foldersPathRoboCopy = "FoldersPathRoboCopy";

                // Both branches end with the new value stored; when the program key is missing,
                // the set is silently dropped.
                if (software.GetValue(foldersPathRoboCopy) == null)
                    software.SetValue(foldersPathRoboCopy, value);
                else
                {
                    software.DeleteValue(foldersPathRoboCopy);
                    software.SetValue(foldersPathRoboCopy, value);
                }
                    
                
            }
        }

        internal static DateTime? MinDateToUploadXmlDate
        {
            get
            {
                // Null when the stored text is missing, empty or not parsable in the current
                // culture; otherwise the parsed date.
                if (!string.IsNullOrEmpty(MinDateToUploadXml))
                {
                    DateTime minDateToUploadXml = DateTime.MinValue;
                    if (DateTime.TryParse(MinDateToUploadXml, out minDateToUploadXml))
                        return minDateToUploadXml;

                    return null;
                }

                return null;
            }
        }

        internal static string MinDateToUploadXml
        {
            get
            {
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software == null)
                    return null;

                string forDateAtt = "MinDateToUploadXml";

                object objDate = software.GetValue(forDateAtt);

                string forDate = string.Empty;


                if (objDate != null)
                    forDate = objDate.ToString();

                return forDate;
            }

            set
            {
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);
                if (software == null)
                    return;

                string forDateAtt = "MinDateToUploadXml";

                if (software.GetValue(forDateAtt) == null)
                    software.SetValue(forDateAtt, value);
                else
                {
                    software.DeleteValue(forDateAtt);
                    software.SetValue(forDateAtt, value);
                }
            }
        }

        internal static DateTime DateLastRoboCopy
        {
            get
            {
                // Fallback when nothing is stored: 15 days before now, so a read on the 20th gives
                // the 5th at the same time of day.
                DateTime defaultDate = DateTime.Now.AddDays(-15);

                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software == null)
                    return defaultDate;

                string dateAtt = "DateLastRoboCopy";

                object objDate = software.GetValue(dateAtt);

                // RegistryKey.SetValue stores a DateTime as its ToString text, and
                // Convert.ToDateTime parses it back in the current culture. Text from another
                // culture throws FormatException here.
                if (objDate != null)
                    defaultDate = Convert.ToDateTime(objDate);

                return defaultDate;
            }

            set
            {
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);
                if (software == null)
                    return;

                string dateAtt = "DateLastRoboCopy";

                if (software.GetValue(dateAtt) == null)
                    software.SetValue(dateAtt, value);
                else
                {
                    software.DeleteValue(dateAtt);
                    software.SetValue(dateAtt, value);
                }
            }
        }

        internal static DateTime DateLastRoboCopyRechecking
        {
            get
            {
                // Same scheme as DateLastRoboCopy, with a fallback of 5 days before now.
                DateTime defaultDate = DateTime.Now.AddDays(-5);

                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software == null)
                    return defaultDate;

                string dateAtt = "DateLastRoboCopyRechecking";

                object objDate = software.GetValue(dateAtt);

                if (objDate != null)
                    defaultDate = Convert.ToDateTime(objDate);

                return defaultDate;
            }

            set
            {
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);
                if (software == null)
                    return;

                string dateAtt = "DateLastRoboCopyRechecking";

                if (software.GetValue(dateAtt) == null)
                    software.SetValue(dateAtt, value);
                else
                {
                    software.DeleteValue(dateAtt);
                    software.SetValue(dateAtt, value);
                }
            }
        }

        /// <summary>
        /// This method is used to control 30 day updates to Robocopy services - Date
        /// WindowsRegistry: RoboCopyDateUpdate
        /// </summary>
        internal static bool RoboCopyDateUpdate
        {
            get
            {
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software == null)
                    return false;

                string dateAtt = "RoboCopyDateUpdate";

                object storedValue = software.GetValue(dateAtt);

                // The setter only ever writes the text "true" and deletes the value for false, so
                // the value this class stores always converts to true.
                if (storedValue != null)
                    return Convert.ToBoolean(storedValue);
                else
                    return false;
            }

            set
            {
                // This early return is what ends the self-reassignment below once the registry
                // matches the value.
                if (value == RoboCopyDateUpdate)
                    return;

                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software != null)
                {
                    string robocopyAtt = "RoboCopyDateUpdate";
                    if (software.GetValue(robocopyAtt) == null | value == true)
                        software.SetValue(robocopyAtt, "true");
                    else
                        software.DeleteValue(robocopyAtt);
                }

                if (software != null)
                    RoboCopyDateUpdate = value;
            }

        }

        /// <summary>
        /// This method is used to control 30 day updates to Robocopy services - re-checking
        /// WindowsRegistry: RoboCopyRecheckingV2
        /// </summary>
        internal static bool RoboCopyRechecking
        {
            get
            {
                // Only the value named RoboCopyRecheckingV2 is read; a value under any other name
                // has no effect.
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software == null)
                    return false;

                // changes the key
                string robocopyMarkedAtt = "RoboCopyRecheckingV2";

                object storedValue = software.GetValue(robocopyMarkedAtt);

                if (storedValue != null)
                    return Convert.ToBoolean(storedValue);
                else
                    return false;
            }

            set
            {
                // Same guarded pattern as RoboCopyDateUpdate: true writes "true", false deletes
                // the value.
                if (value == RoboCopyRechecking)
                    return;

                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software != null)
                {
                    string robocopyMarkedAtt = "RoboCopyRecheckingV2";
                    if (software.GetValue(robocopyMarkedAtt) == null | value == true)
                        software.SetValue(robocopyMarkedAtt, "true");
                    else
                        software.DeleteValue(robocopyMarkedAtt);
                }

                if (software != null)
                    RoboCopyRechecking = value;
            }
        }

        internal static bool UploadByRoboCopyFoldersNfeIxvetec
        {
            get
            {
                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software == null)
                    return false;

                string uploadByRoboCopyFoldersNfeIxvetecAtt = "UploadByRoboCopyFoldersNfeIxvetec";

                object oUploadByRoboCopyFoldersNfeIxvetecAtt = software.GetValue(uploadByRoboCopyFoldersNfeIxvetecAtt);

                // Presence-based boolean with the same storage scheme as RoboCopyDateUpdate.
                if (oUploadByRoboCopyFoldersNfeIxvetecAtt != null)
                    return Convert.ToBoolean(oUploadByRoboCopyFoldersNfeIxvetecAtt);
                else
                    return false;

            }

            set
            {
                if (value == UploadByRoboCopyFoldersNfeIxvetec)
                    return;

                RegistryKey software = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true);

                if (software != null)
                {
                    string uploadByRoboCopyFoldersNfeIxvetecAtt = "UploadByRoboCopyFoldersNfeIxvetec";
                    if (software.GetValue(uploadByRoboCopyFoldersNfeIxvetecAtt) == null | value == true)
                        software.SetValue(uploadByRoboCopyFoldersNfeIxvetecAtt, "true");
                    else
                        software.DeleteValue(uploadByRoboCopyFoldersNfeIxvetecAtt);
                }

                if (software != null)
                    UploadByRoboCopyFoldersNfeIxvetec = value;
            }

        }

        public static string ProgramVersion
        {
            get
            {
                // Fixed version text, and the setter discards assignments. info.NewBannerRelease
                // compares it with the version last stored in the registry.
                return "1.30";
            }
            set
            {
            }
        }


        public static bool SimplifiedUploadInterface
        {
            get
            {
                try
                {
                    // The flag is whether upload.dat exists in the executable's folder, which
                    // every user of that installation shares. A failed check reads as false.
                    var path = AppDomain.CurrentDomain.BaseDirectory + @"upload.dat";
                    
                    return File.Exists(path);
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            set
            {
                // Creates or deletes the marker to match value; errors are swallowed, so a failed
                // write leaves the flag as it was.
                try
                {
                    var path = AppDomain.CurrentDomain.BaseDirectory + @"upload.dat";
                    if (value && !File.Exists(path))
                    {
                        File.Create(path);
                    }
                    if (!value && File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        public static bool FasterVersionAndTxtAddKeysForTon
        {
            get
            {
                try
                {
                    // Read-only flag: true when special-version.dat exists in the executable's
                    // folder, and false on any error.
                    var path = AppDomain.CurrentDomain.BaseDirectory + @"\special-version.dat";

                    return File.Exists(path);
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }
    }
}
