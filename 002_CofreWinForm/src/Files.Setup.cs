using CofreWinForm.Atualization;
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using static CofreWinForm.Data.info;

namespace CofreWinForm
{
    public partial class Files : Form
    {
        /// <summary>
        /// What the designer leaves to the code: the list images (blank placeholders: the
        /// program's icon files are not in the repository; index 0 marks a file, 1 a folder), the
        /// title and the first view and order of the lists.
        /// </summary>
        private void DesignComplement()
        {
            ImagensListBox.Images.Add(new Bitmap(16, 16));
            ImagensListBox.Images.Add(new Bitmap(16, 16));
            ImagensListBox2.Images.Add(new Bitmap(32, 32));
            ImagensListBox2.Images.Add(new Bitmap(32, 32));

            Text = MessageCenter.MessageNfeName + " - Cofre " + MyPreferences.ProgramVersion;
            comboVisualizar.SelectedIndex = 0;
            comboBoxOrder.SelectedIndex = 0;
        }

        private void BindingNameWelcomeMsg()
        {
            lbWelcomeMsgName.Text = "Olá, " + MyInformation.userName + " (" + MyInformation.companyName + ")";
        }

        /// <summary>
        /// Logs a failure of a listing, transfer or removal and tells the user; the workers and
        /// the transfer tasks call it too, so the message is shown on the screen's thread.
        /// </summary>
        private void ExceptionHandle(Exception e)
        {
            LogHelper.InsertExpectionLog("Files: " + e.Message, e, LogEnumType.ErrorInListFiles);

            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => MessageBox.Show(this, string.Format(MessageCenter.MessageErroExecution2, e.Message), MessageCenter.MessageNfeName)));
            }
            else
            {
                MessageBox.Show(string.Format(MessageCenter.MessageErroExecution2, e.Message), MessageCenter.MessageNfeName);
            }
        }

        private void UpdateSoftware()
        {
            UpdateWyBuild.StartUpdate();
        }

        /// <summary>
        /// Opens the download folder, where the downloaded XML are.
        /// </summary>
        private void open_aceptedXml()
        {
            Process.Start(Configuration.ExportDefaultPath);
        }

        private void CreateColumnsCTe()
        {
            listViewXMLCTe.Columns.AddRange(new[]
            {
                new ColumnHeader { Text = "Chave do CT-e", Width = 320 },
                new ColumnHeader { Text = "Data de Emissão", Width = 130 },
                new ColumnHeader { Text = "CNPJ Emit", Width = 145 },
                new ColumnHeader { Text = "CNPJ Dest", Width = 145 },
                new ColumnHeader { Text = "Data do Upload", Width = 130 },
            });
        }

        private void CreateColumnsNFSe()
        {
            listViewXMLNFSe.Columns.AddRange(new[]
            {
                new ColumnHeader { Text = "Nº da NFS-e", Width = 100 },
                new ColumnHeader { Text = "Razão Social Emit", Width = 180 },
                new ColumnHeader { Text = "Nome Fantasia Emit", Width = 180 },
                new ColumnHeader { Text = "CNPJ Emit", Width = 145 },
                new ColumnHeader { Text = "Razão Social Dest", Width = 180 },
                new ColumnHeader { Text = "Nome Fantasia Dest", Width = 180 },
                new ColumnHeader { Text = "CNPJ Dest", Width = 145 },
                new ColumnHeader { Text = "Data de Emissão", Width = 130 },
                new ColumnHeader { Text = "Data do Upload", Width = 130 },
                new ColumnHeader { Text = "XmlKey", Width = 130 },
            });
        }

        private void CreateColumnsNFCe()
        {
            listViewXMLNFCe.Columns.AddRange(NFCeOrCFeColumns("Nº da NFC-e"));
        }

        private void CreateColumnsCFe()
        {
            listViewXMLCFe.Columns.AddRange(NFCeOrCFeColumns("Nº do CF-e"));
        }

        /// <summary>
        /// NFC-e and CF-e rows have the same columns: number, emission date, emitter, recipient,
        /// upload date and key.
        /// </summary>
        private static ColumnHeader[] NFCeOrCFeColumns(string number)
        {
            return new[]
            {
                new ColumnHeader { Text = number, Width = 100 },
                new ColumnHeader { Text = "Data de Emissão", Width = 130 },
                new ColumnHeader { Text = "Razão Social Emit", Width = 180 },
                new ColumnHeader { Text = "Nome Fantasia Emit", Width = 180 },
                new ColumnHeader { Text = "CNPJ Emit", Width = 145 },
                new ColumnHeader { Text = "Razão Social Dest", Width = 180 },
                new ColumnHeader { Text = "Nome Fantasia Dest", Width = 180 },
                new ColumnHeader { Text = "CNPJ Dest", Width = 145 },
                new ColumnHeader { Text = "Data do Upload", Width = 130 },
                new ColumnHeader { Text = "XmlKey", Width = 130 },
            };
        }
    }
}
