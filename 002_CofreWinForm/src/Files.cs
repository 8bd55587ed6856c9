/*
 * Lets the user browse stored files and XML documents in one window. A folder-style list in
 * listView1 is refilled by bounce_filesS3 from listDirectories and listFiles, and currentPath
 * tracks the folder being shown. Five tabs list XML of the types NFe, CTe, NFSe, NFCe and CFe as a
 * drill-down by year, month and CNPJ, in an order set by comboBoxOrder. A double-click moves
 * currentSelectIndex, ChoosingObjectType picks that level's step, and AddingXMLtoListMongoDB calls
 * AWS.MongoDB.ObjectList with the year, month and CNPJ filters kept in fields, then fills the list
 * view for xmlTypeDowload. Paging runs through nextMarker and truncatedCNPJList.
 */
namespace CofreWinForm
{
    #region Usings

    using CofreWinForm.AWSFactory;
    using CofreWinForm.Data;
    using static CofreWinForm.Data.info;
    using CofreWinForm.DownloadCenter;
    using MongoDBHelper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using XPTable.Models;

    #endregion Usings

    /// <summary>
    /// Form to download, visualize and upload files
    /// </summary>
    public partial class Files : Form
    {
        #region Fields

        private AWSHelper.MongoDB.MongoDB mongoDB = new AWSHelper.MongoDB.MongoDB();
        private MongoDBHelper.MongoDBV2 mongoDBV2 = new MongoDBHelper.MongoDBV2();

        private string folderName = string.Empty;
        private IMongoDBV2[] listXml;
        private CofreWinForm.MongoDbService.CFe[] listXmlCFe;
        private CofreWinForm.MongoDbService.CTe[] listXmlCTe;
        private CofreWinForm.MongoDbService.NFe[] listXmlNFe;
        /// <summary>
        /// Marks the entry in listFiles that stands for loading more; bounce_filesS3 shows that
        /// entry as a single-column row instead of splitting it into columns.
        /// </summary>
        private string loadMoreFilesText = MessageCenter.LoadFiles;
        /// <summary>
        /// When true, bounce_filesS3 appends a page to the file list instead of rebuilding it. It
        /// drops the last row, which is the previous page's trailing row, and skips the directory
        /// rows.
        /// </summary>
        private bool chooseListMore = false;
        private List<string> prevMarker = new List<string>();
        /// <summary>
        /// Folder shown in listView1. CurrentPath moves it up or down one segment, and FolderName
        /// returns it ending in a slash.
        /// </summary>
        private string currentPath = string.Empty;
        /// <summary>
        /// Paging marker sent to ObjectList for CNPJ levels. It survives only while
        /// truncatedCNPJList is true; otherwise AddingXMLtoListMongoDB clears it before querying,
        /// so the query starts at the first page.
        /// </summary>
        private string nextMarker = string.Empty;
        /// <summary>
        /// When not null, this row is added after all files, so it ends the file list.
        /// </summary>
        private ListViewItem listItemTruncatedMoreFiles;
        /// <summary>
        /// Each entry is either loadMoreFilesText or a string of at least four parts separated by
        /// "//", one part per column of the row.
        /// </summary>
        private List<string> listFiles;
        private List<string> listDirectories;
        /// <summary>
        /// When true, double-clicking an XML list with its last row selected calls
        /// ListingXMLMongoDB(true) before the selection is handled.
        /// </summary>
        private bool truncatedXML = false;
        /// <summary>
        /// Static, so its value is shared by every Files instance. It is true while the last CNPJ
        /// query returned a marker: a "list more" row then ends the list, and the next query of
        /// that level continues from nextMarker.
        /// </summary>
        private static bool truncatedCNPJList;
        /// <summary>
        /// Filters passed to every ObjectList call, filled in as the user drills down.
        /// AddingXMLtoListMongoDB stores currentMonth without a leading zero, so "07" becomes "7".
        /// </summary>
        private string currentYear = string.Empty;
        private string currentMonth = string.Empty;
        private string currentCNPJdest = string.Empty;
        private string currentCNPJemit = string.Empty;
        /// <summary>
        /// Drill-down order of the XML lists. SelectedIndex sets it from comboBoxOrder, and
        /// ChoosingObjectType reads it to decide what each level lists.
        /// </summary>
        private XmlLib.EnumXMLOrderTypes enumXMLorder = XmlLib.EnumXMLOrderTypes.NFeDestCNPJ;
        private XmlLib.EnumXMLOrderTypes enumXMLDownload = XmlLib.EnumXMLOrderTypes.Key;
        /// <summary>
        /// Picks the document type sent to ObjectList and which tab's list view is cleared and
        /// filled; each XML method below branches on it.
        /// </summary>
        private XmlLib.EnumXmlType xmlTypeDowload = XmlLib.EnumXmlType.NFe;
        public bool downloadEvents = false;
        public bool renameXmlNumber = false;
        /// <summary>
        /// Drill-down depth in the XML lists, with 0 as the top level. A double-click on a row
        /// raises it, and one on "..." lowers it, never below zero.
        /// </summary>
        private int currentSelectIndex = 0;
        private string nextToken = string.Empty;
        /// <summary>
        /// Every change to this queue raises listOfPendingDownlods_CollectionChanged, which the
        /// constructor subscribes before any control is built.
        /// </summary>
        private ObservableCollection<DownloadObj> listOfPendingDownlods = new ObservableCollection<DownloadObj>();
        private Task tasking;
        private Dictionary<Row, System.Threading.Thread> DicCurrentThreadsDownload;
        /// <summary>
        /// Read through on each access, so the next query uses whatever MyInformation.sessionGuid
        /// holds at that moment.
        /// </summary>
        public string SessionGuid
        {
            get { return MyInformation.sessionGuid; }
        }
        private int downloadNowUpload = 0;

