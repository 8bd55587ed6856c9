/*
 * Hosts the login and setup screen for the São Paulo NFS-e portal module, signing in either with a
 * document number and password or with a certificate file. Both logins run on the background
 * worker: the click handler picks the mode, DoWork dispatches on the string argument, and
 * RunWorkerCompleted restores the controls and calls Binding, which rebuilds the layout from
 * whatever configuration is stored. A successful login persists ConfigNfseSp, so the next Binding
 * finds it and switches to the logged-in layout. Form load also starts the worker, with no
 * argument, only to reach that same completion path.
 */
using CofreWinForm.DownloadCenter.Helper;
using CofreWinForm.DownloadCenter.Helper.NFSe_Services;
using CofreWinForm.DownloadCenter.Logging;
using CofreWinForm.Hub.Helper;
using NFSeBrasil.Helper.Service;
using NFSeBrasil.NfseSpPortal;
using NFSeBrasil.NfseSpPortal.Helper;
using NFSeBrasil.NfseSpPortal.Service;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using XmlLib;
using XmlLib.Helper;
using XmlLib.Interfaces;

namespace CofreWinForm.DownloadCenter.NfseSp
{
    public partial class NfseSp : Form
    {
        #region Atributos e defs

        /// <summary>
        /// Static backing field, so one service instance is shared by every NfseSp form; the public
        /// setter lets it be replaced before first use.
        /// </summary>
        private static INfseSpService _nfseSp;
        /// <summary>
        /// Built on first read when nothing has been assigned; a later read returns the same
        /// object.
        /// </summary>
        public static INfseSpService NfseSpSpService
        {
            get
            {
                if (_nfseSp == null)
                {
                    _nfseSp = new NfseSpService();
                }
                return _nfseSp;
            }
            set { _nfseSp = value; }
        }

        /// <summary>
        /// Static and lazily created like the service above, but with no public setter, so it can't
        /// be replaced from outside.
        /// </summary>
        private static INfseCommonService nfseCommon { get; set; }
        public static INfseCommonService NfseCommon
        {
            get
            {
                if (nfseCommon == null)
                {
                    nfseCommon = new NfseCommonService();
                }
                return nfseCommon;
            }
        }

        #endregion

        /// <summary>
        /// Built once per form, on first use of SpDownloadService.
        /// </summary>
        private DownloadNfseSpPortal _serviceDownload;

        /// <summary>
        /// Built with the current ConfigNfseSp, the shared static services and the session guid, so
        /// reading it before the text boxes are filled captures their values at that moment.
        /// </summary>
        public DownloadNfseSpPortal SpDownloadService
        {
            get
            {
                if (_serviceDownload == null)
                {
                    _serviceDownload = new DownloadNfseSpPortal(ConfigNfseSp, NfseSpSpService, NfseCommon, Data.info.MyInformation.sessionGuid);
                }
                return _serviceDownload;
            }
        }

        /// <summary>
        /// Stays null until the getter first runs; Login and LoginCert then overwrite its
        /// properties on every attempt.
        /// </summary>
        private ConfigNfseSpPortal configNfseSp;
        public ConfigNfseSpPortal ConfigNfseSp
        {
            // On first read, seeds the config from the login text boxes, stripping the user name
            // down to digits for CnpjProcurator, with automatic processing on and processing day
            // 5.
            get
            {
                return configNfseSp ?? (configNfseSp = new ConfigNfseSpPortal()
                {
                    UserName = txtCnpjLogin.Text,
                    Password = txtPassword.Text,
                    CnpjProcurator = Utility.EnsureNumericOnly(txtCnpjLogin.Text),
                    AutomaticProcessing = true,
                    PathToSave = ConfigDownCenter.DirNfseSp,
                    DayOfProcessing = 5
                });
            }
            set => configNfseSp = value;
        }

