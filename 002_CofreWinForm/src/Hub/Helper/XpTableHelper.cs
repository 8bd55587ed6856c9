/*
 * Holds shared look and text for an XPTable grid: two cell styles created on first use, column
 * captions, column positions and Portuguese labels.
 */
using System.Drawing;
using XPTable.Models;

namespace CofreWinForm.Hub.Helper;

public static class XpTableHelper
{
    private static CellStyle cellStyleDownload;
    private static CellStyle cellStyleCancel;

    #region STYLES

    /// <summary>
    /// Created on first read and then the same instance is returned, so any change to it affects
    /// every cell that uses it.
    /// </summary>
    public static CellStyle CellStyleDownload =>
        cellStyleDownload ?? (cellStyleDownload = new CellStyle
            { ForeColor = Color.DarkGreen, Font = new Font("Segoe UI", 8.25f, FontStyle.Underline, GraphicsUnit.Point, 0) });

    public static CellStyle CellStyleCancel =>
        cellStyleCancel ?? (cellStyleCancel = new CellStyle
            { ForeColor = Color.DarkRed, Font = new Font("Segoe UI", 8.25f, FontStyle.Underline, GraphicsUnit.Point, 0) });

    #endregion
    
    #region COLUNMS NAME

    public static string CompNameColName => "Nome";
    
    public static string CnpjColName => "Cnpj";
    
    public static string StatusColName => "Status";
    
    public static string ProgressBarColName => "Progresso";
    
    public static string ActionColName => "Ação";

    #endregion
    
    #region COLUMNS INDEX

    /// <summary>
    /// These positions must match the order in which the grid's columns are added.
    /// </summary>
    public static int CnpjIdx => 1;
    
    public static int StatusIdx => 2;

    public static int ProgressBarIdx => 3;

    public static int ActionIdx => 4;

    #endregion
    
    #region CUSTOM COLUNM TEXT

    /// <summary>
    /// Shown when no download date filter is set, telling the user to set it first with the
    /// "Definir Filtros" button.
    /// </summary>
    public static string TextSelectFilterFirst =>
        "Por favor, defina a Data de Download antes de baixar, clicando no botão \"Definir Filtros\"";
    
    public static string DownloadLabelText => "Baixar";
    
    public static string CancelLabelText => "Cancelar";
    
    public static string DownloadDoneLabelText => "Concluído!";
    
    #endregion
}