        #endregion Fields

        #region Static Fields


        #endregion Static Fields

        #region Controls

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader Nome;
        private System.Windows.Forms.ImageList ImagensListBox2;
        private System.Windows.Forms.ImageList ImagensListBox;
        private System.Windows.Forms.ColumnHeader Data;
        private System.Windows.Forms.ColumnHeader Tamanho;
        private System.Windows.Forms.MenuStrip menu;
        private System.Windows.Forms.ToolStripMenuItem arquivoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enviarArquivosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xMLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configuraçõesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ajudaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem obterAjudaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem informarErroToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem verNoCoredigitalcombrToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem verNoCofredigitalcombrToolStripMenuItem;
        private System.Windows.Forms.Label SelectFolder;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Button selectAllBtn;
        private System.Windows.Forms.Button btnDownloadSelected;
        private System.Windows.Forms.ComboBox comboVisualizar;
        private System.Windows.Forms.Label lbVisualizar;
        private System.Windows.Forms.ComboBox comboBoxOrder;
        private System.Windows.Forms.Label lbOrder;
        private System.Windows.Forms.Panel pnlLoad;
        private System.Windows.Forms.PictureBox pictureBoxLoad;
        private System.Windows.Forms.Label lbLoading;
        private System.ComponentModel.BackgroundWorker backWorkerFiles;
        private System.ComponentModel.BackgroundWorker backWorkerLoad;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageFiles;
        private System.Windows.Forms.TabPage tabPageXmlNfe;
        private System.Windows.Forms.Panel pnlLogo;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private XPTable.Models.TableModel tableModel1;
        private XPTable.Models.Table tableDownloadFiles;
        private System.Windows.Forms.Panel pnlTitleBottom;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listViewXML;
        private System.Windows.Forms.ColumnHeader path;
        private System.ComponentModel.BackgroundWorker backWorkerDownload;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Button btnSendFiles;
        private System.Windows.Forms.Button btnRemoveSel;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Button btnSelectAllXml;
        private System.Windows.Forms.Button btnDownloadXml;
        private System.Windows.Forms.Button btnCreateFolder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lbWelcomeMsgName;
        private System.Windows.Forms.ToolStripMenuItem logListToolStripMenuItem;
        private System.Windows.Forms.Button btnRefreshFile;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.ToolStripMenuItem atendimentoOnlineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem atualizarProgramaToolStripMenuItem;
        private System.Windows.Forms.Button btnRefreshXml;
        private System.Windows.Forms.ToolStripMenuItem pesquisaAvançadaDeNFeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xMLReportNFeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xMLReportCTeToolStripMenuItem;
        private System.Windows.Forms.TabPage tabPageXmlCte;
        private System.Windows.Forms.ListView listViewXMLCTe;
        private System.Windows.Forms.Button btnAtualizarCTe;
        private System.Windows.Forms.Button btnDownloadXmlCTe;
        private System.Windows.Forms.Button btnSelectAllXmlCTe;
        private System.Windows.Forms.TabPage tabPageXmlNFSe;
        private System.Windows.Forms.ListView listViewXMLNFSe;
        private System.Windows.Forms.Button btnAtualizarNFSe;
        private System.Windows.Forms.Button btnDownloadXmlNFSe;
        private System.Windows.Forms.Button btnSelectAllXmlNFSe;
        private System.Windows.Forms.TabPage tabPageXmlNFCe;
        private System.Windows.Forms.ListView listViewXMLNFCe;
        private System.Windows.Forms.Button btnAtualizarNFCe;
        private System.Windows.Forms.Button btnDownloadXmlNFCe;
        private System.Windows.Forms.Button btnSelectAllXmlNFCe;
        private System.Windows.Forms.TabPage tabPageXmlCfe;
        private System.Windows.Forms.ListView listViewXMLCFe;
        private System.Windows.Forms.Button btnAtualizarCFe;
        private System.Windows.Forms.Button btnDownloadXmlCFe;
        private System.Windows.Forms.Button btnSelectAllXmlCFe;
        private System.Windows.Forms.ToolStripMenuItem listarStatusToolStripMenuItem;

