/*
 * Shows a borderless splash with the program name and version on its own STA thread and message
 * loop, so the calling thread can keep building a screen. A single static field holds the current
 * splash, and CloseForm ends it by marshalling Close to that thread.
 */
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CofreWinForm
{
    /// <summary>
    /// Splash window shown on its own thread while a screen is being built.
    /// </summary>
    public class Apresentation : Form
    {
        private static Apresentation splash;

        public Apresentation()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(320, 120);
            BackColor = Color.White;
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Microsoft Sans Serif", 12F),
                Text = MessageCenter.MessageNfeName + " " + MyPreferences.ProgramVersion
            });
        }

        /// <summary>
        /// Returns at once; the splash runs its own message loop until CloseForm.
        /// </summary>
        public static void ShowSplashScreen(bool showInTaskbar)
        {
            if (splash != null)
                return;

            // Set from the splash's Shown event. The caller waits for it at most 5000 ms and then
            // returns whether or not the splash has appeared.
            var shown = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                splash = new Apresentation { ShowInTaskbar = showInTaskbar };
                splash.Shown += (s, e) => shown.Set();
                Application.Run(splash);
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne(5000);
        }

        public static void CloseForm()
        {
            var form = splash;
            // The field is cleared before closing so a later ShowSplashScreen can start a new
            // splash. BeginInvoke runs Close on the splash's own thread, which ends its
            // Application.Run.
            splash = null;
            if (form != null && form.IsHandleCreated)
                form.BeginInvoke(new MethodInvoker(form.Close));
        }
    }
}
