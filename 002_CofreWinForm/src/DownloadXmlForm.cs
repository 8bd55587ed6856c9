using System;
using System.Linq;
using System.Windows.Forms;
using XmlLib;

namespace CofreWinForm
{
    /// <summary>
    /// Asked before XML are downloaded from the Files screen: the folders to lay them out in and
    /// whether to name them by the document's number instead of its key. Cancel stays true unless
    /// the user chose to download.
    /// </summary>
    public partial class DownloadXmlForm : Form
    {
        public EnumXMLOrderTypes enumChoose = EnumXMLOrderTypes.AllTheSame;
        public bool renameXmlNumber = false;
        public bool Cancel = true;

        public DownloadXmlForm()
        {
            InitializeComponent();
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            enumChoose = (EnumXMLOrderTypes)groupOrder.Controls.OfType<RadioButton>().First(r => r.Checked).Tag;
            renameXmlNumber = cbRenameXmlNumber.Checked;
            Cancel = false;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