        #endregion Controls

        #region Constructor

        public Files()
        {
            // The splash screen stays up while the form is built and is closed by
            // Apresentation.CloseForm at the end of the constructor.
            Apresentation.ShowSplashScreen(false);

            this.listOfPendingDownlods.CollectionChanged += listOfPendingDownlods_CollectionChanged;
            this.DicCurrentThreadsDownload = new Dictionary<Row, System.Threading.Thread>();

            InitializeComponent();
            listView1.AutoArrange = false;
            listViewXML.AutoArrange = false;

            DesignComplement();
            BindingNameWelcomeMsg();

            pnlLoad.BringToFront();
            // Both workers start before the constructor returns. The loading panel is brought to
            // the front first so it covers the list while the first page of files is fetched.
            // The window is made first, so that the workers hand their changes to the panel and
            // the list to this thread (without a window, InvokeRequired is false).
            CreateHandle();
            backWorkerLoad.RunWorkerAsync(pnlLoad);
            backWorkerFiles.RunWorkerAsync(listView1);
            creatingTableColumns();
            // When restrictCNPJs is set, only the first two orders remain. Index 3 is removed
            // before index 2 so that 2 still names the original third entry; with four entries,
            // removing 2 first would shift the fourth entry into index 2. The kept indices, 0 and
            // 1, are the year-first orders in SelectedIndex.
            if (!string.IsNullOrEmpty(MyInformation.restrictCNPJs))
            {
                comboBoxOrder.Items.RemoveAt(3);
                comboBoxOrder.Items.RemoveAt(2);
            }
            Apresentation.CloseForm();

        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Returns currentPath ending in a slash, for use as a folder prefix. For example, "a/b"
        /// gives "a/b/", "a/b/" is returned as is, and an empty path stays empty, so the root gets
        /// no slash.
        /// </summary>
        private string FolderName(bool files)
        {
            if (!string.IsNullOrEmpty(currentPath))
            {
                if (currentPath[currentPath.Length - 1] == '/')
                {
                    return currentPath;
                }
                else
                {
                    return currentPath + '/';
                }
            }
            else
            {
                return currentPath;
            }
        }

        /// <summary>
        /// Moves currentPath one folder up when back is true, otherwise into folderName. Going up
        /// from "a/b/c" takes the last segment "c", cuts it to leave "a/b/", then drops the slash,
        /// giving "a/b"; a single segment "a" gives "".
        /// </summary>
        private void CurrentPath(bool back)
        {
            if (back)
            {
                string lastChar = currentPath.Split('/').Last();

                if (!string.IsNullOrEmpty(lastChar))
                {
                    string str = currentPath.Substring(0, currentPath.Length - lastChar.Length);

                    if (!string.IsNullOrEmpty(str) && str[str.Length - 1] == '/')
                    {
                        str = str.Remove(str.Length - 1);
                    }
                    currentPath = str;
                }
                else
                {
                    // A path ending in '/' splits to an empty last segment, so going back from it
                    // jumps straight to the root.
                    currentPath = string.Empty;
                }
            }
            else
            {
                // An empty folderName leaves the path unchanged.
                if (!string.IsNullOrEmpty(folderName))
                {
                    if (!string.IsNullOrEmpty(currentPath))
                    {
                        currentPath = currentPath + '/' + folderName;
                    }
                    else
                    {
                        currentPath = currentPath + folderName;
                    }
                    // Collapses doubled slashes made by the join: "a/" plus "x" first gives
                    // "a//x", which is stored as "a/x".
                    currentPath = currentPath.Replace("//", "/");
                }
            }
        }

        /// <summary>
        /// Rebuilds the file list from listDirectories and listFiles. It may be called from the
        /// worker thread, so it re-posts itself to the UI thread and touches the ListView only
        /// there. The form's thread is asked for, as in SetLoadVisibleToFalse (Mono answers for the
        /// thread a control's own handle was made on).
        /// </summary>
        private void bounce_filesS3(ListView view)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { this.bounce_filesS3(view); }));
            }
            else
            {
                // A fresh listing starts from an empty view. A further page instead removes the
                // last row, the previous page's trailing row, so the new files continue the list.
                if (!chooseListMore)
                {
                    view.Items.Clear();
                }
                else
                {
                    view.Items.RemoveAt(view.Items.Count - 1);
                }

                if (!chooseListMore)
                {
                    // The "..." row leads back up a folder and is shown only when folderName is
                    // set; it uses image 1, like the folders.
                    if (!string.IsNullOrEmpty(folderName))
                    {
                        view.Items.Add(new ListViewItem(new string[] { "...", "", "", }, 1));
                    }

                    // Folders are listed only on a fresh listing, ahead of the files.
                    foreach (var item in listDirectories)
                    {
                        view.Items.Add(new ListViewItem(new string[] { item }, 1));
                    }
                }

                foreach (var item in listFiles)
                {
                    if (item != loadMoreFilesText)
                    {
                        // An entry "n//d//s//t" becomes a row with the columns "n", "d", "s" and
                        // "t"; image 0 marks file rows.
                        string[] sub = item.Split(new string[] { "//" }, StringSplitOptions.None);
                        view.Items.Add(new ListViewItem(
                                                    new string[] { sub[0], sub[1], sub[2], sub[3] },
                                                    0)
                                       );
                    }
                    else
                    {
                        view.Items.Add(new ListViewItem(loadMoreFilesText));
                    }
                }

                // Added after the files, so it ends the list.
                if (listItemTruncatedMoreFiles != null)
                {
                    view.Items.Add(listItemTruncatedMoreFiles);
                }

                // The rows were just rebuilt, so no item is selected and the buttons that act on a
                // selection are hidden.
                btnRemoveSel.Visible = false;
                btnDownloadSelected.Visible = false;
            }
        }

        private void refreshS3Files()
        {
            // RunWorkerAsync on a busy BackgroundWorker throws InvalidOperationException, so a
            // refresh while a load is still running is dropped rather than queued.
            if (!this.backWorkerFiles.IsBusy)
            {
                this.backWorkerFiles.RunWorkerAsync(this.listView1);
            }
        }

        /// <summary>
        /// Restarts the current type's XML list at the top level. Paging state and depth go back to
        /// zero and the list view is emptied. SelectedIndex then queries the first level and names
        /// the column, and only after that is the column added, with the width set here.
        /// </summary>
        private void ComboBoxXmlChange()
        {
            // All three paging values are cleared so that the first query after the change does
            // not continue an earlier page.
            nextMarker = string.Empty;
            truncatedCNPJList = false;
            nextToken = string.Empty;

            // One header object is shared: SelectedIndex sets its text, and the branch below adds
            // it to the list of the current type.
            ColumnHeader colXML = new ColumnHeader();
            colXML.Width = 170;

            currentSelectIndex = 0;

            if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFe)
            {
                listViewXML.Columns.Clear();
                listViewXML.Items.Clear();
                if (currentSelectIndex != 0)
                {
                    listViewXML.Items.Add("...", "...", 1);
                }
                this.SelectedIndex(colXML);
                listViewXML.Columns.Add(colXML);
                this.listViewXML.Focus();
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.CTe)
            {
                listViewXMLCTe.Columns.Clear();
                listViewXMLCTe.Items.Clear();
                if (currentSelectIndex != 0)
                {
                    listViewXMLCTe.Items.Add("...", "...", 1);
                }
                this.SelectedIndex(colXML);
                listViewXMLCTe.Columns.Add(colXML);
                this.listViewXMLCTe.Focus();
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFSe)
            {
                listViewXMLNFSe.Columns.Clear();
                listViewXMLNFSe.Items.Clear();
                if (currentSelectIndex != 0)
                {
                    listViewXMLNFSe.Items.Add("...", "...", 1);
                }
                this.SelectedIndex(colXML);
                listViewXMLNFSe.Columns.Add(colXML);
                this.listViewXMLNFSe.Focus();
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFCe)
            {
                listViewXMLNFCe.Columns.Clear();
                listViewXMLNFCe.Items.Clear();
                if (currentSelectIndex != 0)
                {
                    listViewXMLNFCe.Items.Add("...", "...", 1);
                }
                this.SelectedIndex(colXML);
                listViewXMLNFCe.Columns.Add(colXML);
                this.listViewXMLNFCe.Focus();
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.CFe)
            {
                listViewXMLCFe.Columns.Clear();
                listViewXMLCFe.Items.Clear();
                if (currentSelectIndex != 0)
                {
                    listViewXMLCFe.Items.Add("...", "...", 1);
                }
                this.SelectedIndex(colXML);
                listViewXMLCFe.Columns.Add(colXML);
                this.listViewXMLCFe.Focus();
            }
        }

        /// <summary>
        /// Maps comboBoxOrder to a drill-down order and lists that order's first level. Index 0 or
        /// 1 lists "AnoEmissao" values, 2 lists "CNPJemit" values and 3 lists "CNPJdest" values.
        /// Any other index only calls ResetSimpleDBFilters and lists nothing.
        /// </summary>
        private void SelectedIndex(ColumnHeader colXML)
        {
            this.ResetSimpleDBFilters(true, true, true, true);
            if (comboBoxOrder.SelectedIndex == 0)
            {
                enumXMLorder = XmlLib.EnumXMLOrderTypes.YearEmitCNPJ;
                AddingXMLtoListMongoDB("AnoEmissao");
                colXML.Text = "Ano de Emissão";
            }
            else if (comboBoxOrder.SelectedIndex == 1)
            {
                enumXMLorder = XmlLib.EnumXMLOrderTypes.YearDestCNPJ;
                AddingXMLtoListMongoDB("AnoEmissao");
                colXML.Text = "Ano de Emissão";
            }
            else if (comboBoxOrder.SelectedIndex == 2)
            {
                enumXMLorder = XmlLib.EnumXMLOrderTypes.NFeEmitCNPJ;
                AddingXMLtoListMongoDB("CNPJemit");
                colXML.Text = "CNPJ Emitente";
            }
            else if (comboBoxOrder.SelectedIndex == 3)
            {
                enumXMLorder = XmlLib.EnumXMLOrderTypes.NFeDestCNPJ;
                AddingXMLtoListMongoDB("CNPJdest");
                colXML.Text = "CNPJ Destinatário";
            }
        }

        /// <summary>
        /// Asks ObjectList for the entries of the field objName under the current type, order and
        /// filters, and appends them as rows to the list view for xmlTypeDowload. On failure,
        /// ExceptionHandle runs and no row is added; on an empty or null result, a single "not
        /// found" row is added. Callers clear the list first, so these rows land below any "..."
        /// row the callers added.
        /// </summary>
        private void AddingXMLtoListMongoDB(string objName)
        {
            string[] objList = null;
            string notfound = MessageCenter.MessageNotFileFound;
            // This local receives the marker that ObjectList returns. The field this.nextMarker
            // carries the marker sent in and is updated only for CNPJ levels.
            string nextMarker = string.Empty;
            bool boolotherSearch = false;

            try
            {
                // Unless a truncated CNPJ list is being continued, the query starts from the first
                // page.
                if (!truncatedCNPJList)
                {
                    this.nextMarker = string.Empty;
                }

                // The month filter drops a leading zero, so "07" is sent as "7".
                if (!string.IsNullOrEmpty(currentMonth) && currentMonth.Substring(0, 1) == "0")
                {
                    currentMonth = currentMonth.Substring(1, 1);
                }

                // Converts the order between two enum types by member name. A name missing from
                // MongoDbService.EnumXMLOrderTypes makes Enum.Parse throw ArgumentException, which
                // the catch below handles.
                MongoDbService.EnumXMLOrderTypes enumXMLorder = (MongoDbService.EnumXMLOrderTypes)Enum.Parse(typeof(MongoDbService.EnumXMLOrderTypes), this.enumXMLorder.ToString());

                // The five calls differ only in the type argument; a type not matched by the
                // earlier branches is queried as NFe.
                if (this.xmlTypeDowload == XmlLib.EnumXmlType.CFe)
                {
                    objList = AWS.MongoDB.ObjectList(SessionGuid, AWS.CNPJ, currentYear, currentMonth, currentCNPJemit, currentCNPJdest, string.Empty, objName, enumXMLorder, MongoDbService.EnumXmlType.CFe, boolotherSearch, this.nextMarker, out nextMarker);
                }
                else if (this.xmlTypeDowload == XmlLib.EnumXmlType.CTe)
                {
                    objList = AWS.MongoDB.ObjectList(SessionGuid, AWS.CNPJ, currentYear, currentMonth, currentCNPJemit, currentCNPJdest, string.Empty, objName, enumXMLorder, MongoDbService.EnumXmlType.CTe, boolotherSearch, this.nextMarker, out nextMarker);
                }
                else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFSe)
                {
                    objList = AWS.MongoDB.ObjectList(SessionGuid, AWS.CNPJ, currentYear, currentMonth, currentCNPJemit, currentCNPJdest, string.Empty, objName, enumXMLorder, MongoDbService.EnumXmlType.NFSe, boolotherSearch, this.nextMarker, out nextMarker);
                }
                else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFCe)
                {
                    objList = AWS.MongoDB.ObjectList(SessionGuid, AWS.CNPJ, currentYear, currentMonth, currentCNPJemit, currentCNPJdest, string.Empty, objName, enumXMLorder, MongoDbService.EnumXmlType.NFCe, boolotherSearch, this.nextMarker, out nextMarker);
                }
                else
                {
                    objList = AWS.MongoDB.ObjectList(SessionGuid, AWS.CNPJ, currentYear, currentMonth, currentCNPJemit, currentCNPJdest, string.Empty, objName, enumXMLorder, MongoDbService.EnumXmlType.NFe, boolotherSearch, this.nextMarker, out nextMarker);
                }

                // Paging is tracked only for CNPJ fields ("CNPJemit", "CNPJdest"). A returned
                // marker is kept and sets truncatedCNPJList, while an empty one clears it. For
                // other fields the returned marker is dropped and truncatedCNPJList keeps its
                // value.
                if (objName.Contains("CNPJ"))
                {
                    truncatedCNPJList = false;
                    if (!string.IsNullOrEmpty(nextMarker))
                    {
                        this.nextMarker = nextMarker;
                        truncatedCNPJList = true;
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is reported and the method returns before any row is added.
                this.ExceptionHandle(e);
                return;
            }

            if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFe)
            {
                if (objList != null && objList.Count() > 0)
                {
                    foreach (var item in objList)
                    {
                        // Months are shown through MonthsFormatName(item, false), with the
                        // formatted name as both key and text; other values are shown exactly as
                        // returned.
                        if (objName == "MesEmissao")
                        {
                            string month = AWS.MongoDBLocal.MonthsFormatName(item, false);
                            listViewXML.Items.Add(month, month, 1);
                        }
                        else
                        {
                            listViewXML.Items.Add(item, item, 1);
                        }
                    }

                    // The "list more" row goes last. Double-clicking it re-runs the same level,
                    // continuing from nextMarker.
                    if (truncatedCNPJList)
                    {
                        listViewXML.Items.Add(new ListViewItem(MessageCenter.MessageListMore));
                    }
                }
                else
                {
                    // Added without an image, as the single row for a null or empty result.
                    listViewXML.Items.Add(notfound, notfound);
                }
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.CTe)
            {
                if (objList != null && objList.Count() > 0)
                {
                    foreach (var item in objList)
                    {
                        if (objName == "MesEmissao")
                        {
                            string month = AWS.MongoDBLocal.MonthsFormatName(item, false);
                            listViewXMLCTe.Items.Add(month, month, 1);
                        }
                        else
                        {
                            listViewXMLCTe.Items.Add(item, item, 1);
                        }
                    }

                    if (truncatedCNPJList)
                    {
                        listViewXMLCTe.Items.Add(new ListViewItem(MessageCenter.MessageListMore));
                    }
                }
                else
                {
                    listViewXMLCTe.Items.Add(notfound, notfound);
                }
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFSe)
            {
                if (objList != null && objList.Count() > 0)
                {
                    foreach (var item in objList)
                    {
                        if (objName == "MesEmissao")
                        {
                            string month = AWS.MongoDBLocal.MonthsFormatName(item, false);
                            listViewXMLNFSe.Items.Add(month, month, 1);
                        }
                        else
                        {
                            listViewXMLNFSe.Items.Add(item, item, 1);
                        }
                    }

                    if (truncatedCNPJList)
                    {
                        listViewXMLNFSe.Items.Add(new ListViewItem(MessageCenter.MessageListMore));
                    }
                }
                else
                {
                    listViewXMLNFSe.Items.Add(notfound, notfound);
                }
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFCe)
            {
                if (objList != null && objList.Count() > 0)
                {
                    foreach (var item in objList)
                    {
                        if (objName == "MesEmissao")
                        {
                            string month = AWS.MongoDBLocal.MonthsFormatName(item, false);
                            listViewXMLNFCe.Items.Add(month, month, 1);
                        }
                        else
                        {
                            listViewXMLNFCe.Items.Add(item, item, 1);
                        }
                    }

                    if (truncatedCNPJList)
                    {
                        listViewXMLNFCe.Items.Add(new ListViewItem(MessageCenter.MessageListMore));
                    }
                }
                else
                {
                    listViewXMLNFCe.Items.Add(notfound, notfound);
                }
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.CFe)
            {
                if (objList != null && objList.Count() > 0)
                {
                    foreach (var item in objList)
                    {
                        if (objName == "MesEmissao")
                        {
                            string month = AWS.MongoDBLocal.MonthsFormatName(item, false);
                            listViewXMLCFe.Items.Add(month, month, 1);
                        }
                        else
                        {
                            listViewXMLCFe.Items.Add(item, item, 1);
                        }
                    }

                    if (truncatedCNPJList)
                    {
                        listViewXMLCFe.Items.Add(new ListViewItem(MessageCenter.MessageListMore));
                    }
                }
                else
                {
                    listViewXMLCFe.Items.Add(notfound, notfound);
                }
            }
        }

        #region Mouse Double Click

        private void listViewXML_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Every XML tab's list is wired here: the one clicked is walked.
            ListView listViewXML = (ListView)sender;
            // With more XML pages pending, double-clicking the last row loads the next page first;
            // the click is then also handled as a selection below.
            if (truncatedXML && listViewXML.Items[listViewXML.Items.Count - 1].Selected)
            {
                this.ListingXMLMongoDB(true);
            }
            if (listViewXML.SelectedItems.Count > 0)
            {
                // The "..." row goes up one level, never below zero, and abandons any CNPJ paging.
                if (listViewXML.SelectedItems[0].Text == "...")
                {
                    truncatedCNPJList = false;
                    if (currentSelectIndex > 0)
                    {
                        currentSelectIndex--;
                    }
                }
                else if (!truncatedCNPJList || listViewXML.SelectedItems[0].Text != MessageCenter.MessageListMore)
                {
                    truncatedCNPJList = false;
                    currentSelectIndex++;
                }
                // ChoosingObjectType reads the new level from currentSelectIndex and gets the
                // clicked text as the value to store.
                ChoosingObjectType(listViewXML.SelectedItems[0].Text);
            }
        }

        /// <summary>
        /// Runs the step for the level held in currentSelectIndex. Year-first orders list years at
        /// 0, months at 1 and CNPJs at 2, then at 3 store the clicked CNPJ and list the XML.
        /// CNPJ-first orders list CNPJs at 0, years at 1 and months at 2, then at 3 store the
        /// clicked month and list the XML. Each step first calls ResetSimpleDBFilters with flags
        /// that depend on the level and the order.
        /// </summary>
        private void ChoosingObjectType(string nameSelectedItem)
        {
            // Level 0 is reached by "..." from level 1 or by the "list more" row of a top-level
            // CNPJ list; either way the whole top level is rebuilt for the current order.
            if (currentSelectIndex == 0)
            {
                if (this.enumXMLorder == XmlLib.EnumXMLOrderTypes.YearEmitCNPJ || this.enumXMLorder == XmlLib.EnumXMLOrderTypes.YearDestCNPJ)
                {
                    this.ResetSimpleDBFilters(true, true, true, true);
                    SelectedYearIndex(nameSelectedItem);
                }
                else
                {
                    this.ResetSimpleDBFilters(true, true, true, true);
                    SelectedCNPJIndex(nameSelectedItem);
                }
            }

            // Under year-first orders, level 0 was handled above, and none of the checks below
            // match it.
            if (this.enumXMLorder == XmlLib.EnumXMLOrderTypes.YearEmitCNPJ || this.enumXMLorder == XmlLib.EnumXMLOrderTypes.YearDestCNPJ)
            {
                if (currentSelectIndex == 1)
                {
                    this.ResetSimpleDBFilters(false, true, true, true);
                    SelectedMonthIndex(nameSelectedItem);
                }
                else if (currentSelectIndex == 2)
                {
                    this.ResetSimpleDBFilters(false, false, true, true);
                    SelectedCNPJIndex(nameSelectedItem);
                }
                else if (currentSelectIndex == 3)
                {
                    this.ResetSimpleDBFilters(false, false, true, true);

                    // The CNPJ filter filled by the final choice follows the order: YearDestCNPJ
                    // sets currentCNPJdest and YearEmitCNPJ sets currentCNPJemit.
                    if (this.enumXMLorder == XmlLib.EnumXMLOrderTypes.YearDestCNPJ)
                    {
                        currentCNPJdest = nameSelectedItem;
                    }
                    else if (this.enumXMLorder == XmlLib.EnumXMLOrderTypes.YearEmitCNPJ)
                    {
                        currentCNPJemit = nameSelectedItem;
                    }

                    this.ListingXMLMongoDB(false);
                }
            }
            else if (this.enumXMLorder == XmlLib.EnumXMLOrderTypes.NFeDestCNPJ)
            {
                // Under CNPJ-first orders, the level 1 step stores the CNPJ clicked at level 0
                // (inside SelectedYearIndex), and level 3 stores the month before the XML is
                // listed.
                if (currentSelectIndex == 1)
                {
                    this.ResetSimpleDBFilters(true, true, false, true);
                    SelectedYearIndex(nameSelectedItem);
                }
                else if (currentSelectIndex == 2)
                {
                    this.ResetSimpleDBFilters(false, true, false, true);
                    SelectedMonthIndex(nameSelectedItem);
                }
                else if (currentSelectIndex == 3)
                {
                    this.ResetSimpleDBFilters(false, true, false, true);
                    currentMonth = nameSelectedItem;
                    this.ListingXMLMongoDB(false);
                }
            }
            else if (this.enumXMLorder == XmlLib.EnumXMLOrderTypes.NFeEmitCNPJ)
            {
                if (currentSelectIndex == 1)
                {
                    this.ResetSimpleDBFilters(true, true, true, false);
                    SelectedYearIndex(nameSelectedItem);
                }
                else if (currentSelectIndex == 2)
                {
                    this.ResetSimpleDBFilters(false, true, true, false);
                    SelectedMonthIndex(nameSelectedItem);
                }
                else if (currentSelectIndex == 3)
                {
                    this.ResetSimpleDBFilters(false, true, true, false);
                    currentMonth = nameSelectedItem;
                    this.ListingXMLMongoDB(false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the current type's list with a single "Ano de Emissão" column, stores a clicked
        /// CNPJ, and then lists the years. The CNPJ goes to currentCNPJdest under NFeDestCNPJ and
        /// to currentCNPJemit under any other order. "..." is never stored, so going back keeps the
        /// filter already set.
        /// </summary>
        private void SelectedYearIndex(string nameSelectedItem)
        {
            ColumnHeader colXML = new ColumnHeader();
            colXML.Text = "Ano de Emissão";
            colXML.Width = 170;

            if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFe)
            {
                listViewXML.Columns.Clear();
                listViewXML.Items.Clear();
                listViewXML.Columns.Add(colXML);
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.CTe)
            {
                listViewXMLCTe.Columns.Clear();
                listViewXMLCTe.Items.Clear();
                listViewXMLCTe.Columns.Add(colXML);
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFSe)
            {
                listViewXMLNFSe.Columns.Clear();
                listViewXMLNFSe.Items.Clear();
                listViewXMLNFSe.Columns.Add(colXML);
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFCe)
            {
                listViewXMLNFCe.Columns.Clear();
                listViewXMLNFCe.Items.Clear();
                listViewXMLNFCe.Columns.Add(colXML);
            }
            else if (this.xmlTypeDowload == XmlLib.EnumXmlType.CFe)
            {
                listViewXMLCFe.Columns.Clear();
                listViewXMLCFe.Items.Clear();
                listViewXMLCFe.Columns.Add(colXML);
            }

            // Below the top level, "..." is added before the query, so it becomes the first row,
            // above the years.
            if (currentSelectIndex != 0)
            {
                if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFe)
                {
                    listViewXML.Items.Add("...", "...", 1);
                }
                else if (this.xmlTypeDowload == XmlLib.EnumXmlType.CTe)
                {
                    listViewXMLCTe.Items.Add("...", "...", 1);
                }
                else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFSe)
                {
                    listViewXMLNFSe.Items.Add("...", "...", 1);
                }
                else if (this.xmlTypeDowload == XmlLib.EnumXmlType.NFCe)
                {
                    listViewXMLNFCe.Items.Add("...", "...", 1);
                }
                else if (this.xmlTypeDowload == XmlLib.EnumXmlType.CFe)
                {
                    listViewXMLCFe.Items.Add("...", "...", 1);
                }
            }

            if (this.enumXMLorder == XmlLib.EnumXMLOrderTypes.NFeDestCNPJ && nameSelectedItem != "...")
            {
                currentCNPJdest = nameSelectedItem;
            }
            else if (nameSelectedItem != "...")
            {
                currentCNPJemit = nameSelectedItem;
            }

            this.AddingXMLtoListMongoDB("AnoEmissao");
        }

        #endregion Mouse Double Click

        #endregion
    }
}
