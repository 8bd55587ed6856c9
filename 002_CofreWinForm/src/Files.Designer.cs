namespace CofreWinForm
{
    partial class Files
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The menu and the top bar (welcome, logout, help, view and order of the XML lists), one
        /// tab for the client's files and one per kind of XML, and the download/upload queue below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menu = new System.Windows.Forms.MenuStrip();
            this.arquivoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enviarArquivosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listarStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.atualizarProgramaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pesquisaAvançadaDeNFeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xMLReportNFeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xMLReportCTeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.verNoCofredigitalcombrToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.verNoCoredigitalcombrToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ajudaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.obterAjudaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.informarErroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.atendimentoOnlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlLogo = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lbWelcomeMsgName = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lbVisualizar = new System.Windows.Forms.Label();
            this.comboVisualizar = new System.Windows.Forms.ComboBox();
            this.lbOrder = new System.Windows.Forms.Label();
            this.comboBoxOrder = new System.Windows.Forms.ComboBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageFiles = new System.Windows.Forms.TabPage();
            this.panel9 = new System.Windows.Forms.Panel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.Nome = new System.Windows.Forms.ColumnHeader();
            this.Tamanho = new System.Windows.Forms.ColumnHeader();
            this.Data = new System.Windows.Forms.ColumnHeader();
            this.path = new System.Windows.Forms.ColumnHeader();
            this.ImagensListBox = new System.Windows.Forms.ImageList(this.components);
            this.ImagensListBox2 = new System.Windows.Forms.ImageList(this.components);
            this.pnlLoad = new System.Windows.Forms.Panel();
            this.lbLoading = new System.Windows.Forms.Label();
            this.pictureBoxLoad = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSendFiles = new System.Windows.Forms.Button();
            this.btnCreateFolder = new System.Windows.Forms.Button();
            this.btnRefreshFile = new System.Windows.Forms.Button();
            this.selectAllBtn = new System.Windows.Forms.Button();
            this.btnDownloadSelected = new System.Windows.Forms.Button();
            this.btnRemoveSel = new System.Windows.Forms.Button();
            this.SelectFolder = new System.Windows.Forms.Label();
            this.tabPageXmlNfe = new System.Windows.Forms.TabPage();
            this.listViewXML = new System.Windows.Forms.ListView();
            this.panel8 = new System.Windows.Forms.Panel();
            this.btnRefreshXml = new System.Windows.Forms.Button();
            this.btnSelectAllXml = new System.Windows.Forms.Button();
            this.btnDownloadXml = new System.Windows.Forms.Button();
            this.tabPageXmlCte = new System.Windows.Forms.TabPage();
            this.listViewXMLCTe = new System.Windows.Forms.ListView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnAtualizarCTe = new System.Windows.Forms.Button();
            this.btnSelectAllXmlCTe = new System.Windows.Forms.Button();
            this.btnDownloadXmlCTe = new System.Windows.Forms.Button();
            this.tabPageXmlNFSe = new System.Windows.Forms.TabPage();
            this.listViewXMLNFSe = new System.Windows.Forms.ListView();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnAtualizarNFSe = new System.Windows.Forms.Button();
            this.btnSelectAllXmlNFSe = new System.Windows.Forms.Button();
            this.btnDownloadXmlNFSe = new System.Windows.Forms.Button();
            this.tabPageXmlNFCe = new System.Windows.Forms.TabPage();
            this.listViewXMLNFCe = new System.Windows.Forms.ListView();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnAtualizarNFCe = new System.Windows.Forms.Button();
            this.btnSelectAllXmlNFCe = new System.Windows.Forms.Button();
            this.btnDownloadXmlNFCe = new System.Windows.Forms.Button();
            this.tabPageXmlCfe = new System.Windows.Forms.TabPage();
            this.listViewXMLCFe = new System.Windows.Forms.ListView();
            this.panel5 = new System.Windows.Forms.Panel();
            this.btnAtualizarCFe = new System.Windows.Forms.Button();
            this.btnSelectAllXmlCFe = new System.Windows.Forms.Button();
            this.btnDownloadXmlCFe = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.tableDownloadFiles = new XPTable.Models.Table();
            this.tableModel1 = new XPTable.Models.TableModel();
            this.pnlTitleBottom = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.backWorkerFiles = new System.ComponentModel.BackgroundWorker();
            this.backWorkerLoad = new System.ComponentModel.BackgroundWorker();
            this.backWorkerDownload = new System.ComponentModel.BackgroundWorker();
            this.menu.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.pnlLogo.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageFiles.SuspendLayout();
            this.panel9.SuspendLayout();
            this.pnlLoad.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPageXmlNfe.SuspendLayout();
            this.panel8.SuspendLayout();
            this.tabPageXmlCte.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPageXmlNFSe.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabPageXmlNFCe.SuspendLayout();
            this.panel4.SuspendLayout();
            this.tabPageXmlCfe.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.pnlTitleBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // menu
            // 
            this.menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.arquivoToolStripMenuItem,
            this.xMLToolStripMenuItem,
            this.ajudaToolStripMenuItem});
            this.menu.Name = "menu";
            this.menu.TabIndex = 0;
            this.arquivoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enviarArquivosToolStripMenuItem,
            this.configuraçõesToolStripMenuItem,
            this.logListToolStripMenuItem,
            this.listarStatusToolStripMenuItem,
            this.atualizarProgramaToolStripMenuItem});
            this.arquivoToolStripMenuItem.Text = "Arquivo";
            this.enviarArquivosToolStripMenuItem.Text = "Enviar arquivos";
            this.enviarArquivosToolStripMenuItem.Click += new System.EventHandler(this.btnSendFiles_Click);
            this.configuraçõesToolStripMenuItem.Text = "Configurações";
            this.configuraçõesToolStripMenuItem.Click += new System.EventHandler(this.configuraçõesToolStripMenuItem_Click);
            this.logListToolStripMenuItem.Text = "Lista de log";
            this.logListToolStripMenuItem.Click += new System.EventHandler(this.logListToolStripMenuItem_Click);
            // No handler in the code: not shown.
            this.listarStatusToolStripMenuItem.Text = "Listar status";
            this.listarStatusToolStripMenuItem.Visible = false;
            this.atualizarProgramaToolStripMenuItem.Text = "Atualizar programa";
            this.atualizarProgramaToolStripMenuItem.Click += new System.EventHandler(this.atualizarProgramaToolStripMenuItem_Click);
            this.xMLToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pesquisaAvançadaDeNFeToolStripMenuItem,
            this.xMLReportNFeToolStripMenuItem,
            this.xMLReportCTeToolStripMenuItem,
            this.verNoCofredigitalcombrToolStripMenuItem,
            this.verNoCoredigitalcombrToolStripMenuItem});
            this.xMLToolStripMenuItem.Text = "XML";
            this.pesquisaAvançadaDeNFeToolStripMenuItem.Text = "Pesquisa avançada de NF-e";
            this.pesquisaAvançadaDeNFeToolStripMenuItem.Click += new System.EventHandler(this.pesquisaAvançadaDeNFeToolStripMenuItem_Click);
            // No handler in the code: not shown.
            this.xMLReportNFeToolStripMenuItem.Text = "XML Report NF-e";
            this.xMLReportNFeToolStripMenuItem.Visible = false;
            this.xMLReportCTeToolStripMenuItem.Text = "XML Report CT-e";
            this.xMLReportCTeToolStripMenuItem.Visible = false;
            this.verNoCofredigitalcombrToolStripMenuItem.Text = "Ver arquivos no site";
            this.verNoCofredigitalcombrToolStripMenuItem.Click += new System.EventHandler(this.verNoCofredigitalcombrToolStripMenuItem_Click);
            this.verNoCoredigitalcombrToolStripMenuItem.Text = "Ver XML no site";
            this.verNoCoredigitalcombrToolStripMenuItem.Click += new System.EventHandler(this.verNoCoredigitalcombrToolStripMenuItem_Click);
            this.ajudaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.obterAjudaToolStripMenuItem,
            this.informarErroToolStripMenuItem,
            this.atendimentoOnlineToolStripMenuItem});
            this.ajudaToolStripMenuItem.Text = "Ajuda";
            this.obterAjudaToolStripMenuItem.Text = "Obter ajuda";
            this.obterAjudaToolStripMenuItem.Click += new System.EventHandler(this.obterAjudaToolStripMenuItem_Click);
            this.informarErroToolStripMenuItem.Text = "Informar erro";
            this.informarErroToolStripMenuItem.Click += new System.EventHandler(this.informarErroToolStripMenuItem_Click);
            this.atendimentoOnlineToolStripMenuItem.Text = "Atendimento online";
            this.atendimentoOnlineToolStripMenuItem.Click += new System.EventHandler(this.atendimentoOnlineToolStripMenuItem_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.comboBoxOrder);
            this.pnlTop.Controls.Add(this.lbOrder);
            this.pnlTop.Controls.Add(this.comboVisualizar);
            this.pnlTop.Controls.Add(this.lbVisualizar);
            this.pnlTop.Controls.Add(this.btnHelp);
            this.pnlTop.Controls.Add(this.label3);
            this.pnlTop.Controls.Add(this.lbWelcomeMsgName);
            this.pnlTop.Controls.Add(this.pnlLogo);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Height = 60;
            this.pnlTop.Name = "pnlTop";
            this.pnlLogo.Controls.Add(this.pictureBox1);
            this.pnlLogo.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLogo.Width = 60;
            this.pnlLogo.Name = "pnlLogo";
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.lbWelcomeMsgName.AutoSize = true;
            this.lbWelcomeMsgName.Location = new System.Drawing.Point(70, 10);
            this.lbWelcomeMsgName.Name = "lbWelcomeMsgName";
            this.label3.AutoSize = true;
            this.label3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label3.ForeColor = System.Drawing.Color.Blue;
            this.label3.Location = new System.Drawing.Point(70, 34);
            this.label3.Name = "label3";
            this.label3.Text = "Sair";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            this.btnHelp.Location = new System.Drawing.Point(120, 29);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(70, 24);
            this.btnHelp.Text = "Ajuda";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            this.lbVisualizar.AutoSize = true;
            this.lbVisualizar.Location = new System.Drawing.Point(420, 10);
            this.lbVisualizar.Name = "lbVisualizar";
            this.lbVisualizar.Text = "Visualizar:";
            this.comboVisualizar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboVisualizar.Items.AddRange(new object[] {
            "Lista",
            "Ícones pequenos",
            "Ícones grandes"});
            this.comboVisualizar.Location = new System.Drawing.Point(420, 28);
            this.comboVisualizar.Name = "comboVisualizar";
            this.comboVisualizar.Size = new System.Drawing.Size(150, 21);
            this.comboVisualizar.SelectedIndexChanged += new System.EventHandler(this.comboVisualizar_SelectedIndexChanged);
            this.lbOrder.AutoSize = true;
            this.lbOrder.Location = new System.Drawing.Point(590, 10);
            this.lbOrder.Name = "lbOrder";
            this.lbOrder.Text = "Ordenar XML por:";
            this.comboBoxOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOrder.Items.AddRange(new object[] {
            "Ano / Mês / CNPJ Emitente",
            "Ano / Mês / CNPJ Destinatário",
            "CNPJ Emitente / Ano / Mês",
            "CNPJ Destinatário / Ano / Mês"});
            this.comboBoxOrder.Location = new System.Drawing.Point(590, 28);
            this.comboBoxOrder.Name = "comboBoxOrder";
            this.comboBoxOrder.Size = new System.Drawing.Size(220, 21);
            this.comboBoxOrder.SelectedIndexChanged += new System.EventHandler(this.comboBoxOrder_SelectedIndexChanged);
            // 
            // tabControl: tab i is the list of comboBoxOrder_SelectedIndexChanged's type i.
            // 
            this.tabControl.Controls.Add(this.tabPageFiles);
            this.tabControl.Controls.Add(this.tabPageXmlNfe);
            this.tabControl.Controls.Add(this.tabPageXmlCte);
            this.tabControl.Controls.Add(this.tabPageXmlNFSe);
            this.tabControl.Controls.Add(this.tabPageXmlNFCe);
            this.tabControl.Controls.Add(this.tabPageXmlCfe);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.comboBoxOrder_SelectedIndexChanged);
            // 
            // tabPageFiles
            // 
            this.tabPageFiles.Controls.Add(this.panel9);
            this.tabPageFiles.Controls.Add(this.panel1);
            this.tabPageFiles.Name = "tabPageFiles";
            this.tabPageFiles.Text = "Arquivos";
            this.panel9.Controls.Add(this.pnlLoad);
            this.panel9.Controls.Add(this.listView1);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel9.Name = "panel9";
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Nome,
            this.Tamanho,
            this.Data,
            this.path});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.LargeImageList = this.ImagensListBox2;
            this.listView1.Name = "listView1";
            this.listView1.SmallImageList = this.ImagensListBox;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
            this.Nome.Text = "Nome";
            this.Nome.Width = 260;
            this.Tamanho.Text = "Tamanho";
            this.Tamanho.Width = 90;
            this.Data.Text = "Data";
            this.Data.Width = 140;
            this.path.Text = "Caminho";
            this.path.Width = 320;
            // Images 0 (file) and 1 (folder): DesignComplement.
            this.ImagensListBox.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ImagensListBox.ImageSize = new System.Drawing.Size(16, 16);
            this.ImagensListBox2.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ImagensListBox2.ImageSize = new System.Drawing.Size(32, 32);
            this.pnlLoad.BackColor = System.Drawing.SystemColors.Window;
            this.pnlLoad.Controls.Add(this.lbLoading);
            this.pnlLoad.Controls.Add(this.pictureBoxLoad);
            this.pnlLoad.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLoad.Name = "pnlLoad";
            this.pnlLoad.Visible = false;
            this.lbLoading.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbLoading.Name = "lbLoading";
            this.lbLoading.Text = "Carregando...";
            this.lbLoading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.pictureBoxLoad.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBoxLoad.Height = 40;
            this.pictureBoxLoad.Name = "pictureBoxLoad";
            this.pictureBoxLoad.TabStop = false;
            this.panel1.Controls.Add(this.SelectFolder);
            this.panel1.Controls.Add(this.btnRemoveSel);
            this.panel1.Controls.Add(this.btnDownloadSelected);
            this.panel1.Controls.Add(this.selectAllBtn);
            this.panel1.Controls.Add(this.btnRefreshFile);
            this.panel1.Controls.Add(this.btnCreateFolder);
            this.panel1.Controls.Add(this.btnSendFiles);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Height = 36;
            this.panel1.Name = "panel1";
            this.btnSendFiles.Location = new System.Drawing.Point(4, 6);
            this.btnSendFiles.Name = "btnSendFiles";
            this.btnSendFiles.Size = new System.Drawing.Size(110, 24);
            this.btnSendFiles.Text = "Enviar arquivos";
            this.btnSendFiles.Click += new System.EventHandler(this.btnSendFiles_Click);
            this.btnCreateFolder.Location = new System.Drawing.Point(118, 6);
            this.btnCreateFolder.Name = "btnCreateFolder";
            this.btnCreateFolder.Size = new System.Drawing.Size(90, 24);
            this.btnCreateFolder.Text = "Nova pasta";
            this.btnCreateFolder.Click += new System.EventHandler(this.btnCreateFolder_Click);
            this.btnRefreshFile.Location = new System.Drawing.Point(212, 6);
            this.btnRefreshFile.Name = "btnRefreshFile";
            this.btnRefreshFile.Size = new System.Drawing.Size(80, 24);
            this.btnRefreshFile.Text = "Atualizar";
            this.btnRefreshFile.Click += new System.EventHandler(this.btnRefreshFile_Click);
            this.selectAllBtn.Location = new System.Drawing.Point(296, 6);
            this.selectAllBtn.Name = "selectAllBtn";
            this.selectAllBtn.Size = new System.Drawing.Size(110, 24);
            this.selectAllBtn.Text = "Selecionar todos";
            this.selectAllBtn.Click += new System.EventHandler(this.selectAllBtn_Click);
            this.btnDownloadSelected.Location = new System.Drawing.Point(410, 6);
            this.btnDownloadSelected.Name = "btnDownloadSelected";
            this.btnDownloadSelected.Size = new System.Drawing.Size(80, 24);
            this.btnDownloadSelected.Text = "Baixar";
            this.btnDownloadSelected.Visible = false;
            this.btnDownloadSelected.Click += new System.EventHandler(this.btnDownloadSelected_Click);
            this.btnRemoveSel.Location = new System.Drawing.Point(494, 6);
            this.btnRemoveSel.Name = "btnRemoveSel";
            this.btnRemoveSel.Size = new System.Drawing.Size(80, 24);
            this.btnRemoveSel.Text = "Remover";
            this.btnRemoveSel.Visible = false;
            this.btnRemoveSel.Click += new System.EventHandler(this.btnRemoveSel_Click);
            this.SelectFolder.AutoSize = true;
            this.SelectFolder.ForeColor = System.Drawing.SystemColors.GrayText;
            this.SelectFolder.Location = new System.Drawing.Point(590, 11);
            this.SelectFolder.Name = "SelectFolder";
            this.SelectFolder.Text = "Duplo clique: abre a pasta ou baixa o arquivo";
            // 
            // tabPageXmlNfe
            // 
            this.tabPageXmlNfe.Controls.Add(this.listViewXML);
            this.tabPageXmlNfe.Controls.Add(this.panel8);
            this.tabPageXmlNfe.Name = "tabPageXmlNfe";
            this.tabPageXmlNfe.Text = "XML NF-e";
            this.listViewXML.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewXML.FullRowSelect = true;
            this.listViewXML.HideSelection = false;
            this.listViewXML.LargeImageList = this.ImagensListBox2;
            this.listViewXML.Name = "listViewXML";
            this.listViewXML.SmallImageList = this.ImagensListBox;
            this.listViewXML.View = System.Windows.Forms.View.Details;
            this.listViewXML.SelectedIndexChanged += new System.EventHandler(this.listViewXML_SelectedIndexChanged);
            this.listViewXML.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewXML_MouseDoubleClick);
            this.panel8.Controls.Add(this.btnDownloadXml);
            this.panel8.Controls.Add(this.btnSelectAllXml);
            this.panel8.Controls.Add(this.btnRefreshXml);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel8.Height = 36;
            this.panel8.Name = "panel8";
            this.btnRefreshXml.Location = new System.Drawing.Point(4, 6);
            this.btnRefreshXml.Name = "btnRefreshXml";
            this.btnRefreshXml.Size = new System.Drawing.Size(80, 24);
            this.btnRefreshXml.Text = "Atualizar";
            this.btnRefreshXml.Click += new System.EventHandler(this.btnRefreshXml_Click);
            this.btnSelectAllXml.Location = new System.Drawing.Point(88, 6);
            this.btnSelectAllXml.Name = "btnSelectAllXml";
            this.btnSelectAllXml.Size = new System.Drawing.Size(110, 24);
            this.btnSelectAllXml.Text = "Selecionar todos";
            this.btnSelectAllXml.Click += new System.EventHandler(this.btnSelectAllXml_Click);
            this.btnDownloadXml.Location = new System.Drawing.Point(202, 6);
            this.btnDownloadXml.Name = "btnDownloadXml";
            this.btnDownloadXml.Size = new System.Drawing.Size(90, 24);
            this.btnDownloadXml.Text = "Baixar XML";
            this.btnDownloadXml.Visible = false;
            this.btnDownloadXml.Click += new System.EventHandler(this.btnDownloadXml_Click);
            // 
            // tabPageXmlCte, tabPageXmlNFSe, tabPageXmlNFCe, tabPageXmlCfe: the NF-e tab's list and
            // buttons for the other kinds. Select all has a handler for the NF-e list only: not shown.
            // 
            this.tabPageXmlCte.Controls.Add(this.listViewXMLCTe);
            this.tabPageXmlCte.Controls.Add(this.panel2);
            this.tabPageXmlCte.Name = "tabPageXmlCte";
            this.tabPageXmlCte.Text = "XML CT-e";
            this.ListingPage(this.listViewXMLCTe, this.panel2, this.btnAtualizarCTe, this.btnSelectAllXmlCTe, this.btnDownloadXmlCTe);
            this.tabPageXmlNFSe.Controls.Add(this.listViewXMLNFSe);
            this.tabPageXmlNFSe.Controls.Add(this.panel3);
            this.tabPageXmlNFSe.Name = "tabPageXmlNFSe";
            this.tabPageXmlNFSe.Text = "XML NFS-e";
            this.ListingPage(this.listViewXMLNFSe, this.panel3, this.btnAtualizarNFSe, this.btnSelectAllXmlNFSe, this.btnDownloadXmlNFSe);
            this.tabPageXmlNFCe.Controls.Add(this.listViewXMLNFCe);
            this.tabPageXmlNFCe.Controls.Add(this.panel4);
            this.tabPageXmlNFCe.Name = "tabPageXmlNFCe";
            this.tabPageXmlNFCe.Text = "XML NFC-e";
            this.ListingPage(this.listViewXMLNFCe, this.panel4, this.btnAtualizarNFCe, this.btnSelectAllXmlNFCe, this.btnDownloadXmlNFCe);
            this.tabPageXmlCfe.Controls.Add(this.listViewXMLCFe);
            this.tabPageXmlCfe.Controls.Add(this.panel5);
            this.tabPageXmlCfe.Name = "tabPageXmlCfe";
            this.tabPageXmlCfe.Text = "XML CF-e";
            this.ListingPage(this.listViewXMLCFe, this.panel5, this.btnAtualizarCFe, this.btnSelectAllXmlCFe, this.btnDownloadXmlCFe);
            // 
            // panel6: the download and upload queue
            // 
            this.panel6.Controls.Add(this.tableDownloadFiles);
            this.panel6.Controls.Add(this.pnlTitleBottom);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.Height = 170;
            this.panel6.Name = "panel6";
            this.tableDownloadFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableDownloadFiles.Name = "tableDownloadFiles";
            this.tableDownloadFiles.TableModel = this.tableModel1;
            this.tableDownloadFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.tableDownloadFiles_DragDrop);
            this.pnlTitleBottom.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlTitleBottom.Controls.Add(this.label1);
            this.pnlTitleBottom.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitleBottom.Height = 22;
            this.pnlTitleBottom.Name = "pnlTitleBottom";
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            this.label1.Text = "Downloads e envios";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // workers
            // 
            this.backWorkerFiles.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backWorkerFiles_DoWork);
            this.backWorkerFiles.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backWorkerFiles_RunWorkerCompleted);
            this.backWorkerLoad.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backWorkerLoad_DoWork);
            this.backWorkerLoad.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backWorkerLoad_RunWorkerCompleted);
            this.backWorkerDownload.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backWorkerDownload_DoWork);
            // 
            // Files
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 680);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.menu);
            this.MainMenuStrip = this.menu;
            this.MinimumSize = new System.Drawing.Size(840, 520);
            this.Name = "Files";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cofre";
            this.menu.ResumeLayout(false);
            this.menu.PerformLayout();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlLogo.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageFiles.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.pnlLoad.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPageXmlNfe.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.tabPageXmlCte.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tabPageXmlNFSe.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tabPageXmlNFCe.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.tabPageXmlCfe.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.pnlTitleBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// One XML tab other than the NF-e one: the list (double click walks the tree as in the NF-e
        /// list) under a bar with refresh, select all (not shown) and download.
        /// </summary>
        private void ListingPage(System.Windows.Forms.ListView list, System.Windows.Forms.Panel bar, System.Windows.Forms.Button refresh, System.Windows.Forms.Button selectAll, System.Windows.Forms.Button download)
        {
            list.Dock = System.Windows.Forms.DockStyle.Fill;
            list.FullRowSelect = true;
            list.HideSelection = false;
            list.LargeImageList = this.ImagensListBox2;
            list.SmallImageList = this.ImagensListBox;
            list.View = System.Windows.Forms.View.Details;
            list.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewXML_MouseDoubleClick);
            bar.Controls.Add(download);
            bar.Controls.Add(selectAll);
            bar.Controls.Add(refresh);
            bar.Dock = System.Windows.Forms.DockStyle.Top;
            bar.Height = 36;
            refresh.Location = new System.Drawing.Point(4, 6);
            refresh.Size = new System.Drawing.Size(80, 24);
            refresh.Text = "Atualizar";
            refresh.Click += new System.EventHandler(this.btnRefreshXml_Click);
            selectAll.Location = new System.Drawing.Point(88, 6);
            selectAll.Size = new System.Drawing.Size(110, 24);
            selectAll.Text = "Selecionar todos";
            selectAll.Visible = false;
            download.Location = new System.Drawing.Point(88, 6);
            download.Size = new System.Drawing.Size(90, 24);
            download.Text = "Baixar XML";
            download.Click += new System.EventHandler(this.btnDownloadXml_Click);
        }
    }
}
