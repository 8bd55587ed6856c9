using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using XmlLib;
using XmlLib.Helper;
using static CofreWinForm.Data.info;

namespace CofreWinForm.XMLWatcher
{
    /// <summary>
    /// Watches a folder (the preferences' XmlPath unless another is given) and puts every XML
    /// file that arrives in the upload queue (file.db); the upload thread sends it later. A
    /// queued file is moved to the sent folder, or deleted when the preferences say so.
    /// </summary>
    public class XmlWatcher
    {
        /// <summary>
        /// Keeps every started watcher alive for the life of the program.
        /// </summary>
        private static readonly List<FileSystemWatcher> Watchers = new List<FileSystemWatcher>();

        private readonly string path;

        public XmlWatcher() : this(MyPrefer.XmlPath)
        {
        }

        public XmlWatcher(string path)
        {
            // The preferences write their paths with backslashes, which Mono's folder watcher
            // takes literally: it is given the platform's separator.
            this.path = path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Queues each XML created or renamed into the folder from now on, and, in the
        /// background, those already there.
        /// </summary>
        public void RunSearch()
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            var watcher = new FileSystemWatcher(path);
            watcher.Created += OnChanged;
            watcher.Renamed += OnChanged;
            watcher.EnableRaisingEvents = true;
            lock (Watchers)
                Watchers.Add(watcher);

            Task.Factory.StartNew(() =>
            {
                foreach (var file in Directory.GetFiles(path))
                {
                    OnChanged(this, new FileSystemEventArgs(WatcherChangeTypes.Created, path, Path.GetFileName(file)));
                }
            });
        }

        /// <summary>
        /// After the preferences are saved: the folders no longer chosen stop being watched, and
        /// the chosen ones not watched yet start (an empty path is no folder).
        /// </summary>
        public static void WatchingOnly(params string[] paths)
        {
            var chosen = paths.Where(i => !string.IsNullOrEmpty(i)).Select(i => new XmlWatcher(i)).ToList();
            lock (Watchers)
            {
                foreach (var watcher in Watchers.Where(w => !chosen.Any(c => c.path == w.Path)).ToList())
                {
                    watcher.Dispose();
                    Watchers.Remove(watcher);
                }
                chosen.RemoveAll(c => Watchers.Any(w => w.Path == c.path));
            }
            chosen.ForEach(c => c.RunSearch());
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            if (!string.Equals(Path.GetExtension(e.FullPath), ".xml", StringComparison.OrdinalIgnoreCase))
                return;

            try
            {
                SendingTheXMLToDataBase(e.FullPath, false, false, null);
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog(MessageCenter.MessageSendXmlToBase + ex.Message, ex, LogEnumType.SQLiteError);
            }
        }

        /// <summary>
        /// Queues one XML. xmlSource is the text when the caller already has it (the download
        /// centre); otherwise the file is read. With keepFile the file stays where it is.
        /// Returns true once the XML is in the queue.
        /// </summary>
        public bool SendingTheXMLToDataBase(string filePath, bool xmlSourceGiven, bool keepFile, string xmlSource)
        {
            if (!xmlSourceGiven)
            {
                xmlSource = ReadWhenComplete(filePath);
                if (xmlSource == null)
                    return false;
            }

            // The access key when the XML is a document XmlLib reads; otherwise the file name,
            // and the service answers on the content.
            string xmlKey = Path.GetFileNameWithoutExtension(filePath);
            if (XmlHelper.IsXmlValid(xmlSource, out _, out IXmlMongoDB xmlMongo, out _) && !string.IsNullOrEmpty(xmlMongo.XmlKey))
                xmlKey = xmlMongo.XmlKey;

            if (!LogHelper.Binning.InsertXmlFile(filePath, xmlKey, xmlSource))
                return false;

            if (!keepFile)
                RemoveFromFolder(filePath);

            return true;
        }

        /// <summary>
        /// A file still being copied into the folder grows or cannot be opened yet: it is read
        /// once its size holds for half a second, trying for 10 seconds.
        /// </summary>
        private static string ReadWhenComplete(string filePath)
        {
            for (var attempt = 0; attempt < 20; attempt++)
            {
                try
                {
                    var length = new FileInfo(filePath).Length;
                    Thread.Sleep(500);
                    if (length != new FileInfo(filePath).Length)
                        continue;

                    using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    using (var reader = new StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
                catch (FileNotFoundException)
                {
                    return null;
                }
                catch (IOException)
                {
                    Thread.Sleep(500);
                }
            }
            return null;
        }

        private static void RemoveFromFolder(string filePath)
        {
            if (MyPrefer.RemoveFileSended)
            {
                File.Delete(filePath);
                return;
            }

            var sentPath = Path.Combine(MyPrefer.XmlPathSended, Path.GetFileName(filePath));
            if (File.Exists(sentPath))
            {
                try
                {
                    File.Copy(filePath, sentPath, true);
                    File.Delete(filePath);
                }
                catch (Exception ex)
                {
                    LogHelper.InsertExpectionLog(MessageCenter.MessageErrorSaveFile + ex.Message, ex, LogEnumType.ErrorGeneral);
                }
                return;
            }

            try
            {
                Directory.CreateDirectory(MyPrefer.XmlPathSended);
                File.Move(filePath, sentPath);
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog(MessageCenter.MessageErrorSaveFile2 + ex.Message, ex, LogEnumType.ErrorGeneral);
            }
        }
    }
}
