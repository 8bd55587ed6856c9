/*
 * Downloads S3 objects in parallel into a per-request temp folder, zips that folder and hands back
 * a handler link carrying the zip's random token. There are two paths. DownloadingFiles walks a
 * fixed key list on the calling thread, keeping about 50 tasks in flight, then zips and redirects.
 * The XML path takes [subfolder, key] pairs queued through AddXmlKey. DownloadingXmls starts a
 * 2-second dispatcher, a 2-second progress reporter and a 15-minute timeout that drain that queue.
 * Both paths share simultaneousDownloads, changed only through Interlocked, along with
 * errorDownloads and errorKeys. The caller must set downloadXmlFineshed once all keys are queued,
 * or the XML path never zips.
 */
using AWSHelper.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Logic.Infrastructure;
using Amazon.S3;
using Logic.Logging;
using Logic.Utils;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using Ionic.Zip;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Timers;
using AWSHelper;

namespace Logic.Amazon
{
    public class Downloading
    {
        /// <summary>
        /// Created lazily by EventProgress, so the progress tick always sends a non-null instance.
        /// </summary>
        private EventArgsProgress eventProgress;

        public EventArgsProgress EventProgress
        {
            get
            {
                if (eventProgress == null)
                {
                    eventProgress = new EventArgsProgress();
                }

                return eventProgress;
            }
            set
            {
                eventProgress = value;
            }
        }
        public delegate void ProgressHandler(object sender,  EventArgsProgress e);
        /// <summary>
        /// Raised from timerProgress every 2 seconds, and only while a handler is attached.
        /// </summary>
        public event ProgressHandler ProgressBarChange;

        /// <summary>
        /// Each Downloading keeps its own factory, set by its constructor.
        /// </summary>
        private IAWSnMongoDBFactory AWSFactory;
        /// <summary>
        /// Written by timer threads and polled by the caller, hence volatile; it stays empty until
        /// the zip has been written.
        /// </summary>
        public volatile string linkDownloadXml = string.Empty;
        /// <summary>
        /// Set by the caller, not by this class, to say that no more XML keys will be queued.
        /// </summary>
        public volatile bool downloadXmlFineshed = false;
        public volatile bool zippingFineshed;


        /// <summary>
        /// Random 8-character token, for example "ab12cd34": it names the temp folder, the zip
        /// ("ab12cd34.zip") and the handler query.
        /// </summary>
        private string zipFileName;
        /// <summary>
        /// Semicolon-separated list of keys whose download threw an AmazonS3Exception, logged once
        /// before zipping.
        /// </summary>
        private string errorKeys = string.Empty;
        /// <summary>
        /// Counts tasks started but not yet finished; the zip is built only when it is 0.
        /// </summary>
        private int simultaneousDownloads = 0;
        private int errorDownloads;
        private List<string> s3Keys;
        /// <summary>
        /// Each entry is [subfolder, S3 key]; access from add and remove paths is guarded by
        /// locking the list itself.
        /// </summary>
        private List<string[]> s3XmlKeys = new List<string[]>();

        private string ZipFileName
        {
            get { return zipFileName + ".zip"; }
            set { zipFileName = value; }
        }
        private string ZipToDownload
        {
            get
            {
                return ConfigurationManager.AppSettings["tempZipDownload"] + ZipFileName;
            }
        }
        private string FolderToSaveFiles
        {
            get
            {
                // For example tempS3FilesDownload + cnpj + "\" + "ab12cd34"; every download for
                // this instance lands under this folder.
                return ConfigurationManager.AppSettings["tempS3FilesDownload"] + AWSFactory.S3Files.cnpj + "\\" + zipFileName;
            }
        }
        private List<string> S3Keys
        {
            get { return s3Keys; }
            set { s3Keys = value; }
        }
        private List<string[]> S3XmlKeys
        {
            get { return s3XmlKeys; }
            set { s3XmlKeys = value; }
        }

        //query string returned by handler.
        private string UrlWithQuery
        {
            get
            {
                // Uses zipFileName without ".zip", so the token is the bare 8 characters.
                return "/Handler/DownloadFile.ashx?token=" + zipFileName;
            }
        }

        private System.Timers.Timer timerDownloadXmls = new System.Timers.Timer();
        /// <summary>
        /// Timeout guard: when it fires, timeOut makes the dispatcher stop all timers and skip
        /// zipping.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(900000); // Set up the timer for 15 minutes
        private System.Timers.Timer timerProgress = new System.Timers.Timer(2000); //2 secounds

