/*
 * Keeps the signed-in session and a few local flags for the application. Session fields live in a
 * MyInfo object that BinaryFormatter writes to conf.dat in the user's roaming application-data
 * folder. MyInformation caches that object after the first read; when the file is missing, the
 * read opens the Login dialog and then rereads the file the login wrote. saveOnlyCredentials takes
 * a login response from error handling through field splitting to the Save overloads that write
 * conf.dat. Other members keep a first-run marker file, the last verification time in a text file
 * and a banner flag in the registry.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using CofreIxvetec.Controls;
using CofreWinForm.DownloadCenter;
using AWSHelper.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;


namespace CofreWinForm.Data
{
    internal class info : IBin
    {

        /// <summary>
        /// Base folder shared by every path below; each writer creates it on demand before writing.
        /// </summary>
        internal static string path = (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre");
        internal static string pathConfigure = path + "\\conf.dat";
        internal static string firstTimeIniFile = path + "\\idfirstini.txt";
        internal static string pathSoftwareUpdate = path + "\\updating.txt";

        /// <summary>
        /// Cache behind MyInformation. Save never touches it, so after a Save the property keeps
        /// returning the object loaded earlier until resetCredentials clears it.
        /// </summary>
        private static MyInfo myInformation = null;
        /// <summary>
        /// Cache behind MyPrefer. It is internal so MyPreferences.Save can set it to null and force
        /// the next read to reload preferences.dat.
        /// </summary>
        internal static MyPreferences myPreferences = null;

        internal static MyInfo MyInformation
        {
            get
            {
                // The first read runs Load, which may show the Login dialog and may return null. A
                // null result leaves the cache empty, so the next read tries again.
                if (myInformation == null)
                    myInformation = info.Load();

                return myInformation;
            }
        }

        internal static MyPreferences MyPrefer
        {
            get
            {
                if (myPreferences == null)
                    myPreferences = MyPreferences.Load();

                return myPreferences;
            }
        }

        /// <summary>
        /// The first read that finds no marker file creates it and returns true, and later reads
        /// return false. Any exception while checking or creating also yields false.
        /// </summary>
        internal static bool FistTimeInicialization
        {
            get
            {
                try
                {
                    if (File.Exists(firstTimeIniFile))
                        return false;
                    else
                    {
                        if (!Directory.Exists(path))
                            Directory.CreateDirectory(path);

                        // The marker is only created and never written; whether the file exists is
                        // the whole signal.
                        File.Create(firstTimeIniFile);

                        return true;
                    }
                }
                catch (Exception ex)
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// Stores the time as one line written with DateTime.ToString and reads it back with
        /// DateTime.TryParse, both in the current culture. The value round-trips only when the
        /// culture stays the same, and fractions of a second are dropped.
        /// </summary>
        internal static DateTime LastVerificationTime
        {
            set
            {
                string dateConfigure = "\\dateverify.db";

                string pathDateVerified = path + dateConfigure;

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                // Creating an empty file first means both the getter and the setter always find
                // the file present.
                if (!File.Exists(pathDateVerified))
                {
                    using (StreamWriter fileWriter = new StreamWriter(pathDateVerified))
                    {
                        fileWriter.Close();
                    }
                }

                try
                {
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(pathDateVerified))
                        {
                        writer.WriteLine(value.ToString());
                        writer.Close();
                    }
                }
                catch (System.IO.IOException exc)
                {
                    // Only IOException is caught and logged; any other exception reaches the
                    // caller.
                    LogHelper.InsertLog("Error in info.cs: lastVerificationTime SET" + exc.Message, LogEnumType.ErrorGeneral);
                }



            }


            get
            {
                string dateConfigure = "\\dateverify.db";

                string pathDateVerified = path + dateConfigure;

                // Stays MinValue when the file is empty, its first line is blank or the text fails
                // to parse, because TryParse sets MinValue on failure.
                DateTime dateSaved = DateTime.MinValue;


                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                // A read creates the empty file when it is missing, so the first read returns
                // MinValue and leaves the file in place.
                if (!File.Exists(pathDateVerified))
                {
                    using (StreamWriter fileWriter = new StreamWriter(pathDateVerified))
                    {
                        fileWriter.Close();
                    }
                }

                try
                {
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(pathDateVerified))
                        {
                            string savedDate = reader.ReadLine();

                            reader.Close();

                            if (!string.IsNullOrEmpty(savedDate))
                                DateTime.TryParse(savedDate.Trim(), out dateSaved);

                        }
                }
                catch (System.IO.IOException exc)
                {
                    LogHelper.InsertLog("Error in info.cs: lastVerificationTime GET" + exc.Message, LogEnumType.ErrorGeneral);
                }


                return dateSaved;
            }
        }


        /// <summary>
        /// True on a new install or whenever the stored version differs from
        /// MyPreferences.ProgramVersion. Every read stores the current version, so it reports true at
        /// most once per version change.
        /// </summary>
        public static bool NewBannerRelease
        {
            get
            {
                string rootRegX = @"SOFTWARE\IXVETEC\Cofre";
                bool result = false;

                RegistryKey software = Registry.CurrentUser.OpenSubKey(rootRegX, true);

                if (software != null)
                {
                    // Firsttime execute  
                    string newBannerAtr = "NewBannerRelease";

                    // Gets att.
                    object FirstTime = software.GetValue(newBannerAtr);


                    if (FirstTime == null)
                    {
                        result = true;
                        software.SetValue(newBannerAtr, MyPreferences.ProgramVersion);
                    }
                    else
                    {
                        if (!MyPreferences.ProgramVersion.Equals(FirstTime.ToString()))
                            result = true;

                        software.SetValue(newBannerAtr, MyPreferences.ProgramVersion);
                    }

                }
                else
                {
                    // A missing key counts as a new install: the key is created and the current
                    // version is stored, so the next read compares against it.
                    result = true;

                    // Creates And Open
                    RegistryKey software2 = Registry.CurrentUser.CreateSubKey(rootRegX);

                    // Firsttime execute  
                    string firstTimeExecutationAtt = "NewBannerRelease";

                    software2.SetValue(firstTimeExecutationAtt, MyPreferences.ProgramVersion);
                }

                return result;
            }
        }


        /// <summary>
        /// Overwrites conf.dat in place when it exists and otherwise creates the folder and the
        /// file. Load reads the file back with the same formatter, so renaming or retyping MyInfo
        /// fields can stop existing conf.dat files from loading.
        /// </summary>
        internal static void Save(MyInfo myInfo)
        {
            FileStream fileStream = null;

            if (!File.Exists(pathConfigure))
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                fileStream = File.Create(pathConfigure);
            }
            else
                fileStream = new FileStream(pathConfigure, FileMode.Open);

            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(fileStream, myInfo);

            fileStream.Dispose();
        }

        [Obsolete("this method is not currently used anymore")]
        internal static void Save(string email, string password, string awsAcessKeyId, string awsSecretKey, string awsToken, int portMongo)
        {
            // Passes MaxValue as text, and the longest overload converts it back with
            // Convert.ToDateTime in the same culture.
            DateTime expiration = DateTime.MaxValue;

            Save(email, password, awsAcessKeyId, awsSecretKey, awsToken, expiration.ToString(), portMongo);
        }


        [Obsolete("this method is not currently used anymore")]
        internal static void Save(string email, string password, string awsAcessKeyId, string awsSecretKey, string awsToken, string expiration, int portMongo)
        {
            // Only the three AWS values, the expiration and the port are kept. The email and
            // password go nowhere, every profile field becomes empty and the download center is
            // off.
            info.Save(awsAcessKeyId, awsSecretKey, awsToken, expiration, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, portMongo);
        }

        /// <summary>
        /// Save settings in file config in machine
        /// </summary>
        /// <param name="awsAcessKeyId">awsAcessKeyId for AWS connection</param>
        /// <param name="awsSecretKey">awsSecretKey for AWS connection</param>
        /// <param name="awsToken">awsToken for AWS connection</param>
        internal static void Save(string awsAcessKeyId, string awsSecretKey, string awsToken, string expiration, string userName, string companyName, string cnpj, string domainName, string sessionGuidToSave, string restrictedFolderPass, string restrictedCNPJsPass, bool downloadCenterActive = false, int portMongo = 27017)
        {
            // Convert.ToDateTime turns a null expiration into DateTime.MinValue and throws
            // FormatException for text that is not a date in the current culture; in that case
            // nothing is written.
            info.Save(new MyInfo()
            {
                awsAccessKeyId = awsAcessKeyId,
                awsSecretKey = awsSecretKey,
                awsToken = awsToken,
                expiration = Convert.ToDateTime(expiration),
                userName = userName,
                companyName = companyName,
                cnpj = cnpj,
                domainDB = domainName,
                sessionGuid = sessionGuidToSave,
                restrictFolder = restrictedFolderPass,
                restrictCNPJs = restrictedCNPJsPass,
                DownloadCenterActive = downloadCenterActive,
                portMongo = portMongo
            });



        }

        // Salva apenas as credenciais
        public void saveOnlyCredentials(string[] creds)
        {
            // Expects creds[0] to hold either an error token or three space-separated credential
            // values, and creds[1] to hold at least five values joined by "+=+". creds[2], with
            // two values joined by '%', and creds[3], with the text "true", are optional. Example:
            // creds[0] = "A B C" saves access key id A, secret key B and token C.
            string login = creds[0];

            // Login Errors
            if (login == "LoginError")
            {
                // The GlobalProprieties.ErrorCompanyMsgShow flag limits error messages to one.
                // Whichever error token comes first sets it, and after that every error token
                // returns silently until other code clears the flag.
                if (GlobalProprieties.ErrorCompanyMsgShow)
                    return;

                MessageBox.Show(MessageCenter.MessageLoginInvalid);
                GlobalProprieties.ErrorCompanyMsgShow = true;
                return;
            }
            // User Inative
            else if (login == "LoginError.cusinactive")
            {
                if (GlobalProprieties.ErrorCompanyMsgShow)
                    return;

                MessageBox.Show(MessageCenter.MessageUserInactive);
                GlobalProprieties.ErrorCompanyMsgShow = true;
                return;
            }
            // User Deleted
            else if (login == "LoginError.cusdeleted")
            {
                if (GlobalProprieties.ErrorCompanyMsgShow)
                    return;

                MessageBox.Show(MessageCenter.MessageUserDeleted);
                GlobalProprieties.ErrorCompanyMsgShow = true;
                return;
            }
            // Company Inative
            else if (login == "LoginError.compinactive")
            {
                if (GlobalProprieties.ErrorCompanyMsgShow)
                    return;

                MessageBox.Show(MessageCenter.MessageSuspendedAccount);
                GlobalProprieties.ErrorCompanyMsgShow = true;
                return;
            }
            // Limited Exceded
            else if (login == "LoginError.exceedlimits")
            {
                if (GlobalProprieties.ErrorCompanyMsgShow)
                    return;

                MessageBox.Show(MessageCenter.MessageLimitExceded);
                GlobalProprieties.ErrorCompanyMsgShow = true;
                return;
            }

            // Read before the login is validated, so creds needs at least two entries even when
            // the login is invalid.
            string another = creds[1];


            // Shows a message and stops when the login is empty or has fewer than three values.
            if (String.IsNullOrEmpty(login) || login.Split(' ').Length < 3)
            {
                System.Windows.Forms.MessageBox.Show(MessageCenter.MessageLoginInvalid);
                return;
            }

            string pwd = string.Empty;
            string refrictedFolderPass = string.Empty;
            string refrictedCNPJsPass = string.Empty;
            bool downloadCenterActive = false;
            int portMongo = 27017;


            // Entries after the first two are optional; when creds[2] is empty, both restricted
            // passwords stay empty.
            if (creds.Count() > 2)

            {
                pwd = creds[2];

                if (!String.IsNullOrEmpty(pwd))
                {
                    // The text needs a '%'. The part before the first '%' becomes the folder
                    // password, and the part after it, up to any second '%', becomes the CNPJs
                    // password.
                    var pass = pwd.Split('%');

                    refrictedFolderPass = pass[0];
                    refrictedCNPJsPass = pass[1];
                }

                //If login has return downloadcenter return position 3
                try
                {
                    // A missing fourth entry throws IndexOutOfRangeException, which the empty
                    // catch absorbs, so the download center stays off. Only the exact lowercase
                    // text "true" turns it on.
                    string download = creds[3];

                    if (!String.IsNullOrEmpty(download) && download == "true")
                    {
                        downloadCenterActive = true;
                    }
                }
                catch(Exception e)
                {

                }

            }

            string[] credentialsArray = login?.Split(' ');
            // The saved expiration is 59 minutes from now, so a response at 10:00 stores 10:59.
            // The value passes through ToString here and Convert.ToDateTime in Save, both in the
            // current culture.
            DateTime time = DateTime.Now;
            time = time.Add(new TimeSpan(0, 0, 59, 0));
            string saveDateTime = time.ToString();

            // Parts 0 to 4 become userName, companyName, cnpj, domainDB and sessionGuid in that
            // order, so a response with fewer than five parts throws here.
            string[] bannerArray = another.Split(new string[] { "+=+" }, StringSplitOptions.None);

            // The port is always the 27017 default on this path. credentialsArray cannot be null
            // here because login was already checked as non-empty.
            if (credentialsArray != null)
                info.Save(credentialsArray[0], credentialsArray[1], credentialsArray[2], saveDateTime, bannerArray[0], bannerArray[1], bannerArray[2], bannerArray[3], bannerArray[4], refrictedFolderPass, refrictedCNPJsPass, downloadCenterActive, portMongo);


            // Refreshes the tray menu after every non-error response.
            ProcessIconCofre.ProcessIcon.ChangingContextMenu();
        }

        /// <summary>
        /// Loads settings in file config in machine
        /// </summary>
        internal static MyInfo Load()
        {
            // The 'as' cast returns null, rather than throwing, when the file holds an object of
            // another type.
            if (File.Exists(pathConfigure))
                using (FileStream fileStream = new FileStream(pathConfigure, FileMode.Open))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    return binaryFormatter.Deserialize(fileStream) as MyInfo;
                }
            else
            {
                // This instance only supplies the Login type for the check below; a fresh instance
                // is the one shown.
                var loginForm = new Login();

                var exists = false;
                // When a Login form is already open, another login flow is running, so this call
                // returns null instead of stacking a second dialog.
                foreach (Form obj in Application.OpenForms)
                {
                    // Checking same form
                    if (obj.GetType() == loginForm.GetType())
                        exists = true;
                }

                if (!exists)
                {
                    loginForm = new Login();
                    loginForm.ShowDialog();

                    // Create XML, sent XML and Downloads folders the first time
                    if (MyPrefer.FirstTimeExecutation)
                    {

                        if (!Directory.Exists(MyPrefer.XmlPath))
                            Directory.CreateDirectory(MyPrefer.XmlPath);

                        if (!Directory.Exists(MyPrefer.DownloadFolder))
                            Directory.CreateDirectory(MyPrefer.DownloadFolder);

                        if (!Directory.Exists(MyPrefer.XmlPathSended))
                            Directory.CreateDirectory(MyPrefer.XmlPathSended);

                    }

                    // Reads conf.dat once the login has written it. If the user closes the dialog
                    // without logging in, returns null.
                    return File.Exists(pathConfigure) ? info.Load() : null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Coloca todas as informações necessárias em um array[string]
        /// </summary>
        /// <returns></returns>
        public string[] binListCredentials()
        {

            // Returns null when no session is loaded or all three credentials are empty. Reading
            // MyInformation here can trigger the login flow.
            if (info.MyInformation == null)
                return null;

            if (info.MyInformation.awsAccessKeyId == "" && info.MyInformation.awsSecretKey == "" && info.MyInformation.awsToken == "")
                return null;

            // The order is fixed, and callers index into it: access key id, secret key, token,
            // then the expiration as current-culture text.
            string[] myInfoList = {info.MyInformation.awsAccessKeyId,
                                       info.MyInformation.awsSecretKey,
                                       info.MyInformation.awsToken,
                                       info.MyInformation.expiration.ToString()
                                      };

            return myInfoList;
        }

        public static void resetCredentials()
        {
            if (File.Exists(pathConfigure))
                File.Delete(pathConfigure);

            // With the cache cleared, the next MyInformation read runs Load, finds no conf.dat and
            // opens the Login dialog.
            myInformation = null;

            // removes auto proxy
            ProxyConfiguration proxyConfiguration = new ProxyConfiguration();
            proxyConfiguration.CofreWebProxy = null;
        }

        public void clearCredential()
        {
            // The cached MyInformation object is kept, unlike in resetCredentials, so the running
            // process keeps the old session until something clears the cache.
            if (File.Exists(pathConfigure))
                File.Delete(pathConfigure);
        }
    }
}
