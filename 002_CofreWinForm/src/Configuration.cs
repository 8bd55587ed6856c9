/*
 * Loads the user's folder, start-up and proxy preferences into the form, checks them and saves
 * them back. It also shows the upload queue's counts and file size, plus searchable lists of
 * queued XMLs and log entries. Saving validates the folders, writes the preferences, points the
 * XML watcher at the send folders and clears the cached proxy. The queue and log buttons call
 * LogHelper.Binning or SqLiteHelper and then refresh the status labels or grids.
 */
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using static CofreWinForm.Data.info;

namespace CofreWinForm
{
    /// <summary>
    /// Preferences screen (folders, start with the system, proxy) with the upload queue's status
    /// and the log. In the simplified upload interface it is the program's only window.
    /// </summary>
    public partial class Configuration : Form
    {
        /// <summary>
        /// Folder where the screens save what the user downloads.
        /// </summary>
        public static string ExportDefaultPath
        {
            get { return MyPrefer.DownloadFolder; }
        }

        public Configuration()
        {
            InitializeComponent();
            Text = MessageCenter.MessageSettings;
            lblXmlPath.Text = MessageCenter.MessageFolderSendXml;
            tabUpload.Text = MessageCenter.MessageStatusUploadName;
        }

        private void Configuration_Load(object sender, EventArgs e)
        {
            var prefer = MyPrefer;
            txtXmlPath.Text = prefer.XmlPath;
            txtXmlPath2.Text = prefer.XmlPath2;
            txtDownloadFolder.Text = prefer.DownloadFolder;
            txtXmlPathSended.Text = prefer.XmlPathSended;
            cbRemoveFileSended.Checked = prefer.RemoveFileSended;
            groupKeptFolder.Visible = MyPreferences.KeptFolderOptMarked;
            txtFoldersRoboCopy.Text = MyPreferences.FoldersPathRoboCopy;
            cbIniciateWithTheSystem.Checked = prefer.IniciateWithTheSystem;
            cbSimplifiedUploadInterface.Checked = MyPreferences.SimplifiedUploadInterface;

            // ProxyOption 0 means no proxy and 2 means manual. Any other stored value, including
            // 1, selects the system proxy, and btnSave_Click writes the choice back as 0, 2 or 1.
            rbNoProxy.Checked = prefer.ProxyOption == 0;
            rbManualProxy.Checked = prefer.ProxyOption == 2;
            rbSystemProxy.Checked = !rbNoProxy.Checked && !rbManualProxy.Checked;
            txtProxyAdress.Text = prefer.ProxyAdress;
            txtProxyPort.Text = prefer.ProxyPort;
            txtProxyUser.Text = prefer.ProxyUser;
            txtProxyPassword.Text = prefer.ProxyPassword;

            // Both search ranges start seven days before today; the pickers for the end of each
            // range are not set here.
            dtpXmlFrom.Value = dtpLogFrom.Value = DateTime.Today.AddDays(-7);
            LoadingUploadStatus();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The checks run in order, and the first failure shows its message and returns before
            // anything is saved. Each folder must exist, and then the send folder must differ from
            // both the sent folder and the download folder.
            var folders = new List<string> { txtXmlPath.Text, txtDownloadFolder.Text, txtXmlPathSended.Text };
            // The second folder to send from is optional.
            if (!string.IsNullOrEmpty(txtXmlPath2.Text))
                folders.Add(txtXmlPath2.Text);
            foreach (var folder in folders)
            {
                if (!Directory.Exists(folder))
                {
                    MessageBox.Show(string.Format(MessageCenter.MessageErroSaveDirectory, folder));
                    return;
                }
            }
            if (SameFolder(txtXmlPath.Text, txtXmlPathSended.Text))
            {
                MessageBox.Show(MessageCenter.MessageErrorSaveFolder);
                return;
            }
            if (SameFolder(txtXmlPath.Text, txtDownloadFolder.Text))
            {
                MessageBox.Show(MessageCenter.MessageErrorDifferentFolderCloud);
                return;
            }

            var prefer = MyPrefer;
            prefer.XmlPath = txtXmlPath.Text;
            prefer.XmlPath2 = txtXmlPath2.Text;
            prefer.DownloadFolder = txtDownloadFolder.Text;
            prefer.XmlPathSended = txtXmlPathSended.Text;
            prefer.RemoveFileSended = cbRemoveFileSended.Checked;
            prefer.ProxyOption = rbNoProxy.Checked ? 0 : rbManualProxy.Checked ? 2 : 1;
            prefer.ProxyAdress = txtProxyAdress.Text;
            prefer.ProxyPort = txtProxyPort.Text;
            prefer.ProxyUser = txtProxyUser.Text;
            prefer.ProxyPassword = txtProxyPassword.Text;
            MyPreferences.Save(prefer);
            // Points XMLWatcher.XmlWatcher at the two send folders just saved; the second may be
            // empty.
            XMLWatcher.XmlWatcher.WatchingOnly(prefer.XmlPath, prefer.XmlPath2);

            MyPreferences.FoldersPathRoboCopy = txtFoldersRoboCopy.Text;
            prefer.IniciateWithTheSystem = cbIniciateWithTheSystem.Checked;
            MyPreferences.SimplifiedUploadInterface = cbSimplifiedUploadInterface.Checked;
            // The proxy is built again from the new preferences on its next use.
            new ProxyConfiguration().CofreWebProxy = null;

            MessageBox.Show(MessageCenter.MessageSaveSuccess);
        }