        /// <summary>
        /// Starts the XML path; keys may be added before or after this call, and each call attaches
        /// the handlers again.
        /// </summary>
        public void DownloadingXmls()
        {
            timerDownloadXmls.Interval = 2000;
            timerDownloadXmls.Elapsed += new ElapsedEventHandler(DownloadTimeCallBack);
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Enabled = true;
            timerProgress.Elapsed += new ElapsedEventHandler(timerProgress_Elapsed);
            timerProgress.Enabled = true;
            timerDownloadXmls.Enabled = true;
        }

        public bool timeOut { get; set; }   //Timeout 15 Min

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timeOut = true;
        }

        private void timerProgress_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (ProgressBarChange != null)
            {
                EventProgress.LeftToDownload = S3XmlKeys.Count;
                // Zipping is reported once the queue is empty and no task is in flight, which is
                // the same state in which the dispatcher starts the zip.
                EventProgress.Zipping = S3XmlKeys.Count == 0 && simultaneousDownloads == 0 ? true : false;
                ProgressBarChange(this, eventProgress);
            }
        }

        public void DownloadTimeCallBack(object sender, ElapsedEventArgs e)
        {
            if (!timeOut)
            {
                // Keeps at most about 300 XML downloads running: with 120 in flight, up to 180
                // queued pairs are started on this tick.
                if (simultaneousDownloads <= 300)
                {
                    var downloadNumbers = 300 - simultaneousDownloads; //Calculate how many simulatenous downloads you can do at the time
                    for (var dwIndx = 0; dwIndx < downloadNumbers; dwIndx++)
                    {
                        if (S3XmlKeys.Count > 0)
                        {
                            DownloadXmlsFromS3();
                            Thread.Sleep(1);
                        }
                    }
                }
                // An empty queue alone is not enough, because more keys may still arrive; the
                // caller's downloadXmlFineshed flag is also required.
                if (S3XmlKeys.Count == 0 && simultaneousDownloads == 0 && downloadXmlFineshed)
                {
                    // Timers are stopped before the zip is built, so later ticks stop dispatching
                    // and re-checking.
                    timerDownloadXmls.Enabled = false;
                    timerProgress.Enabled = false;
                    timer.Enabled = false;
                    IoC.Resolve<ILogService>().InsertLog(LogTypeEnum.GeneralMeaning, "Enter in Download", null);
                    if (errorDownloads > 0)
                    {
                        IoC.Resolve<ILogService>().InsertLog(LogTypeEnum.ErrorInDownload, string.Format("Error: {0} was not found. The Following Keys was not find in S3: {1}", errorDownloads, errorKeys), null);
                    }                        
                    ZippingFiles();
                    // The link is published before zippingFineshed, so a caller that sees the flag
                    // also sees the link.
                    linkDownloadXml = UrlWithQuery;
                    zippingFineshed = true;
                }
            }
            else
            {
                // On timeout nothing is zipped and linkDownloadXml stays empty.
                timerDownloadXmls.Enabled = false;
                timerProgress.Enabled = false;
                timer.Enabled = false;
            }
        }
            #region Constructors
            /// <summary>
            /// Constructor for the DownloadingFiles path, which needs the full key list.
            /// </summary>
            public Downloading(List<string> s3Keyspass, IAWSnMongoDBFactory awsFactory)
        {
            timeOut = false;
            this.zippingFineshed = false;
            AWSFactory = awsFactory;
            S3Keys = s3Keyspass;
            this.ZipFileName = Common.RandomString(8);
        }

        /// <summary>
        /// Leaves S3Keys null, so this instance serves the queued XML path.
        /// </summary>
        public Downloading(IAWSnMongoDBFactory awsFactory)
        {
            AWSFactory = awsFactory;
            this.ZipFileName = Common.RandomString(8);
        }
        #endregion Constructors

        #region download methods

        /// <summary>
        /// Runs on the calling request thread; the single-argument Response.Redirect in DownloadZip
        /// ends the response, and that is what leaves this loop.
        /// </summary>
        public void DownloadingFiles(bool downloadSingleFile)
        {
            var keyIndx = 0;    //Key Number
            bool totalCount;
            while (true)
            {
                // With 3 keys, totalCount is true at index 2 and finishDownloading at index 3.
                totalCount = keyIndx == (S3Keys.Count - 1); //Shows the last file
                bool finishDownloading = keyIndx == S3Keys.Count;
                //Simultaneous download always insure keyindex is less than S3Keys.Count.
                if (!finishDownloading && simultaneousDownloads <= 50)
                {
                    // DownloadFromS3 increments simultaneousDownloads before it returns, so the
                    // zero check below already counts the download just started.
                    DownloadFromS3(keyIndx, downloadSingleFile);  //S3-engine, or S3-files
                    keyIndx++;
                }
                //totalCount shows the last file in the Key List. finishDownloading = true, indicates download is done.
                if (totalCount || finishDownloading)
                {
                    //all files are done downloading. simultaneousDownloads == 0 indicates no other ongoing process.
                    if (simultaneousDownloads == 0)
                    {
                        if (errorDownloads > 0)
                        {
                            IoC.Resolve<ILogService>().InsertLog(LogTypeEnum.ErrorInDownload, string.Format("Error: {0} was not found. The Following Keys was not find in S3: {1}", errorDownloads, errorKeys), null);
                        }
                        ZippingFiles();
                        DownloadZip();
                    }
                }

                //Do not stress the server. Give milliseconds break.
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Download and save file from S3.
        /// </summary>
        /// <param name="indxCounting">Key Number</param>
        private void DownloadFromS3(int indxCounting, bool downloadSingleFile)
        {
            // Returns before incrementing, so the counter stays balanced; the caller's index still
            // advances.
            if (timeOut)
            {
                //Stop the threads.
                return;
            }
            var s3Key = this.S3Keys[indxCounting];
            //Increment simultaneousDownloads by one
            Interlocked.Increment(ref simultaneousDownloads);
            //Important: Strip the S3 path to only include client file path in S3.
            //If this method is passed s3Key containing: Company/B2C/Client/2005-xdhd. It will return: 2005-xdhd/.
            //This way, Zipfilename will be 2005-xdhd.zip
            s3Key = s3Key.Replace(AWSFactory.S3Files.PreKey, string.Empty);
            s3Key = s3Key.Replace(AWSFactory.S3Files.ClientFolderName, string.Empty);
            //For Client access files, additional stripping is needed to match the target file.
            if (!string.IsNullOrEmpty(AWSFactory.S3Files.RestrictFilePath))
            {
                // Takes the last segment of ClientFolderName after dropping its final character
                // (for "A/Client/" this is "Client"). If the key starts with that segment it is
                // removed, so "Client/2017/1166922.zip" becomes "2017/1166922.zip".
                if (AWSFactory.S3Files.ClientFolderName.Remove(AWSFactory.S3Files.ClientFolderName.Length - 1).Split('/').Last()
                    == s3Key.Split('/').First())
                {
                    //At this point Key <= 1166922.zip becomes 2017 So, subsequently Entire path is removed. Leaving only the: Folder Name eg (2017, 2016, 2015)
                    var folderPath = s3Key.Split('/')[0] + "/";
                    s3Key = s3Key.Substring(folderPath.Length, (s3Key.Length - folderPath.Length));
                }
            }
            // Progress adapter handed to the S3Files download calls.
            IProgressBar progressBar = new ProgressBarChange(this);
            //Keep track of files downloaded.
            var numOfFiles = 0;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The request key is rebuilt from ClientFolderName plus the stripped key, so
                    // PreKey is not put back.
                    string fullKey = AWSFactory.S3Files.ClientFolderName + s3Key;
                    if (downloadSingleFile)
                    {
                        AWSFactory.S3Files.downloadSingleFile(fullKey, FolderToSaveFiles, true, out numOfFiles, progressBar);
                    }
                    else
                    {
                        AWSFactory.S3Files.downloadFile(fullKey, FolderToSaveFiles, true, out numOfFiles, progressBar);
                    }
                }
                catch (Exception ex)
                {
                    // Only S3 errors are counted and listed; any other exception ends the task
                    // without a record.
                    if (ex is AmazonS3Exception)
                    {
                        AmazonS3Exception awsEx = (AmazonS3Exception)ex;
                        errorKeys += AWSFactory.S3Files.ClientFolderName + s3Key + ";";
                        Interlocked.Increment(ref errorDownloads);
                    }
                }
                finally
                {
                    // Runs on every outcome, so each increment above is matched by one decrement.
                    Interlocked.Decrement(ref simultaneousDownloads);
                }
            });
        }

        /// <summary>
        /// Takes the oldest queued pair and downloads it on a background task.
        /// </summary>
        public void DownloadXmlsFromS3()
        {
            try
            {
                if (timeOut)
                {
                    //Stop the threads. Increment was not called. so no need to Decrement.
                    return;
                }
                 //Increment SimultaneousDownloads by one.
                Interlocked.Increment(ref simultaneousDownloads);
                //Get Frist Xml Key name
                var s3Key = S3XmlKeys.ElementAt(0);
                lock (S3XmlKeys)
                {
                    S3XmlKeys.Remove(s3Key);
                }
                //Create and organize folder subfolders
                var pathToSave = FolderToSaveFiles + "\\" + s3Key[0] ;
                //Keep track of files downloaded.
                var numExistOfFiles = 0;
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        AWSFactory.S3Files.downloadXml(s3Key[1], pathToSave, true, out numExistOfFiles, false, null);
                    }                        
                    catch(Exception ex)
                    {
                        if (ex is AmazonS3Exception)
                        {
                            AmazonS3Exception awsEx = (AmazonS3Exception)ex;
                            errorKeys += s3Key[1] + ";";
                            Interlocked.Increment(ref errorDownloads);
                        }
                        
                    }
                    finally
                    {
                        Interlocked.Decrement(ref simultaneousDownloads);
                    }
                });
            }
            catch (Exception)
            {
                // Reached when the queue is empty at ElementAt(0), which happens after the
                // increment, so it is undone here.
                Interlocked.Decrement(ref simultaneousDownloads);
            }
        }

        public void AddXmlKey(List<string[]> keysToAdd)
        {
            for (var indxKey = 0; indxKey < keysToAdd.Count; indxKey++)
            {
                if (timeOut)
                {
                    //Stop the threads. Increment was not called. so no need to Decrement.
                    return;
                }
                // A queue of more than 50000 pairs sets timeOut, which stops the dispatcher and
                // refuses later adds; the pair being processed is still added.
                if (this.S3XmlKeys.Count > 50000)
                {
                    timeOut = true;
                }
                var keyToAdd = keysToAdd.ElementAt(indxKey);
                lock (S3XmlKeys)
                {
                    S3XmlKeys.Add(keyToAdd);
                }
            }
        }
        /// <summary>
        /// Queues one pair as [key, value], so key is the local subfolder and value is the S3 key.
        /// </summary>
        public void AddXmlKey(string key, string value)
        {
            if (timeOut)
            {
                //Stop the threads. Increment was not called. so no need to Decrement.
                return;
            }
            if (this.S3XmlKeys.Count > 50000)
            {
                timeOut = true;
            }
            lock (S3XmlKeys)
            {
                S3XmlKeys.Add(new string[] { key, value });
            }
        }
        private void ZippingFiles()
        {
            //Zipping
            using (ZipFile zip = new ZipFile(ZipToDownload))
            {
                // Creating the folder first lets AddDirectory succeed even when nothing was
                // downloaded, which yields an empty zip.
                Directory.CreateDirectory(FolderToSaveFiles);
                // An empty directory path in the archive puts the folder's contents at the zip
                // root.
                zip.AddDirectory(FolderToSaveFiles, string.Empty);
                zip.Save();
            }

            //Delete files
            try
            {
                // Removes the downloaded files once zipped; IOException is only logged, and any
                // other exception propagates to the caller.
                Directory.Delete(FolderToSaveFiles, true);
            }
            catch (IOException ex)
            {
                IoC.Resolve<ILogService>().InsertLog(LogTypeEnum.ErrorInDownload, "Error in Download.cs ZippingFiles(): " + ex.Message, ex);
            }

        }

        private void DownloadZip()
        {
            //Return file.
            HttpContext.Current.Response.Redirect("~" + UrlWithQuery);
        }
        #endregion download methods
    }


    /// <summary>
    /// Progress payload: the number of queued XML pairs and whether zipping has started.
    /// </summary>
    public class EventArgsProgress : EventArgs
    {
        #region members
        public int LeftToDownload;
        public bool Zipping;
        #endregion members
    }

    /// <summary>
    /// Adapter handed to the S3Files download calls, holding the Downloading that started them.
    /// </summary>
    public class ProgressBarChange : IProgressBar
    {
        private Downloading downloading;
        public Downloading Downloading { get => downloading; set => downloading = value; }

        public ProgressBarChange(Downloading download)
        {
            Downloading = download;
        }

        public void response_WriteObjectProgressEvent(object sender, WriteObjectProgressArgs e)
        {
            int count = e.PercentDone;
        }

        public void request_UploadProgressEvent(object sender, UploadProgressArgs e)
        {
            int count = e.PercentDone;
        }
    }

    /// <summary>
    /// Display model for one S3 entry, with every value kept as a string.
    /// </summary>
    public class S3FileToList
    {
        public string Name { get; set; }
        public string Size { get; set; }
        public string LastModified { get; set; }
        public string S3Key { get; set; }
        public string FolderOrFile { get; set; }
        public string FullName { get; set; }
        public string Link { get; set; }
        public string ClassFolderOrFile { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Display model for a folder: a name and a link.
    /// </summary>
    public class SimpleDBFoldersToList
    {
        public string Name { get; set; }
        public string Link { get; set; }
    }


}
