/*
 * Drives the Configuration form from the test thread. Opening creates and shows it on the UI
 * thread, Saving applies changes through Invoke and clicks Save through BeginInvoke, then waits
 * for the message box, and Closing closes it. Private controls are reached by name through Field.
 * Saved preferences, read back through info.MyPrefer and MyPreferences, are shared with other
 * tests, so each test restores them in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using Microsoft.Win32;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// The Configuration screen: preferences saved, and the upload queue and log it shows.
    /// </summary>
    public class ConfigurationTests
    {
        public ConfigurationTests()
        {
            Prepare();
        }

        internal static Configuration Opening()
        {
            return OnUiThread(() =>
            {
                // Built inside OnUiThread, so the form belongs to the UI thread and must be
                // touched through Invoke from then on.
                var form = new Configuration();
                form.Show();
                return form;
            });
        }

        /// <summary>
        /// Closes the screen, and the folders a save started watching are left: the program that
        /// other tests start in a process of its own watches the same folders.
        /// </summary>
        internal static void Closing(Configuration form)
        {
            // Close must run on the form's own thread; the wait then confirms the form has left
            // the open forms.
            form.Invoke(new MethodInvoker(form.Close));
            WaitFor(() => !OpenForms().Contains(form));
            XMLWatcher.XmlWatcher.WatchingOnly();
        }

        internal static string Saving(Configuration form, Action<Configuration> change)
        {
            // Invoke is synchronous, so every change is applied before the click below runs.
            form.Invoke(new MethodInvoker(() => change(form)));
            // BeginInvoke, not Invoke: the click opens a modal message box, and Invoke would block
            // until it closed, so WaitForMessageBox could never return its text.
            form.BeginInvoke(new MethodInvoker(() => Field<Button>(form, "btnSave").PerformClick()));
            return WaitForMessageBox();
        }

        [Fact]
        public void SavesPreferencesAndShowsQueueCountsAndLog()
        {
            // Three files queued and one of them marked by UpdateXml give the two pending and one
            // sent asserted below.
            LogHelper.Binning.RemovingAllFiles();
            LogHelper.Binning.InsertXmlFile("/xml/a.xml", "A", "<a/>");
            LogHelper.Binning.InsertXmlFile("/xml/b.xml", "B", "<b/>");
            LogHelper.Binning.InsertXmlFile("/xml/c.xml", "C", "<c/>");
            LogHelper.Binning.UpdateXml("/xml/c.xml");
            // Unique folder names keep repeated runs from reusing an earlier folder.
            var second = Folder("second-" + Guid.NewGuid().ToString("N"));
            var roboCopy = Folder("robocopy-" + Guid.NewGuid().ToString("N"));

            var form = Opening();
            try
            {
                Assert.Equal("Aguardando envio: 2", Field<Label>(form, "lblPending").Text);
                Assert.Equal("Enviados: 1", Field<Label>(form, "lblSent").Text);

                form.Invoke(new MethodInvoker(() =>
                {
                    Field<TabControl>(form, "tabControl").SelectedTab = Field<TabPage>(form, "tabLog");
                    Field<Button>(form, "btnSearchLog").PerformClick();
                }));
                // Safe to read here because the Invoke that ran the search has already returned.
                var log = (System.Data.DataTable)Field<DataGridView>(form, "gridLog").DataSource;
                Assert.Contains(log.Rows.Cast<System.Data.DataRow>(), r => ((string)r["message"]).Contains("/xml/c.xml"));
                // Status de Upload's default period ends today, and the files queued today are listed.
                form.Invoke(new MethodInvoker(() =>
                {
                    Field<TabControl>(form, "tabControl").SelectedTab = Field<TabPage>(form, "tabUpload");
                    Field<Button>(form, "btnSearchXml").PerformClick();
                }));
                var queued = (System.Data.DataTable)Field<DataGridView>(form, "gridXml").DataSource;
                // Sorted before comparing, because the grid's row order is not asserted.
                Assert.Equal(new[] { "/xml/a.xml", "/xml/b.xml", "/xml/c.xml" }, queued.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["FullPath"]).OrderBy(p => p));

                var message = Saving(form, f =>
                {
                    Field<TextBox>(f, "txtXmlPath2").Text = second;
                    Field<TextBox>(f, "txtFoldersRoboCopy").Text = roboCopy;
                    Field<RadioButton>(f, "rbNoProxy").Checked = true;
                });

                Assert.Equal(MessageCenter.MessageSaveSuccess, message);
                // Read back from storage; the radio button for no proxy saves ProxyOption 0.
                Assert.Equal(second, info.MyPrefer.XmlPath2);
                Assert.Equal(0, info.MyPrefer.ProxyOption);
                Assert.Equal(roboCopy, MyPreferences.FoldersPathRoboCopy);
            }
            finally
            {
                Closing(form);
                // Restores the saved fields this test changed; the form is closed first, so it
                // cannot save over them.
                var prefer = info.MyPrefer;
                prefer.XmlPath2 = string.Empty;
                prefer.ProxyOption = 1;
                MyPreferences.Save(prefer);
                MyPreferences.FoldersPathRoboCopy = string.Empty;
            }
        }

        /// <summary>
        /// A fresh install: the preferences' folders don't exist yet when the first login makes
        /// them, and the screen saves at once.
        /// </summary>
        [Fact]
        public void SavesOnAFreshInstall()
        {
            // Kept so the preferences in use before the test are saved back at the end.
            var before = info.MyPrefer;
            var fresh = Path.Combine(Root, "fresh-" + Guid.NewGuid().ToString("N"));
            MyPreferences.Save(new MyPreferences { XmlPath = Path.Combine(fresh, "XML"), XmlPathSended = Path.Combine(fresh, "XML Enviados"), DownloadFolder = Path.Combine(fresh, "Downloads") });
            // As on a fresh install, the preferences in use name folders that don't exist yet.
            Assert.Equal(Path.Combine(fresh, "XML"), info.MyPrefer.XmlPath);
            // Deletes the folders the saved preferences name.
            Directory.Delete(fresh, true);
            // Removing this value, with credentials reset, makes the next sign-in run as a first
            // execution.
            Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IXVETEC\Cofre", true).DeleteValue("FirstTimeExecutation", false);
            info.resetCredentials();
            SigningIn();

            var form = Opening();
            try
            {
                // An empty change: the save itself must succeed on the folders the first login has
                // just made.
                Assert.Equal(MessageCenter.MessageSaveSuccess, Saving(form, f => { }));
            }
            finally
            {
                Closing(form);
                MyPreferences.Save(before);
            }
        }

        [Fact]
        public void RefusesSendingFolderEqualToSentFolder()
        {
            var form = Opening();
            try
            {
                // Copies the sending folder into the sent folder before saving.
                var message = Saving(form, f => Field<TextBox>(f, "txtXmlPathSended").Text = Field<TextBox>(f, "txtXmlPath").Text);

                Assert.Equal(MessageCenter.MessageErrorSaveFolder, message);
                // The refused save leaves the stored sending and sent folders still different.
                Assert.NotEqual(info.MyPrefer.XmlPath, info.MyPrefer.XmlPathSended);
            }
            finally
            {
                Closing(form);
            }
        }
    }
}
