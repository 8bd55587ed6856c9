using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CofreWinForm
{
    /// <summary>
    /// The program's icon beside the clock and its context menu, the way back to every screen
    /// once the start-up form is closed. Its text tells whether the last upload round reached
    /// the service.
    /// </summary>
    internal class ProcessIcon : IDisposable
    {
        /// <summary>
        /// Blank placeholder: the program's own icon files are not in the repository.
        /// </summary>
        private static readonly Icon BlankIcon = Icon.FromHandle(new Bitmap(16, 16).GetHicon());

        private static bool inError;

        internal readonly NotifyIcon ni;
        private readonly ContextMenuStrip menu = new ContextMenuStrip();
        private readonly ToolStripMenuItem companyItem = new ToolStripMenuItem { Enabled = false };
        private readonly ToolStripMenuItem downloadCenterItem = new ToolStripMenuItem("Central de Downloads");

        public ProcessIcon()
        {
            ni = new NotifyIcon();
            menu.Items.Add(companyItem);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Arquivos do Cofre", null, (s, e) => OpenForm(() => new Files()));
            menu.Items.Add(MessageCenter.MessageSettings, null, (s, e) => OpenForm(() => new Configuration()));
            downloadCenterItem.Click += (s, e) => OpenForm(() => new DownloadCenterForm());
            menu.Items.Add(downloadCenterItem);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Desconectar", null, Logout_Click);
            menu.Items.Add(MessageCenter.MessageExit, null, Exit_Click);
            ni.ContextMenuStrip = menu;
        }

        internal void Display()
        {
            ni.Icon = BlankIcon;
            ni.Text = inError ? MessageCenter.MessageCofreNotConected : MessageCenter.MessageCofreConected;
            ChangingContextMenu();
            ni.Visible = true;
        }

        /// <summary>
        /// Shows the new session in the menu after login; the login may run on another thread
        /// than the menu's.
        /// </summary>
        internal void ChangingContextMenu()
        {
            if (menu.IsHandleCreated && menu.InvokeRequired)
            {
                menu.BeginInvoke(new MethodInvoker(ChangingContextMenu));
                return;
            }

            companyItem.Text = info.MyInformation?.companyName;
            downloadCenterItem.Visible = info.MyInformation?.DownloadCenterActive == true;
        }

        /// <summary>
        /// Called by the upload thread after every round: true when the service could not be
        /// reached or answered an error.
        /// </summary>
        internal static void Changing(bool error)
        {
            if (inError == error)
                return;

            inError = error;
            ProcessIconCofre.ProcessIcon.ni.Text = error ? MessageCenter.MessageCofreNotConected : MessageCenter.MessageCofreConected;
        }

        internal void ShowBalloonTip(string title, string text, ToolTipIcon icon)
        {
            ni.ShowBalloonTip(10000, title, text, icon);
        }

        /// <summary>
        /// A screen already open is brought to the front instead of opening a second one.
        /// </summary>
        private static void OpenForm<T>(Func<T> create) where T : Form
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is T)
                {
                    form.WindowState = FormWindowState.Normal;
                    form.Activate();
                    return;
                }
            }

            var newForm = create();
            newForm.StartPosition = FormStartPosition.CenterScreen;
            newForm.Show();
        }

        /// <summary>
        /// Same as the logout of the Files screen: the saved session goes and every screen closes;
        /// the next use of the session asks for a new login.
        /// </summary>
        private void Logout_Click(object sender, EventArgs e)
        {
            info.resetCredentials();
            companyItem.Text = string.Empty;
            downloadCenterItem.Visible = false;

            for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
            {
                Application.OpenForms[i].Close();
            }
        }

        /// <summary>
        /// Ends the program as its other exits do: the download centre's threads would keep it
        /// alive after the message loops end.
        /// </summary>
        private void Exit_Click(object sender, EventArgs e)
        {
            ni.Visible = false;
            Environment.Exit(0);
        }

        public void Dispose()
        {
            ni.Dispose();
            menu.Dispose();
        }
    }

    /// <summary>
    /// Returns the icon set in ProcessIcon at startup; if read before that, it creates a new,
    /// undisplayed one.
    /// </summary>
    internal static class ProcessIconCofre
    {
        private static ProcessIcon processIcon;

        internal static ProcessIcon ProcessIcon
        {
            get { if (processIcon == null) processIcon = new ProcessIcon(); return processIcon; }
            set { processIcon = value; }
        }
    }
}
