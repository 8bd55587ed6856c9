using CofreWinForm.DownloadCenter;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace CofreWinForm
{
    /// <summary>
    /// Weekly download reminder of the download centre ("Lembrete de Download Semanal"): on the
    /// weekday chosen in its settings a balloon of the tray icon reminds the user to download the
    /// XML of the A3 certificates, once that day.
    /// </summary>
    internal class NotifyDownloadXml
    {
        /// <summary>
        /// The days as the settings screen lists them, from Sunday.
        /// </summary>
        private static readonly string[] Days = { "dom", "seg", "ter", "qua", "qui", "sex", "sáb" };

        private System.Threading.Timer timer;
        private DateTime lastNotification = DateTime.MinValue;

        internal void NotificationDownloadXml()
        {
            timer = new System.Threading.Timer(s => Notifying(), null, TimeSpan.Zero, TimeSpan.FromHours(1));
        }

        private void Notifying()
        {
            var today = DateTime.Today;
            if (!ConfigDownCenter.EnableNotification || lastNotification == today || ConfigDownCenter.DateViewNotification != Days[(int)today.DayOfWeek])
                return;

            lastNotification = today;
            var dayName = new CultureInfo("pt-BR").DateTimeFormat.GetDayName(today.DayOfWeek);
            ProcessIconCofre.ProcessIcon.ShowBalloonTip(MessageCenter.MessageToolTipTitle, string.Format(MessageCenter.MessageToolTipText, dayName), ToolTipIcon.Info);
        }
    }
}
