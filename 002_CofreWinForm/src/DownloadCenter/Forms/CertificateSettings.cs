/*
 * Shows and saves one certificate's download settings. Every value is stored under the
 * certificate's CNPJ, except the municipality and registration, which go to the certificate's
 * record by its ID. The constructor reads each stored value into its control, and btnSave_Click
 * writes them all back in the same order. A change of municipality or registration also clears the
 * certificate's NFS-e progress.
 */
using CofreWinForm.Util;
using NFSeBrasil.Helper.Util;
using System;
using System.Linq;
using System.Windows.Forms;

namespace CofreWinForm.DownloadCenter.Forms
{
    /// <summary>
    /// Settings of one certificate, as the download jobs read them: the documents consulted for it
    /// (the SAT portal apart), the first date consulted, the e-mail its documents go to, and its
    /// municipality's NFS-e service (municipality, municipal registration, the service's password
    /// and phrase or login, the notes issued and taken).
    /// </summary>
    public class CertificateSettings : Form
    {
        /// <summary>
        /// The texts of EnumDocumentTypesToList All … NfSeAndNFe, in the order of their values.
        /// </summary>
        private static readonly object[] DocumentTypes = { "Todos", "NF-e", "CT-e", "NFS-e", "NF-e e CT-e", "CT-e e NFS-e", "NFS-e e NF-e" };

