using CofreWinForm.Hub.Data;
using CofreWinForm.Hub.Helper;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter
{
    public partial class DownloadCenterForm
    {
        /// <summary>
        /// The Hub grid is shown unless the app type is the NF-e download centre alone.
        /// </summary>
        partial void AddingHubTab()
        {
            if (ConfigHubCenter.AppTypeSettings == EnumAppType.Nfe)
                return;

            var tabHub = new TabPage("Hub");
            tabHub.Controls.Add(new ControlHub { Dock = DockStyle.Fill });
            tabControl.TabPages.Add(tabHub);
        }
    }
}
