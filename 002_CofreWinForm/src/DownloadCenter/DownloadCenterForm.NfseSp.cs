using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter
{
    public partial class DownloadCenterForm
    {
        /// <summary>
        /// Opens the São Paulo NFS-e portal screen (login, companies, ISS guides).
        /// </summary>
        partial void AddingNfseSpButton()
        {
            var btnNfseSp = new Button { Text = "NFS-e SP", AutoSize = true };
            btnNfseSp.Click += (sender, e) =>
            {
                using (var nfseSp = new NfseSp.NfseSp { StartPosition = FormStartPosition.CenterParent })
                    nfseSp.ShowDialog(this);
            };
            panelButtons.Controls.Add(btnNfseSp);
        }
    }
}
