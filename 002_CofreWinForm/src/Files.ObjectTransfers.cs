/*
 * Runs uploads and downloads between local paths and S3 or SimpleDB as background tasks, one per
 * table row. Each transfer gets a progress object bound to its row and sends progress events to
 * ProgressChangeHandlerEx. The task body registers its thread in DicCurrentThreadsDownload under
 * the row before transferring. A continuation then calls DownloadCompleted on success or
 * DownloadErrorHandler on a fault, removing the row's entry on some paths.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CofreWinForm.AWSFactory;
using MongoDBHelper.BaseClasses;
using MongoDBHelper.Classes;
using MongoDBHelper.Factory;
using UnmanagedGlobalToolKit;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Models;
using XPTable.Renderers;
using XPTable.Sorting;
using XPTable.Themes.Aero;

namespace CofreWinForm
{
    public partial class Files : Form
    {
        private delegate void GetXpTableCallBack(Table table, Row row);

        private delegate void SetPanelLoadCallback();

        private delegate void GetApresentationCallBack(UnmanagedGlobalToolKit.Apresentation.Apresentation apress);

        /// <summary>
        /// Starts a download for the row, with item.simpleDBOrS3 choosing the call: 1 runs
        /// downloadXml, which also gets xmlPathToSave, and 2 runs downloadFile. Any other value
        /// starts no task, but the two progress calls above have already run. A blank fileFullPath
        /// is built from item.s3FilePath.
        /// </summary>
        public void DownloadObj(DownloadObj item, string fileFullPath = "", string xmlPathToSave = "", int fileThatAlreadyExists = 0)
        {
            GetXpTableProgress(tDemonstrative, item.row, 0);
            GetXpTableProgress(tDemonstrative, item.row, 1);

            AWSHelper.S3.IProgressBar progressBarChange = new AWSHelper.S3.IProgressBar();
            progressBarChange.ProgressChanged += ProgressChangeHandlerEx;
            // The progress object carries the row, so each event from this transfer refers to its
            // own table row.
            progressBarChange.row = item.row;

            if (string.IsNullOrWhiteSpace(fileFullPath))
            {
                fileFullPath = _aws.s3.GenPathToSave(item.s3FilePath);
            }

            if (item.simpleDBOrS3 == 1)
            {
                // When altDef is set, only the extension changes, so "docs/a.xml" becomes
                // "docs/a.html". A path without an extension is kept as it is.
                if (aws.sdb.altDef && System.IO.Path.HasExtension(fileFullPath)) { fileFullPath = System.IO.Path.ChangeExtension(fileFullPath, "html"); }
                Task task1 = Task.Factory.StartNew(() =>
                {
                    // The thread is stored before the transfer starts, so the thread can be found
                    // by its row while it runs. Dictionary.Add throws if the row is already a key,
                    // which faults this task before any transfer.
                    item.thread = Thread.CurrentThread;
                    DicCurrentThreadsDownload.Add(item.row, item.thread);
                    // fileThatAlreadyExists is a by-value parameter captured by the lambda. The
                    // count written through ref here never reaches the caller.
                    AWS.S3Files.downloadXml(fileFullPath, xmlPathToSave, true, ref fileThatAlreadyExists, progressBarChange);
                });
                task1.ContinueWith(task =>
                {
                    // A continuation runs once the task has finished, ending in success,
                    // cancellation or a fault.
                    if (task.Status == TaskStatus.RanToCompletion)
                    {
                        // Sucesso.
                        DownloadCompleted(item);
                        DicCurrentThreadsDownload.Remove(item.row);
                    }
                    else if (task.IsCanceled || task.IsFaulted)
                    {
                        DicCurrentThreadsDownload.Remove(item.row);
                        // Only a fault is reported. A cancelled task just drops its entry.
                        // task.Exception is the AggregateException that wraps what the transfer
                        // threw.
                        if (task.IsFaulted) { DownloadErrorHandler(task.Exception, item); }
                        return;
                    }
                    else
                    {
                        DownloadErrorHandler(task.Exception, item);
                    }
                });


            }
            else if (item.simpleDBOrS3 == 2)
            {
                Task task1 = Task.Factory.StartNew(() =>
                {
                    item.thread = Thread.CurrentThread;
                    DicCurrentThreadsDownload.Add(item.row, item.thread);
                    // Only the local path is passed here, so this path is all that downloadFile
                    // receives from this method.
                    AWS.S3Files.downloadFile(fileFullPath, true, ref fileThatAlreadyExists, progressBarChange, true);
                });
                task1.ContinueWith(task =>
                {
                    if (task.Status == TaskStatus.RanToCompletion)
                    {
                        // Sucesso.
                        DownloadCompleted(item);
                    }
                    else if (task.IsCanceled || task.IsFaulted)
                    {
                        DicCurrentThreadsDownload.Remove(item.row);
                        if (task.IsFaulted) { DownloadErrorHandler(task.Exception, item); }
                        return;
                    }
                    else
                    {
                        DownloadErrorHandler(task.Exception, item);
                    }

                });

            }
        }

        /// <summary>
        /// Downloads a plain S3 object for the row. Blank paths are derived from item.s3FilePath:
        /// the local one by GenPathToSave and the S3 one by GenPathToDownload.
        /// </summary>
        public void DownloadObjS3(DownloadObj item, string s3FullPath = "", string fileFullPath = "")
        {
            AWSHelper.S3.IProgressBar progressBarChange = new AWSHelper.S3.IProgressBar();
            progressBarChange.ProgressChanged += ProgressChangeHandlerEx;
            progressBarChange.row = item.row;

            if (string.IsNullOrWhiteSpace(fileFullPath))
            {
                fileFullPath = _aws.s3.GenPathToSave(item.s3FilePath);
            }
            if (string.IsNullOrWhiteSpace(s3FullPath))
            {
                s3FullPath = _aws.s3.GenPathToDownload(item.s3FilePath);
            }
            // Starts at zero on each call. As a captured local, it gives the ref argument inside
            // the lambda a variable to bind to.
            int fileThatAlreadyExists = 0;

            Task task1 = Task.Factory.StartNew(() =>
            {
                item.thread = Thread.CurrentThread;
                DicCurrentThreadsDownload.Add(item.row, item.thread);
                AWS.S3Files.downloadFile(fileFullPath, true, ref fileThatAlreadyExists, progressBarChange, true);
            });
            task1.ContinueWith(task =>
            {
                if (task.Status == TaskStatus.RanToCompletion)
                {
                    // Sucesso.
                    DownloadCompleted(item);
                }
                else if (task.IsCanceled || task.IsFaulted)
                {
                    DicCurrentThreadsDownload.Remove(item.row);
                    if (task.IsFaulted) { DownloadErrorHandler(task.Exception, item); }
                    return;
                }
                else
                {
                    DownloadErrorHandler(task.Exception, item);
                }
            });
        }

        /// <summary>
        /// Uploads a local file for the row. A blank local path falls back to item.pathOfFile, and
        /// a blank S3 path to item.s3FilePath.
        /// </summary>
        public void UploadObj(DownloadObj item, string s3FullPath = "", string fileFullPath = "")
        {
            AWSHelper.S3.IProgressBar progressBarChange = new AWSHelper.S3.IProgressBar();
            progressBarChange.row = item.row;
            // The row is set before the handler is attached, so any event already refers to this
            // row.
            progressBarChange.ProgressChanged += ProgressChangeHandlerEx;
            if (string.IsNullOrWhiteSpace(fileFullPath))
            {
                fileFullPath = item.pathOfFile;
            }
            if (string.IsNullOrWhiteSpace(s3FullPath))
            {
                s3FullPath = item.s3FilePath;
            }

            Task task = Task.Factory.StartNew(() =>
            {
                item.thread = Thread.CurrentThread;
                DicCurrentThreadsDownload.Add(item.row, item.thread);
                // The upload takes the resolved local path and S3 path together with the row's
                // progress object.
                AWS.S3Files.UploadFile(fileFullPath, s3FullPath, progressBarChange, true);
            });
            task.ContinueWith(task1 =>
            {
                if (task1.Status == TaskStatus.RanToCompletion)
                {
                    // Sucesso.
                    DownloadCompleted(item);
                    // On success the entry is removed before refreshS3Files runs, after
                    // DownloadCompleted has handled the row.
                    DicCurrentThreadsDownload.Remove(item.row);
                    refreshS3Files();
                }
                else if (task1.IsCanceled || task1.IsFaulted)
                {
                    DicCurrentThreadsDownload.Remove(item.row);
                    // As with downloads, a cancelled upload only drops its thread entry. A faulted
                    // one is also passed to DownloadErrorHandler.
                    if (task1.IsFaulted) { DownloadErrorHandler(task1.Exception, item); }
                    return;
                }
                else
                {
                    DownloadErrorHandler(task1.Exception, item);
                }

            });
        }
    }
}