        /// <summary>
        /// Compares full paths with trailing separators trimmed and case ignored, so "C:\Xml\" and
        /// "c:\xml" count as the same folder. Relative paths are resolved against the current
        /// directory. It is called only after every folder has passed Directory.Exists, so no empty
        /// path reaches GetFullPath.
        /// </summary>
        private static bool SameFolder(string first, string second)
        {
            return string.Equals(Path.GetFullPath(first).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(second).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        private void btnChooseFolder_Click(object sender, EventArgs e)
        {
            // Each folder button carries in Tag the text box it fills, so one handler serves them
            // all. The dialog opens at the box's current path, and the box changes only on OK.
            var textBox = (TextBox)((Button)sender).Tag;
            using (var dialog = new FolderBrowserDialog { SelectedPath = textBox.Text })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    textBox.Text = dialog.SelectedPath;
            }
        }

        private void rbProxy_CheckedChanged(object sender, EventArgs e)
        {
            // The manual proxy fields can be edited only while the manual option is checked.
            groupManualProxy.Enabled = rbManualProxy.Checked;
        }

        /// <summary>
        /// Counts of the upload queue (file.db) and the size of its file.
        /// </summary>
        private void LoadingUploadStatus()
        {
            // The false and true arguments give the pending and sent counts. This runs on load and
            // after each clean or removal, so the labels match the queue.
            lblPending.Text = "Aguardando envio: " + LogHelper.Binning.CountListXmlUpload(false);
            lblSent.Text = "Enviados: " + LogHelper.Binning.CountListXmlUpload(true);
            lblSize.Text = "Tamanho: " + SqLiteHelper.SizeCofreFile();
        }

        private void btnSearchXml_Click(object sender, EventArgs e)
        {
            gridXml.DataSource = LogHelper.Binning.ListingXml(dtpXmlFrom.Value, dtpXmlTo.Value, txtSearchXml.Text);
        }

        private void btnCleanSent_Click(object sender, EventArgs e)
        {
            // Passes the whole days chosen in numDaysToKeep, with the cast dropping any decimal
            // part, then reloads the counts and size.
            SqLiteHelper.CleanAndShrinkFileTable((int)numDaysToKeep.Value);
            LoadingUploadStatus();
        }

        private void btnRemoveAllFiles_Click(object sender, EventArgs e)
        {
            // Nothing is removed unless the user answers Yes.
            if (MessageBox.Show(MessageCenter.MessageQuestionDeleteItemSlected, MessageCenter.MessageDelete, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

            LogHelper.Binning.RemovingAllFiles();
            // The grid is emptied because the rows it showed were just removed.
            gridXml.DataSource = null;
            LoadingUploadStatus();
        }

        private void btnSearchLog_Click(object sender, EventArgs e)
        {
            gridLog.DataSource = LogHelper.Binning.ListingLog(dtpLogFrom.Value, dtpLogTo.Value, txtSearchLog.Text);
        }

        private void btnRemoveAllLog_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(MessageCenter.MessageQuestionDeleteItemSlected, MessageCenter.MessageDelete, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

            LogHelper.Binning.RemovingAllLog();
            gridLog.DataSource = null;
        }
    }
}
