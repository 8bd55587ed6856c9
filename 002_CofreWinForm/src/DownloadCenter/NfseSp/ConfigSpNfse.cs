/*
 * Lets the user choose which NFS-e, NFTS and collection-guide data to download, in which file
 * formats and layouts, and writes those choices onto every selected client in the stored
 * configuration. The constructor stores the mode flags, builds the controls and calls Binding.
 * Binding fills the series and layout combos, sets the header, starts in a compact view, and loads
 * one client's stored options into the controls when given a single registration number.
 * lblAdvancedConfig_Click switches between the compact and full layouts. btnSaveConfig_Click
 * requires at least one file format, copies the control states onto each client flagged Selected,
 * persists the whole configuration, and closes the form only when that save reports success.
 */
using CofreWinForm.DownloadCenter.Helper;
using CofreWinForm.Util;
using NFSeBrasil.NfseSpPortal.Data;
using NFSeBrasil.NfseSpPortal.Data.Enum;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using XmlLib.Interfaces;

namespace CofreWinForm.DownloadCenter.NfseSp
{
    /// <summary>
    /// Dialog that edits the download options kept per client inside the configuration returned by
    /// DownloadData.
    /// </summary>
    public class ConfigSpNfse : Form
    {
        // Propriedadede para verificar se a tela está disponível para configurar todas as notas de SP ou unica
        private bool AllConfigCompany { get; set; }
        // Propriedade para verificar se está  habilitado a busca avançada
        private bool AdvancedSearchActive { get; set; }
        // Propriedade que indica se está em modo de consulta ou download
        private bool Consult { get; set; }
        // Propriedade que indica de a tela chamada veio para o download manual
        private bool DownloadManual { get; set; }
        // Propriedade para exibir o compo responsável pelo nome da empresa
        private string CompanyName { get; set; }
        // Propriedade para retornar a Inscrição municipal referente download, caso desejar editar 
        private string InscMunicipal { get; }
        // Dia de processamento 
        private int DayOfProcessing { get; }
        /// <summary>
        /// When allConfig is true the header shows a fixed caption and name is not read.
        /// inscMunicipal picks the client to pre-load: empty ticks everything, a value without "|"
        /// loads that client, and a value with "|" keeps the designer defaults. dayOfProcessing is
        /// written onto the configuration on save.
        /// </summary>
        public ConfigSpNfse(int dayOfProcessing, bool allConfig, bool consult, string name, string inscMunicipal, bool downloadManual = false)
        {
            //Passa as configurações por parametros
            this.AllConfigCompany = allConfig;
            this.Consult = consult;
            this.CompanyName = name;
            this.InscMunicipal = inscMunicipal;
            this.DownloadManual = downloadManual;
            this.DayOfProcessing = dayOfProcessing;
            TextBoxHelper.GetAllTextBox(this, 20);
            // Must run before Binding, because Binding reads and changes the controls created
            // here.
            InitializeComponent();
            this.Binding();
        }

        #region IniitalizeComponent
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips its
        /// disposal.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox grbDownloadNfse;
        private System.Windows.Forms.CheckBox cbxIssCanceled;
        private System.Windows.Forms.CheckBox cbxIssPendente;
        private System.Windows.Forms.CheckBox cbxIssRecolhido;
        private System.Windows.Forms.Label lblCompanyName;
        private System.Windows.Forms.CheckBox cbxNfseIntermediadas;
        private System.Windows.Forms.CheckBox cbxNfseEmitidas;
        private System.Windows.Forms.CheckBox cbxNfseRecebidas;
        private System.Windows.Forms.GroupBox grbDownloadNfts;
        private System.Windows.Forms.CheckBox cbxNftsServicosTomados;
        private System.Windows.Forms.CheckBox cbxNftsIntermediadas;
        private System.Windows.Forms.GroupBox gbxGuias;
        private System.Windows.Forms.CheckBox cbxGuiasCanceladas;
        private System.Windows.Forms.CheckBox cbxGuiasQuitadas;
        private System.Windows.Forms.CheckBox cbxGuiasPendentes;
        private System.Windows.Forms.Button btnSaveConfig;
        private System.Windows.Forms.ComboBox cbSerieNfse;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox gbxFormato;
        private System.Windows.Forms.CheckBox cbxTxt;
        private System.Windows.Forms.CheckBox cbxCsv;
        private System.Windows.Forms.CheckBox cbxTxtTabulado;
        private System.Windows.Forms.Label lblAdvancedConfig;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbLayoutNfts;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbLayoutNfse;