        /// <summary>
        /// Its CNPJ keys every setting and its CertificateID picks the record to update. Its
        /// municipality and registration are the values that save compares against.
        /// </summary>
        private readonly Certificate certificate;
        /// <summary>
        /// The selected index is the EnumDocumentTypesToList value itself, so item i of
        /// DocumentTypes must be the text of value i.
        /// </summary>
        private readonly ComboBox cbDocumentTypes = new ComboBox { Left = 150, Top = 12, Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// SAT is stored apart from the list above, under the CNPJ with ".sat" appended, as either
        /// Sat or All.
        /// </summary>
        private readonly CheckBox cbxSat = new CheckBox { Left = 150, Top = 40, Width = 250, Text = "Baixar os CF-e do portal SAT" };
        private readonly DateTimePicker dtRetroactive = new DateTimePicker { Left = 150, Top = 68, Width = 120, Format = DateTimePickerFormat.Short };
        private readonly TextBox txtEmail = new TextBox { Left = 150, Top = 96, Width = 250 };
        private readonly ComboBox cbMunicipio = new ComboBox { Left = 150, Top = 134, Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox txtInscMunicipal = new TextBox { Left = 150, Top = 162, Width = 120 };
        private readonly TextBox txtMunicipioPassword = new TextBox { Left = 150, Top = 190, Width = 120, UseSystemPasswordChar = true };
        private readonly TextBox txtPhraseOrLogin = new TextBox { Left = 150, Top = 218, Width = 250 };
        private readonly CheckBox cbxPrestado = new CheckBox { Left = 150, Top = 246, Width = 100, Text = "Prestados" };
        private readonly CheckBox cbxTomado = new CheckBox { Left = 260, Top = 246, Width = 100, Text = "Tomados" };
        private readonly Button btnSave = new Button { Left = 325, Top = 280, Width = 75, Text = "Salvar" };

        /// <summary>
        /// The caller keeps ownership of certificate; the form reads it and never changes it.
        /// </summary>
        public CertificateSettings(Certificate certificate)
        {
            this.certificate = certificate;
            Text = $"Configurações do certificado - {certificate.CNPJ}";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(415, 315);
            // Each label sits a few pixels below the Top of its control, so the two line up on the
            // same row.
            Controls.AddRange(new Control[]
            {
                new Label { Left = 12, Top = 15, AutoSize = true, Text = "Documentos" }, cbDocumentTypes, cbxSat,
                new Label { Left = 12, Top = 71, AutoSize = true, Text = "Data retroativa" }, dtRetroactive,
                new Label { Left = 12, Top = 99, AutoSize = true, Text = "E-mail" }, txtEmail,
                new Label { Left = 12, Top = 137, AutoSize = true, Text = "Município (NFS-e)" }, cbMunicipio,
                new Label { Left = 12, Top = 165, AutoSize = true, Text = "Inscrição municipal" }, txtInscMunicipal,
                new Label { Left = 12, Top = 193, AutoSize = true, Text = "Senha do município" }, txtMunicipioPassword,
                new Label { Left = 12, Top = 221, AutoSize = true, Text = "Frase ou login" }, txtPhraseOrLogin,
                new Label { Left = 12, Top = 250, AutoSize = true, Text = "NFS-e de serviços" }, cbxPrestado, cbxTomado,
                btnSave
            });
            // The handler is attached before the values are loaded; setting the other controls'
            // values raises no Click, so nothing is saved while the form opens.
            btnSave.Click += btnSave_Click;

            var cnpj = certificate.CNPJ;
            cbDocumentTypes.Items.AddRange(DocumentTypes);
            // The stored value must lie within 0 to 6, or setting SelectedIndex throws
            // ArgumentOutOfRangeException.
            cbDocumentTypes.SelectedIndex = (int)ConfigDownCenter.GettingCertificateDocumentTypesToList(cnpj);
            // Any stored value but Sat, All included, leaves the box unchecked.
            cbxSat.Checked = ConfigDownCenter.GettingCertificateDocumentTypesToList(cnpj + ".sat") == EnumDocumentTypesToList.Sat;
            // The date is parsed in the current culture, which matches ToShortDateString on save
            // as long as the culture stays the same.
            dtRetroactive.Value = DateTime.Parse(ConfigDownCenter.GettingCertificateRetroactiveDate(cnpj));
            txtEmail.Text = ConfigDownCenter.GettingCertificateEmail(cnpj);
            // An empty first item lets a certificate without a municipality show a blank choice,
            // and choosing it clears the municipality.
            cbMunicipio.Items.Add(string.Empty);
            cbMunicipio.Items.AddRange(MunicipiosHelper.MunicipioLayout.Keys.ToArray<object>());
            // A null name selects the empty item.
            cbMunicipio.SelectedItem = certificate.MunincipioName ?? string.Empty;
            txtInscMunicipal.Text = certificate.InscMuninincipal;
            txtMunicipioPassword.Text = NfseHelper.GettingMunicipioPassword(cnpj);
            txtPhraseOrLogin.Text = NfseHelper.GettingMunicipioPhraseOrLogin(cnpj);
            cbxPrestado.Checked = NfseHelper.GetEnableNfseServicePrestado(cnpj);
            cbxTomado.Checked = NfseHelper.GetEnableNfseServiceTomado(cnpj);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            var cnpj = certificate.CNPJ;
            // The cast assumes a selection; SelectedIndex is set to a stored value in the
            // constructor, so it is never -1 here.
            ConfigDownCenter.SettingCertificateDocumentTypesToList(cnpj, (EnumDocumentTypesToList)cbDocumentTypes.SelectedIndex);
            ConfigDownCenter.SettingCertificateDocumentTypesToList(cnpj + ".sat", cbxSat.Checked ? EnumDocumentTypesToList.Sat : EnumDocumentTypesToList.All);
            ConfigDownCenter.SettingCertificateRetroactiveDate(cnpj, dtRetroactive.Value.ToShortDateString());
            ConfigDownCenter.SettingCertificateEmail(cnpj, txtEmail.Text);
            var municipio = (string)cbMunicipio.SelectedItem;
            // A blank or null choice saves the id 0; any other choice saves the id from
            // MunicipioLayout, looked up by the same name that filled the list.
            DownloadData.UpdateCertificateMunicipio(certificate.CertificateID, municipio,
                string.IsNullOrEmpty(municipio) ? 0 : MunicipiosHelper.MunicipioLayout[municipio].Id, txtInscMunicipal.Text);
            // Another municipality or registration is consulted on the next NFS-e pass, from the retroactive date.
            if (municipio != (certificate.MunincipioName ?? string.Empty) || txtInscMunicipal.Text != (certificate.InscMuninincipal ?? string.Empty))
                DownloadData.UpdateCertificate(certificate.CertificateID, null);
            // The password and phrase are saved even when no municipality is chosen.
            NfseHelper.SettingMunicipioPassword(cnpj, txtMunicipioPassword.Text);
            NfseHelper.SettingMunicipioPhraseOrLogin(cnpj, txtPhraseOrLogin.Text);
            NfseHelper.SetEnableNfseServicePrestado(cnpj, cbxPrestado.Checked);
            NfseHelper.SetEnableNfseServiceTomado(cnpj, cbxTomado.Checked);
            // The dialog closes only after every setting has been written.
            MessageBox.Show(MessageCenter.MessageSaveSuccess);
            Close();
        }
    }
}
