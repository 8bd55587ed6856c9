using CofreWinForm;
using CofreWinForm.CredentialForm;
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using System;
using System.IO;
using System.Windows.Forms;

namespace CofreIxvetec.Controls
{
    /// <summary>
    /// Sign-in dialog opened by info.Load while no session is saved. The credential service's
    /// answer goes to info.saveOnlyCredentials, which shows the refusals and writes conf.dat.
    /// </summary>
    public partial class Login : Form
    {
        public Login()
        {
            InitializeComponent();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            var service = new TemporaryCredentials
            {
                Proxy = new ProxyConfiguration().CofreWebProxy,
                UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials
            };

            try
            {
                btnLogin.Enabled = false;
                var creds = service.GetTemporaryCredentialsS3FORM(txtEmail.Text.Trim(), txtPassword.Text);

                // Each attempt of the user shows its own refusal.
                GlobalProprieties.ErrorCompanyMsgShow = false;
                new info().saveOnlyCredentials(creds);
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog("Login: " + ex.Message, ex, LogEnumType.ErrorInLoging);
                MessageBox.Show(string.Format(MessageCenter.MessageErrorVerifyInternet, new Uri(service.Url).Host));
            }
            finally
            {
                btnLogin.Enabled = true;
            }

            if (File.Exists(info.pathConfigure))
                Close();
            else
                txtPassword.Clear();
        }
    }
}
