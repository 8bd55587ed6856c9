using CofreWinForm.AWSFactory;
using CofreWinForm.DownloadCenter;
using System;
using System.Windows.Forms;

namespace CofreWinForm
{
    /// <summary>
    /// Makes a folder in the client's S3 folder, inside the folder the Files screen shows. An empty
    /// name, or one S3Directory.createFolder does not create (a folder already there), is refused
    /// and the dialog stays open.
    /// </summary>
    public partial class CreateFolderForm : Form
    {
        private readonly string currentFolder;

        public CreateFolderForm(string currentFolder)
        {
            InitializeComponent();
            this.currentFolder = currentFolder;
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtFolderName.Text))
            {
                MessageBox.Show("Informe o nome da pasta.", Text);
                return;
            }

            try
            {
                if (AWS.S3Directory.createFolder(currentFolder + txtFolderName.Text.Trim()))
                {
                    Close();
                }
                else
                {
                    MessageBox.Show("A pasta não foi criada: já existe uma pasta com esse nome.", Text);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(MessageCenter.MessageErroExecution2, ex.Message), Text);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
