/*
 * Handles the transfer side of the Files window: menu and button handlers, the background listing
 * of the current remote folder, and a download queue shown in an XPTable grid. A download click
 * turns the selected list items into DownloadObj entries, pairs each with a grid row made by
 * addingToTheQueue, and adds them under a lock to listOfPendingDownlods; each add starts
 * backWorkerDownload if it is idle. Its loop, downloadHandle, takes items from the head while
 * downloadNowUpload counts fewer than eight transfers, and sends them by simpleDBOrS3 to
 * downloadFilesFromS3 or downloadFilesFromSimpleDB. Each of those runs the transfer in a Task,
 * then a continuation that reads the row's progress cell as a status; the 100 that
 * RemoveRowFromXpTable writes is read as success. The counter goes down in DownloadCompleted or in
 * the continuation's cases, and grid and panel changes are marshalled to the UI thread through
 * Invoke.
 */
using Amazon.S3.Model;
using CofreWinForm;
using CofreWinForm.AWSFactory;
using CofreWinForm.DownloadCenter;
using CofreWinForm.Util;
using static CofreWinForm.Utility;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using XmlLib;
using XPTable.Models;

namespace CofreWinForm
{
    public partial class Files : Form
    {
        /// <summary>
        /// Shows DownloadXmlForm modally, then copies its chosen order type and renameXmlNumber
        /// into form fields before disposing it, because DownloadClickedV2 reads those fields and
        /// not the dialog. Parallel.Invoke returns only after DownloadClickedV2 has finished, so
        /// the click waits for the queueing. It does not wait for the transfers, which run later on
        /// backWorkerDownload.
        /// </summary>
        private void btnDownloadXml_Click(object sender, EventArgs e)
        {
            DownloadXmlForm downloadXml = new DownloadXmlForm();
            downloadXml.ShowDialog();
            enumXMLDownload = downloadXml.enumChoose;
            renameXmlNumber = downloadXml.renameXmlNumber;
            Boolean ifIsCancel = downloadXml.Cancel;
            downloadXml.Dispose();

            // A cancelled dialog queues nothing, but the two fields above have already been
            // overwritten with whatever the dialog held when it closed.
            if (!ifIsCancel)
            {
                Parallel.Invoke(() => DownloadClickedV2());
            }
        }

        /// <summary>
        /// Selects every item of the NFe XML list except a leading '...' entry, so a later download
        /// click works on every real item of the current view.
        /// </summary>
        private void btnSelectAllXml_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.listViewXML.Items)
            {
                // The '...' entry is skipped only when it sits at index 0 with exactly that text;
                // a '...' anywhere else is selected like any other item.
                if (item.Index == 0 && item.Text == "...")
                    continue;

                item.Selected = true;
            }

