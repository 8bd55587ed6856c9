/*
 * Builds Excel workbooks with EPPlus and either streams them to the browser as an .xlsx attachment
 * through the current HttpContext or returns their bytes. The stored-document reports first write
 * a header row and one row per document. They then insert a merged title row above it and a second
 * row (a count/sum summary or blank), so the header ends on row 3 and the data starts on row 4
 * before the range becomes a styled table. The DataTable and commission reports load rows directly
 * and add totals rows and footers under the table. Helpers format CNPJ/CPF numbers, join tag names
 * and translate event codes into Portuguese labels, and each report method that takes an
 * HttpContext finishes by calling DownloadTheExcel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Reflection;
using OfficeOpenXml;
using OfficeOpenXml.Table;
using Logic.Data;
using Logic.Report;
using System.Dynamic;
using Logic.Utils;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;
using Logic.XmlTags.Data;
using XmlLib;

namespace Logic.Excel
{
    /// <summary>
    /// Holds no fields; each report method creates and disposes its own ExcelPackage inside a using
    /// block, so nothing carries over between calls.
    /// </summary>
    public static class ExcelService
    {
        /// <summary>
        /// Writes the report for NFe, NFSe, NFCe or CFe documents. The enum value picks which
        /// number field fills column 1, sets the text of two headers, and decides whether the four
        /// NFe-only columns (event code, event type and two links) are added. The caller's list
        /// variable is set to null through the ref parameter, and the response is written and
        /// ended.
        /// </summary>
        public static void CreateExcelFileXmlsMongoDB(ref List<IXmlMongoDB> listXml, HttpContext context,
            string reportName, EnumXmlType xmlType, CompanyTags compTags)
        {
            // Both link templates take the document key as {0}; the formatted result is placed
            // inside a HYPERLINK formula on each NFe row.
            const string urlToDanfe = "https://vault.example/ajax/danfe.aspx?nfe={0}";
            const string urlToXml = "https://vault.example/ajax/xml.aspx?nfe={0}";
            // Font colour applied to the two link cells so they read as hyperlinks.
            var colorLink = ColorTranslator.FromHtml("#037ACF");

            // A null or empty name falls back to a fixed text; reportName is used only as the
            // worksheet tab name, while the downloaded file name is built separately at the end.
            if (string.IsNullOrEmpty(reportName))
            {
                reportName = "Relátorio de Xml's - Cofre";
            }

            using (var pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add(reportName);
                
                //COLUNAS
                var col = 1;
                //cabeçalho
                ws.Cells[1, 1].Value = string.Concat("Num ", xmlType);
                // The header text becomes "Num " plus the enum name, e.g. "Num NFe"; the COUNT
                // summary formulas further down refer to this exact text inside the table.
                col++;

                ws.Cells[1, col].Value = "Valor";
                col++;

                ws.Cells[1, col].Value = "Data Emissão";
                col++;

                ws.Cells[1, col].Value = "CNPJ Emit";
                col++;

                ws.Cells[1, col].Value = "Nome Fant. Emit";
                col++;

                ws.Cells[1, col].Value = "Razão Soc. Emit";
                col++;

                ws.Cells[1, col].Value = "CNPJ Dest";
                col++;

                ws.Cells[1, col].Value = "Nome Fant. Dest";
                col++;

                ws.Cells[1, col].Value = "Razão Soc. Dest";
                col++;

                ws.Cells[1, col].Value = "Data de Envio ao Cofre";
                col++;

                ws.Cells[1, col].Value = string.Concat("Chave da ", xmlType);
                col++;

                // col is not incremented after the last header, so it ends as the column count (12
                // here, 16 for NFe) and later sizes the title merge, the table range and the
                // autofit loop.
                ws.Cells[1, col].Value = "Tags";

                // NFe adds four headers and takes col to 16; the row loop writes into the same
                // positions: 13 event codes, 14 event names, 15 and 16 links.
                if (xmlType == EnumXmlType.NFe)
                {
                    col++;

                    ws.Cells[1, col].Value = "Código do Evento";
                    col++;

                    ws.Cells[1, col].Value = "Tipo do Evento";
                    col++;

                    ws.Cells[1, col].Value = "Danfe";
                    col++;

                    ws.Cells[1, col].Value = "Xml";
                }

                //DADOS
                var count = listXml.Count;
                // Data rows start on row 2 here and are pushed down to row 4 by the two InsertRow
                // calls after the loop.
                for (var index = 0; index < count; index++)
                {
                    var item = listXml[index];
                    var row = index + 2; //Linha inicial 2
                    var column = 1;
                    //coluna atual

                    if (xmlType == EnumXmlType.NFe || xmlType == EnumXmlType.NFSe || xmlType == EnumXmlType.NFCe)
                    {
                        // Only the three NF types read NumNFe and only CFe reads NumCFe; any other
                        // enum value leaves column 1 empty. A value that parses as int is stored
                        // as a number, e.g. "000123" becomes 123, so the COUNT summary counts it;
                        // something like "12A" is stored as text and COUNT skips it.
                        var numX = 0;
                        if (int.TryParse(item.NumNFe.ToString(), out numX))
                            ws.Cells[row, column].Value = numX;
                        else
                            ws.Cells[row, column].Value = item.NumNFe.ToString();
                    }
                    else if (xmlType == EnumXmlType.CFe)
                    {
                        var numX = 0;
                        if (int.TryParse(item.NumCFe.ToString(), out numX))
                            ws.Cells[row, column].Value = numX;
                        else
                            ws.Cells[row, column].Value = item.NumCFe.ToString();
                    }

                    column++;

                    // The value is parsed with en-US rules and only AllowDecimalPoint, so
                    // "1234.56" becomes 1234.56 with a currency format. "1,234.56" or "-5" fail,
                    // since neither thousands separators nor a sign are allowed, and the original
                    // value is written unformatted as text that the SUM summary does not add.
                    decimal decimalValue;
                    var enUsCulture = new CultureInfo("en-US");
                    if (
                        decimal.TryParse(item.Value.ToString(), NumberStyles.AllowDecimalPoint, enUsCulture,
                            out decimalValue))
                    {
                        ws.Cells[row, column].Value = decimalValue;
                        // Shows the number with a literal R$ prefix, thousands grouping and two
                        // decimals while the cell keeps the numeric value.
                        ws.Cells[row, column].Style.Numberformat.Format = "\"R$\"#,##0.00";
                    }
                    else
                    {
                        ws.Cells[row, column].Value = item.Value;
                    }

                    column++;

                    // Dates are written as dd/MM/yyyy text rather than Excel date values, so they
                    // sort as strings and take no date format.
                    ws.Cells[row, column].Value = Convert.ToDateTime(item.EmissionDate).ToString("dd/MM/yyyy");
                    column++;

                    // CNPJWithFormatExcel punctuates 14-character values as CNPJ and 11-character
                    // values as CPF; other lengths pass through unchanged.
                    ws.Cells[row, column].Value = CNPJWithFormatExcel(item.CnpjEmit);
                    column++;

                    ws.Cells[row, column].Value = item.FantasyNameEmit;
                    column++;

                    ws.Cells[row, column].Value = item.CompanyNameEmit;
                    column++;

                    ws.Cells[row, column].Value = CNPJWithFormatExcel(item.CnpjDest);
                    column++;

                    ws.Cells[row, column].Value = item.FantasyNameDest;
                    column++;

                    ws.Cells[row, column].Value = item.CompanyNameDest;
                    column++;

                    // Upload date uses the same text format as the emission date.
                    ws.Cells[row, column].Value = Convert.ToDateTime(item.UploadDate).ToString("dd/MM/yyyy");
                    column++;

                    ws.Cells[row, column].Value = item.XmlKey;
                    column++;

                    // Tag ids are turned into names from the company's tag list; a document
                    // without tags gets an empty cell.
                    ws.Cells[row, column].Value = item.Tags != null ? ReturnStrTags(compTags, item.Tags) : "";
                    column++;

                    // After Tags, column points at 13. With events, cells 13 and 14 are written
                    // and column ends at 14. Without events, the single increment also leaves
                    // column at 14, so the link block's own increment puts the DANFE link on 15
                    // either way.
                    if (xmlType == EnumXmlType.NFe)
                    {
                        var typeOfEventNameString = string.Empty;

                        if (item.Events != null && item.Events.Any())
                        {
                            var eventBackAndView = string.Empty;

                            // Each event string adds the text before its first '-' to the code
                            // column, joined by " | ", and its translated names to the type
                            // column, joined by ", ". For example, "CienciaDaOperacao-123" gives
                            // the code "CienciaDaOperacao" and the name "Ciência da Operação".
                            foreach (var s in item.Events)
                            {
                                eventBackAndView += s.Split('-').FirstOrDefault() + " | ";
                                typeOfEventNameString += ConvertEventName(s) + ", ";
                            }

                            // Remove(Length - 2) assumes at least one event was appended. An empty
                            // Events list takes the else branch, so the string is never empty
                            // here.
                            ws.Cells[row, column].Value =
                                eventBackAndView.Remove(eventBackAndView.Length - 2);
                            column++;
                            ws.Cells[row, column].Value = typeOfEventNameString.Remove(typeOfEventNameString.Length - 2);
                        }
                        else
                            column++;
                    }

                    // Links are written only for NFe rows that have a key; otherwise columns 15
                    // and 16 stay empty.
                    if ((!string.IsNullOrEmpty(item.XmlKey) && xmlType == EnumXmlType.NFe))
                    {
                        column++;

                        //link do Danfe
                        var uriToDanfe = string.Format(urlToDanfe, item.XmlKey);
                        // The link is a HYPERLINK formula built by string concatenation, with the
                        // key already placed in the URL template and a fixed label shown in the
                        // cell.
                        ws.Cells[row, column].Formula = @"HYPERLINK(""" + uriToDanfe + @""",""Ver Danfe"")";
                        ws.Cells[row, column].Style.Font.Color.SetColor(colorLink);
                        ws.Cells[row, column].Style.Font.UnderLine = true;

                        column++;

                        //link do Xml
                        var uriToXml = string.Format(urlToXml, item.XmlKey);
                        string linkDownload = uriToXml;
                        ws.Cells[row, column].Formula = @"HYPERLINK(""" + linkDownload + @""",""Baixar Xml"")";
                        ws.Cells[row, column].Style.Font.Color.SetColor(colorLink);
                        ws.Cells[row, column].Style.Font.UnderLine = true;
                    }
                }

                // Runs after the data so the loop can use row = index + 2; inserting a row at 1
                // shifts the header to row 2 and the data to row 3 onward, freeing row 1 for the
                // title.
                ws.InsertRow(1, 1);
                // The title range spans columns 1 to col, so the merged title covers exactly the
                // table width.
                var rowTitle = ws.Cells[1, 1, 1, col];
                //STYLE
                //Titulo
                rowTitle.Merge = true; //linha 1, merge começa na coluna 1 até a coluna tal
                // The title carries today's date as dd/MM/yyyy.
                rowTitle.Value = "Relatório Cofre IXVETEC - " + string.Format("{0:dd/MM/yyyy}", DateTime.Now);
                rowTitle.Style.Font.Bold = true;
                rowTitle.Style.Font.Size = 15;

                // Each of the four types inserts a summary row at row 2, pushing the header to row
                // 3. COUNT(Table1[...]) and SUM(Table1[Valor]) are structured references, so they
                // resolve only while the table added below carries the name Table1 and the headers
                // keep the texts "Num <type>" and "Valor".
                if (xmlType == EnumXmlType.NFe)
                {
                    ws.InsertRow(2, 1);
                    ws.Cells[2, 1].Value = "Total de NF-es";
                    ws.Cells[2, 2].Formula = "COUNT(Table1[Num NFe])";
                    ws.Cells[2, 3].Value = "Valor das NF-es";
                    ws.Cells[2, 4].Formula = "SUM(Table1[Valor])";
                    ws.Cells[2, 4].Style.Numberformat.Format = "\"R$\"#,##0.00";
                }
                else if (xmlType == EnumXmlType.NFSe)
                {
                    ws.InsertRow(2, 1);
                    ws.Cells[2, 1].Value = "Total de NFS-es";
                    ws.Cells[2, 2].Formula = "COUNT(Table1[Num NFSe])";
                    ws.Cells[2, 3].Value = "Valor das NFS-es";
                    ws.Cells[2, 4].Formula = "SUM(Table1[Valor])";
                    ws.Cells[2, 4].Style.Numberformat.Format = "\"R$\"#,##0.00";
                }
                else if (xmlType == EnumXmlType.NFCe)
                {
                    ws.InsertRow(2, 1);
                    ws.Cells[2, 1].Value = "Total de NFC-es";
                    ws.Cells[2, 2].Formula = "COUNT(Table1[Num NFCe])";
                    ws.Cells[2, 3].Value = "Valor das NFC-es";
                    ws.Cells[2, 4].Formula = "SUM(Table1[Valor])";
                    ws.Cells[2, 4].Style.Numberformat.Format = "\"R$\"#,##0.00";
                }
                else if (xmlType == EnumXmlType.CFe)
                {
                    ws.InsertRow(2, 1);
                    ws.Cells[2, 1].Value = "Total de CF-es";
                    ws.Cells[2, 2].Formula = "COUNT(Table1[Num CFe])";
                    ws.Cells[2, 3].Value = "Valor das CF-es";
                    ws.Cells[2, 4].Formula = "SUM(Table1[Valor])";
                    ws.Cells[2, 4].Style.Numberformat.Format = "\"R$\"#,##0.00";
                }

                // Rows 2 and 3 hold the summary and the header; both are bolded across the full
                // width.
                using (var rowFont = ws.Cells[2, 1, 3, col])
                {
                    rowFont.Style.Font.Bold = true;
                }

                //Style do cabeçalho
                var table = ws.Tables.Add(ws.Cells[3, 1, count + 1 + 2, col], null); //adiciona +2 linhas nas 
                table.TableStyle = TableStyles.Medium2;

                // Each column is autofitted first and then widened by 2, and every column is
                // centred as a whole.
                for (var i = 1; i <= col; i++)
                {
                    ws.Column(i).AutoFit();

                    ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Column(i).Width = ws.Column(i).Width + 2;
                }
                
                // Set after the column loop, which centred every column, so the merged title reads
                // from the left.
                rowTitle.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;

                // Clears the caller's reference through ref before the download; after this call
                // the caller's list variable is null.
                listXml = null;
                // The file name carries the current date and time in the pattern dd.MM.yy HH mm;
                // DownloadTheExcel writes the bytes and ends the response.
                DownloadTheExcel(pck, context, string.Format("Relatorio Xml Cofre IXVETEC - {0:dd.MM.yy HH mm}", DateTime.Now));
            }
        }

        /// <summary>
        /// Writes the CT-e report: eight columns from the CT-e key to the tags and one row per
        /// document. It adds a title row and an empty row 2, so the header again lands on row 3.
        /// There is no summary formula, and missing company names show as "-".
        /// </summary>
        public static void CreateExcelFileXmlCTeMongoDB(ref List<IXmlMongoDB> listXml, HttpContext context,
            string reportName, CompanyTags compTags)
        {
            var colorLink = ColorTranslator.FromHtml("#037ACF");

            if (string.IsNullOrEmpty(reportName))
            {
                reportName = "Relátorio de Xml's - Cofre";
            }

            using (var pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add(reportName);

                //COLUNAS
                var col = 1;
                //cabeçalho
                ws.Cells[1, 1].Value = "Chave CT-e";
                col++;

                ws.Cells[1, col].Value = "Data Emissão";
                col++;

                ws.Cells[1, col].Value = "CNPJ Emit";
                col++;

                ws.Cells[1, col].Value = "Razão Soc. Emit";
                col++;

                ws.Cells[1, col].Value = "CNPJ Dest";
                col++;

                ws.Cells[1, col].Value = "Razão Soc. Dest";
                col++;

                ws.Cells[1, col].Value = "Data de Envio ao Cofre";
                col++;

                ws.Cells[1, col].Value = "Tags";

                //DADOS
                var count = listXml.Count;
                for (var index = 0; index < count; index++)
                {
                    var item = listXml[index];
                    var row = index + 2; //Linha inicial 2
                    var column = 1;
                    //coluna atual

                    ws.Cells[row, column].Value = item.InfCTeID;
                    column++;

                    ws.Cells[row, column].Value = Convert.ToDateTime(item.EmissionDate).ToString("dd/MM/yyyy");
                    column++;

                    ws.Cells[row, column].Value = CNPJWithFormatExcel(item.CnpjEmit);
                    column++;

                    // A null name is written as "-" so the cell is not blank; an empty string
                    // passes through as it is.
                    if (item.CompanyNameEmit != null)
                    {
                        ws.Cells[row, column].Value = item.CompanyNameEmit;
                        column++;
                    }
                    else
                    {
                        ws.Cells[row, column].Value = "-";
                        column++;
                    }

                    ws.Cells[row, column].Value = CNPJWithFormatExcel(item.CnpjDest);
                    column++;

                    if (item.CompanyNameDest != null)
                    {
                        ws.Cells[row, column].Value = item.CompanyNameDest;
                        column++;
                    }
                    else
                    {
                        ws.Cells[row, column].Value = "-";
                        column++;
                    }


                    ws.Cells[row, column].Value = Convert.ToDateTime(item.UploadDate).ToString("dd/MM/yyyy");
                    column++;

                    // Tags are passed straight to ReturnStrTags, which itself returns an empty
                    // string when the tag array is null.
                    ws.Cells[row, column].Value = ReturnStrTags(compTags, item.Tags);
                }

                ws.InsertRow(1, 1);
                var rowTitle = ws.Cells[1, 1, 1, col];
                //STYLE
                //Titulo
                rowTitle.Merge = true; //linha 1, merge começa na coluna 1 até a coluna tal
                rowTitle.Value = "Relatório Cofre IXVETEC - " + string.Format("{0:dd/MM/yyyy}", DateTime.Now);
                rowTitle.Style.Font.Bold = true;
                rowTitle.Style.Font.Size = 15;

                // Inserted with no content so the header sits on row 3, where the table range
                // below starts.
                ws.InsertRow(2, 1);
                using (var rowFont = ws.Cells[2, 1, 3, col])
                {
                    rowFont.Style.Font.Bold = true;
                }

                //Style do cabeçalho
                var table = ws.Tables.Add(ws.Cells[3, 1, count + 1 + 2, col], null); //adiciona +2 linhas nas 
                table.TableStyle = TableStyles.Medium2;

                for (var i = 1; i <= col; i++)
                {
                    ws.Column(i).AutoFit();

                    ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Column(i).Width = ws.Column(i).Width + 2;
                }

                rowTitle.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;

                listXml = null;
                DownloadTheExcel(pck, context,
                    string.Format("Relatorio Xml Cofre IXVETEC - {0:dd.MM.yy HH mm}", DateTime.Now));
            }
        }

        /// <summary>
        /// Writes a report with protocol, emission date, issuer CNPJ, initial and final NFe
        /// numbers, reason and tags columns. It uses the same title row, blank second row and table
        /// layout as the CT-e report.
        /// </summary>
        public static void CreateExcelFileXmlNfeInutMongoDB(ref List<IXmlMongoDB> listXml, HttpContext context,
            string reportName, CompanyTags compTags)
        {
            var colorLink = ColorTranslator.FromHtml("#037ACF");

            if (string.IsNullOrEmpty(reportName))
            {
                reportName = "Relátorio de Xml's - Cofre";
            }

            using (var pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add(reportName);

                //COLUNAS
                var col = 1;
                //cabeçalho
                ws.Cells[1, 1].Value = "Protocolo";
                col++;

                ws.Cells[1, col].Value = "Data Emissão";
                col++;

                ws.Cells[1, col].Value = "CNPJ Emit";
                col++;

                ws.Cells[1, col].Value = "NFe Inicial";
                col++;

                ws.Cells[1, col].Value = "NFe Final";
                col++;

                ws.Cells[1, col].Value = "Motivo";
                col++;

                ws.Cells[1, col].Value = "Tags";
                col++;

                //DADOS
                var count = listXml.Count;
                for (var index = 0; index < count; index++)
                {
                    var item = listXml[index];
                    var row = index + 2; //Linha inicial 2
                    var column = 1;
                    //coluna atual

                    ws.Cells[row, column].Value = item.Protocolo;
                    column++;

                    ws.Cells[row, column].Value = Convert.ToDateTime(item.EmissionDate).ToString("dd/MM/yyyy");
                    column++;

                    ws.Cells[row, column].Value = CNPJWithFormatExcel(item.CnpjEmit);
                    column++;

                    // NFIni and NFFin are written as given, with no numeric conversion.
                    ws.Cells[row, column].Value = item.NFIni;
                    column++;

                    ws.Cells[row, column].Value = item.NFFin;
                    column++;

                    ws.Cells[row, column].Value = item.Motivo;
                    column++;

                    ws.Cells[row, column].Value = ReturnStrTags(compTags, item.Tags);
                }

                ws.InsertRow(1, 1);
                var rowTitle = ws.Cells[1, 1, 1, col];
                //STYLE
                //Titulo
                rowTitle.Merge = true; //linha 1, merge começa na coluna 1 até a coluna tal
                rowTitle.Value = "Relatório Cofre IXVETEC - " + string.Format("{0:dd/MM/yyyy}", DateTime.Now);
                rowTitle.Style.Font.Bold = true;
                rowTitle.Style.Font.Size = 15;

                ws.InsertRow(2, 1);
                using (var rowFont = ws.Cells[2, 1, 3, col])
                {
                    rowFont.Style.Font.Bold = true;
                }

                //Style do cabeçalho
                var table = ws.Tables.Add(ws.Cells[3, 1, count + 1 + 2, col], null); //adiciona +2 linhas nas 
                table.TableStyle = TableStyles.Medium2;

                for (var i = 1; i <= col; i++)
                {
                    ws.Column(i).AutoFit();

                    ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Column(i).Width = ws.Column(i).Width + 2;
                }

                rowTitle.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;

                listXml = null;
                DownloadTheExcel(pck, context,
                    string.Format("Relatorio Xml Cofre IXVETEC - {0:dd.MM.yy HH mm}", DateTime.Now));
            }
        }

        /// <summary>
        /// Writes an NFe report with a fixed 14-column layout: a Status column follows the number,
        /// and the links are built from InfNFeID. It has no tag or event columns and always adds
        /// the NFe summary row.
        /// </summary>
        public static void CreateExcelFileXmlsSolvobexMongoDB(ref List<IXmlMongoDB> listXml, HttpContext context,
            string reportName)
        {
            const string urlToDanfe = "https://vault.example/ajax/danfe.aspx?nfe={0}";
            const string urlToXml = "https://vault.example/ajax/xml.aspx?nfe={0}";
            var colorLink = ColorTranslator.FromHtml("#037ACF");

            if (string.IsNullOrEmpty(reportName))
            {
                reportName = "Relátorio de Xml's - Cofre";
            }

            using (var pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add(reportName);

                //COLUNAS
                var col = 1;
                //cabeçalho
                ws.Cells[1, 1].Value = "Num NFe";
                col++;

                ws.Cells[1, col].Value = "Status";
                col++;

                ws.Cells[1, col].Value = "Valor";
                col++;

                ws.Cells[1, col].Value = "Data Emissão";
                col++;

                ws.Cells[1, col].Value = "CNPJ Emit";
                col++;

                ws.Cells[1, col].Value = "Nome Fant. Emit";
                col++;

                ws.Cells[1, col].Value = "Razão Soc. Emit";
                col++;

                ws.Cells[1, col].Value = "CNPJ Dest";
                col++;

                ws.Cells[1, col].Value = "Nome Fant. Dest";
                col++;

                ws.Cells[1, col].Value = "Razão Soc. Dest";
                col++;

                ws.Cells[1, col].Value = "Data de Envio ao Cofre";
                col++;

                ws.Cells[1, col].Value = "Chava da NF-e";
                col++;

                ws.Cells[1, col].Value = "Danfe";
                col++;

                ws.Cells[1, col].Value = "Xml";

                //DADOS
                var count = listXml.Count;
                for (var index = 0; index < count; index++)
                {
                    var item = listXml[index];
                    var row = index + 2; //Linha inicial 2
                    var column = 1;
                    //coluna atual
                    var numX = 0;
                    // A number that does not parse as int is written as the raw NumNFe object
                    // rather than its string.
                    if (int.TryParse(item.NumNFe.ToString(), out numX))
                        ws.Cells[row, column].Value = numX;
                    else
                        ws.Cells[row, column].Value = item.NumNFe;

                    column++;

                    ws.Cells[row, column].Value = item.Status;
                    column++;

                    decimal decimalValue;
                    decimalValue = 0;
                    var enUsCulture = new CultureInfo("en-US");
                    if (
                        decimal.TryParse(item.Value.ToString(), NumberStyles.AllowDecimalPoint, enUsCulture,
                            out decimalValue))
                    {
                        ws.Cells[row, column].Value = decimalValue;
                        ws.Cells[row, column].Style.Numberformat.Format = "\"R$\"#,##0.00";
                    }
                    else
                    {
                        ws.Cells[row, column].Value = item.Value;
                    }

                    column++;

                    ws.Cells[row, column].Value = Convert.ToDateTime(item.EmissionDate).ToString("dd/MM/yyyy");
                    column++;

                    ws.Cells[row, column].Value = CNPJWithFormatExcel(item.CnpjEmit);
                    column++;

                    ws.Cells[row, column].Value = item.FantasyNameEmit;
                    column++;

                    ws.Cells[row, column].Value = item.CompanyNameEmit;
                    column++;

                    ws.Cells[row, column].Value = CNPJWithFormatExcel(item.CnpjDest);
                    column++;

                    ws.Cells[row, column].Value = item.FantasyNameDest;
                    column++;

                    ws.Cells[row, column].Value = item.CompanyNameDest;
                    column++;

                    ws.Cells[row, column].Value = Convert.ToDateTime(item.UploadDate).ToString("dd/MM/yyyy");
                    column++;

                    ws.Cells[row, column].Value = item.InfNFeID;
                    column++;

                    // The DANFE and XML link cells are filled only when InfNFeID is set, but
                    // column advances between them regardless, so the XML link always stays in
                    // column 14.
                    if (!string.IsNullOrEmpty(item.InfNFeID))
                    {
                        //link do Danfe
                        var uriToDanfe = string.Format(urlToDanfe, item.InfNFeID);
                        ws.Cells[row, column].Formula = @"HYPERLINK(""" + uriToDanfe + @""",""Ver Danfe"")";
                        ws.Cells[row, column].Style.Font.Color.SetColor(colorLink);
                        ws.Cells[row, column].Style.Font.UnderLine = true;
                    }

                    column++;

                    if (!string.IsNullOrEmpty(item.InfNFeID))
                    {
                        //link do Xml
                        var uriToXml = string.Format(urlToXml, item.InfNFeID);
                        string linkDownload = uriToXml;
                        ws.Cells[row, column].Formula = @"HYPERLINK(""" + linkDownload + @""",""Baixar Xml"")";
                        ws.Cells[row, column].Style.Font.Color.SetColor(colorLink);
                        ws.Cells[row, column].Style.Font.UnderLine = true;
                    }
                }

                ws.InsertRow(1, 1);
                var rowTitle = ws.Cells[1, 1, 1, col];
                //STYLE
                //Titulo
                rowTitle.Merge = true; //linha 1, merge começa na coluna 1 até a coluna tal
                rowTitle.Value = "Relatório Cofre IXVETEC - " + string.Format("{0:dd/MM/yyyy}", DateTime.Now);
                rowTitle.Style.Font.Bold = true;
                rowTitle.Style.Font.Size = 15;

                // The summary row always uses the NFe labels and formulas, which refer to the "Num
                // NFe" and "Valor" headers written above.
                ws.InsertRow(2, 1);
                ws.Cells[2, 1].Value = "Total de NF-es";
                ws.Cells[2, 2].Formula = "COUNT(Table1[Num NFe])";
                ws.Cells[2, 3].Value = "Valor das NF-es";
                ws.Cells[2, 4].Formula = "SUM(Table1[Valor])";
                ws.Cells[2, 4].Style.Numberformat.Format = "\"R$\"#,##0.00";
                using (var rowFont = ws.Cells[2, 1, 3, col])
                {
                    rowFont.Style.Font.Bold = true;
                }

                //Style do cabeçalho
                var table = ws.Tables.Add(ws.Cells[3, 1, count + 1 + 2, col], null); //adiciona +2 linhas nas 
                table.TableStyle = TableStyles.Medium2;

                for (var i = 1; i <= col; i++)
                {
                    ws.Column(i).AutoFit();

                    ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Column(i).Width = ws.Column(i).Width + 2;
                }

                rowTitle.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;

                listXml = null;
                DownloadTheExcel(pck, context,
                    string.Format("Relatorio Xml Cofre IXVETEC - {0:dd.MM.yy HH mm}", DateTime.Now));
            }
        }

        /// <summary>
        /// Dumps a DataTable with its column names as the header in row 1 and the rows below it,
        /// styles it as a table and sends it as a download. A null or empty reportName uses the
        /// default dated file name from the two-argument DownloadTheExcel overload.
        /// </summary>
        public static void DumpExcel(DataTable tbl, HttpContext context, string workSheetName,
            string reportName = null)
        {
            using (var pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add(workSheetName);

                // With the header flag true, the DataTable's column names fill row 1 and the data
                // starts at row 2.
                ws.Cells["A1"].LoadFromDataTable(tbl, true);

                // Bolds the header row across every DataTable column.
                using (var rowFont = ws.Cells[1, 1, 1, tbl.Columns.Count])
                {
                    rowFont.Style.Font.Bold = true;
                }

                // Only the first column gets the two-decimal number format and right alignment,
                // from row 2 through Rows.Count + 2.
                using (var range = ws.Cells[2, 1, 2 + tbl.Rows.Count, 1])
                {
                    range.Style.Numberformat.Format = "#,##0.00";
                    range.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                }

                // The table range is header plus data, row 1 to Rows.Count + 1 across all columns;
                // an empty DataTable gives a header-only table.
                var table = ws.Tables.Add(ws.Cells[1, 1, tbl.Rows.Count + 1, tbl.Columns.Count], null);
                table.TableStyle = TableStyles.Medium2;

                //AUTOFIT
                for (var i = 1; i <= tbl.Columns.Count; i++)
                {
                    // Each column is autofitted and then widened by 3.
                    ws.Column(i).AutoFit();
                    ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Column(i).Width = ws.Column(i).Width + 3;
                }

                if (string.IsNullOrEmpty(reportName))
                    DownloadTheExcel(pck, context);
                else
                    DownloadTheExcel(pck, context, reportName);
            }
        }

        /// <summary>
        /// Works like DumpExcel but adds a totals row that sums every double or decimal column. It
        /// also puts a currency format on those columns and a date format on DateTime columns, and
        /// writes a record count and an optional grand total under the table.
        /// </summary>
        public static void DumpExcelInTable(DataTable tbl, double totalVal, HttpContext context, string workSheetName,
            string reportName)
        {
            using (var pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add(workSheetName);

                ws.Cells["A1"].LoadFromDataTable(tbl, true);

                using (var rowFont = ws.Cells[1, 1, 1, tbl.Columns.Count])
                {
                    rowFont.Style.Font.Bold = true;
                }

                var table = ws.Tables.Add(ws.Cells[1, 1, tbl.Rows.Count + 1, tbl.Columns.Count], null);
                table.TableStyle = TableStyles.Medium2;
                // ShowTotal adds the totals row directly under the data, at row Rows.Count + 2.
                table.ShowTotal = true;

                // index is the zero-based table column position; the matching sheet column is
                // index + 1.
                var index = 0;
                foreach (DataColumn i in tbl.Columns)
                {
                    if (i.DataType == typeof(double) || i.DataType == typeof(decimal))
                    {
                        ws.Column(index + 1).Style.Numberformat.Format = "\"R$ \"#,##0.00";
                        table.Columns[index].TotalsRowFunction = RowFunctions.Sum;
                    }
                    
                    if (i.DataType == typeof(DateTime) || i.DataType == typeof(DateTime?))
                    {
                        ws.Column(index + 1).Style.Numberformat.Format = "dd/mm/yyyy";
                    }

                    index++;
                }

                //AUTOFIT
                for (var i = 1; i <= tbl.Columns.Count; i++)
                {
                    ws.Column(i).AutoFit();
                    ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                }

                // The footer goes one row below the totals row. With 10 data rows, the header is
                // row 1, the data rows 2 to 11, the totals row 12, the record count row 13 and the
                // total value row 14.
                ws.Cells[tbl.Rows.Count + 3, 1].Value = "Nº de registros";
                ws.Cells[tbl.Rows.Count + 3, 1].Style.Font.Bold = true;
                ws.Cells[tbl.Rows.Count + 3, 2].Value = tbl.Rows.Count;

                // A totalVal of exactly 0 omits the total line; the value comes from the caller
                // and is not computed from the table.
                if (totalVal != 0)
                {
                    ws.Cells[tbl.Rows.Count + 4, 1].Value = "Valor total";
                    ws.Cells[tbl.Rows.Count + 4, 1].Style.Font.Bold = true;
                    ws.Cells[tbl.Rows.Count + 4, 2].Value = totalVal;
                    ws.Cells[tbl.Rows.Count + 4, 2].Style.Numberformat.Format = "\"R$ \"#,##0.00";
                }

                DownloadTheExcel(pck, context, reportName);
            }
        }

        /// <summary>
        /// Builds one worksheet per dictionary entry: Key[0] is the sheet name and Key[1] the label
        /// in the footer, and entries with an empty list are skipped. Each sheet gets the same
        /// totals and format rules as the single-table overload. Its paired comparison columns are
        /// then coloured row by row.
        /// </summary>
        public static void DumpExcelInTable(Dictionary<string[], List<object>> listReport, double totalVal,
            HttpContext context, string reportName)
        {
            using (var pck = new ExcelPackage())
            {
                foreach (var item in listReport)
                {
                    if (item.Value.Count <= 0)
                        continue;

                    // The colouring loop below reads fixed column names from this table, and the
                    // DataRow indexer throws for an absent column, so the objects must produce
                    // every one of those columns.
                    var tbl = item.Value.ToDataTableObject();

                    //Nome da aba de relatorio
                    var workSheetName = item.Key[0];

                    // Sheet names from Key[0] must differ between entries, as a workbook cannot
                    // hold two sheets with the same name.
                    var ws = pck.Workbook.Worksheets.Add(workSheetName);

                    ws.Cells["A1"].LoadFromDataTable(tbl, true);

                    using (var rowFont = ws.Cells[1, 1, 1, tbl.Columns.Count])
                    {
                        rowFont.Style.Font.Bold = true;
                    }

                    var table = ws.Tables.Add(ws.Cells[1, 1, tbl.Rows.Count + 1, tbl.Columns.Count], null);
                    table.TableStyle = TableStyles.Medium2;
                    table.ShowTotal = true;

                    var index = 0;
                    var cellDisregardList = new List<string>();
                    foreach (DataColumn item2 in tbl.Columns)
                    {
                        if (item2.DataType == typeof(double) || item2.DataType == typeof(decimal))
                        {
                            ws.Column(index + 1).Style.Numberformat.Format = "\"R$ \"#,##0.00";
                            table.Columns[index].TotalsRowFunction = RowFunctions.Sum;
                        }
                        else if (item2.DataType == typeof(DateTime) || item2.DataType == typeof(DateTime?))
                        {
                            ws.Column(index + 1).Style.Numberformat.Format = "dd/mm/yyyy";
                        }

                        index++;
                    }

                    // countRows starts at 1 (the header) and is incremented before use, so the
                    // first data row is coloured on sheet row 2, matching the LoadFromDataTable
                    // layout.
                    var countRows = 1;
                    foreach(DataRow item3 in tbl.Rows) {
                        countRows++;
                        // Each pair is compared as strings (the value pair after passing both
                        // through Common's price formatter). SetBackgoundColor then fills the
                        // named column and the one to its right, so each partner column must sit
                        // directly after its source column.
                        var nomeIxvetec = item3["Nome_Ixvetec"]?.ToString();
                        var nomeVindi = item3["Nome_Vindi"]?.ToString();

                        SetBackgoundColor(ref ws, tbl, countRows, "Nome_Ixvetec", nomeIxvetec == nomeVindi);

                        var valorIxvetec = item3["Valor_Ixvetec"]?.ToString();
                        var valorVindi = item3["Valor_Vindi"]?.ToString();
                        SetBackgoundColor(ref ws, tbl, countRows, "Valor_Ixvetec", Common.FormatPriceVindiReport(valorIxvetec) == Common.FormatPriceVindiReport(valorVindi));

                        var diaFatIxvetec = item3["Dia_Geracao_Fatura"]?.ToString();
                        var diaFatVindi = item3["Dia_Geracao_Fatura_Vindi"]?.ToString();
                        SetBackgoundColor(ref ws, tbl, countRows, "Dia_Geracao_Fatura", diaFatIxvetec == diaFatVindi);

                        // The two subscription date columns are marked only when empty;
                        // SetBackgoundColorFail fills that cell with the mismatch colour and
                        // leaves filled cells untouched.
                        var assInicia = item3["Assinatura_Inicia_Em"]?.ToString();
                        SetBackgoundColorFail(ref ws, tbl, countRows, "Assinatura_Inicia_Em", !string.IsNullOrEmpty(assInicia));

                        var assInicia2 = item3["Assinatura_Proxima_Fatura"]?.ToString();
                        SetBackgoundColorFail(ref ws, tbl, countRows, "Assinatura_Proxima_Fatura", !string.IsNullOrEmpty(assInicia2));
                    }

                    //AUTOFIT
                    for (var i = 1; i <= tbl.Columns.Count; i++)
                    {
                        ws.Column(i).AutoFit();
                        ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    }

                    //DESCRICAO
                    ws.Cells[tbl.Rows.Count + 3, 1].Value = "Nome Rel. Aba";
                    ws.Cells[tbl.Rows.Count + 3, 1].Style.Font.Bold = true;
                    // Row Rows.Count + 3 holds the sheet label merged over columns 2 to 8 together
                    // with today's date; the record count follows one row lower and the optional
                    // total one row after that. The same totalVal is written on every sheet.
                    var celMerge = ws.Cells[tbl.Rows.Count + 3, 2, tbl.Rows.Count + 3, 8];
                    celMerge.Value = string.Format("{0} - {1:dd/MM/yyyy}", item.Key[1], DateTime.Now);
                    celMerge.Merge = true;

                    ws.Cells[tbl.Rows.Count + 4, 1].Value = "Nº de registros";
                    ws.Cells[tbl.Rows.Count + 4, 1].Style.Font.Bold = true;
                    ws.Cells[tbl.Rows.Count + 4, 2].Value = tbl.Rows.Count;

                    if (totalVal != 0)
                    {
                        ws.Cells[tbl.Rows.Count + 5, 1].Value = "Valor total";
                        ws.Cells[tbl.Rows.Count + 5, 1].Style.Font.Bold = true;
                        ws.Cells[tbl.Rows.Count + 5, 2].Value = totalVal;
                        ws.Cells[tbl.Rows.Count + 5, 2].Style.Numberformat.Format = "\"R$ \"#,##0.00";
                    }
                }

                DownloadTheExcel(pck, context, reportName);
            }
        }

        /// <summary>
        /// Same layout as the web DumpExcel, but returns the package bytes instead of writing a
        /// response, so it needs no HttpContext.
        /// </summary>
        public static byte[] DumpExcel(DataTable tbl, string workSheetName)
        {
            using (var pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add(workSheetName);

                ws.Cells["A1"].LoadFromDataTable(tbl, true);

                using (var rowFont = ws.Cells[1, 1, 1, tbl.Columns.Count])
                {
                    rowFont.Style.Font.Bold = true;
                }

                using (var range = ws.Cells[2, 1, 2 + tbl.Rows.Count, 1])
                {
                    range.Style.Numberformat.Format = "#,##0.00";
                    range.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                }

                var table = ws.Tables.Add(ws.Cells[1, 1, tbl.Rows.Count + 1, tbl.Columns.Count], null);
                table.TableStyle = TableStyles.Medium2;

                //AUTOFIT
                for (var i = 1; i <= tbl.Columns.Count; i++)
                {
                    ws.Column(i).AutoFit();
                    ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Column(i).Width = ws.Column(i).Width + 3;
                }

                return pck.GetAsByteArray();
            }
        }

        /// <summary>
        /// Same as DumpExcel except that column 1 gets a date-and-time format, and the file name
        /// always comes from the default dated overload.
        /// </summary>
        public static void DumpExcelXmlDownloadRepor(DataTable tbl, HttpContext context, string workSheetName)
        {
            using (var pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add(workSheetName);

                ws.Cells["A1"].LoadFromDataTable(tbl, true);

                using (var rowFont = ws.Cells[1, 1, 1, tbl.Columns.Count])
                {
                    rowFont.Style.Font.Bold = true;
                }

                using (var range = ws.Cells[2, 1, 2 + tbl.Rows.Count, 1])
                {
                    range.Style.Numberformat.Format = "dd/mm/yyyy  hh:mm:ss";
                    range.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                }

                var table = ws.Tables.Add(ws.Cells[1, 1, tbl.Rows.Count + 1, tbl.Columns.Count], null);
                table.TableStyle = TableStyles.Medium2;

                //AUTOFIT
                for (var i = 1; i <= tbl.Columns.Count; i++)
                {
                    ws.Column(i).AutoFit();
                    ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    ws.Column(i).Width = ws.Column(i).Width + 3;
                }

                DownloadTheExcel(pck, context);
            }
        }

        /// <summary>
        /// Builds a DataTable with one column per property of T as seen by TypeDescriptor, and one
        /// row per item. Nullable&lt;X&gt; properties become columns of type X, since DataColumn
        /// does not accept Nullable types. The values array is refilled for each item and passed to
        /// Rows.Add, which builds a new row from it. An empty sequence gives a table with columns
        /// and no rows.
        /// </summary>
        public static DataTable ConvertToDatatable<T>(IEnumerable<T> data)
        {
            var props = TypeDescriptor.GetProperties(typeof(T));
            var table = new DataTable();
            for (var i = 0; i < props.Count; i++)
            {
                var prop = props[i];
                if (prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    table.Columns.Add(prop.Name, prop.PropertyType.GetGenericArguments()[0]);
                else
                    table.Columns.Add(prop.Name, prop.PropertyType);
            }

            var values = new object[props.Count];
            foreach (var item in data)
            {
                for (var i = 0; i < values.Length; i++)
                {
                    values[i] = props[i].GetValue(item);
                }

                table.Rows.Add(values);
            }

            return table;
        }

        /// <summary>
        /// Creates one worksheet per salesperson, named after them. Rows 1 to 3 hold id, name and
        /// supervisor as label/value pairs in columns A and B, and row 4 is blank. Row 5 holds 14
        /// fixed headers plus 8 groups of five bill headers, 54 columns in all. Each company then
        /// follows on its own row, and the range from the header to the last company becomes a
        /// table whose totals row sums columns 9 to 13.
        /// </summary>
        public static void DumpExcelCommission(List<CommissionReportObj> listCommissionReportObj, HttpContext context,
            string reportName)
        {
            using (var pck = new ExcelPackage())
            {
                foreach (var commissionReportObj in listCommissionReportObj)
                {
                    var ws = pck.Workbook.Worksheets.Add(commissionReportObj.SalesManName);

                    //COLUNAS
                    var cel = 1;
                    var row = 1;
                    ws.Cells[row, cel].Value = "Consultor Id";
                    row++;

                    ws.Cells[row, cel].Value = "Consultor";
                    row++;

                    ws.Cells[row, cel].Value = "Supervisor";
                    cel++;

                    row = 1;
                    ws.Cells[row, cel].Value = commissionReportObj.SalesManId;
                    row++;

                    ws.Cells[row, cel].Value = commissionReportObj.SalesManName;
                    row++;

                    ws.Cells[row, cel].Value = commissionReportObj.SupervisorName;
                    row++;

                    // Skips row 4, leaving a blank line before the header on row 5.
                    row++;

                    // Steps back from column 2 to column 1 to start the header row.
                    cel--;
                    ws.Cells[row, cel].Value = "Data";
                    cel++;

                    ws.Cells[row, cel].Value = "Empresa";
                    cel++;

                    ws.Cells[row, cel].Value = "CNPJ/CPF";
                    cel++;

                    ws.Cells[row, cel].Value = "Primeira Mens.";
                    cel++;

                    ws.Cells[row, cel].Value = "Dia Venc.";
                    cel++;

                    ws.Cells[row, cel].Value = "Modulos";
                    cel++;

                    ws.Cells[row, cel].Value = "Agendador*";
                    cel++;

                    ws.Cells[row, cel].Value = "Mensalidade";
                    cel++;

                    ws.Cells[row, cel].Value = "Implantação Total";
                    cel++;

                    ws.Cells[row, cel].Value = "Imp. Folha";
                    cel++;

                    ws.Cells[row, cel].Value = "Comissão Folha";
                    cel++;

                    ws.Cells[row, cel].Value = "Imp. NFe";
                    cel++;

                    ws.Cells[row, cel].Value = "Comissão NFe";
                    cel++;

                    ws.Cells[row, cel].Value = "Condições de Pagamento";

                    // Eight groups of five headers (due date, value, paid, method, description)
                    // fill columns 15 to 54; the first cel++ of each group steps past the previous
                    // cell, so columnEnd becomes 54.
                    for (var i = 1; i <= 8; i++)
                    {
                        cel++;
                        ws.Cells[row, cel].Value = string.Format("Vencimento{0}", i);
                        cel++;

                        ws.Cells[row, cel].Value = string.Format("Valor{0}", i);
                        cel++;

                        ws.Cells[row, cel].Value = string.Format("Pago{0}", i);
                        cel++;

                        ws.Cells[row, cel].Value = string.Format("Método Pagamento{0}", i);
                        cel++;

                        ws.Cells[row, cel].Value = string.Format("Descrição{0}", i);
                    }

                    var columnEnd = cel;

                    cel = 1;
                    var columnStart = cel;
                    // rowBegin is the header row, 5, where the table starts.
                    var rowBegin = row;

                    // These hold the sheet column numbers of the five summed columns and are set
                    // while writing each row; they stay 0 when there are no companies, which the
                    // check after the loop tests.
                    var mensalidade = 0;
                    var implantacao = 0;
                    var impFolha= 0;
                    var comFolha = 0;
                    var comNfe = 0;

                    foreach (var item in commissionReportObj.ListCommissionCompanyDetails)
                    {
                        row++;
                        cel = columnStart;

                        ws.Cells[row, cel].Value = item.DateContracted;
                        // DateContracted and FirstMonthSubscription get a dd/mm/yyyy cell format,
                        // so DateTime values display as dates.
                        ws.Cells[row, cel].Style.Numberformat.Format = "dd/mm/yyyy";
                        cel++;
                        ws.Cells[row, cel].Value = item.CompanyName;
                        cel++;
                        ws.Cells[row, cel].Value = item.CompanyCnpj;
                        cel++;
                        ws.Cells[row, cel].Value = item.FirstMonthSubscription;
                        ws.Cells[row, cel].Style.Numberformat.Format = "dd/mm/yyyy";
                        cel++;
                        ws.Cells[row, cel].Value = item.PayDay;
                        cel++;
                        ws.Cells[row, cel].Value = item.NameActivedModules;
                        cel++;
                        ws.Cells[row, cel].Value = item.KnowIxvetecBy;
                        cel++;
                        ws.Cells[row, cel].Value = item.SubscriptionValue;
                        ws.Cells[row, cel].Style.Numberformat.Format = "\"R$ \"#,##0.00";
                        cel++;
                        // Columns 9 to 13 are recorded in the five variables in order: contract
                        // total, payroll value, half the payroll value, NFe value and 30% of the
                        // NFe value. For example, a payroll value of 1000 and an NFe value of 200
                        // give 500 and 60.
                        ws.Cells[row, cel].Value = item.ContractTotalValue;
                        ws.Cells[row, cel].Style.Numberformat.Format = "\"R$ \"#,##0.00";
                        mensalidade = cel;
                        cel++;
                        ws.Cells[row, cel].Value = item.ContractFolhaValue;
                        ws.Cells[row, cel].Style.Numberformat.Format = "\"R$ \"#,##0.00";
                        implantacao = cel;
                        cel++;
                        ws.Cells[row, cel].Value = item.ContractFolhaValue*0.5M;
                        ws.Cells[row, cel].Style.Numberformat.Format = "\"R$ \"#,##0.00";
                        impFolha = cel;
                        cel++;
                        ws.Cells[row, cel].Value = item.ContractNfeValue;
                        ws.Cells[row, cel].Style.Numberformat.Format = "\"R$ \"#,##0.00";
                        comFolha = cel;
                        cel++;
                        ws.Cells[row, cel].Value = item.ContractNfeValue*0.3M;
                        ws.Cells[row, cel].Style.Numberformat.Format = "\"R$ \"#,##0.00";
                        comNfe = cel;
                        cel++;
                        ws.Cells[row, cel].Value = item.PaymentConditions;
                        // Each bill takes five columns after the payment conditions in column 14,
                        // in the same order as the header groups.
                        foreach (var bil in item.ListBillsDetails)
                        {
                            cel++;
                            ws.Cells[row, cel].Value = bil.DueAtDate;
                            ws.Cells[row, cel].Style.Numberformat.Format = "dd/mm/yyyy";
                            cel++;
                            ws.Cells[row, cel].Value = bil.Value;
                            ws.Cells[row, cel].Style.Numberformat.Format = "\"R$ \"#,##0.00";
                            cel++;
                            // Paid is written as the word Sim or Não, not as a boolean.
                            ws.Cells[row, cel].Value = bil.Paid ? "Sim" : "Não";
                            cel++;
                            ws.Cells[row, cel].Value = bil.PaymentMethod;
                            cel++;
                            ws.Cells[row, cel].Value = bil.Description;
                        }

                        // Rows flagged GoodToPayCommission get a solid fill across all 54 columns.
                        if (item.GoodToPayCommission)
                        {
                            ws.Cells[row, columnStart, row, columnEnd].Style.Fill.PatternType =
                                OfficeOpenXml.Style.ExcelFillStyle.Solid;
                            ws.Cells[row, columnStart, row, columnEnd].Style.Fill.BackgroundColor.SetColor(ColorTranslator.FromHtml("#C6EFCE"));
                        }
                    }

                    // If the salesperson has no companies, the range is the header row alone, and
                    // the column-number variables are still 0, so the totals are skipped.
                    var table = ws.Tables.Add(ws.Cells[rowBegin, columnStart, row, columnEnd], null);
                    table.TableStyle = TableStyles.Medium2;
                    table.ShowTotal = true;

                    // table.Columns is zero-based, while the recorded numbers are sheet columns
                    // counted from 1 with the table starting at column 1, hence the - 1; e.g.
                    // sheet column 9 is table column 8.
                    if (mensalidade > 0)
                    {
                        table.Columns[mensalidade - 1].TotalsRowFunction = RowFunctions.Sum;
                        ws.Column(mensalidade).Style.Numberformat.Format = "\"R$ \"#,##0.00";

                        table.Columns[implantacao - 1].TotalsRowFunction = RowFunctions.Sum;
                        ws.Column(implantacao).Style.Numberformat.Format = "\"R$ \"#,##0.00";
                        table.Columns[impFolha - 1].TotalsRowFunction = RowFunctions.Sum;
                        ws.Column(impFolha).Style.Numberformat.Format = "\"R$ \"#,##0.00";

                        table.Columns[comFolha - 1].TotalsRowFunction = RowFunctions.Sum;
                        ws.Column(comFolha).Style.Numberformat.Format = "\"R$ \"#,##0.00";

                        table.Columns[comNfe - 1].TotalsRowFunction = RowFunctions.Sum;
                        ws.Column(comNfe).Style.Numberformat.Format = "\"R$ \"#,##0.00";
                    }

                    //AUTOFIT
                    for (var i = 1; i <= table.Columns.Count; i++)
                    {
                        // Autofit and centring cover every table column, 1 to 54.
                        ws.Column(i).AutoFit();
                        ws.Column(i).Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    }
                }
                // All salespeople's sheets are sent in one file named by reportName.
                DownloadTheExcel(pck, context, reportName);
            }
        }

        /// <summary>
        /// Fills two adjacent cells on sheet row countRows: the named column (Ordinal + 1, because
        /// sheet columns start at 1) and the next one. One fill colour is used when success is true
        /// and another when it is false; e.g. a column at ordinal 3 colours sheet columns 4 and 5.
        /// </summary>
        private static void SetBackgoundColor(ref ExcelWorksheet ws, DataTable tbl, int countRows, string columnName, bool success)
        {
            var position = tbl.Columns[columnName].Ordinal;
            ws.Cells[countRows, position + 1, countRows, position + 2].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            ws.Cells[countRows, position + 1, countRows, position + 2].Style.Fill.BackgroundColor.SetColor(ColorTranslator.FromHtml(success ? "#E5FFDE" : "#FFC5C5"));
        }
        /// <summary>
        /// Fills only the named column's cell, with the same colour SetBackgoundColor uses for
        /// false, and does nothing when success is true.
        /// </summary>
        private static void SetBackgoundColorFail(ref ExcelWorksheet ws, DataTable tbl, int countRows, string columnName, bool success)
        {
            if (success)
                return;

            var position = tbl.Columns[columnName].Ordinal;
            ws.Cells[countRows, position + 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            ws.Cells[countRows, position + 1].Style.Fill.BackgroundColor.SetColor(ColorTranslator.FromHtml("#FFC5C5"));
        }

        /// <summary>
        /// Default download name: a fixed prefix plus today's date as dd-MM-yy.
        /// </summary>
        private static void DownloadTheExcel(ExcelPackage pck, HttpContext context)
        {
            DownloadTheExcel(pck, context, string.Format("Relatório Xml - Cofre {0:dd-MM-yy}", DateTime.Now));
        }

        /// <summary>
        /// Replaces whatever the response held with the workbook. It clears the response, sets an
        /// attachment header with reportName plus .xlsx and the xlsx content type, writes the
        /// package bytes and ends the response. In classic ASP.NET, Response.End stops the request
        /// by throwing ThreadAbortException, so the callers' using blocks still dispose the package
        /// while their later statements are skipped.
        /// </summary>
        private static void DownloadTheExcel(ExcelPackage pck, HttpContext context, string reportName)
        {
            context.Response.Clear();
            context.Response.AddHeader("content-disposition", string.Format("attachment;  filename={0}.xlsx", reportName));
            context.Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            context.Response.BinaryWrite(pck.GetAsByteArray());
            context.Response.End();
        }

        /// <summary>
        /// Formats a 14-character string as CNPJ, e.g. "11222333000144" becomes
        /// "11.222.333/0001-44", and an 11-character one as CPF, e.g. "12345678901" becomes
        /// "123.456.789-01". Other lengths are returned unchanged and null becomes an empty string.
        /// Only the length is checked, not whether the characters are digits.
        /// </summary>
        private static string CNPJWithFormatExcel(string cnpj)
        {
            if (cnpj != null)
            {
                if (cnpj.Length == 14)
                {
                    return string.Format(@"{0}.{1}.{2}/{3}-{4}",
                        cnpj.Substring(0, 2),
                        cnpj.Substring(2, 3),
                        cnpj.Substring(5, 3),
                        cnpj.Substring(8, 4),
                        cnpj.Substring(12, 2));
                }
                else if (cnpj.Length == 11)
                {
                    return string.Format(@"{0}.{1}.{2}-{3}",
                        cnpj.Substring(0, 3),
                        cnpj.Substring(3, 3),
                        cnpj.Substring(6, 3),
                        cnpj.Substring(9, 2));
                }
                else
                {
                    return cnpj;
                }
            }

            cnpj = string.Empty;
            return cnpj;
        }

        /// <summary>
        /// Looks up each tag id in the company's tag list and joins the names, each followed by ",
        /// "; e.g. ids a and b named X and Y give "X, Y, ". An id not in the list adds only ", ",
        /// because its null name concatenates as empty. A null id array or an empty company tag
        /// list gives an empty string.
        /// </summary>
        private static string ReturnStrTags(CompanyTags listTags, string[] tagsXmlKey)
        {
            var accumulator = string.Empty;

            if (tagsXmlKey == null) return "";

            if(listTags.ListTag.Any())
                return tagsXmlKey.Aggregate(accumulator, (current, tagId) => current + (listTags.ListTag.FirstOrDefault(i => i.TagId == tagId)?.Name + ", ")); 

            return accumulator;
        }

        /// <summary>
        /// Splits the event string on '/' and takes the part before the first '-' of each piece. It
        /// parses that part as an EnumTypeOfManifestation member, by name or numeric value, and
        /// joins the Portuguese labels with " / ". For example,
        /// "CienciaDaOperacao-1/Cancelamento-2" gives "Ciência da Operação / Cancelamento". Empty
        /// pieces from doubled or trailing slashes are dropped, and a code that is neither a member
        /// name nor a number makes Enum.Parse throw.
        /// </summary>
        public static string ConvertEventName(string events)
        {
            var splitEvents = events.Split('/').Where(x => !string.IsNullOrEmpty(x)).ToArray();
            var typeOfEventNameString = string.Empty;
            foreach (var splitEvent in splitEvents)
            {
                var splitEventProt = splitEvent.Split('-').Where(x => !string.IsNullOrEmpty(x)).ToArray();

                var typeOfEvent = (XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation)Enum.Parse(
                    typeof(XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation), splitEventProt[0]);

                // The " / " separator goes before a label only once the accumulated string is
                // non-empty.
                if (!string.IsNullOrEmpty(typeOfEventNameString))
                {
                    typeOfEventNameString += " / ";
                }
                typeOfEventNameString += EventsNamePortugues(typeOfEvent);
            }
            return typeOfEventNameString;
        }

        /// <summary>
        /// Maps each listed manifestation or event member to a short Portuguese label through a
        /// chain of equality checks; any member not listed returns null.
        /// </summary>
        public static string EventsNamePortugues(XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation typeEvent)
        {
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.ConfirmacaoDaOperacao)
                return "Confirmação de Operação";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.CienciaDaOperacao)
                return "Ciência da Operação";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.Desconhecimento)
                return "Desc. de Operação";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.OperacaoNaoRealizada)
                return "Operação Não Realizada";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.Cancelamento)
                return "Cancelamento";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.CartaCorrecao)
                return "Carta de Correção";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.RegistroMultimodal)
                return "Reg. Multimodal";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EmissaoEmContigencia)
                return "Emissão em Contigencia";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.PassagemFisco)
                return "Passagem Fisco";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.AutorizacaoNFe)
                return "Aut. para NF-e";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.RegistroDePassagem)
                return "Reg. de Passagem";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.CancelamentoCTe)
                return "Cancelamento CT-e";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.InformacoesGTV)
                return "Informações da GTV";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.MDFeAutorizado)
                return "MDF-e Autorizado";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.RegistroPassagemAutomatico)
                return "Registro de Passagem Automático";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.MDFeCancelado)
                return "MDF-e Cancelado";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeAutorizacaoCTeComplementar)
                return "Aut. CT-e Complementar";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeCancelarCartaCTeComplementar)
                return "Cancelamento CT-e Complementar";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeCTeSubstituicao)
                return "CT-e de Substituição";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeCTeAnulacao)
                return "CT-e de Anulação";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeLiberacaoEPEC)
                return "Liberação de EPEC";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeLiberacaoDePrazoDeCancelamento)
                return "Liberação Prazo Cancelamento";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeAutorizacaoEmissaoCTeComplementarDeTerceiros)
                return "Aut. Redespacho";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeAutorizacaoEmissaoCTeDeRedespachoIntermediario)
                return "Aut. Redespacho Intermediário";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeAutorizacaoEmissaoCTePelaSubcontratada)
                return "Aut. Subcontratação";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTeAutorizacaoEmissaoCTePeloTomadorDeServicoMultimodal)
                return "Aut. Serviço Vinculado Multimodal";
            if (typeEvent == XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation.EventoCTePrestacaoServicoEmDesacordo)
                return "Prestação do Serviço em Desacordo";

            return null;
        }
    }
}
