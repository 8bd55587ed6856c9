/*
 * Copies the shared DownloadXmlTask status text into the form's status label.
 */
namespace CofreWinForm.DownloadCenter
{
    public partial class DownloadCenterForm
    {
        partial void RefreshDownloadStatus()
        {
            lbStatus.Text = DownloadXmlTask.DownloadXmlStatus;
        }
    }
}