            // Focus moves to the list so the new selection shows highlighted and the list's
            // SelectedIndexChanged handler can show the download button.
            listViewXML.Select();
        }


        /// <summary>
        /// Process.Start is given a URL built from the UrlWebSite setting, and the shell opens it
        /// with the default handler; obterAjudaToolStripMenuItem_Click opens the same address.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {

            System.Diagnostics.Process.Start(ConfigurationManager.AppSettings["UrlWebSite"] + "/cofre/conheca-melhor");

        }

        private void btnRefreshFile_Click(object sender, EventArgs e)
        {
            refreshS3Files();
        }

        /// <summary>
        /// ComboBoxXmlChange is the same reload that comboBoxOrder_SelectedIndexChanged runs after
        /// it sets xmlTypeDowload; here the current XML type is kept as it is.
        /// </summary>
        private void btnRefreshXml_Click(object sender, EventArgs e)
        {
            ComboBoxXmlChange();
        }

        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The settings form is shown modally, so this window waits until the user closes it.
            Configuration config = new Configuration();
            config.ShowDialog();

        }

        /// <summary>
        /// Each menu link below joins an appSettings base address with a fixed path. If the key is
        /// missing, the null base concatenates as an empty string and only the bare path is passed
        /// to Process.Start.
        /// </summary>
        private void verNoCofredigitalcombrToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["UrlCofre"] + "/arquivos");
        }

        private void verNoCoredigitalcombrToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["UrlCofre"] + "/xml");
        }

        private void obterAjudaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["UrlWebSite"] + "/cofre/conheca-melhor");
        }

        private void informarErroToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["UrlWebSite"] + "/contato");

        }

        private void atendimentoOnlineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["UrlWebSite"] + "/page/suporte.html");
        }

        private void pesquisaAvançadaDeNFeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["UrlCofre"] + "/pesquisa-avancada");
        }

        /// <summary>
        /// The body is empty, so choosing this menu item does nothing.
        /// </summary>
        private void logListToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The menu item only forwards to UpdateSoftware; the updater handlers at the end of the
        /// class have empty bodies.
        /// </summary>
        private void atualizarProgramaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateSoftware();
        }        

        /// <summary>
        /// Runs on backWorkerFiles' thread: it loads the current folder's listing unless
        /// chooseListMore is set, then fills the ListView given as the worker argument through
        /// bounce_filesS3.
        /// </summary>
        private void backWorkerFiles_DoWork(object sender, DoWorkEventArgs e)
        {
            // When chooseListMore is true, no new listing is fetched and bounce_filesS3 works from
            // the listDirectories and listFiles already held from an earlier run.
            if (!chooseListMore)
            {
                try
                {
                    string path = FolderName(false);

                    // listFiles is filled through out by the same call that returns the
                    // directories.
                    listDirectories = AWS.S3Files.listingFoldersAndFilesForDirectoryOfClient(path, 2000, out listFiles);
                }
                catch (Exception ex)
                {
                    // A failed listing goes to ExceptionHandle, and the early return skips
                    // bounce_filesS3, so the list is not refilled this time. RunWorkerCompleted
                    // still fires and hides the load panel.
                    ExceptionHandle(ex);
                    return;
                }
            }
            
            // Which list gets filled is chosen by whoever calls RunWorkerAsync, since the target
            // ListView arrives as the worker's argument.
            bounce_filesS3((ListView)e.Argument);


        }

        /// <summary>
        /// Runs after every DoWork exit, the early return on error included, so the load panel
        /// never stays visible once a listing attempt ends.
        /// </summary>
        private void backWorkerFiles_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {         
            SetLoadVisibleToFalse();
        }
        /// <summary>
        /// These delegates wrap SetLoadVisibleToFalse and changeLoad so that they can be sent to
        /// the UI thread through Invoke.
        /// </summary>
        delegate void SetPanelLoadCallback();
        delegate void GetPanelLoadCallBack(Panel load);

        private void SetLoadVisibleToFalse()
        {
            // Panel visibility must be changed on the UI thread, so calls from the worker are sent
            // back through Invoke. The form's own thread is asked for: under Mono a control answers
            // for the thread its handle was made on, not its parent's, and asking the panel could
            // send the call back to itself forever.
            if (this.InvokeRequired)
            {
                SetPanelLoadCallback d = new SetPanelLoadCallback(SetLoadVisibleToFalse);
                this.Invoke(d, new object[] { });
            }
            else
            {
                this.pnlLoad.Visible = false;
            }
        }

        /// <summary>
        /// backWorkerLoad's only job is to show the Panel passed as its argument; the panel is
        /// hidden again by SetLoadVisibleToFalse when backWorkerFiles completes.
        /// </summary>
        private void backWorkerLoad_DoWork(object sender, DoWorkEventArgs e)
        {
            changeLoad((Panel)e.Argument);
        }

        /// <summary>
        /// On a worker thread InvokeRequired is true, so the method runs itself again on the form's
        /// thread; on that second pass it is false and the panel is made visible.
        /// </summary>
        private void changeLoad(Panel load)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new GetPanelLoadCallBack(changeLoad), load);
            }
            else
            {
                load.Visible = true;
            }
        }

        private void backWorkerLoad_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        
        /// <summary>
        /// The queue loop runs on the worker thread, and the worker stops when the queue is empty;
        /// listOfPendingDownlods_CollectionChanged starts it again on the next add.
        /// </summary>
        private void backWorkerDownload_DoWork(object sender, DoWorkEventArgs e)
        {
            downloadHandle();            
        }      

        /// <summary>
        /// Applies the chosen view mode to all six list views at once. Any text other than "Lista"
        /// or "Ícones pequenos", an empty one included, selects LargeIcon.
        /// </summary>
        private void comboVisualizar_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboVisualizar.Text == "Lista")
            {
                listView1.View = View.Details;
                listViewXML.View = View.Details;
                listViewXMLCTe.View = View.Details;
                listViewXMLNFSe.View = View.Details;
                listViewXMLNFCe.View = View.Details;
				listViewXMLCFe.View = View.Details;
            }
            else if (comboVisualizar.Text == "Ícones pequenos")
            {
                listView1.View = View.SmallIcon;
                listViewXML.View = View.SmallIcon;
                listViewXMLCTe.View = View.SmallIcon;
                listViewXMLNFSe.View = View.SmallIcon;
                listViewXMLNFCe.View = View.SmallIcon;
				listViewXMLCFe.View = View.SmallIcon;
            }
            else
            {
                listView1.View = View.LargeIcon;
                listViewXML.View = View.LargeIcon;
                listViewXMLCTe.View = View.LargeIcon;
                listViewXMLNFSe.View = View.LargeIcon;
                listViewXMLNFCe.View = View.LargeIcon;
				listViewXMLCFe.View = View.LargeIcon;
            }

            // Only listView1 gets ArrangeIcons; the five XML lists keep their current icon layout.
            listView1.ArrangeIcons();
        }

        /// <summary>
        /// The remove and download buttons for the file list are visible only while at least one
        /// item is selected.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                btnRemoveSel.Visible = true;
                btnDownloadSelected.Visible = true;
            }
            else
            {
                btnRemoveSel.Visible = false;
                btnDownloadSelected.Visible = false;

            }
        }

        /// <summary>
        /// Any selection change in the NFe list sets xmlTypeDowload back to NFe, and
        /// DownloadClickedV2 then reads the NFe list's selection even if another XML tab was used
        /// before.
        /// </summary>
        private void listViewXML_SelectedIndexChanged(object sender, EventArgs e)
        {
            xmlTypeDowload = EnumXmlType.NFe;
            if (listViewXML.SelectedItems.Count > 0)
            {
                btnDownloadXml.Visible = true;
            }
            else
            {
                btnDownloadXml.Visible = false;
            }

        }

        /// <summary>
        /// Maps the active tab to the XML type and reloads the list: tab 1 is NFe, 2 is CTe, 3 is
        /// NFSe, 4 is NFCe and 5 is CFe. For tab 0 or any other index, xmlTypeDowload keeps its
        /// value and nothing is reloaded.
        /// </summary>
        private void comboBoxOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            int tabIndex = tabControl.SelectedIndex;



            // For example, changing the order while the third tab (index 2) is active sets CTe and
            // reloads the CTe list with the new order.
            if (tabIndex == 1)
            {
                xmlTypeDowload = EnumXmlType.NFe;

                ComboBoxXmlChange();

            }
            else if (tabIndex == 2)
            {
                xmlTypeDowload = EnumXmlType.CTe;

                ComboBoxXmlChange();

            }
            else if (tabIndex == 3)
            {
                xmlTypeDowload = EnumXmlType.NFSe;

                ComboBoxXmlChange();
            }
            else if (tabIndex == 4)
            {
                xmlTypeDowload = EnumXmlType.NFCe;

                ComboBoxXmlChange();

            }
            else if (tabIndex == 5)
            {
                xmlTypeDowload = EnumXmlType.CFe;

                ComboBoxXmlChange();

            }


        }

        private void tableDownloadFiles_DragDrop(object sender, DragEventArgs e)
        {
        }

      
        /// <summary>
        /// Turns the current selection into queued DownloadObj entries with grid rows. On tab 0 the
        /// entries carry remote keys and are marked simpleDBOrS3 = 0. On the XML tabs the entries
        /// pair a local save path with a remote path and are marked 1. A path already waiting in
        /// listOfPendingDownlods is skipped.
        /// </summary>
        private void DownloadClickedV2()
        {
            // On tab 0 the selection starts as listView1's, but a CTe, NFSe, NFCe or CFe value
            // left in xmlTypeDowload swaps in that XML list's selection instead.
            if (tabControl.SelectedIndex == 0)
            {              
                ListView.SelectedListViewItemCollection listSelected = listView1.SelectedItems;

                if (xmlTypeDowload == EnumXmlType.CTe)
                {
                    listSelected = listViewXMLCTe.SelectedItems;
                }
                else if (xmlTypeDowload == EnumXmlType.NFSe)
                {
                    listSelected = listViewXMLNFSe.SelectedItems;
                }
                else if (xmlTypeDowload == EnumXmlType.NFCe)
                {
                    listSelected = listViewXMLNFCe.SelectedItems;
                }
				else if (xmlTypeDowload == EnumXmlType.CFe)
				{
					listSelected = listViewXMLCFe.SelectedItems;
				}

				foreach (ListViewItem item in listSelected)
                {
                    // The '...' entry with a folder image is skipped; other items with ImageIndex
                    // 1 are expanded and items with ImageIndex 0 are queued one by one.
                    if (item.ImageIndex == 1 && item.Text == "...")
                    {
                        continue;
                    }

                    // An item with ImageIndex 1 is expanded into every key the listing call
                    // returns under its path, and each key becomes its own queue entry and row.
                    if (item.ImageIndex == 1 )
                    {

                        // SubItems[0] is the item's own text. With AWS.CNPJ "c", FolderName(false)
                        // returning "f/" and item text "x", the listed path is "c/f/x".
                        string pathJoin = AWS.CNPJ + "/" + FolderName(false)  + item.SubItems[0].Text;
                       
                        List<string> file = null;
                        try
                        {
                                 file = AWS.S3Files.listingFilesForDirectoryOfClientAllSubDisableTruncated(pathJoin, 2000);                                        
                        }

                        catch (Exception ex)
                        {
                            // An error stops the whole click: entries queued before it stay in the
                            // queue, and the rest of the selection is not looked at.
                            ExceptionHandle(ex);
                            return;
                        }
                       
                       

                        foreach (string f in file)
                        {
                            string nameToPendingList = f;

                
                            // simpleDBOrS3 = 0 makes downloadHandle send this entry to
                            // downloadFilesFromS3.
                            DownloadObj dto = new DownloadObj()
                            {
                                pathOfFile = nameToPendingList, 
                                simpleDBOrS3 = 0
                            };

                            // A path already waiting in the queue is skipped. This check takes
                            // the same lock as the add below it.
                            bool alreadyQueued;
                            lock (listOfPendingDownlods) { alreadyQueued = listOfPendingDownlods.Any(i => i.pathOfFile == nameToPendingList); }
                            if (alreadyQueued)
                                continue;

                            Row r;
                            // The grid row is created before the entry is added, so dto.row is
                            // already set when the add starts the worker and the worker reads it.
                            addingToTheQueue(true, item.Text, nameToPendingList,"",out r);

                            dto.row = r;
                            // The add raises CollectionChanged, which starts backWorkerDownload if
                            // it is idle; the worker may take this entry at once.
                            lock (listOfPendingDownlods) { listOfPendingDownlods.Add(dto); }
                        }
                    }
                    else if (item.ImageIndex == 0)
                    {
                        string nameToPendingList = "";
                        try
                        {                            
                             // A single file's key is PreKey plus AWS.S3Files.cnpj, a '/', and the
                             // text of the fourth column. An item with fewer sub-items throws
                             // here, and that ends the click through the catch below.
                             nameToPendingList = AWS.S3Files.PreKey + AWS.S3Files.cnpj + "/" + item.SubItems[3].Text;
                        }
                        catch (Exception ex)
                        {
                            ExceptionHandle(ex);
                            return;
                        }

                        DownloadObj dto = new DownloadObj()
                        {
                            pathOfFile = nameToPendingList,
                            simpleDBOrS3 = 0
                        };

                        bool alreadyQueued;
                        lock (listOfPendingDownlods) { alreadyQueued = listOfPendingDownlods.Any(i => i.pathOfFile == nameToPendingList); }
                        // Unlike the branch above, the check and the add sit in two separate
                        // locks.
                        if (!alreadyQueued)
                        {
                            Row r;
                            addingToTheQueue(true, item.Text, nameToPendingList, "", out r);

                            dto.row = r;
                            lock (listOfPendingDownlods) { listOfPendingDownlods.Add(dto); }
                        }
                    }

                }
            }

            else
            {
                // On the XML tabs the selection is taken from the list that matches
                // xmlTypeDowload; NFe and any other value use listViewXML.
                ListView.SelectedListViewItemCollection selectedItems = listViewXML.SelectedItems;
                // The local enumXMLorder holds enumXMLDownload, the order the dialog chose. The
                // form field this.enumXMLorder is a separate value, used only in the ImageIndex 1
                // branch.
                EnumXMLOrderTypes enumXMLorder = enumXMLDownload;

                if (xmlTypeDowload == EnumXmlType.CTe)
                {
                    selectedItems = listViewXMLCTe.SelectedItems;
                }
                else if (xmlTypeDowload == EnumXmlType.NFSe)
                {
                    selectedItems = listViewXMLNFSe.SelectedItems;
                }
                else if (xmlTypeDowload == EnumXmlType.NFCe)
                {
                    selectedItems = listViewXMLNFCe.SelectedItems;
                }
				else if (xmlTypeDowload == EnumXmlType.CFe)
				{
					selectedItems = listViewXMLCFe.SelectedItems;
				}
				else
                {
                    selectedItems = listViewXML.SelectedItems;
                }

                foreach (ListViewItem item in selectedItems)
                {
                    Row row;
                    Dictionary<string, string> pathsToDowloadDic = new Dictionary<string, string>();



                    if (item.ImageIndex == 1 && item.Text == "...")
                    {
                        continue;
                    }
                    else if (item.ImageIndex == 1)
                    {
                        // These conversions parse each value's name into the matching
                        // MongoDbService enum, so both enums must have a member of the same name;
                        // a missing name makes Enum.Parse throw, and no catch here handles it.
                        MongoDbService.EnumXmlType xmlTypeChange = (MongoDbService.EnumXmlType)Enum.Parse(typeof(MongoDbService.EnumXmlType), xmlTypeDowload.ToString());
                        MongoDbService.EnumXMLOrderTypes enumXMLCheck = (MongoDbService.EnumXMLOrderTypes)Enum.Parse(typeof(MongoDbService.EnumXMLOrderTypes), enumXMLDownload.ToString());
                        // enumXML comes from the form field enumXMLorder, while enumXMLCheck comes
                        // from the dialog's choice in enumXMLDownload.
                        MongoDbService.EnumXMLOrderTypes enumXML = (MongoDbService.EnumXMLOrderTypes)Enum.Parse(typeof(MongoDbService.EnumXMLOrderTypes), this.enumXMLorder.ToString());



                        // Returns one string per file to fetch and also sets the form field
                        // truncatedXML through its out parameter.
                        string[] paths = AWS.MongoDB.MountingTheMongoDBPath(SessionGuid,AWS.CNPJ,currentCNPJdest,currentCNPJemit,currentMonth, currentYear, item.Text,enumXML,enumXMLCheck,xmlTypeChange,renameXmlNumber,out truncatedXML);

                        pathsToDowloadDic = new Dictionary<string, string>();

                        foreach (string s in paths)
                        {
                            // Each string is "savePath|remotePath": the part before the first '|'
                            // becomes the dictionary key, later xmlPathToSave, and the part after
                            // it becomes pathOfFile. A string with no '|' or a repeated key
                            // throws.
                            var keyValue = s.Split('|');
                            pathsToDowloadDic.Add(keyValue[0], keyValue[1]);
                        }

                    }
                    else if (item.ImageIndex == 0)
                    {
                        // For a single XML the columns differ by type, so each branch reads its
                        // own sub-item positions before building the save and remote paths through
                        // XmlFormatingS3Path.
                        try
                        {
                            string nsu = string.Empty;
                            string schema = string.Empty;
                            string fileName = string.Empty;
                            string xmlChave = string.Empty;
                            string tipoDocumento = string.Empty;
                            string chSiteSimplesNacional = string.Empty;

                            if (xmlTypeDowload == EnumXmlType.NFe)
                            {
                                // The eighth column holds three '/'-separated parts. For example
                                // "a/b/c" gives fileName "a", xmlChave "b" and tipoDocumento "c";
                                // fewer than three parts throws, and the catch ends the click.
                                string[] infos = item.SubItems[7].Text.Split('/');

                                nsu = EnsureNumericOnly(item.SubItems[3].Text);
                                schema = EnsureNumericOnly(item.SubItems[6].Text);
                                chSiteSimplesNacional = EnsureNumericOnly(item.SubItems[0].Text);

                                // A seventh column of exactly "EXTERIOR" is passed on as that text
                                // rather than as the EnsureNumericOnly result.
                                if (item.SubItems[6].Text == "EXTERIOR")
                                    schema = "EXTERIOR";

                                fileName = infos[0];
                                xmlChave = infos[1];
                                tipoDocumento = infos[2];
                                // NFe and NFSe pass renameXmlNumber and the value taken from the
                                // first column; CTe, NFCe and CFe pass false and an empty string
                                // in those two places.
                                pathsToDowloadDic = AWS.MongoDBLocal.XmlFormatingS3Path(AWS.CNPJ, fileName, xmlChave, tipoDocumento, schema, nsu,item.SubItems[10].Text, enumXMLorder, xmlTypeDowload, renameXmlNumber, chSiteSimplesNacional);

                            }
                            else if (xmlTypeDowload == EnumXmlType.CTe)
                            {
                                string[] infos = item.SubItems[1].Text.Split('/');

                                nsu = EnsureNumericOnly(item.SubItems[2].Text);
                                schema = EnsureNumericOnly(item.SubItems[3].Text);
                                // If EnsureNumericOnly leaves nothing, the raw text of the column
                                // is passed as the schema instead; the NFCe and CFe branches do
                                // the same.
                                if (string.IsNullOrEmpty(schema))
                                    schema = item.SubItems[3].Text;

                                fileName = infos[0];
                                xmlChave = infos[1];
                                tipoDocumento = infos[2];

                                pathsToDowloadDic = AWS.MongoDBLocal.XmlFormatingS3Path(AWS.CNPJ, fileName, xmlChave, tipoDocumento, schema, nsu, item.SubItems[0].Text, enumXMLorder, xmlTypeDowload, false, "");
                            }
                            else if (xmlTypeDowload == EnumXmlType.NFSe)
                            {
                                string[] infos = item.SubItems[7].Text.Split('/');

                                nsu = EnsureNumericOnly(item.SubItems[3].Text);
                                schema = EnsureNumericOnly(item.SubItems[6].Text);
                                chSiteSimplesNacional = EnsureNumericOnly(item.SubItems[0].Text);

                                fileName = infos[0];
                                xmlChave = infos[1];
                                tipoDocumento = infos[2];
                                pathsToDowloadDic = AWS.MongoDBLocal.XmlFormatingS3Path(AWS.CNPJ, fileName, xmlChave, tipoDocumento, schema, nsu, item.SubItems[9].Text, enumXMLorder, xmlTypeDowload, renameXmlNumber, chSiteSimplesNacional);

                            }
                            else if (xmlTypeDowload == EnumXmlType.NFCe)
                            {
                                string[] infos = item.SubItems[1].Text.Split('/');

                                nsu = EnsureNumericOnly(item.SubItems[4].Text);
                                schema = EnsureNumericOnly(item.SubItems[7].Text);
                                if (string.IsNullOrEmpty(schema))
                                    schema = item.SubItems[7].Text;


                                fileName = infos[0];
                                xmlChave = infos[1];
                                tipoDocumento = infos[2];
                                pathsToDowloadDic = AWS.MongoDBLocal.XmlFormatingS3Path(AWS.CNPJ, fileName, xmlChave, tipoDocumento, schema, nsu, item.SubItems[9].Text, enumXMLorder, xmlTypeDowload, false, "");
                            }
                            else if (xmlTypeDowload == EnumXmlType.CFe)
                            { 
                                string[] infos = item.SubItems[1].Text.Split('/');

                                nsu = EnsureNumericOnly(item.SubItems[4].Text);
                                schema = EnsureNumericOnly(item.SubItems[7].Text);
                                if (string.IsNullOrEmpty(schema))
                                    schema = item.SubItems[7].Text;


                                fileName = infos[0];
                                xmlChave = infos[1];
                                tipoDocumento = infos[2];
                                // A key starting with "0" is cut to its second character only:
                                // "05" becomes "5", and "012" becomes "1". An empty key makes
                                // Substring throw, and the catch below handles it.
                                if (xmlChave.Substring(0, 1) == "0")
                                {
                                    xmlChave = xmlChave.Substring(1, 1);
                                }

                                // enumXMLDownload is passed directly here; it holds the same value
                                // as the local enumXMLorder used by the other branches.
                                pathsToDowloadDic = AWS.MongoDBLocal.XmlFormatingS3Path(AWS.CNPJ, fileName, xmlChave, tipoDocumento, schema, nsu, item.SubItems[9].Text, enumXMLDownload, xmlTypeDowload, false, "");

                            }

                        }
                        catch (Exception ex)
                        {
                            // An error in one item ends the whole click: items already queued stay
                            // in the queue, and the remaining selection is dropped.
                            ExceptionHandle(ex);
                            return;
                        }



                    }

                    // Every pair returned for the item is queued with simpleDBOrS3 = 1, which
                    // sends it to downloadFilesFromSimpleDB.
                    foreach (KeyValuePair<string, string> paths in pathsToDowloadDic)
                    {

                        DownloadObj dto = new DownloadObj()
                        {
                            pathOfFile = paths.Value,
                            xmlPathToSave = paths.Key,
                            simpleDBOrS3 = 1
                        };

                        // The duplicate check, row creation and add all happen in one lock, so
                        // another thread cannot queue the same remote path between them.
                        lock (listOfPendingDownlods)
                        {
                            if (listOfPendingDownlods.Any(i => i.pathOfFile == paths.Value))
                                continue;

                            // The row shows only the text after the last '/': "a/b/nota.xml" shows
                            // "nota.xml". A path with no '/' gives LastIndexOf -1 and shows the
                            // whole string.
                            string shortName = paths.Value.Substring(paths.Value.LastIndexOf('/') + 1);
                            addingToTheQueue(true, shortName, paths.Value, "", out row);

                            dto.row = row;
                            listOfPendingDownlods.Add(dto);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Only adds start the download worker; removals, such as the ones downloadHandle and the
        /// cancel menu make, do not.
        /// </summary>
        private void listOfPendingDownlods_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //Se Adicionou Nova pendencia de download
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // RunWorkerAsync throws if the worker is already running, so it is started only
                // when idle; a running loop will pick the new entry up itself.
                if (!backWorkerDownload.IsBusy)
                    backWorkerDownload.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Drains the queue on the worker thread. It polls every 50 ms, takes the head entry
        /// whenever fewer than eight transfers are counted, raises the counter, and starts the
        /// matching transfer method, which returns once its Task is started.
        /// </summary>
        private void downloadHandle()
        {
            while (listOfPendingDownlods.Count > 0)
            {
                // downloadNowUpload is the number of started but unfinished transfers; it is
                // lowered by DownloadCompleted or by the continuation cases. At eight or more the
                // loop only sleeps until a transfer ends.
                if (this.downloadNowUpload < 8)
                {
                    DownloadObj item = null;

                    // The item is read and removed by index 0 inside the lock, so the head read
                    // here is the one removed.
                    lock (listOfPendingDownlods)
                    {
                        item = listOfPendingDownlods.First();
                        this.listOfPendingDownlods.RemoveAt(0);
                    }

                    // The counter goes up here once per entry taken, before the transfer method
                    // starts its Task.
                    this.downloadNowUpload++;

                    if (item.simpleDBOrS3 == 0)
                        downloadFilesFromS3(item);
                    else if (item.simpleDBOrS3 == 1)
                        downloadFilesFromSimpleDB(item);
                }

                // The pause runs on every pass, so when the queue empties the loop ends within one
                // pass and the worker finishes.
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Downloads one XML entry to its local save path unless an existing file is found. Both
        /// outcomes end in DownloadCompleted, and the continuation then reads the row's progress
        /// cell as a status. Entries marked upload do nothing here.
        /// </summary>
        private void downloadFilesFromSimpleDB(DownloadObj item)
        {
            ProgressBarChange progressBarChange = null;
            //Monta Caminho completo, adiciona a chave primária do S3
            string fileFullPath = item.pathOfFile;

            string xmlPathToSave = item.xmlPathToSave;

            int fileThatAlreadyExists = (int)EnumportalTxt.notExists;

            if (!item.upload)
            {
                tasking = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // OrganizeXmlsDownsByDate is read as text; a missing key gives false
                        // through Convert.ToBoolean, while text other than "True" or "False"
                        // throws and is caught below.
                        string computerPath = XmlFormating.PathDefaultPortal(AWS.CNPJ, Configuration.ExportDefaultPath, Convert.ToBoolean(ConfigurationManager.AppSettings["OrganizeXmlsDownsByDate"]));

                        // The target folder comes from xmlPathToSave, the local part of the pair,
                        // not from the remote path.
                        string onlyPath = XmlFormating.PathForDownload(computerPath, xmlPathToSave);

                        string fileNewName = Path.GetFileName(xmlPathToSave);
                        // With a fileNewName of "n.xml", the existence checks look for "n.xml.zip"
                        // and "n.xml" in that folder; if either exists, nothing is downloaded.
                        string hasFileZip = onlyPath + @"\" + fileNewName + ".zip";
                        string hasFileXml = onlyPath + @"\" + fileNewName;

                        //Check if the file already Exists in the downloadfolderpath
                        if (File.Exists(hasFileZip))
                        {
                            fileThatAlreadyExists = (int)EnumportalTxt.FileAlreadyExists;
                        }
                        else if (File.Exists(hasFileXml))
                        {
                            fileThatAlreadyExists = (int)EnumportalTxt.FileAlreadyExists;
                        }
                        else
                        //If the file does not exists, than it downloads.
                        {
                            ///S3 call to downlaod the Object with the methodDownload
                            AWS.S3Files.downloadFileForCompleteName(fileFullPath, Path.Combine(onlyPath, fileNewName));
                        }

                        // DownloadCompleted runs both after a download and when the file exists.
                        // It lowers the counter and removes the row, and RemoveRowFromXpTable sets
                        // the row's progress cell to 100 first.
                        DownloadCompleted(item);
                    }
                    catch (ThreadAbortException)
                    {

                    }
                    catch (Exception ex)
                    {

                        // On an exception DownloadCompleted is skipped, so the row and the counter
                        // are left for the continuation's cases to handle.
                        ExceptionHandle(ex);
                    }
                })
                .ContinueWith((t) => //After S3 File&Folder download
                    {

                        // The exception is caught inside the task, so the continuation always runs
                        // on a completed task and branches only on the text of the row's third
                        // cell.
                        switch (item.row.Cells[2].Data.ToString())
                        {
                            case "100"://File was created and downloaded succesfully
                                // Notifications start notificationpsc.exe with one '|'-separated
                                // argument; this method sends "e" as the first field, while
                                // downloadFilesFromS3 sends "i".
                                if (ConfigurationManager.AppSettings["ShowNotificationCenter"] == "True")
                                {
                                    Process process = new Process();
                                    process.StartInfo.FileName = "notificationpsc.exe";
                                    process.StartInfo.Arguments = "e|Download|" + "Arquivo: " + item.row.Cells[0].Data.ToString() + " baixado com sucesso !";
                                    process.Start();
                                }
                                break;
                            case "IOErro":
                                DownloadErrorHandler(new Exception(MessageCenter.MessageNameProblemWithFile + " " + item.pathOfFile), item);
                                break;
                            case "OutOfMemory":
                                DownloadErrorHandler(new Exception(MessageCenter.MessageMemoryFull), item);
                                break;
                            case "UnauthorizedAccess":
                                DownloadErrorHandler(new Exception(MessageCenter.MessageDeniedPermissionTxt + " " + Configuration.ExportDefaultPath), item);
                                break;
                            case "InvalidRoute":
                                DownloadErrorHandler(new Exception(MessageCenter.MessageNameProblemWithFile + " " + item.pathOfFile), item);
                                break;
                            case "Exception":
                                DownloadErrorHandler(new Exception(MessageCenter.MessageErrorDownload + " " + item.pathOfFile), item);
                                break;
                            case "FileAlreadyExists":
                                //Close File and Rows
                                RemoveRowFromXpTable(this.tableDownloadFiles, item.row);
                                this.downloadNowUpload--;
                                if (DicCurrentThreadsDownload.ContainsKey(item.row))
                                    this.DicCurrentThreadsDownload.Remove(item.row);
                                fileThatAlreadyExists = (int)EnumportalTxt.notExists;
                                if (ConfigurationManager.AppSettings["ShowNotificationCenter"] == "True")
                                {

                                    Process process = new Process();
                                    process.StartInfo.FileName = "notificationpsc.exe";
                                    process.StartInfo.Arguments = "e|Download|" + "Arquivo: " + item.row.Cells[0].Data.ToString() + " já existe em " + Configuration.ExportDefaultPath + " !";
                                    process.Start();
                                }
                                break;

                            // Any other status lowers the counter, then starts the
                            // EmailClientForErrorReport program with a URL-encoded report text
                            // that includes AWS.CNPJ. WaitForExit blocks this continuation until
                            // that program closes.
                            default:
                                this.downloadNowUpload--;
                                if (DicCurrentThreadsDownload.ContainsKey(item.row))
                                    this.DicCurrentThreadsDownload.Remove(item.row);
                                try
                                {
                                    ///Open the outlook.exe to send the Email, with the defaul client in perfs.config
                                    Process.Start(ConfigurationManager.AppSettings["EmailClientForErrorReport"],
                                        HttpUtility.UrlEncode(MessageCenter.MessageErrorForReport + AWS.CNPJ)).WaitForExit();
                                }
                                catch (Win32Exception win32Ex)
                                {
                                    // One specific error code shows a message that no mail client
                                    // is set up and then runs open_aceptedXml; any other code
                                    // shows the generic download error.
                                    switch (win32Ex.ErrorCode)
                                    {
                                        case -2147467259:
                                            MessageBox.Show(@"Cliente de e-mail não configurado. 
Por favor, entre em contato com o suporte.");
                                            this.open_aceptedXml();
                                            break;

                                        default:
                                            MessageBox.Show(MessageCenter.MessageErrorDownload);
                                            break;

                                    }
                                }

                                break;
                        }
                    });
            }
        }

        /// <summary>
        /// Handles entries marked simpleDBOrS3 = 0 in two ways. A download stores the remote key
        /// under the local export folder, unless a file or zip of that name already exists. An
        /// entry marked upload sends pathOfFile to s3FilePath. Each branch reports through a
        /// continuation that reads the row's progress cell.
        /// </summary>
        private void downloadFilesFromS3(DownloadObj item)
        {
            // The progress reporter is bound to this entry's row and is passed into the S3 calls
            // so that they can update that row's progress cell.
            ProgressBarChange progressBarChange = new ProgressBarChange((Files)this.FindForm(), item.row);

            //Monta Caminho completo, adiciona a chave primária do S3

            string fileFullPath = item.pathOfFile; 

            // Only the leading '/' is removed from the path.
            if(fileFullPath[0] == '/')
            {
                // For example "/c/f/x.pdf" becomes "c/f/x.pdf"; only the first character is
                // dropped. An empty path makes the index check throw before any task starts.
                fileFullPath = fileFullPath.Substring(1);
            }

            string s3FullPath = "";
            int fileThatAlreadyExists = (int)EnumportalTxt.notExists;

            if (!item.upload)
            {
                //Tasks allow to wait for s3 Download Metadata. 
                //Files are only created after Download has ended
                tasking = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        string computerPath = XmlFormating.PathDefaultPortal(AWS.CNPJ, Configuration.ExportDefaultPath, Convert.ToBoolean(ConfigurationManager.AppSettings["OrganizeXmlsDownsByDate"]));

                        // Here the local folder comes from the remote key itself, as fileFullPath
                        // also feeds the existence check and the download.
                        string onlyPath = XmlFormating.PathForDownload(computerPath, fileFullPath);
                       
                        string fileNewName = Path.GetFileName(fileFullPath);

                        //Check if the file already Exists in the downloadfolderpath
                        if (File.Exists(onlyPath + @"\" + fileNewName + ".zip"))
                        {
                            fileThatAlreadyExists = (int)EnumportalTxt.FileAlreadyExists;
                        }
                        else if (File.Exists(onlyPath + @"\" + fileNewName))
                        {
                            fileThatAlreadyExists = (int)EnumportalTxt.FileAlreadyExists;
                        }
                        else
                        //If the file does not exists, than it downloads.
                        {
                            ///S3 call to downlaod the Object with the methodDownload
                            AWS.S3Files.downloadFilesAndFolders(fileFullPath, "", onlyPath + @"\", progressBarChange);                            
                        }

                        // As in the XML method, the row is removed and its progress cell set to
                        // 100 before the continuation reads it.
                        DownloadCompleted(item);
                    }
                    catch (ThreadAbortException)
                    {

                    }
                    catch (Exception ex)
                    {
                        ExceptionHandle(ex);
                    }
                })
                .ContinueWith((t) => //After S3 File&Folder download
                {

                    // The switch matches the one in downloadFilesFromSimpleDB, with different
                    // notification text.
                    switch (item.row.Cells[2].Data.ToString())
                    {
                        case "100"://File was created and downloaded succesfully
                            if (ConfigurationManager.AppSettings["ShowNotificationCenter"] == "True")
                            {
                                Process process = new Process();
                                process.StartInfo.FileName = "notificationpsc.exe";
                                process.StartInfo.Arguments = "i|Download|" + "As pastas: " + item.row.Cells[0].Data.ToString() + " foram baixadas com sucesso !";
                                process.Start();
                            }
                            break;
                        case "IOErro":
                            DownloadErrorHandler(new Exception(MessageCenter.MessageNameProblemWithFile + " " + item.pathOfFile), item);
                            break;
                        case "OutOfMemory":
                            DownloadErrorHandler(new Exception(MessageCenter.MessageMemoryFull), item);
                            break;
                        case "UnauthorizedAccess":
                            DownloadErrorHandler(new Exception(MessageCenter.MessageDeniedPermissionTxt + " " + Configuration.ExportDefaultPath), item);
                            break;
                        case "InvalidRoute":
                            DownloadErrorHandler(new Exception(MessageCenter.MessageNameProblemWithFile + " " + item.pathOfFile), item);
                            break;
                        case "Exception":
                            DownloadErrorHandler(new Exception(MessageCenter.MessageErrorDownload + " " + item.pathOfFile), item);
                            break;
                        case "FileAlreadyExists":
                            //Close File and Rows
                            RemoveRowFromXpTable(this.tableDownloadFiles, item.row);
                            this.downloadNowUpload--;
                                if (DicCurrentThreadsDownload.ContainsKey(item.row))
                                    this.DicCurrentThreadsDownload.Remove(item.row);
                            fileThatAlreadyExists = (int)EnumportalTxt.notExists;
                            if (ConfigurationManager.AppSettings["ShowNotificationCenter"] == "True")
                            {

                                Process process = new Process();
                                process.StartInfo.FileName = "notificationpsc.exe";
                                process.StartInfo.Arguments = "i|Download|" + "Pasta: " + item.row.Cells[0].Data.ToString() + " já existe em " + Configuration.ExportDefaultPath;
                                process.Start();

                            }
                                break;

                        default:

                            this.downloadNowUpload--;
                            if (DicCurrentThreadsDownload.ContainsKey(item.row))
                            this.DicCurrentThreadsDownload.Remove(item.row);

                            try
                            {
                                ///Open the outlook.exe to send the Email, with the defaul client in perfs.config
                                Process.Start(ConfigurationManager.AppSettings["EmailClientForErrorReport"],
                                    HttpUtility.UrlEncode(MessageCenter.MessageErrorForReport + AWS.CNPJ)).WaitForExit();
                            }
                            catch (Win32Exception win32Ex)
                            {
                                switch (win32Ex.ErrorCode)
                                {
                                    case -2147467259:
                                        MessageBox.Show(@"Cliente de e-mail não configurado. 
Por favor, entre em contato com o suporte.");
                                        this.open_aceptedXml();
                                        break;

                                    default:
                                        MessageBox.Show(MessageCenter.MessageErrorDownload);
                                        break;

                                }
                            }
                                break;
                    }
                });
            }
            else 
            {
                ///Downlaod from this project/folder
                ///On Fullpath after the cnpj repeates on S3 Structure. so we take them off from the string
                s3FullPath = item.s3FilePath;
               
                // Every '/' is removed from the remote path, not only the first.
                if (s3FullPath[0] == '/')
                {
                    // For example "/c/f/x.pdf" becomes "cfx.pdf". A path that does not start with
                    // '/' is used unchanged, and an empty one throws at the index check.
                    s3FullPath = s3FullPath.Replace("/",string.Empty);
                }

                // The upload task itself never calls DownloadCompleted; the counter and the row
                // are settled in the continuation's cases.
                tasking =Task.Factory.StartNew(() =>
                {
                    try
                    {

                        ///Upload to S3
                        AWS.S3Files.UploadFile(item.pathOfFile, s3FullPath, progressBarChange, true);


                    }
                    catch (ThreadAbortException)
                    {
                        ;
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandle(ex);
                    }
                })
                .ContinueWith((t) =>
                 {

                     // Upload success is the status text "Complete"; a returnAsset on the entry
                     // only changes the notification text.
                     switch (item.row.Cells[2].Data.ToString())
                     {
                         case "Complete"://File was created and downloaded succesfully
                            if (item.returnAsset != null)
                             {
                                 if (ConfigurationManager.AppSettings["ShowNotificationCenter"] == "True")
                                 {
                                     Process process = new Process();
                                     process.StartInfo.FileName = "notificationpsc.exe";
                                     process.StartInfo.Arguments = "i|Download|" + "Os arquivos da pasta: " + item.row.Cells[0].Data.ToString() + " foram baixados com sucesso !";

                                     process.Start();
                                 }
                             }
                             else
                             {
                                 if (ConfigurationManager.AppSettings["ShowNotificationCenter"] == "True")
                                 {
                                     Process process = new Process();
                                     process.StartInfo.FileName = "notificationpsc.exe";
                                     process.StartInfo.Arguments = "i|Download|" + "As pastas: " + item.row.Cells[0].Data.ToString() + " foram baixadas com sucesso !";
                                     process.Start();
                                 }


                             }
                             break;
                         case "IOErro":
                             DownloadErrorHandler(new Exception(MessageCenter.MessageNameProblemWithFile + " " + item.pathOfFile), item);
                             break;
                         case "OutOfMemory":
                             DownloadErrorHandler(new Exception(MessageCenter.MessageMemoryFull), item);
                             break;
                         case "UnauthorizedAccess":
                             DownloadErrorHandler(new Exception(MessageCenter.MessageDeniedPermissionTxt + " " + Configuration.ExportDefaultPath), item);
                             break;
                         case "InvalidRoute":
                             DownloadErrorHandler(new Exception(MessageCenter.MessageNameProblemWithFile + " " + item.pathOfFile), item);
                             break;
                         case "Exception":
                             DownloadErrorHandler(new Exception(MessageCenter.MessageErrorDownload + " " + item.pathOfFile), item);
                             break;
                         case "FileAlreadyExists":
                                 //Close File and Rows
                                 this.downloadNowUpload--;
                                if (DicCurrentThreadsDownload.ContainsKey(item.row))
                                    this.DicCurrentThreadsDownload.Remove(item.row);
                                RemoveRowFromXpTable(this.tableDownloadFiles, item.row);
                            fileThatAlreadyExists = (int)EnumportalTxt.notExists;
                             if (ConfigurationManager.AppSettings["ShowNotificationCenter"] == "True")
                             {
                                 Process process = new Process();
                                 process.StartInfo.FileName = "notificationpsc.exe";
                                 process.StartInfo.Arguments = "i|Download|" + "Pasta: " + item.row.Cells[0].Data.ToString() + " já existe em " + Configuration.ExportDefaultPath;
                                 process.Start();
                             }
                             break;

                         // For an unknown status the counter is lowered through DownloadCompleted,
                         // the same way as after a download.
                         default:

                             // For an unknown status, DownloadCompleted runs whether or not
                             // notifications are on.
                             if (ConfigurationManager.AppSettings["ShowNotificationCenter"] == "True")
                             {
                                 Process process = new Process();
                                 process.StartInfo.FileName = "notificationpsc.exe";
                                 process.StartInfo.Arguments = "i|Download|" + "Pasta: " + item.row.Cells[0].Data.ToString() + " falhou no download " + Configuration.ExportDefaultPath;
                                 process.Start();
                                 DownloadCompleted(item);
                             }
                             else {
                                 DownloadCompleted(item);
                             }
                             break;
                     }
                 });
            }
        }

        /// <summary>
        /// Builds a grid row whose cells follow the column order set in creatingTableColumns and
        /// returns it through the out parameter. The progress cell, index 2, starts at 0, and size
        /// gets " Kb" appended, so an empty size shows " Kb".
        /// </summary>
        private void addingToTheQueue(bool downloadOrUpload, string nameFile, string path, string size,out Row Row)
        {
            string downOrUp = string.Empty;

                        if(downloadOrUpload)
                             downOrUp = @"Download";
			            else
				             downOrUp = @"Upload";


         

            // Cell order must match the column model: name, type, progress, path, size. The
            // transfer code reads and writes Cells[2] as progress and status, and Cells[0] as the
            // name.
            Row row = new Row(new Cell[] {
                new Cell(nameFile),
                new Cell(downOrUp),
                new Cell(0),
                new Cell(path),
                new Cell(size + " Kb")
            });

            this.tableDownloadFiles.TableModel.Rows.Add(row);
            Row = row;
        }

        /// <summary>
        /// Sets up the download grid's columns and an empty model between BeginUpdate and
        /// EndUpdate, so the grid redraws once.
        /// </summary>
        private void creatingTableColumns()
        {
            this.tableDownloadFiles.BeginUpdate();

            TextColumn nomeColumn = new TextColumn(@"Nome", 230);
            nomeColumn.Editable = false;
            ProgressBarColumn progressBar = new ProgressBarColumn("Progresso", 120);            
            TextColumn type = new TextColumn("Tipo", 80);
            type.Editable = false;
            TextColumn path = new TextColumn("Caminho", 110);
            path.Editable = false;
            TextColumn size = new TextColumn("Tamanho", 70);
            size.Editable = false;

            // The progress column sits third, which is why the code reads and writes Cells[2] for
            // progress and status.
            this.tableDownloadFiles.ColumnModel = new ColumnModel(new Column[] {nomeColumn, type, progressBar, path, size});
            // Each call adds another MouseClick handler, so the grid runs the right-click code
            // once per call to this method.
            this.tableDownloadFiles.MouseClick += new MouseEventHandler(tableDownloadFiles_MouseClick);
            this.tableDownloadFiles.FullRowSelect = true;

            this.tableDownloadFiles.TableModel = new TableModel();
            this.tableDownloadFiles.TableModel.RowHeight = 18;

            this.tableDownloadFiles.EndUpdate();
        }

        /// <summary>
        /// A right click with at least one selected row builds a new context menu with one
        /// "Cancelar" entry, owned by the form's components container, and shows it at the cursor.
        /// </summary>
        private void tableDownloadFiles_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && this.tableDownloadFiles.SelectedItems.Count() > 0)
            {
                ContextMenuStrip contextMenu = new ContextMenuStrip(this.components);

                ToolStripMenuItem menuItem = new ToolStripMenuItem("Cancelar");

                contextMenu.Items.AddRange(new ToolStripItem[]{menuItem});

                menuItem.Click += new EventHandler(mmItem_Click);

                contextMenu.Show(Cursor.Position);
            }            
        }


        /// <summary>
        /// Cancels the first selected row. If its entry is still queued, the entry and row are
        /// removed and any thread stored on it is aborted; otherwise the thread for that row in
        /// DicCurrentThreadsDownload is aborted. Every exception, such as no match, is swallowed.
        /// </summary>
        private void mmItem_Click(object sender, EventArgs e)
        {
            try
            {
                Row item = this.tableDownloadFiles.SelectedItems.First();

                // The lookups run outside the lock and only the Remove takes it, so the worker may
                // have taken the entry in between; the First call then throws and the catch ends
                // the cancel.
                if (listOfPendingDownlods.Any(i => i.row == item))   
                {
                    DownloadObj obj = null;

                    obj = listOfPendingDownlods.First(i => i.row == item);

                    lock (listOfPendingDownlods) { listOfPendingDownlods.Remove(obj); }

                    this.tableDownloadFiles.TableModel.Rows.Remove(obj.row);

                    if (obj.thread != null)
                        obj.thread.Abort();
                }
                else  
                {
                    // First throws when the row is in neither the queue nor the dictionary, and
                    // the empty catch turns that into a silent no-op.
                    KeyValuePair<Row, Thread> obk = this.DicCurrentThreadsDownload.First(i => i.Key == item);

                    this.tableDownloadFiles.TableModel.Rows.Remove(obk.Key);

                    
                    // The download tasks catch ThreadAbortException and do nothing with it.
                    obk.Value.Abort();
                }
            }
            catch (Exception)
            { }
        }


        /// <summary>
        /// Entry point for progress from any thread: off the UI thread it runs itself again through
        /// Invoke, then writes the value into the row's progress cell.
        /// </summary>
        public void UpdateProgressBar(int value,Row row)
        {
            if (this.InvokeRequired)
            {               
                this.Invoke(new Action<int, Row>(UpdateProgressBar),new object[]{value,row});
            }
            else
            {
                UpdatingProgressBar(this.tableDownloadFiles, row, value);
            }
        }


        /// <summary>
        /// Sets the progress cell of the row found at row.Index in the given table. Any exception
        /// from the lookup or the write is swallowed, so a failed update is dropped silently.
        /// </summary>
        public void UpdatingProgressBar(Table table, Row row,int value)
        {
            try
            {
                if (this.tableDownloadFiles.InvokeRequired)
                {
                    this.Invoke(new GetXpTableCallBack2(UpdatingProgressBar), new object[] { table, row, value });
                }
                
                table.TableModel.Rows[row.Index].Cells[2].Data = value;        
            }
            catch (Exception){ }

        }

        /// <summary>
        /// The body is empty, so the error cases that call it show nothing and change no counter or
        /// row here.
        /// </summary>
        public void DownloadErrorHandler(Exception error,DownloadObj item)
        {
        }

        /// <summary>
        /// Called once a transfer ends: it lowers the running count that downloadHandle checks
        /// against eight, removes the grid row, and drops the row's entry from
        /// DicCurrentThreadsDownload. Dictionary.Remove on an absent key only returns false.
        /// </summary>
        public void DownloadCompleted(DownloadObj item)
        {

            this.downloadNowUpload--;
            RemoveRowFromXpTable(this.tableDownloadFiles, item.row);

            DicCurrentThreadsDownload.Remove(item.row);
        }

        delegate void GetXpTableCallBack(Table table, Row row);
        delegate void GetXpTableCallBack2(Table table, Row row, int value);


        /// <summary>
        /// Sets the row's progress cell to 100 and then removes the row; the transfer continuations
        /// read that 100 as success. Any exception, such as a row no longer in the table, is
        /// swallowed.
        /// </summary>
        public void RemoveRowFromXpTable(Table table, Row row)
        {
            try
            {
                if (this.tableDownloadFiles.InvokeRequired)
                {
                    this.Invoke(new GetXpTableCallBack(RemoveRowFromXpTable), new object[] { table, row });
                }

                table.TableModel.Rows[row.Index].Cells[2].Data = 100;
                table.TableModel.Rows.Remove(row);
            }
            catch (Exception){}
        }

        /// <summary>
        /// Deletes the selected remote items after a Yes/No confirmation, then reloads the list.
        /// Keys are PreKey, CNPJ, '/', FolderName(false) and the item text. Items with ImageIndex 1
        /// get a trailing '/' and are also listed in folders.
        /// </summary>
        private void btnRemoveSel_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selectedItems = listView1.SelectedItems;

            if (listView1 != null)
            {
                if (shureYouWantToRemoveBox())
                {
                    List<KeyVersion> keys = new List<KeyVersion>();
                    List<string> folders = new List<string>();


                    foreach (ListViewItem item in selectedItems)
                    {

                        if (item.ImageIndex == 1)
                        {
                            // With FolderName(false) giving "f/" and item text "x", the folder key
                            // ends in "/f/x/"; a file named "x" gives a key ending in "/f/x".
                            string path = AWS.S3Files.PreKey + AWS.CNPJ + "/" + FolderName(false) + item.Text + "/";
                            folders.Add(path);
                            keys.Add(new KeyVersion { Key = path });
                        }
                        else
                        {
                            KeyVersion key = new KeyVersion { Key = AWS.S3Files.PreKey + AWS.CNPJ + "/" + FolderName(false) + item.Text };
                            keys.Add(key);
                        }


                    }

                    var deleted = string.Empty;

                    try
                    {
                        // removeFiles gets both the key list and the folder list and returns text
                        // for the user; a failure goes to ExceptionHandle, and the list is not
                        // reloaded.
                        deleted = AWS.S3Files.removeFiles(keys, folders);
                    }
                    catch(Exception ex)
                    {
                        ExceptionHandle(ex);
                        return;
                    }


                    // The returned text is shown only when it is not empty.
                    if (!string.IsNullOrEmpty(deleted))
                    {
                        System.Windows.Forms.MessageBox.Show(deleted);
                    }


                    // The list is reloaded after each confirmed deletion, so deleted items
                    // disappear from view.
                    refreshS3Files();

                }
            }
        }

        /// <summary>
        /// Returns true only when the user answers Yes; closing the box any other way counts as No.
        /// </summary>
        private bool shureYouWantToRemoveBox()
        {
            if (MessageBox.Show(MessageCenter.MessageQuestionDeleteItemSlected, "Confirmação", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This method and the two handlers below have empty bodies, so calling them changes
        /// nothing.
        /// </summary>
        private void UpdatingTheSoftware()
        {

        }

        private void atualizarSoftwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void automaticUpdater_ClosingAborted(object sender, EventArgs e)
        {
        }
    }
}