        /// <summary>
        /// Standard form disposal: releases the component container only on an explicit Dispose
        /// call, then lets the base Form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every control. All checkboxes except the three guide boxes start
        /// checked. The save button's position here is for the full layout, but Binding moves it at
        /// once to the compact layout. SuspendLayout and ResumeLayout group the property changes
        /// into a single layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbxIssRecolhido = new System.Windows.Forms.CheckBox();
            this.cbxIssPendente = new System.Windows.Forms.CheckBox();
            this.cbxIssCanceled = new System.Windows.Forms.CheckBox();
            this.gbxFormato = new System.Windows.Forms.GroupBox();
            this.cbxCsv = new System.Windows.Forms.CheckBox();
            this.cbxTxtTabulado = new System.Windows.Forms.CheckBox();
            this.cbxTxt = new System.Windows.Forms.CheckBox();
            this.grbDownloadNfse = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbLayoutNfse = new System.Windows.Forms.ComboBox();
            this.cbSerieNfse = new System.Windows.Forms.ComboBox();
            this.cbxNfseIntermediadas = new System.Windows.Forms.CheckBox();
            this.cbxNfseEmitidas = new System.Windows.Forms.CheckBox();
            this.cbxNfseRecebidas = new System.Windows.Forms.CheckBox();
            this.lblCompanyName = new System.Windows.Forms.Label();
            this.grbDownloadNfts = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbLayoutNfts = new System.Windows.Forms.ComboBox();
            this.cbxNftsServicosTomados = new System.Windows.Forms.CheckBox();
            this.cbxNftsIntermediadas = new System.Windows.Forms.CheckBox();
            this.gbxGuias = new System.Windows.Forms.GroupBox();
            this.cbxGuiasCanceladas = new System.Windows.Forms.CheckBox();
            this.cbxGuiasQuitadas = new System.Windows.Forms.CheckBox();
            this.cbxGuiasPendentes = new System.Windows.Forms.CheckBox();
            this.btnSaveConfig = new System.Windows.Forms.Button();
            this.lblAdvancedConfig = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.gbxFormato.SuspendLayout();
            this.grbDownloadNfse.SuspendLayout();
            this.grbDownloadNfts.SuspendLayout();
            this.gbxGuias.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.gbxFormato);
            this.groupBox1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(3, 28);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(312, 142);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Configurações Gerais";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbxIssRecolhido);
            this.groupBox2.Controls.Add(this.cbxIssPendente);
            this.groupBox2.Controls.Add(this.cbxIssCanceled);
            this.groupBox2.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.groupBox2.Location = new System.Drawing.Point(152, 45);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(132, 89);
            this.groupBox2.TabIndex = 14;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Consulta de Notas";
            // 
            // cbxIssRecolhido
            // 
            this.cbxIssRecolhido.AutoSize = true;
            this.cbxIssRecolhido.Checked = true;
            this.cbxIssRecolhido.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxIssRecolhido.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxIssRecolhido.Location = new System.Drawing.Point(11, 22);
            this.cbxIssRecolhido.Name = "cbxIssRecolhido";
            this.cbxIssRecolhido.Size = new System.Drawing.Size(96, 17);
            this.cbxIssRecolhido.TabIndex = 0;
            this.cbxIssRecolhido.Text = "ISS Recolhido";
            this.cbxIssRecolhido.UseVisualStyleBackColor = true;
            // 
            // cbxIssPendente
            // 
            this.cbxIssPendente.AutoSize = true;
            this.cbxIssPendente.Checked = true;
            this.cbxIssPendente.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxIssPendente.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxIssPendente.Location = new System.Drawing.Point(11, 42);
            this.cbxIssPendente.Name = "cbxIssPendente";
            this.cbxIssPendente.Size = new System.Drawing.Size(93, 17);
            this.cbxIssPendente.TabIndex = 1;
            this.cbxIssPendente.Text = "ISS Pendente";
            this.cbxIssPendente.UseVisualStyleBackColor = true;
            // 
            // cbxIssCanceled
            // 
            this.cbxIssCanceled.AutoSize = true;
            this.cbxIssCanceled.Checked = true;
            this.cbxIssCanceled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxIssCanceled.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxIssCanceled.Location = new System.Drawing.Point(11, 60);
            this.cbxIssCanceled.Name = "cbxIssCanceled";
            this.cbxIssCanceled.Size = new System.Drawing.Size(84, 17);
            this.cbxIssCanceled.TabIndex = 2;
            this.cbxIssCanceled.Text = "Canceladas";
            this.cbxIssCanceled.UseVisualStyleBackColor = true;
            // 
            // gbxFormato
            // 
            this.gbxFormato.Controls.Add(this.cbxCsv);
            this.gbxFormato.Controls.Add(this.cbxTxtTabulado);
            this.gbxFormato.Controls.Add(this.cbxTxt);
            this.gbxFormato.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.gbxFormato.Location = new System.Drawing.Point(10, 45);
            this.gbxFormato.Name = "gbxFormato";
            this.gbxFormato.Size = new System.Drawing.Size(128, 89);
            this.gbxFormato.TabIndex = 12;
            this.gbxFormato.TabStop = false;
            this.gbxFormato.Text = "Formato do Arquivo";
            // 
            // cbxCsv
            // 
            this.cbxCsv.AutoSize = true;
            this.cbxCsv.Checked = true;
            this.cbxCsv.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxCsv.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxCsv.Location = new System.Drawing.Point(8, 60);
            this.cbxCsv.Name = "cbxCsv";
            this.cbxCsv.Size = new System.Drawing.Size(96, 17);
            this.cbxCsv.TabIndex = 15;
            this.cbxCsv.Text = "Planilha (CSV)";
            this.cbxCsv.UseVisualStyleBackColor = true;
            // 
            // cbxTxtTabulado
            // 
            this.cbxTxtTabulado.AutoSize = true;
            this.cbxTxtTabulado.Checked = true;
            this.cbxTxtTabulado.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxTxtTabulado.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxTxtTabulado.Location = new System.Drawing.Point(8, 41);
            this.cbxTxtTabulado.Name = "cbxTxtTabulado";
            this.cbxTxtTabulado.Size = new System.Drawing.Size(101, 17);
            this.cbxTxtTabulado.TabIndex = 14;
            this.cbxTxtTabulado.Text = "TXT (Tabulado)";
            this.cbxTxtTabulado.UseVisualStyleBackColor = true;
            // 
            // cbxTxt
            // 
            this.cbxTxt.AutoSize = true;
            this.cbxTxt.Checked = true;
            this.cbxTxt.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxTxt.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxTxt.Location = new System.Drawing.Point(8, 22);
            this.cbxTxt.Name = "cbxTxt";
            this.cbxTxt.Size = new System.Drawing.Size(44, 17);
            this.cbxTxt.TabIndex = 13;
            this.cbxTxt.Text = "TXT";
            this.cbxTxt.UseVisualStyleBackColor = true;
            // 
            // grbDownloadNfse
            // 
            this.grbDownloadNfse.Controls.Add(this.label4);
            this.grbDownloadNfse.Controls.Add(this.label2);
            this.grbDownloadNfse.Controls.Add(this.cbLayoutNfse);
            this.grbDownloadNfse.Controls.Add(this.cbSerieNfse);
            this.grbDownloadNfse.Controls.Add(this.cbxNfseIntermediadas);
            this.grbDownloadNfse.Controls.Add(this.cbxNfseEmitidas);
            this.grbDownloadNfse.Controls.Add(this.cbxNfseRecebidas);
            this.grbDownloadNfse.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grbDownloadNfse.Location = new System.Drawing.Point(3, 176);
            this.grbDownloadNfse.Name = "grbDownloadNfse";
            this.grbDownloadNfse.Size = new System.Drawing.Size(312, 115);
            this.grbDownloadNfse.TabIndex = 3;
            this.grbDownloadNfse.TabStop = false;
            this.grbDownloadNfse.Text = "Configuração Download NFS-e";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(19, 83);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(103, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "Layout do arquivo:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(86, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Série:";
            // 
            // cbLayoutNfse
            // 
            this.cbLayoutNfse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(239)))), ((int)(((byte)(248)))));
            this.cbLayoutNfse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLayoutNfse.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbLayoutNfse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbLayoutNfse.FormattingEnabled = true;
            this.cbLayoutNfse.Location = new System.Drawing.Point(152, 80);
            this.cbLayoutNfse.Name = "cbLayoutNfse";
            this.cbLayoutNfse.Size = new System.Drawing.Size(132, 21);
            this.cbLayoutNfse.TabIndex = 15;
            // 
            // cbSerieNfse
            // 
            this.cbSerieNfse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(239)))), ((int)(((byte)(248)))));
            this.cbSerieNfse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSerieNfse.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbSerieNfse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbSerieNfse.FormattingEnabled = true;
            this.cbSerieNfse.Location = new System.Drawing.Point(152, 57);
            this.cbSerieNfse.Name = "cbSerieNfse";
            this.cbSerieNfse.Size = new System.Drawing.Size(132, 21);
            this.cbSerieNfse.TabIndex = 6;
            // 
            // cbxNfseIntermediadas
            // 
            this.cbxNfseIntermediadas.AutoSize = true;
            this.cbxNfseIntermediadas.Checked = true;
            this.cbxNfseIntermediadas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxNfseIntermediadas.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxNfseIntermediadas.Location = new System.Drawing.Point(10, 24);
            this.cbxNfseIntermediadas.Name = "cbxNfseIntermediadas";
            this.cbxNfseIntermediadas.Size = new System.Drawing.Size(132, 17);
            this.cbxNfseIntermediadas.TabIndex = 5;
            this.cbxNfseIntermediadas.Text = "NFS-e Intermediadas";
            this.cbxNfseIntermediadas.UseVisualStyleBackColor = true;
            // 
            // cbxNfseEmitidas
            // 
            this.cbxNfseEmitidas.AutoSize = true;
            this.cbxNfseEmitidas.Checked = true;
            this.cbxNfseEmitidas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxNfseEmitidas.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxNfseEmitidas.Location = new System.Drawing.Point(10, 40);
            this.cbxNfseEmitidas.Name = "cbxNfseEmitidas";
            this.cbxNfseEmitidas.Size = new System.Drawing.Size(102, 17);
            this.cbxNfseEmitidas.TabIndex = 3;
            this.cbxNfseEmitidas.Text = "NFS-e Emitidas";
            this.cbxNfseEmitidas.UseVisualStyleBackColor = true;
            // 
            // cbxNfseRecebidas
            // 
            this.cbxNfseRecebidas.AutoSize = true;
            this.cbxNfseRecebidas.Checked = true;
            this.cbxNfseRecebidas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxNfseRecebidas.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxNfseRecebidas.Location = new System.Drawing.Point(152, 24);
            this.cbxNfseRecebidas.Name = "cbxNfseRecebidas";
            this.cbxNfseRecebidas.Size = new System.Drawing.Size(111, 17);
            this.cbxNfseRecebidas.TabIndex = 4;
            this.cbxNfseRecebidas.Text = "NFS-e Recebidas";
            this.cbxNfseRecebidas.UseVisualStyleBackColor = true;
            // 
            // lblCompanyName
            // 
            this.lblCompanyName.AutoSize = true;
            this.lblCompanyName.Font = new System.Drawing.Font("Segoe UI", 14.25F);
            this.lblCompanyName.Location = new System.Drawing.Point(3, 3);
            this.lblCompanyName.Name = "lblCompanyName";
            this.lblCompanyName.Size = new System.Drawing.Size(313, 25);
            this.lblCompanyName.TabIndex = 4;
            this.lblCompanyName.Text = "Nome da Empresa / 0124144557894";
            // 
            // grbDownloadNfts
            // 
            this.grbDownloadNfts.Controls.Add(this.label1);
            this.grbDownloadNfts.Controls.Add(this.cbLayoutNfts);
            this.grbDownloadNfts.Controls.Add(this.cbxNftsServicosTomados);
            this.grbDownloadNfts.Controls.Add(this.cbxNftsIntermediadas);
            this.grbDownloadNfts.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grbDownloadNfts.Location = new System.Drawing.Point(3, 295);
            this.grbDownloadNfts.Name = "grbDownloadNfts";
            this.grbDownloadNfts.Size = new System.Drawing.Size(312, 89);
            this.grbDownloadNfts.TabIndex = 5;
            this.grbDownloadNfts.TabStop = false;
            this.grbDownloadNfts.Text = "Configurações Download NFTS";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(19, 62);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Layout do arquivo:";
            // 
            // cbLayoutNfts
            // 
            this.cbLayoutNfts.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(239)))), ((int)(((byte)(248)))));
            this.cbLayoutNfts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLayoutNfts.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbLayoutNfts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbLayoutNfts.FormattingEnabled = true;
            this.cbLayoutNfts.Location = new System.Drawing.Point(152, 59);
            this.cbLayoutNfts.Name = "cbLayoutNfts";
            this.cbLayoutNfts.Size = new System.Drawing.Size(132, 21);
            this.cbLayoutNfts.TabIndex = 11;
            // 
            // cbxNftsServicosTomados
            // 
            this.cbxNftsServicosTomados.AutoSize = true;
            this.cbxNftsServicosTomados.Checked = true;
            this.cbxNftsServicosTomados.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxNftsServicosTomados.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxNftsServicosTomados.Location = new System.Drawing.Point(10, 37);
            this.cbxNftsServicosTomados.Name = "cbxNftsServicosTomados";
            this.cbxNftsServicosTomados.Size = new System.Drawing.Size(128, 17);
            this.cbxNftsServicosTomados.TabIndex = 6;
            this.cbxNftsServicosTomados.Text = "NFTS Serv. Tomados";
            this.cbxNftsServicosTomados.UseVisualStyleBackColor = true;
            // 
            // cbxNftsIntermediadas
            // 
            this.cbxNftsIntermediadas.AutoSize = true;
            this.cbxNftsIntermediadas.Checked = true;
            this.cbxNftsIntermediadas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxNftsIntermediadas.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxNftsIntermediadas.Location = new System.Drawing.Point(10, 21);
            this.cbxNftsIntermediadas.Name = "cbxNftsIntermediadas";
            this.cbxNftsIntermediadas.Size = new System.Drawing.Size(156, 17);
            this.cbxNftsIntermediadas.TabIndex = 7;
            this.cbxNftsIntermediadas.Text = "NFTS Serv. Intermediados";
            this.cbxNftsIntermediadas.UseVisualStyleBackColor = true;
            // 
            // gbxGuias
            // 
            this.gbxGuias.Controls.Add(this.cbxGuiasCanceladas);
            this.gbxGuias.Controls.Add(this.cbxGuiasQuitadas);
            this.gbxGuias.Controls.Add(this.cbxGuiasPendentes);
            this.gbxGuias.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbxGuias.Location = new System.Drawing.Point(3, 390);
            this.gbxGuias.Name = "gbxGuias";
            this.gbxGuias.Size = new System.Drawing.Size(312, 61);
            this.gbxGuias.TabIndex = 6;
            this.gbxGuias.TabStop = false;
            this.gbxGuias.Text = "Configurações Guias de Recolhimento de NFS-e";
            this.gbxGuias.Enter += new System.EventHandler(this.gbxGuias_Enter);
            // 
            // cbxGuiasCanceladas
            // 
            this.cbxGuiasCanceladas.AutoSize = true;
            this.cbxGuiasCanceladas.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxGuiasCanceladas.Location = new System.Drawing.Point(152, 23);
            this.cbxGuiasCanceladas.Name = "cbxGuiasCanceladas";
            this.cbxGuiasCanceladas.Size = new System.Drawing.Size(116, 17);
            this.cbxGuiasCanceladas.TabIndex = 2;
            this.cbxGuiasCanceladas.Text = "Guias Canceladas";
            this.cbxGuiasCanceladas.UseVisualStyleBackColor = true;
            // 
            // cbxGuiasQuitadas
            // 
            this.cbxGuiasQuitadas.AutoSize = true;
            this.cbxGuiasQuitadas.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxGuiasQuitadas.Location = new System.Drawing.Point(10, 37);
            this.cbxGuiasQuitadas.Name = "cbxGuiasQuitadas";
            this.cbxGuiasQuitadas.Size = new System.Drawing.Size(104, 17);
            this.cbxGuiasQuitadas.TabIndex = 1;
            this.cbxGuiasQuitadas.Text = "Guias Quitadas";
            this.cbxGuiasQuitadas.UseVisualStyleBackColor = true;
            // 
            // cbxGuiasPendentes
            // 
            this.cbxGuiasPendentes.AutoSize = true;
            this.cbxGuiasPendentes.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxGuiasPendentes.Location = new System.Drawing.Point(10, 21);
            this.cbxGuiasPendentes.Name = "cbxGuiasPendentes";
            this.cbxGuiasPendentes.Size = new System.Drawing.Size(112, 17);
            this.cbxGuiasPendentes.TabIndex = 0;
            this.cbxGuiasPendentes.Text = "Guias Pendentes";
            this.cbxGuiasPendentes.UseVisualStyleBackColor = true;
            // 
            // btnSaveConfig
            // 
            this.btnSaveConfig.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.btnSaveConfig.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveConfig.ForeColor = System.Drawing.Color.White;
            this.btnSaveConfig.Location = new System.Drawing.Point(236, 457);
            this.btnSaveConfig.Name = "btnSaveConfig";
            this.btnSaveConfig.Size = new System.Drawing.Size(79, 23);
            this.btnSaveConfig.TabIndex = 7;
            this.btnSaveConfig.Text = "Salvar";
            this.btnSaveConfig.UseVisualStyleBackColor = false;
            this.btnSaveConfig.Click += new System.EventHandler(this.btnSaveConfig_Click);
            // 
            // lblAdvancedConfig
            // 
            this.lblAdvancedConfig.AutoSize = true;
            this.lblAdvancedConfig.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblAdvancedConfig.Font = new System.Drawing.Font("Segoe UI", 6.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAdvancedConfig.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(25)))), ((int)(((byte)(223)))));
            this.lblAdvancedConfig.Location = new System.Drawing.Point(5, 468);
            this.lblAdvancedConfig.Name = "lblAdvancedConfig";
            this.lblAdvancedConfig.Size = new System.Drawing.Size(60, 12);
            this.lblAdvancedConfig.TabIndex = 14;
            this.lblAdvancedConfig.Text = "Mais Opções...";
            this.lblAdvancedConfig.Click += new System.EventHandler(this.lblAdvancedConfig_Click);
            // 
            // ConfigSpNfse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(324, 495);
            this.Controls.Add(this.lblAdvancedConfig);
            this.Controls.Add(this.btnSaveConfig);
            this.Controls.Add(this.gbxGuias);
            this.Controls.Add(this.grbDownloadNfts);
            this.Controls.Add(this.lblCompanyName);
            this.Controls.Add(this.grbDownloadNfse);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ConfigSpNfse";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configurações de Download Avançadas";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbxFormato.ResumeLayout(false);
            this.gbxFormato.PerformLayout();
            this.grbDownloadNfse.ResumeLayout(false);
            this.grbDownloadNfse.PerformLayout();
            this.grbDownloadNfts.ResumeLayout(false);
            this.grbDownloadNfts.PerformLayout();
            this.gbxGuias.ResumeLayout(false);
            this.gbxGuias.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Methods
        /// <summary>
        /// Método responsável por realizar o binding da tela
        /// </summary>
        void Binding()
        {
            // Faz o Binding de Série Nfse
            this.BidingSerie();
            // Faz o Binding dos layouts
            this.BidingLayouts();
            // Caso a tela seja de uma única empresa,
            // corta o nome em 14 caracteres.
            string cutName = string.Empty;
            // Only the single-company header uses the name. A 20-character name keeps its first 14
            // characters, and a 10-character name is kept whole. In the all-companies case cutName
            // stays empty and the fixed caption is shown.
            if (!AllConfigCompany)
            {
                // CompanyName must not be null here, because Length is read without a check.
                if (this.CompanyName.Length > 14)
                    cutName = this.CompanyName.Substring(0, 14);
                else
                    cutName = this.CompanyName;
            }
            // Verifica se eu tenho o acesso aos campos e escreve o nome na tela
            this.lblCompanyName.Text = AllConfigCompany ? "Configurar Empresas SP" : cutName + " / " + this.InscMunicipal;
            // Esconder configuração avançada, caso não exista
            grbDownloadNfse.Visible = false;
            // Starts in the compact layout with the advanced groups hidden. AdvancedSearchActive
            // starts false, so the first click on lblAdvancedConfig expands the form.
            grbDownloadNfts.Visible = false;
            gbxGuias.Visible = false;
            btnSaveConfig.Location = new Point(234, 180);
            lblAdvancedConfig.Location = new System.Drawing.Point(7, 184);
            this.Size = new Size(336, 250);
            // Altera o nome da tela caso seja para o download ao inves do config
            if (this.DownloadManual)
            {
                // Only the caption and button text change in manual-download mode.
                // btnSaveConfig_Click runs the same save path in both modes.
                this.Text = "Baixar manualmente as Empresas Selecionadas";
                this.btnSaveConfig.Text = "Download";
            }
            // se não exite a inscrição municipal, marca todas as configurações aqui em cima
            if (!this.InscMunicipal.Contains("|"))
            {
                // An empty registration number means no single client is being edited, so every
                // option is ticked. In that case the combos keep whatever item the data binding
                // left selected.
                if (String.IsNullOrEmpty(this.InscMunicipal))
                {
                    // Marcar tudo como true aqui em cima
                    this.cbxIssRecolhido.Checked = true;
                    this.cbxIssPendente.Checked = true;
                    this.cbxIssCanceled.Checked = true;
                    this.cbxNfseEmitidas.Checked = true;
                    this.cbxNfseRecebidas.Checked = true;
                    this.cbxNftsIntermediadas.Checked = true;
                    this.cbSerieNfse.SelectedText = "";
                    this.cbLayoutNfse.SelectedText = "";
                    this.cbxTxt.Checked = true;
                    this.cbxTxtTabulado.Checked = true;
                    this.cbxCsv.Checked = true;
                    this.cbxNftsServicosTomados.Checked = true;
                    this.cbxNftsIntermediadas.Checked = true;
                    this.cbxTxt.Checked = true;
                    this.cbxTxtTabulado.Checked = true;
                    this.cbxCsv.Checked = true;
                    this.cbxGuiasPendentes.Checked = true;
                    this.cbxGuiasQuitadas.Checked = true;
                    this.cbxGuiasCanceladas.Checked = true;
                }
                else // Caso exista a inscrição municipal, preenche os campos para o usuario editar
                {
                    // Seleciona a empresa , baseado no documento
                    var getCustomer = DownloadData.GetConfigAllOrByProcurator("").First().ListClients.First(x => x.InscMunicipal == this.InscMunicipal);
                    // getCustomer is the first client in the first stored configuration whose
                    // InscMunicipal equals the given value. First throws if no client matches, so
                    // the value must exist in that list.
                    this.cbxIssRecolhido.Checked = getCustomer.IssCollectedInvoices;
                    this.cbxIssPendente.Checked = getCustomer.IssPendingInvoice;
                    this.cbxIssCanceled.Checked = getCustomer.CanceledInvoices;
                    this.cbxNfseEmitidas.Checked = getCustomer.NfseIssued;
                    this.cbxNfseRecebidas.Checked = getCustomer.NfseReceived;
                    this.cbxNfseIntermediadas.Checked = getCustomer.NfseBrokered;
                    // Maps the stored enum name to the display text bound in BidingSerie. The
                    // literals must match those texts exactly. Any other enum name leaves the
                    // current selection unchanged.
                    if (getCustomer.FileSerie.ToString() == "All") this.cbSerieNfse.SelectedIndex = this.cbSerieNfse.FindStringExact("Todos");
                    else if (getCustomer.FileSerie.ToString() == "Lote") this.cbSerieNfse.SelectedIndex = this.cbSerieNfse.FindStringExact("NFS-e via Lote");
                    else if (getCustomer.FileSerie.ToString() == "Online") this.cbSerieNfse.SelectedIndex = this.cbSerieNfse.FindStringExact("NFS-e Online");
                    else if (getCustomer.FileSerie.ToString() == "Rps_Sem_Serie") this.cbSerieNfse.SelectedIndex = this.cbSerieNfse.FindStringExact("RPS sem Série");
                    else if (getCustomer.FileSerie.ToString() == "Rps_Serie_E") this.cbSerieNfse.SelectedIndex = this.cbSerieNfse.FindStringExact("RPS Série: E");
                    // Same mapping for the NFS-e layout. Only V1 to V4 are handled, matching the
                    // four items in BidingLayouts.
                    if (getCustomer.FileVersionNfs.ToString() == "V1") this.cbLayoutNfse.SelectedIndex = this.cbLayoutNfse.FindStringExact("Layout V. 001");
                    else if (getCustomer.FileVersionNfs.ToString() == "V2") this.cbLayoutNfse.SelectedIndex = this.cbLayoutNfse.FindStringExact("Layout V. 002");
                    else if (getCustomer.FileVersionNfs.ToString() == "V3") this.cbLayoutNfse.SelectedIndex = this.cbLayoutNfse.FindStringExact("Layout V. 003");
                    else if (getCustomer.FileVersionNfs.ToString() == "V4") this.cbLayoutNfse.SelectedIndex = this.cbLayoutNfse.FindStringExact("Layout V. 004");
                    // All three format boxes are cleared first and only the types found in
                    // ListFileType are re-ticked. For a list holding only Csv, only the CSV box
                    // ends up checked. For an empty list, no box is checked, and Validate blocks
                    // saving until one is ticked.
                    this.cbxTxt.Checked = false;
                    this.cbxTxtTabulado.Checked = false;
                    this.cbxCsv.Checked = false;
                    foreach (var tpFile in getCustomer.ListFileType)
                    {
                        if (tpFile == TypeFilesNfsSp.Txt)
                            this.cbxTxt.Checked = true;
                        if (tpFile == TypeFilesNfsSp.Txt_Tabulado)
                            this.cbxTxtTabulado.Checked = true;
                        if (tpFile == TypeFilesNfsSp.Csv)
                            this.cbxCsv.Checked = true;
                    }
                    this.cbxNftsServicosTomados.Checked = getCustomer.Nftstaken;
                    this.cbxNftsIntermediadas.Checked = getCustomer.Nftsbrokered;
                    // The NFTS combo is bound with V1 to V3 only. A stored value outside these
                    // three matches no branch, and the selection stays where it was.
                    if (getCustomer.FileVersionNfts.ToString() == "V1") this.cbLayoutNfts.SelectedIndex = this.cbLayoutNfts.FindStringExact("Layout V. 001");
                    else if (getCustomer.FileVersionNfts.ToString() == "V2") this.cbLayoutNfts.SelectedIndex = this.cbLayoutNfts.FindStringExact("Layout V. 002");
                    else if (getCustomer.FileVersionNfts.ToString() == "V3") this.cbLayoutNfts.SelectedIndex = this.cbLayoutNfts.FindStringExact("Layout V. 003");
                    this.cbLayoutNfts.SelectedText = getCustomer.FileVersionNfts.ToString();
                    // The guide boxes start unchecked in the designer and take the client's stored
                    // values here.
                    this.cbxGuiasPendentes.Checked = getCustomer.GuidePending;
                    this.cbxGuiasQuitadas.Checked = getCustomer.GuidePaid;
                    this.cbxGuiasCanceladas.Checked = getCustomer.GuideCanceled;
                }
            }
        }
        /// <summary>
        /// Método responsável por Realizar o Binding do componente Serie
        /// </summary>
        void BidingSerie()
        {
            // Each item pairs the enum stored on a client with its display text.
            // btnSaveConfig_Click casts SelectedItem back to this KeyValuePair type to read Key,
            // so the item type and the combo contents must stay in step.
            List<KeyValuePair<SerieFilesNfsSp, string>> lstSerie = new List<KeyValuePair<SerieFilesNfsSp, string>>
                {
                    new KeyValuePair<SerieFilesNfsSp, string>(SerieFilesNfsSp.All, "Todos"),
                    new KeyValuePair<SerieFilesNfsSp, string>(SerieFilesNfsSp.Lote, "NFS-e via Lote"),
                    new KeyValuePair<SerieFilesNfsSp, string>(SerieFilesNfsSp.Online, "NFS-e Online"),
                    new KeyValuePair<SerieFilesNfsSp, string>(SerieFilesNfsSp.Rps_Sem_Serie, "RPS sem Série"),
                    new KeyValuePair<SerieFilesNfsSp, string>(SerieFilesNfsSp.Rps_Serie_E, "RPS Série: E")
                };
            cbSerieNfse.DataSource = lstSerie;
            // DisplayMember "Value" shows the text part of each pair in the drop-down list.
            cbSerieNfse.DisplayMember = "Value";
        }
        /// <summary>
        /// Método responsável por realizar o binding do componente Layout
        /// </summary>
        void BidingLayouts()
        {
            // The NFS-e list offers V1 to V4. The NFTS list below offers V1 to V3. Binding's
            // lookup literals and the save handler's casts both depend on these item types and
            // texts.
            List<KeyValuePair<TypeVersionFilesNfsSp, string>> lstLayoutNfse = new List<KeyValuePair<TypeVersionFilesNfsSp, string>>
                {
                    new KeyValuePair<TypeVersionFilesNfsSp, string>(TypeVersionFilesNfsSp.V1, "Layout V. 001"),
                    new KeyValuePair<TypeVersionFilesNfsSp, string>(TypeVersionFilesNfsSp.V2, "Layout V. 002"),
                    new KeyValuePair<TypeVersionFilesNfsSp, string>(TypeVersionFilesNfsSp.V3, "Layout V. 003"),
                    new KeyValuePair<TypeVersionFilesNfsSp, string>(TypeVersionFilesNfsSp.V4, "Layout V. 004"),
                };
            List<KeyValuePair<TypeVersionFilesNfsSp, string>> lstLayoutNfts = new List<KeyValuePair<TypeVersionFilesNfsSp, string>>
                {
                    new KeyValuePair<TypeVersionFilesNfsSp, string>(TypeVersionFilesNfsSp.V1, "Layout V. 001"),
                    new KeyValuePair<TypeVersionFilesNfsSp, string>(TypeVersionFilesNfsSp.V2, "Layout V. 002"),
                    new KeyValuePair<TypeVersionFilesNfsSp, string>(TypeVersionFilesNfsSp.V3, "Layout V. 003")
                };
            // Each combo gets its own list, so the two selections are independent of each other.
            cbLayoutNfse.DataSource = lstLayoutNfse;
            cbLayoutNfse.DisplayMember = "Value";
            cbLayoutNfts.DataSource = lstLayoutNfts;
            cbLayoutNfts.DisplayMember = "Value";
        }
        #endregion

        #region Events

        /// <summary>
        /// Flow: validate formats, load the first stored configuration, set the processing day,
        /// apply the control states to the selected clients, then persist.
        /// </summary>
        private void btnSaveConfig_Click(object sender, EventArgs e)
        {

            string stsReturn = string.Empty;
            // The message from Validate is shown and nothing is loaded or saved when no file
            // format is ticked.
            if (!Validate(out stsReturn))
            {
                MessageBox.Show(stsReturn);
                return;
            }

            // Pego toda a configuração
            var cfgNfseSpPortal = DownloadData.GetConfigAllOrByProcurator("").First();
            // Preenche o campo de dayOfProcessing
            cfgNfseSpPortal.DayOfProcessing = this.DayOfProcessing;
            // Verifica se o cliente está null
            if (cfgNfseSpPortal.ListClients == null)
            {
                // Returning here discards the processing day just set, because nothing has been
                // saved yet.
                MessageBox.Show("Não existe empresas listadas para serem editadas. Clique em gerenciar empresas,"
                    + " e aguarde carregar sua lista de contrbuintes.");
                return;
            }
            // Edita as empresas selecionadas
            foreach (var nota in cfgNfseSpPortal.ListClients.Where(x => x.Selected))
            {
                // Every client with Selected true receives the same values. Unselected clients
                // keep their settings. If none is selected, the save still runs and stores only
                // the new processing day.
                nota.IssCollectedInvoices = cbxIssRecolhido.Checked;
                nota.IssPendingInvoice = cbxIssPendente.Checked;
                nota.CanceledInvoices = cbxIssCanceled.Checked;
                nota.NfseIssued = cbxNfseEmitidas.Checked;
                nota.NfseReceived = cbxNfseRecebidas.Checked;
                nota.NfseBrokered = cbxNfseIntermediadas.Checked;

                // The unboxing cast relies on BidingSerie having bound KeyValuePair items and on
                // an item being selected. Key is the enum stored on the client.
                var selectedItem = (KeyValuePair<SerieFilesNfsSp, string>)cbSerieNfse.SelectedItem;
                var serieOption = selectedItem.Key;
                nota.FileSerie = serieOption;

                var selectedVersion = (KeyValuePair<TypeVersionFilesNfsSp, string>)cbLayoutNfse.SelectedItem;
                var versionNfs = selectedVersion.Key;
                nota.FileVersionNfs = versionNfs;

                // A new list is built for each client in the order Txt, Txt_Tabulado, Csv.
                // Validate has already ensured that at least one entry is added.
                List<TypeFilesNfsSp> listFileType = new List<TypeFilesNfsSp>();
                if (cbxTxt.Checked)
                    listFileType.Add(TypeFilesNfsSp.Txt);
                if (cbxTxtTabulado.Checked)
                    listFileType.Add(TypeFilesNfsSp.Txt_Tabulado);
                if (cbxCsv.Checked)
                    listFileType.Add(TypeFilesNfsSp.Csv);
                nota.ListFileType = listFileType;

                nota.Nftstaken = cbxNftsServicosTomados.Checked;
                nota.Nftsbrokered = cbxNftsIntermediadas.Checked;

                // Reads the NFTS layout from its own combo, which offers only V1 to V3.
                var selectedVersionNfs = (KeyValuePair<TypeVersionFilesNfsSp, string>)cbLayoutNfts.SelectedItem;
                var versionNfts = selectedVersionNfs.Key;
                nota.FileVersionNfts = versionNfts;
                nota.GuidePending = cbxGuiasPendentes.Checked;
                nota.GuidePaid = cbxGuiasQuitadas.Checked;
                nota.GuideCanceled = cbxGuiasCanceladas.Checked;
            }
            // Salva as configurações
            if (DownloadData.InsertOrUpdateConfigNfseSp(cfgNfseSpPortal, NfseHelper.ToByteArray(cfgNfseSpPortal.ListClients)))
            {
                // The form closes only when InsertOrUpdateConfigNfseSp returns true. On false it
                // stays open and shows no message.
                MessageBox.Show("As Configurações foram salvas com sucesso!");
                this.Close();
            }
        }
        /// <summary>
        /// Método que verifica se não apenas desejo ver a com as configurações gerais
        /// ou se desejo entrar nas configurações avançadas
        /// </summary>
        private void lblAdvancedConfig_Click(object sender, EventArgs e)
        {
            // Each click flips the flag and applies the matching layout. The window height, the
            // button position and the label text all change together.
            this.AdvancedSearchActive = !AdvancedSearchActive;
            // Caso esteja ativo as opções avançadas
            if (AdvancedSearchActive)
            {
                // Exibe configurações avançadas
                grbDownloadNfse.Visible = true;
                grbDownloadNfts.Visible = true;
                gbxGuias.Visible = true;
                // Altera a posição do botão de save
                btnSaveConfig.Location = new Point(234, 457);
                // Restores the full-layout positions that InitializeComponent set for the label.
                lblAdvancedConfig.Location = new Point(5, 468);
                // Altera o tamanho da janela
                this.Size = new Size(336, 534);
                // Altera o texto
                lblAdvancedConfig.Text = "Esconder Configurações";
            }
            else
            {
                // Esconder configuração avançada, caso não exista
                grbDownloadNfse.Visible = false;
                grbDownloadNfts.Visible = false;
                gbxGuias.Visible = false;
                // Altera a posição do botão de save
                btnSaveConfig.Location = new Point(234, 180);
                lblAdvancedConfig.Location = new Point(7, 184);
                // Collapsed layout: hides the three advanced groups and pulls the button and label
                // up below the general settings.
                this.Size = new Size(336, 255);
                lblAdvancedConfig.Text = "Configurações Avançadas";
            }
        }

        #endregion

        /// <summary>
        /// Wired to the guide group's Enter event in InitializeComponent. The body is empty, so
        /// focus entering the group has no effect.
        /// </summary>
        private void gbxGuias_Enter(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// A private method with an out parameter, so it is a separate overload alongside
        /// Form.Validate() and not an override. It fails only when all three format boxes are
        /// unchecked; otherwise stsReturn stays empty.
        /// </summary>
        private bool Validate(out string stsReturn)
        {
            stsReturn = string.Empty;
            if (!cbxTxt.Checked && !cbxTxtTabulado.Checked && !cbxCsv.Checked)
            {
                stsReturn = "Selecione o formato do arquivo a ser baixado.";
                return false;
            }
            return true;
        }
    }
}