        /// <summary>
        /// The proxy configuration is assigned before InitializeComponent, so it is already in
        /// place before any control exists.
        /// </summary>
        public NfseSp()
        {
            FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
            InitializeComponent();
            TextBoxHelper.GetAllTextBox(this, 20);
            panelLogin.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Switches the form between two layouts: with at least one stored config it shows the
        /// Ações group and locks the login fields; with none it shows only the login controls. The
        /// window height changes to match, 274 when actions are shown and 208 when they are not.
        /// </summary>
        public void Binding()
        {
            // Passing an empty string here is taken as "all configs"; a null result is handled the
            // same way as an empty list.
            var configs = DownloadData.GetConfigAllOrByProcurator(string.Empty);
            if (configs?.Count > 0)
            {
                Size = new Size(568, 274);

                // Only the first stored config decides the login mode and whether the manual
                // buttons appear.
                if (configs.First().IsLoginWithCertificate)
                {
                    rbtnCertificate.Checked = true;
                    // Moves the password box to the right of the certificate path, matching the
                    // layout used when the certificate radio button is picked.
                    txtPassword.Location = new Point(280, 62);
                    txtPassword.Size = new Size(180, 20);
                    lblPassword.Location = new Point(280, 44);
                }
                else
                {
                    rbtnUserPassword.Checked = true;
                }


                txtCnpjLogin.Enabled = false;
                txtPassword.Enabled = false;
                btnChangeCertPath.Visible = false;
                btnLogin.Visible = false;
                lblUpdateUser.Visible = true;

                gbxAddCompany.Visible = true;
                btnConfigComp.Visible = true;
                btnConfigSp.Visible = true;
                btnGuiasManual.Visible = false;
                btnDownloadManual.Visible = false;

                rbtnCertificate.Enabled = false;
                rbtnUserPassword.Enabled = false;

                // The manual download and guide buttons appear only once the first config has at
                // least one client.
                if (configs.First().ListClients?.Count > 0)
                {
                    btnGuiasManual.Visible = true;
                    btnDownloadManual.Visible = true;
                }

                // Each config overwrites the two fields, so the values left on screen come from
                // the last config in the list.
                foreach (var item in configs)
                {
                    txtCnpjLogin.Text = item.CnpjProcurator;
                    txtPassword.Text = item.Password;
                }

                if (configs.First().IsLoginWithCertificate)
                {
                    // Rebuilds the certificate from the bytes and password saved at login, so the
                    // check does not depend on the file still existing.
                    var cert = new X509Certificate2(configs.First().BinaryCert, configs.First().Password);

                    // NotAfter is cut to midnight before comparing with the current time, so a
                    // certificate whose NotAfter falls later today already counts as expired.
                    if (cert.NotAfter.Date < DateTime.Now)
                    {
                        // After the warning every action button is hidden, leaving only the
                        // switch-user link usable.
                        MessageBox.Show("Certificado Expirado!");
                        btnGuiasManual.Visible = false;
                        btnDownloadManual.Visible = false;
                        btnChangeCertPath.Visible = false;
                        btnConfigComp.Visible = false;
                        btnConfigSp.Visible = false;
                        return;
                    }
                }
            }
            else
            {
                Size = new Size(568, 208);

                rbtnCertificate.Enabled = true;
                rbtnUserPassword.Enabled = true;

                gbxAddCompany.Visible = false;
                lblUpdateUser.Visible = false;
                btnLogin.Visible = true;
            }
        }

        /// <summary>
        /// Resets the bar to 0 of 100 and starts the worker with the mode chosen by the radio
        /// buttons; the IsBusy check keeps a second click from starting the worker while it is
        /// still running.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            // Calls this helper before each attempt, ahead of any login work.
            NFSeBrasil.NfseSpPortal.Helper.Util.KillInProcessChromeDriver();
            pbLogin.Maximum = 100;
            pbLogin.Step = 1;
            pbLogin.Value = 0;
            if (!bgWork.IsBusy)
            {
                // Shows the loading panel and disables the inputs before the worker starts;
                // RunWorkerCompleted undoes this.
                WaitUntilWeProcess(true);

                if (rbtnCertificate.Checked)
                    bgWork.RunWorkerAsync("LoginCert");
                else
                    bgWork.RunWorkerAsync("Login");
            }
        }

        /// <summary>
        /// After confirmation, clears the hub registration when its flag is set, removes the stored
        /// config and returns the form to the empty login layout.
        /// </summary>
        private void lblUpdateUser_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Tem certeza que deseja trocar de usuario? Todas as configurações serão removidas!", "Trocar de Usuário", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                bool? hubActive = default;
                // The hub flag is keyed by "HubActive." plus the current user name, so it is read
                // and cleared per user.
                ConfigDownCenter.GettingValue("HubActive." + ConfigNfseSp.UserName, ref hubActive);

                if (hubActive.Value)
                {
                    HubApi.DeletedCertificate(ConfigNfseSp.CnpjProcurator);
                    ConfigDownCenter.SettingValue("HubActive." + ConfigNfseSp.UserName, false, ref hubActive);
                }

                // Removes the stored config, so the next Binding falls into the no-config layout.
                DownloadData.RemoveConfigByCnpj();

                gbxAddCompany.Visible = false;
                btnLogin.Visible = true;
                lblUpdateUser.Visible = false;

                rbtnCertificate.Enabled = true;
                rbtnUserPassword.Enabled = true;
                txtCnpjLogin.Enabled = true;
                txtPassword.Enabled = true;

                txtCnpjLogin.Text = string.Empty;
                txtPassword.Text = string.Empty;

                // Checking this raises its CheckedChanged handler, which restores the
                // user/password labels and sizes.
                rbtnUserPassword.Checked = true;
                this.Size = new Size(568, 208);
                // Reading SpDownloadService here creates the download service if the form never
                // used it before.
                SpDownloadService.QuitSession();
            }
        }

        private void btnDownloadManual_Click(object sender, EventArgs e)
        {
            // Each of these buttons opens its own form as a modal dialog centred on the screen.
            new manualConsultation() { StartPosition = FormStartPosition.CenterScreen }.ShowDialog();
        }

        private void btnGuiasManual_Click(object sender, EventArgs e)
        {
            new ConsultGuias() { StartPosition = FormStartPosition.CenterScreen }.ShowDialog();
        }

        private void btnConfigComp_Click(object sender, EventArgs e)
        {
            new ConfigCompanies(this) { StartPosition = FormStartPosition.CenterScreen }.ShowDialog();
        }

        private void btnConfigSp_Click(object sender, EventArgs e)
        {
            new ConfigGeral() { StartPosition = FormStartPosition.CenterScreen }.ShowDialog();
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread, so the bar can be updated directly from
        /// the percentages reported by the worker.
        /// </summary>
        private void bgWork_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            pbLogin.Value = e.ProgressPercentage;
            pbLogin.Text = Convert.ToString(e.ProgressPercentage);
        }

        /// <summary>
        /// Starts the worker with no argument: DoWork does nothing and RunWorkerCompleted runs
        /// Binding, so the first layout is set through the worker.
        /// </summary>
        private void NfseSp_Load(object sender, EventArgs e)
        {
            bgWork.RunWorkerAsync();
        }

        /// <summary>
        /// True puts the form in its loading state, with the panel shown and inputs and login
        /// button off; false reverses every one of these controls.
        /// </summary>
        private void WaitUntilWeProcess(bool wait)
        {
            panelLogin.Visible = wait;
            txtPassword.Enabled = !wait;
            txtCnpjLogin.Enabled = !wait;
            btnLogin.Visible = !wait;
            btnConfigSp.Enabled = !wait;
            rbtnCertificate.Enabled = !wait;
            rbtnUserPassword.Enabled = !wait;
        }

        /// <summary>
        /// Checks run in order, password empty, then document empty, then the document must pass
        /// either the CNPJ or the CPF check; the first failure shows its message and returns false.
        /// </summary>
        private bool ValidateLogin(string password, string cnpj)
        {
            if (string.IsNullOrEmpty(password))
            {
                MessageBox.Show("A senha não pode ser em branco!");
                return false;
            }

            if (string.IsNullOrEmpty(cnpj))
            {
                MessageBox.Show(" O CNPJ não pode ser em branco!");
                return false;
            }

            if (!XmlHelper.ValidaCNPJ(cnpj) && !XmlHelper.ValidaCPF(cnpj))
            {
                MessageBox.Show("CNPJ Inválido!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Attempts 1, 2 and 3 report 30, 60 and 90 percent and log the attempt; the fourth attempt
        /// has no case, so the bar stays at 90. Both loops break on success, so logedIn is false
        /// whenever this runs.
        /// </summary>
        private void ProgressBarLoadLogin(bool logedIn, int countAttempt)
        {
            switch (countAttempt)
            {
                case 1:
                    if (!logedIn)
                    {
                        bgWork.ReportProgress(30);
                        LogCertificates.InsertLogLoginNfseSp("Primeira tentativa.");
                    }
                    break;
                case 2:
                    if (!logedIn)
                    {
                        bgWork.ReportProgress(60);
                        LogCertificates.InsertLogLoginNfseSp("Segunda tentativa.");
                    }
                    break;
                case 3:
                    if (!logedIn)
                    {
                        bgWork.ReportProgress(90);
                        LogCertificates.InsertLogLoginNfseSp("Terceira tentativa.");
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs on the worker thread. Tries up to four times; a false result with a message ends at
        /// once, and a false result with no message or an exception moves on to the next attempt.
        /// </summary>
        private void Login()
        {

            try
            {
                LogCertificates.InsertLogLoginNfseSp("Iniciando Login.");

                bool logedIn = false;

                // The digit-only document is what gets validated and sent to the portal, while
                // UserName keeps the text as typed.
                var cnpjProcurator = XmlHelper.EnsureNumericOnly(txtCnpjLogin.Text);
                var password = txtPassword.Text;

                if (!ValidateLogin(password, cnpjProcurator))
                {
                    LogCertificates.InsertLogLoginNfseSp("Erro na validação dos campos.");
                    return;
                }

                string mensagem = null;

                for (int i = 1; i <= 4; i++)
                {
                    // Progress is reported before each attempt, so the bar shows the attempt about
                    // to run.
                    ProgressBarLoadLogin(logedIn, i);

                    #region Preenche objeto de configuração

                    ConfigNfseSp.UserName = txtCnpjLogin.Text;
                    ConfigNfseSp.Password = txtPassword.Text;
                    ConfigNfseSp.CnpjProcurator = Utility.EnsureNumericOnly(txtCnpjLogin.Text);
                    ConfigNfseSp.AutomaticProcessing = true;
                    ConfigNfseSp.PathToSave = ConfigDownCenter.DirNfseSp;
                    ConfigNfseSp.DayOfProcessing = 5;
                    ConfigNfseSp.IsLoginWithCertificate = false;

                    #endregion


                    try
                    {
                        // mensagem is passed by ref and only read after this call; a non-empty
                        // message on failure is treated as final, not as a reason to retry.
                        logedIn = SpDownloadService.LoginNfseSp(cnpjProcurator, password, ref mensagem);

                        if (!logedIn && !string.IsNullOrEmpty(mensagem))
                        {
                            MessageBox.Show(mensagem);
                            return;
                        }

                        if (logedIn)
                        {
                            bgWork.ReportProgress(100);
                            // Keeps the full bar on screen for two seconds before the worker
                            // finishes and Binding swaps the layout.
                            Thread.Sleep(2000);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogCertificates.InsertLogLoginNfseSp($"Erro no Login {ex.Message}.");
                        // Only on the fourth attempt are known timeout and refused-connection
                        // messages turned into user messages; any other exception lets the loop
                        // end and fall to the generic failure below.
                        if (i > 3)
                        {
                            if (ex.Message.Contains("Timed out after 60 seconds"))
                            {
                                MessageBox.Show("Serviço indisponível ou lento no momento, tente novamente em instantes, caso o problema persista, entre em contato com o nosso suporte.");
                                return;
                            }
                            if (ex.Message.Contains("Nenhuma conexão pôde ser feita porque a máquina de destino as recusou ativamente"))
                            {
                                MessageBox.Show("Não foi possível concluir a operação, tente novamente em instantes, caso o problema persista, entre em contato com o nosso suporte.");
                                return;
                            }

                        }
                    }
                }

                if (!logedIn)
                {
                    MessageBox.Show("Usuário/Senha inválidos ou ocorreu erro ao tentar realizar o login, favor ajuste os dados e tente novamente, se o erro persistir tente novamente em instantes.");
                    return;
                }

                // Saved only after a successful login, so Binding sees a config only once the
                // portal accepted the credentials.
                DownloadData.InsertOrUpdateConfigNfseSp(ConfigNfseSp, null);
                LogCertificates.InsertLogLoginNfseSp("Logado com sucesso.");
            }
            catch (Exception ex)
            {
                LogCertificates.InsertLogLoginNfseSp($"Erro no Login {ex.Message}.");
                MessageBox.Show("Não foi possível efetuar o Login, tente novamente em instantes, caso o erro persista, contate nosso suporte.");
            }
        }

        /// <summary>
        /// Public so another form can reveal the manual download and guide buttons without
        /// rebinding.
        /// </summary>
        public void ActiveButtonFormLogin()
        {
            btnGuiasManual.Visible = true;
            btnDownloadManual.Visible = true;
        }

        /// <summary>
        /// Certificate variant of Login: in this mode the CNPJ box holds the certificate file path
        /// and the password box its password.
        /// </summary>
        private void LoginCert()
        {
            try
            {
                LogCertificates.InsertLogLoginNfseSp("Iniciando Login.");
                var logedIn = false;

                #region Preenche objeto de configuração

                // Loading the file with its password happens before the retry loop, so a wrong
                // password or bad file goes straight to the outer catch.
                var cert = new X509Certificate2(txtCnpjLogin.Text, txtPassword.Text);

                ConfigNfseSp.UserName = txtCnpjLogin.Text;
                ConfigNfseSp.Password = txtPassword.Text;
                // Stores the last segment after a backslash, the file name, as CnpjProcurator. For
                // a path ending in \certs\empresa.pfx it stores empresa.pfx.
                ConfigNfseSp.CnpjProcurator = txtCnpjLogin.Text.Split('\\').Last();
                ConfigNfseSp.AutomaticProcessing = true;
                ConfigNfseSp.PathToSave = ConfigDownCenter.DirNfseSp;
                ConfigNfseSp.DayOfProcessing = 5;
                ConfigNfseSp.IsLoginWithCertificate = true;

                // The certificate bytes are kept in the config so Binding can rebuild and check
                // the certificate later.
                var arrData = File.ReadAllBytes(txtCnpjLogin.Text);

                ConfigNfseSp.BinaryCert = arrData;

                #endregion

                string errorMessage = null;

                for (int i = 1; i <= 4; i++)
                {
                    ProgressBarLoadLogin(logedIn, i);
                    try
                    {
                        logedIn = SpDownloadService.LoginNfseSp(cert, ref errorMessage);


                        if (!logedIn && !string.IsNullOrEmpty(errorMessage))
                        {
                            LogCertificates.InsertLogLoginNfseSp(errorMessage);
                            MessageBox.Show(errorMessage);
                            return;
                        }

                        if (logedIn)
                        {
                            bgWork.ReportProgress(100);
                            Thread.Sleep(2000);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogCertificates.InsertLogLoginNfseSp($"Erro no Login {ex.Message}.");

                        // As in Login, known messages are mapped only on the fourth attempt.
                        if (i > 3)
                        {
                            if (ex.Message.Contains("Timed out after 60 seconds"))
                            {
                                MessageBox.Show("Serviço indisponível ou lento no momento, tente novamente em instantes, caso o problema persista, entre em contato com o nosso suporte.");
                                return;
                            }
                            if (ex.Message.Contains("Nenhuma conexão pôde ser feita porque a máquina de destino as recusou ativamente"))
                            {
                                MessageBox.Show("Não foi possível concluir a operação, tente novamente em instantes, caso o problema persista, entre em contato com o nosso suporte.");
                                return;
                            }
                        }
                    }
                }

                if (!logedIn)
                {
                    MessageBox.Show("Usuário/Senha inválidos ou ocorreu erro ao tentar realizar o login, favor ajuste os dados e tente novamente, se o erro persistir tente novamente em instantes.");
                    return;
                }

                DownloadData.InsertOrUpdateConfigNfseSp(ConfigNfseSp, null);
                LogCertificates.InsertLogLoginNfseSp("Logado com sucesso.");
            }
            catch (Exception ex)
            {
                // A wrong certificate password message is shown as it came from the exception;
                // every other failure gets the generic text.
                MessageBox.Show(ex.Message.Contains("A senha de rede especificada não está correta.") ? ex.Message : "Não foi possível efetuar o Login, tente novamente em instantes, caso o erro persista, contate nosso suporte.");
                LogCertificates.InsertLogLoginNfseSp($"Erro no Login {ex.Message}.");
            }
        }

        /// <summary>
        /// Any argument other than the two mode strings, including the null one from form load,
        /// does no work.
        /// </summary>
        private void bgWork_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument as string == "Login")
                Login();
            else if (e.Argument as string == "LoginCert")
                LoginCert();
        }

        /// <summary>
        /// Runs after every worker run, login or load, so the controls are unlocked first and
        /// Binding then picks the layout from stored configs.
        /// </summary>
        private void bgWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            WaitUntilWeProcess(false);
            Binding();
        }

        /// <summary>
        /// Restores the user/password labels and layout and hides the certificate browse button.
        /// </summary>
        private void rbtnUserPassword_CheckedChanged(object sender, EventArgs e)
        {
            lblCnpj.Text = "CNPJ/CPF";
            lblPassword.Text = "Senha";
            btnChangeCertPath.Visible = false;

            lblPassword.Location = new Point(203, 44);
            txtPassword.Location = new Point(206, 62);
            txtPassword.Size = new Size(224, 20);
            txtCnpjLogin.Size = new Size(186, 20);
        }

        /// <summary>
        /// Relabels the first box as the certificate path, shows the browse button and narrows the
        /// password box to fit beside it.
        /// </summary>
        private void rbtnCertificate_CheckedChanged(object sender, EventArgs e)
        {
            lblCnpj.Text = "Caminho do Certificado";
            lblPassword.Text = "Senha do Cert.";
            btnChangeCertPath.Visible = true;
            lblPassword.Location = new Point(350, 47);
            txtPassword.Location = new Point(353, 62);
            txtPassword.Size = new Size(90, 20);
            txtCnpjLogin.Size = new Size(260, 20);
        }

        /// <summary>
        /// Puts the chosen file path into the CNPJ box, which LoginCert reads as the certificate
        /// path; a cancelled dialog or an empty name leaves the box unchanged.
        /// </summary>
        private void btnChangeCertPath_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    txtCnpjLogin.Text = dialog.FileName;
                }
            }
        }
    }
}
