/*
 * Lists fiscal XML documents (NFe, CTe, NFSe, NFCe and CFe) from MongoDB in one list view per
 * document type, and also handles the file tab's logout, double-click navigation, select-all,
 * upload queueing and folder-creation buttons. xmlTypeDowload picks which of the five list views
 * every step touches. The drill-down methods first narrow the listing by year, then by month, then
 * by CNPJ, storing the choice in the currentYear, currentMonth and currentCNPJ fields that every
 * query reads. Results come one page at a time. A first call with MoreResults false clears the
 * list and rebuilds its columns. Each later call with true drops the trailing "view more" row and
 * continues from the key saved in nextToken.
 */
using AWSHelper;
using CofreWinForm.AWSFactory;
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using CofreWinForm.MongoDbService;
using MongoDBHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using XPTable.Models;
using EnumXmlType = XmlLib.EnumXmlType;
using EnumXMLOrderTypes = XmlLib.EnumXMLOrderTypes;

namespace CofreWinForm
{
    public partial class Files : Form
    {
        /// <summary>
        /// Filtro de buscas para consultar CNPJ na MongoDB
        /// </summary>
        private void SelectedCNPJIndex(string nameSelectedItem)
        {
            // One header object is created here and added to the active list below; its Text is
            // changed again at the end of the method, on this same object.
            ColumnHeader ch = new ColumnHeader();
            ch.Text = "CNPJ";
            ch.Width = 170;

            // When truncatedCNPJList is false the active list is rebuilt empty with only the CNPJ
            // column; when it is true the rows already shown are kept and only the clicked row is
            // removed, so the next page of CNPJs is appended below them.
            if (!truncatedCNPJList)
            {
                // At most one of these five checks matches xmlTypeDowload, so only the list view
                // of the current document type is changed.
                if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe     
                {
                    this.listViewXML.Columns.Clear();
                    this.listViewXML.Items.Clear();
                    this.listViewXML.Columns.Add(ch);
                }

                if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    this.listViewXMLCTe.Columns.Clear();
                    this.listViewXMLCTe.Items.Clear();
                    this.listViewXMLCTe.Columns.Add(ch);
                }

                if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                {
                    this.listViewXMLNFSe.Columns.Clear();
                    this.listViewXMLNFSe.Items.Clear();
                    this.listViewXMLNFSe.Columns.Add(ch);
                }

                if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                {
                    this.listViewXMLNFCe.Columns.Clear();
                    this.listViewXMLNFCe.Items.Clear();
                    this.listViewXMLNFCe.Columns.Add(ch);
                }

                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    this.listViewXMLCFe.Columns.Clear();
                    this.listViewXMLCFe.Items.Clear();
                    this.listViewXMLCFe.Columns.Add(ch);
                }
            }
            else
            {
                if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe
                {
                    // Indexing SelectedItems with no selected row throws, so this branch relies on
                    // the clicked row still being selected when the method runs.
                    this.listViewXML.SelectedItems[0].Remove();
                }

                if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    this.listViewXMLCTe.SelectedItems[0].Remove();
                }

                if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                {
                    this.listViewXMLNFSe.SelectedItems[0].Remove();
                }

                if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                {
                    this.listViewXMLNFCe.SelectedItems[0].Remove();
                }

                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    this.listViewXMLCFe.SelectedItems[0].Remove();
                }
            }

            // Away from the first level (currentSelectIndex not 0), a "..." row with image index 1
            // is added as the way back. It is not added when nameSelectedItem is the load-more
            // text. In the truncated branch above the list was not cleared, so its earlier "..."
            // row is still there.
            if (currentSelectIndex != 0)
            {
                if (nameSelectedItem != MessageCenter.MessageListMore)
                {
                    if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe
                    {
                        this.listViewXML.Items.Add("...", "...", 1);
                    }

                    if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                    {
                        this.listViewXMLCTe.Items.Add("...", "...", 1);
                    }

                    if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                    {
                        this.listViewXMLNFSe.Items.Add("...", "...", 1);
                    }

                    if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                    {
                        this.listViewXMLNFCe.Items.Add("...", "...", 1);
                    }

                    if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                    {
                        this.listViewXMLCFe.Items.Add("...", "...", 1);
                    }
                }
            }

            // Only a real month entry updates the month filter; the back row "..." and the
            // load-more row leave currentMonth as it was. MonthsFormatName turns the clicked name
            // into the form kept in currentMonth.
            if (nameSelectedItem != "..." && nameSelectedItem != MessageCenter.MessageListMore)
            {
                currentMonth = ((IMongoDbBasic)AWS.MongoDBLocal).MonthsFormatName(nameSelectedItem, true);
            }

            // The order type picks the grouping field. The four recipient-based types list
            // destination CNPJs, and the four emitter-based types list emitter CNPJs. Any other
            // order type loads nothing and leaves the header as "CNPJ".
            if (enumXMLorder == EnumXMLOrderTypes.AUTHORIZEDXMLS ||
                enumXMLorder == EnumXMLOrderTypes.CANCELEDXMLS ||
                enumXMLorder == EnumXMLOrderTypes.YearDestCNPJ || enumXMLorder == EnumXMLOrderTypes.NFeDestCNPJ)
            {
                AddingXMLtoListMongoDB("CNPJdest");

                // The header was already added to the list, so setting Text on the same object
                // relabels that column if it is still present after the load.
                ch.Text = "CNPJ Destinatário";
            }
            else if (enumXMLorder == EnumXMLOrderTypes.TAKENXMLS ||
                enumXMLorder == EnumXMLOrderTypes.ACKNOWLEDGED ||
                enumXMLorder == EnumXMLOrderTypes.YearEmitCNPJ || enumXMLorder == EnumXMLOrderTypes.NFeEmitCNPJ)
            {
                AddingXMLtoListMongoDB("CNPJemit");

                ch.Text = "CNPJ Emitente";
            }
        }

        /// <summary>
        /// Filtro de buscas para consultar mes na MongoDB
        /// </summary>
        private void SelectedMonthIndex(string yearText)
        {
            // The month view has a single column, filled by the grouping query at the end of the
            // method.
            ColumnHeader ch = new ColumnHeader();
            ch.Text = "Mês de Emissão";
            ch.Width = 170;

            // Unlike SelectedCNPJIndex, this method always resets the list, so the month view
            // starts empty with only this column.
            if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe
            {
                this.listViewXML.Columns.Clear();
                this.listViewXML.Items.Clear();
                this.listViewXML.Columns.Add(ch);
            }

            if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
            {
                this.listViewXMLCTe.Columns.Clear();
                this.listViewXMLCTe.Items.Clear();
                this.listViewXMLCTe.Columns.Add(ch);
            }

            if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
            {
                this.listViewXMLNFSe.Columns.Clear();
                this.listViewXMLNFSe.Items.Clear();
                this.listViewXMLNFSe.Columns.Add(ch);
            }

            if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
            {
                this.listViewXMLNFCe.Columns.Clear();
                this.listViewXMLNFCe.Items.Clear();
                this.listViewXMLNFCe.Columns.Add(ch);
            }

            if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
            {
                this.listViewXMLCFe.Columns.Clear();
                this.listViewXMLCFe.Items.Clear();
                this.listViewXMLCFe.Columns.Add(ch);
            }

            // Away from the first level a "..." row with image index 1 is added at the top as the
            // way back.
            if (currentSelectIndex != 0)
            {
                if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe
                {
                    this.listViewXML.Items.Add("...", "...", 1);
                }

                if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    this.listViewXMLCTe.Items.Add("...", "...", 1);
                }

                if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                {
                    this.listViewXMLNFSe.Items.Add("...", "...", 1);
                }

                if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                {
                    this.listViewXMLNFCe.Items.Add("...", "...", 1);
                }

                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    this.listViewXMLCFe.Items.Add("...", "...", 1);
                }
            }

            // A "..." value means the back row was clicked, so currentYear keeps its earlier value
            // and the months of that year are listed again.
            if (yearText != "...")
            {
                currentYear = yearText;
            }

            // Loads the distinct emission months matching the current filters into the list
            // prepared above.
            AddingXMLtoListMongoDB("MesEmissao");
        }

        private void ResetSimpleDBFilters(Boolean resetYear, Boolean resetMonth, Boolean resetCNPJdest, Boolean resetCNPJemit)
        {
            // Each flag clears one filter to string.Empty, so a caller can drop only the levels
            // below the one it returns to. For example, ResetSimpleDBFilters(false, true, true,
            // true) keeps the year and clears the month and both CNPJs.
            if (resetYear)//simpleDB
            {
                currentYear = string.Empty;
            }

            if (resetMonth)//simpleDB
            {
                currentMonth = string.Empty;
            }

            if (resetCNPJdest)//simpleDB
            {
                currentCNPJdest = string.Empty;
            }

            if (resetCNPJemit)//simpleDB
            {
                currentCNPJemit = string.Empty;
            }

            // truncatedXML is cleared whatever the flags say, so a new listing does not start with
            // the "more results" state of the previous one.
            truncatedXML = false;
        }

        private void CreateColumns()
        {
            // The eleven headers follow, in order, the eleven cells of each NFe row: number,
            // emitter name, trade name and CNPJ, recipient name, trade name and CNPJ, emission
            // date, value, upload date and key. AddRange appends, so the callers clear Columns
            // first to avoid duplicates.
            listViewXML.Columns.AddRange(new[]
            {
                //NFE
                new ColumnHeader { Text = "Nº da NF-e", Width = 100},
                new ColumnHeader { Text = "Razão Social Emit", Width = 180 },
                new ColumnHeader { Text = "Nome Fantasia Emit", Width = 180 },
                new ColumnHeader { Text = "CNPJ Emit", Width = 145 },
                new ColumnHeader { Text = "Razão Social Dest", Width = 180 },
                new ColumnHeader { Text = "Nome Fantasia Dest", Width = 180 },
                new ColumnHeader { Text = "CNPJ Dest", Width = 145 },
                new ColumnHeader { Text = "Data de Emissão", Width = 130 },
                new ColumnHeader { Text = "Valor NF-e", Width = 130 },
                new ColumnHeader { Text = "Data do Upload", Width = 130 },
                new ColumnHeader { Text = "XmlKey", Width = 130 },
            });
        }

        /// <summary>
        /// Lista Xml pelo mongo
        /// </summary>
        /// <param name="MoreResults"></param>
        private void ListingXML(Boolean MoreResults)
        {
            // A month name is converted to its value in monthName, which the queries below use.
            var monthName = currentMonth;
            // A value of two characters or fewer, such as "03" or an empty string, passes through
            // unchanged; only longer values go through MonthsFormatName.
            if (monthName.Length > 2) monthName = ((IMongoDbBasic)AWS.MongoDBLocal).MonthsFormatName(currentMonth, true);
            // Both are filled by the query's out parameters: truncated says whether more rows
            // remain, and ContinuationKey says where the next page begins.
            var truncated = false;
            string ContinuationKey = string.Empty;

            try
            {
                if (xmlTypeDowload == EnumXmlType.CFe)
                {
                    // For CFe a leading zero is dropped from currentMonth, so "03" becomes "3";
                    // Substring(1, 1) keeps only the second character. monthName was read above,
                    // so this query still uses the earlier value and only later calls see the new
                    // one.
                    if (!string.IsNullOrEmpty(currentMonth) && currentMonth.Substring(0, 1) == "0")
                    {
                        currentMonth = currentMonth.Substring(1, 1);
                    }
                }

                // The two enums are matched by member name. ToString gives the name, and
                // Enum.Parse looks it up in the service enum. A name the service enum lacks throws
                // and ends in the catch below.
                var ordertypeParsed = (MongoDbService.EnumXMLOrderTypes)Enum.Parse(typeof(MongoDbService.EnumXMLOrderTypes), enumXMLorder.ToString());

                if (xmlTypeDowload == EnumXmlType.CFe)
                {
                    // The five branches make the same call with the same filters and differ only
                    // in the document type passed. nextToken is empty for a first page and holds
                    // the key saved by the previous call for a next page.
                    listXml = (IMongoDBV2[])AWS.MongoDB.
                    QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest, currentCNPJemit,
                    monthName, currentYear, true, ordertypeParsed, MongoDbService.EnumXmlType.CFe, nextToken, false, string.Empty,
                    out truncated, out ContinuationKey);
                }
                else if (xmlTypeDowload == EnumXmlType.CTe)
                {
                    listXml = (IMongoDBV2[])AWS.MongoDB.
                    QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest, currentCNPJemit,
                    monthName, currentYear, true, ordertypeParsed, MongoDbService.EnumXmlType.CTe, nextToken, false, string.Empty,
                    out truncated, out ContinuationKey);
                }
                else if (xmlTypeDowload == EnumXmlType.NFSe)
                {
                    listXml = (IMongoDBV2[])AWS.MongoDB.
                    QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest, currentCNPJemit,
                    monthName, currentYear, true, ordertypeParsed, MongoDbService.EnumXmlType.NFSe, nextToken, false, string.Empty,
                    out truncated, out ContinuationKey);
                }
                else if (xmlTypeDowload == EnumXmlType.NFCe)
                {
                    listXml = (IMongoDBV2[])AWS.MongoDB.
                    QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest, currentCNPJemit,
                    monthName, currentYear, true, ordertypeParsed, MongoDbService.EnumXmlType.NFCe, nextToken, false, string.Empty,
                    out truncated, out ContinuationKey);
                }
                else
                {
                    listXml = (IMongoDBV2[])AWS.MongoDB.
                    QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest, currentCNPJemit,
                    monthName, currentYear, true, ordertypeParsed, MongoDbService.EnumXmlType.NFe, nextToken, false, string.Empty,
                    out truncated, out ContinuationKey);
                }

                // Keeps the continuation key so the next "load more" call resumes after this page.
                nextToken = ContinuationKey;
            }
            catch (Exception err)
            {
                // A failed query goes to ExceptionHandle and the method returns before touching
                // any list view, so the rows already shown stay as they were.
                ExceptionHandle(err);
                return;
            }

            // A fresh listing empties the active list and its headers, then puts the "..." back
            // row at index 0 before any document row.
            if (!MoreResults)
            {
                if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe
                {
                    this.listViewXML.Columns.Clear();
                    this.listViewXML.Items.Clear();
                    this.listViewXML.Items.Add("...", "...", 1);
                }

                if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    this.listViewXMLCTe.Columns.Clear();
                    this.listViewXMLCTe.Items.Clear();
                    this.listViewXMLCTe.Items.Add("...", "...", 1);
                }

                if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                {
                    this.listViewXMLNFSe.Columns.Clear();
                    this.listViewXMLNFSe.Items.Clear();
                    this.listViewXMLNFSe.Items.Add("...", "...", 1);
                }

                if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                {
                    this.listViewXMLNFCe.Columns.Clear();
                    this.listViewXMLNFCe.Items.Clear();
                    this.listViewXMLNFCe.Items.Add("...", "...", 1);
                }

                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    this.listViewXMLCFe.Columns.Clear();
                    this.listViewXMLCFe.Items.Clear();
                    this.listViewXMLCFe.Items.Add("...", "...", 1);
                }
            }
            else
            {
                // For a next page the last row is removed. After a truncated listing, that row is
                // the "view more" entry added at the end of this method, so new rows follow the
                // existing ones directly.
                if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe
                {
                    this.listViewXML.Items.RemoveAt(this.listViewXML.Items.Count - 1);
                }

                if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    this.listViewXMLCTe.Items.RemoveAt(this.listViewXMLCTe.Items.Count - 1);
                }

                if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                {
                    this.listViewXMLNFSe.Items.RemoveAt(this.listViewXMLNFSe.Items.Count - 1);
                }

                if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                {
                    this.listViewXMLNFCe.Items.RemoveAt(this.listViewXMLNFCe.Items.Count - 1);
                }

                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    this.listViewXMLCFe.Items.RemoveAt(this.listViewXMLCFe.Items.Count - 1);
                }
            }

            // Headers are rebuilt only for a fresh listing; a next page reuses the columns already
            // in place.
            if (!MoreResults)
            {
                if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe
                {
                    CreateColumns();
                }

                if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    CreateColumnsCTe();
                }

                if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                {
                    CreateColumnsNFSe();
                }

                if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                {
                    CreateColumnsNFCe();
                }

                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    CreateColumnsCFe();
                }
            }

            foreach (IMongoDBV2 xml in listXml)
            {
                // Rows for NFCe and NFSe are added to their own lists.
                if (xmlTypeDowload == EnumXmlType.NFe || xmlTypeDowload == EnumXmlType.NFCe || //xml nfe e nfce
                    xmlTypeDowload == EnumXmlType.NFSe) //xml nfSe)
                {
                    // Each result is cast to a queryable of the document class and its first
                    // element fills the row. NFe, NFCe and NFSe share the NFe class and the same
                    // eleven cells; the nested conditional picks the target list view.
                    XmlLib.NFe.NFe nFe = ((IQueryable<XmlLib.NFe.NFe>)xml).FirstOrDefault();
                    (xmlTypeDowload == EnumXmlType.NFCe ? this.listViewXMLNFCe : xmlTypeDowload == EnumXmlType.NFSe ? this.listViewXMLNFSe : this.listViewXML).Items.Add(new ListViewItem(new[]
                    {
                            nFe.NumNFe.ToString(),
                            nFe.CompanyNameEmit,
                            nFe.FantasyNameEmit,
                            maskCNPJ(nFe.CnpjEmit),
                            nFe.CompanyNameDest,
                            nFe.FantasyNameDest,
                            maskCNPJ(nFe.CnpjDest),
                            $"{nFe.EmissionDate:dd/MM/yyyy}",
                            nFe.Value.ToString(),
                            $"{nFe.UploadDate:dd/MM/yyyy}",
                            nFe.InfNFeID
                        }, 0));
                }

                if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    // A CTe row has five cells: key, emission date, masked emitter CNPJ, masked
                    // recipient CNPJ and upload date.
                    var cte = ((IQueryable<XmlLib.CTe.CTe>)xml).FirstOrDefault();
                    this.listViewXMLCTe.Items.Add(new ListViewItem(new[]
                    {
                            cte.InfCTeID,
                            $"{cte.EmissionDate:dd/MM/yyyy}",
                            maskCNPJ(cte.CnpjEmit),
                            maskCNPJ(cte.CnpjDest),
                            $"{cte.UploadDate:dd/MM/yyyy}"
                        }, 0));
                }

                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    // A CFe row has ten cells with the emission date second and no value cell,
                    // ending with the document key.
                    var cfe = ((IQueryable<XmlLib.CFe.CFe>)xml).FirstOrDefault();
                    this.listViewXMLCFe.Items.Add(new ListViewItem(new[]
                    {
                            cfe.NumNFe.ToString(),
                            $"{cfe.EmissionDate:dd/MM/yyyy}",
                            cfe.CompanyNameEmit,
                            cfe.FantasyNameEmit,
                            maskCNPJ(cfe.CnpjEmit),
                            cfe.CompanyNameDest,
                            cfe.FantasyNameDest,
                            maskCNPJ(cfe.CnpjDest),
                            $"{cfe.UploadDate:dd/MM/yyyy}",
                            cfe.InfNFeID
                        }, 0));
                }
            }

            // When the query reports more data, a trailing row with the view-more text is added.
            // The next call with MoreResults true removes it before appending the following page.
            if (truncated)
            {
                if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe
                {
                    this.listViewXML.Items.Add(new ListViewItem(new[]
                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }

                if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    this.listViewXMLCTe.Items.Add(new ListViewItem(new[]
                                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }

                if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                {
                    this.listViewXMLNFSe.Items.Add(new ListViewItem(new[]
                                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }

                if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                {
                    this.listViewXMLNFCe.Items.Add(new ListViewItem(new[]
                                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }

                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    this.listViewXMLCFe.Items.Add(new ListViewItem(new[]
                                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }
            }
        }

        /// <summary>
        /// Versão mais nova de consulta, usando o mongo, em todos os campos.
        /// </summary>
        /// <param name="MoreResults"></param>
        private void ListingXMLMongoDB(Boolean MoreResults)
        {
            // This version keeps the truncation flag in the truncatedXML field instead of a local,
            // so the flag outlives the call and ResetSimpleDBFilters can clear it. Each branch
            // also prepares its own list before running its query.
            string ContinuationKey = string.Empty;

            try
            {
                var monthValue = currentMonth;
                // Same month handling as ListingXML: values longer than two characters go through
                // MonthsFormatName, and shorter ones such as "03" pass through unchanged.
                if (monthValue.Length > 2) monthValue = ((IMongoDbBasic)AWS.MongoDBLocal).MonthsFormatName(currentMonth, true);

                // Here the leading zero is dropped for every document type. monthValue was taken
                // before this step, so this query still sends "03", and the stripped "3" is what
                // later calls read.
                if (!string.IsNullOrEmpty(currentMonth) && currentMonth.Substring(0, 1) == "0")
                {
                    currentMonth = currentMonth.Substring(1, 1);
                }

                var ordertypeParsed = (MongoDbService.EnumXMLOrderTypes)Enum.Parse(typeof(MongoDbService.EnumXMLOrderTypes), enumXMLorder.ToString());

                // Each branch keeps the same order. It prepares the list first (fresh: clear, add
                // the back row, build columns; next page: drop the trailing view-more row), then
                // queries one page, then appends one row per result.
                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    if (!MoreResults)
                    {
                        this.listViewXMLCFe.Columns.Clear();
                        this.listViewXMLCFe.Items.Clear();
                        this.listViewXMLCFe.Items.Add("...", "...", 1);

                        CreateColumnsCFe();
                    }
                    else
                    {
                        this.listViewXMLCFe.Items.RemoveAt(this.listViewXMLCFe.Items.Count - 1);
                    }

                    // The result is cast to a CFe array and kept in listXmlCFe, and the truncation
                    // flag is written straight into truncatedXML.
                    listXmlCFe = (CFe[])AWS.MongoDB.QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest, currentCNPJemit,
                    monthValue, currentYear, true, ordertypeParsed, MongoDbService.EnumXmlType.CFe, nextToken, false, string.Empty,
                    out truncatedXML, out ContinuationKey);

                    foreach (CFe xml in listXmlCFe)
                    {
                        // The CFe row has ten cells matching CreateColumnsCFe's order, with the
                        // CFe number first and XmlKey last.
                        this.listViewXMLCFe.Items.Add(new ListViewItem(new[]
                        {
                            xml.NumCFe.ToString(),
                            $"{xml.EmissionDate:dd/MM/yyyy}",
                            xml.CompanyNameEmit,
                            xml.FantasyNameEmit,
                            maskCNPJ(xml.CnpjEmit),
                            xml.CompanyNameDest,
                            xml.FantasyNameDest,
                            maskCNPJ(xml.CnpjDest),
                            $"{xml.UploadDate:dd/MM/yyyy}",
                            xml.XmlKey
                        }, 0));
                    }
                }
                else if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    if (!MoreResults)
                    {
                        this.listViewXMLCTe.Columns.Clear();
                        this.listViewXMLCTe.Items.Clear();
                        this.listViewXMLCTe.Items.Add("...", "...", 1);

                        CreateColumnsCTe();
                    }
                    else
                    {
                        this.listViewXMLCTe.Items.RemoveAt(this.listViewXMLCTe.Items.Count - 1);
                    }

                    // CTe results are kept in listXmlCTe; the query takes the same filters as the
                    // other branches with the CTe document type.
                    listXmlCTe = (CTe[])AWS.MongoDB.QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest,
                    currentCNPJemit, monthValue, currentYear, MoreResults, ordertypeParsed, MongoDbService.EnumXmlType.CTe, nextToken, false, string.Empty,
                    out truncatedXML, out ContinuationKey);

                    foreach (var xml in listXmlCTe)
                    {
                        this.listViewXMLCTe.Items.Add(new ListViewItem(new[]
                                        {
                            xml.InfCTeID,
                            $"{xml.EmissionDate:dd/MM/yyyy}",
                            maskCNPJ(xml.CnpjEmit),
                            maskCNPJ(xml.CnpjDest),
                            $"{xml.UploadDate:dd/MM/yyyy}"
                        }, 0));
                    }
                }
                else if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                {
                    if (!MoreResults)
                    {
                        this.listViewXMLNFSe.Columns.Clear();
                        this.listViewXMLNFSe.Items.Clear();
                        this.listViewXMLNFSe.Items.Add("...", "...", 1);

                        CreateColumnsNFSe();
                    }
                    else
                    {
                        this.listViewXMLNFSe.Items.RemoveAt(this.listViewXMLNFSe.Items.Count - 1);
                    }

                    // NFSe results are read as NFe objects and stored in listXmlNFe, the field the
                    // NFCe and NFe branches also write. It therefore holds only the latest page of
                    // whichever of these types ran last.
                    listXmlNFe = (NFe[])AWS.MongoDB.QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest,
                    currentCNPJemit, monthValue, currentYear, MoreResults, ordertypeParsed, MongoDbService.EnumXmlType.NFSe, nextToken, false, string.Empty,
                    out truncatedXML, out ContinuationKey);

                    foreach (var xml in listXmlNFe)
                    {
                        // The NFSe row has ten cells and, unlike the NFe row, no value cell
                        // between emission and upload dates.
                        this.listViewXMLNFSe.Items.Add(new ListViewItem(new[]
                                        {
                            xml.NumNFe.ToString(),
                            xml.CompanyNameEmit,
                            xml.FantasyNameEmit,
                            maskCNPJ(xml.CnpjEmit),
                            xml.CompanyNameDest,
                            xml.FantasyNameDest,
                            maskCNPJ(xml.CnpjDest),
                            $"{xml.EmissionDate:dd/MM/yyyy}",
                            $"{xml.UploadDate:dd/MM/yyyy}",
                            xml.XmlKey
                        }, 0));
                    }
                }
                else if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                {
                    if (!MoreResults)
                    {
                        this.listViewXMLNFCe.Columns.Clear();
                        this.listViewXMLNFCe.Items.Clear();
                        this.listViewXMLNFCe.Items.Add("...", "...", 1);

                        CreateColumnsNFCe();
                    }
                    else
                    {
                        this.listViewXMLNFCe.Items.RemoveAt(this.listViewXMLNFCe.Items.Count - 1);
                    }

                    listXmlNFe = (NFe[])AWS.MongoDB.QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest,
                    currentCNPJemit, monthValue, currentYear, MoreResults, ordertypeParsed, MongoDbService.EnumXmlType.NFCe, nextToken, false, string.Empty,
                    out truncatedXML, out ContinuationKey);

                    foreach (var xml in listXmlNFe)
                    {
                        // In the NFCe row the emission date comes second, right after the number,
                        // unlike the NFe and NFSe layouts.
                        this.listViewXMLNFCe.Items.Add(new ListViewItem(new[]
                                        {
                            xml.NumNFe.ToString(),
                            $"{xml.EmissionDate:dd/MM/yyyy}",
                            xml.CompanyNameEmit,
                            xml.FantasyNameEmit,
                            maskCNPJ(xml.CnpjEmit),
                            xml.CompanyNameDest,
                            xml.FantasyNameDest,
                            maskCNPJ(xml.CnpjDest),
                            $"{xml.UploadDate:dd/MM/yyyy}",
                            xml.XmlKey
                        }, 0));
                    }
                }
                else//xml nfe
                {
                    if (!MoreResults)
                    {
                        this.listViewXML.Columns.Clear();
                        this.listViewXML.Items.Clear();
                        this.listViewXML.Items.Add("...", "...", 1);

                        CreateColumns();
                    }
                    else
                    {
                        this.listViewXML.Items.RemoveAt(this.listViewXML.Items.Count - 1);
                    }

                    // The NFe result is first held as an IList and then cast back to an array for
                    // listXmlNFe; both names refer to the same array.
                    IList<NFe> xmlsRet = (NFe[])AWS.MongoDB.QueringDbAll(this.SessionGuid, AWS.CNPJ, currentCNPJdest,
                    currentCNPJemit, monthValue, currentYear, MoreResults, ordertypeParsed, MongoDbService.EnumXmlType.NFe, nextToken, false, string.Empty,
                    out truncatedXML, out ContinuationKey);

                    listXmlNFe = (NFe[])xmlsRet;

                    foreach (var xml in listXmlNFe)
                    {
                        this.listViewXML.Items.Add(new ListViewItem(new[]
                        {
                            xml.NumNFe.ToString(),
                            xml.CompanyNameEmit,
                            xml.FantasyNameEmit,
                            maskCNPJ(xml.CnpjEmit),
                            xml.CompanyNameDest,
                            xml.FantasyNameDest,
                            maskCNPJ(xml.CnpjDest),
                            $"{xml.EmissionDate:dd/MM/yyyy}",
                            xml.Value.ToString(),
                            $"{xml.UploadDate:dd/MM/yyyy}",
                            xml.XmlKey
                        }, 0));
                    }
                }

                // nextToken changes only when the whole branch finishes without throwing, so after
                // a failure the previous key is kept and the same page can be asked for again.
                nextToken = ContinuationKey;
            }
            catch (Exception err)
            {
                ExceptionHandle(err);
                return;
            }

            // truncatedXML was set by the query above; when it is true a trailing view-more row
            // lets the user ask for the next page.
            if (truncatedXML)
            {
                if (xmlTypeDowload == EnumXmlType.NFe)//xml nfe
                {
                    this.listViewXML.Items.Add(new ListViewItem(new[]
                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }

                if (xmlTypeDowload == EnumXmlType.CTe)//xml cte
                {
                    this.listViewXMLCTe.Items.Add(new ListViewItem(new[]
                                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }

                if (xmlTypeDowload == EnumXmlType.NFSe)//xml nfse
                {
                    this.listViewXMLNFSe.Items.Add(new ListViewItem(new[]
                                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }

                if (xmlTypeDowload == EnumXmlType.NFCe)//xml nfce
                {
                    this.listViewXMLNFCe.Items.Add(new ListViewItem(new[]
                                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }

                if (xmlTypeDowload == EnumXmlType.CFe)//xml cfe
                {
                    this.listViewXMLCFe.Items.Add(new ListViewItem(new[]
                                            {
                            MessageCenter.MessageViewMoreResult,"..."
                        }));
                }
            }
        }

        /// <summary>
        /// Mascara CNPJ ou CPF
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        private string maskCNPJ(string cnpj)
        {
            string cnpjCPF_Masked = "";
            // A null or empty value gives an empty string, so a missing CNPJ shows as a blank
            // cell.
            if (String.IsNullOrEmpty(cnpj)) return String.Empty;
            if (cnpj.Length == 14)
            {
                // Each Insert works on the string returned by the previous one, so the positions
                // count the marks already added: "11222333000144" becomes "11.222.333/0001-44".
                cnpjCPF_Masked = cnpj.Insert(2, ".").Insert(6, ".").Insert(10, "/").Insert(15, "-");
            }
            if (cnpj.Length == 11)
            {
                // An eleven-digit CPF gets dots and a dash the same way: "11122233344" becomes
                // "111.222.333-44".
                cnpjCPF_Masked = cnpj.Insert(3, ".").Insert(7, ".").Insert(11, "-");
            }
            // Any other length, for example a 13-character value, is returned exactly as given.
            if (cnpj.Length != 11 && cnpj.Length != 14)
            {
                cnpjCPF_Masked = cnpj;
            }

            return cnpjCPF_Masked;
        }

        //Sair do Sistema.
        private void label3_Click(object sender, EventArgs e)
        {
            info.resetCredentials(); //Limpar informações de logins salvos no arquivo local.

            ((AWSCredentials)AWS.S3Files).ContextRefresh();
            // After both credential contexts are refreshed, the shared AWS fields are set to null,
            // so the cached objects of this session are not reused.
            AWS.Credentials.ContextRefresh();
            AWS.s3Directory = null;
            AWS.s3Files = null;
            AWS.credentials = null;
            AWS.myinfo = null;

            // Closing a form removes it from Application.OpenForms, so the loop walks from the
            // last index down to keep the remaining indexes valid.
            for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
            {
                Application.OpenForms[i].Close();
            }
        }
       
        private void listView1_MouseDoubleClick(object sender, EventArgs e)
        {
            // Cleared first so a load-more click from an earlier double-click does not carry over;
            // it is set again only when the load-more row is the one clicked.
            chooseListMore = false;

            // Items drawn with image index 0 are sent to DownloadClickedV2, and the method ends
            // there without changing the path.
            if (listView1.SelectedItems[0].ImageIndex == 0)
            {
                DownloadClickedV2();
                return;
            }

            // When a folder is open, the first row is handled by CurrentPath(true), and folderName
            // then takes the resulting currentPath.
            if (listView1.Items[0].Selected && !string.IsNullOrEmpty(folderName))
            {
                CurrentPath(true);
                folderName = currentPath;
            }
            else
            {
                // For any other row except the load-more one, folderName is set to the row's text
                // before CurrentPath(false) runs, the reverse of the order in the branch above.
                if (listView1.SelectedItems[0].Text != loadMoreFilesText)
                {
                    folderName = listView1.SelectedItems[0].Text;
                    CurrentPath(false);
                }
                else
                {
                    chooseListMore = true;
                }
            }

            // RunWorkerAsync on a busy BackgroundWorker throws, so while either worker runs the
            // click only updates the path state. Otherwise both start together, one given the
            // loading panel and one the list to fill.
            if (backWorkerLoad.IsBusy || backWorkerFiles.IsBusy) return;
            backWorkerLoad.RunWorkerAsync(pnlLoad);
            backWorkerFiles.RunWorkerAsync(listView1);
        }

        private void selectAllBtn_Click(object sender, EventArgs e)
        {
            // Tab 0 selects in the file list; any other tab selects in listViewXML only, whichever
            // document type is active.
            if (tabControl.SelectedIndex == 0)
            {
                foreach (ListViewItem listViewItem in listView1.Items)
                {
                    // The "..." row at index 0 is skipped, so the back row is left out of the
                    // selection.
                    if (listViewItem.Index == 0 && listViewItem.Text == "...")
                    {
                        continue;
                    }

                    listViewItem.Selected = true;
                }
                // Gives the list the focus, so the new selection is shown as active.
                listView1.Select();
            }
            else
            {
                foreach (ListViewItem item in listViewXML.Items)
                {
                    if (item.Index == 0 && item.Text == "...")
                    {
                        continue;
                    }

                    // Every row after the back row is selected, including a trailing view-more row
                    // if one is present.
                    item.Selected = true;
                }

                listViewXML.Select();
            }
        }
        private void btnDownloadSelected_Click(object sender, EventArgs e)
        {
            // The document type is set to NFe before the download starts and stays set after this
            // handler returns.
            xmlTypeDowload = EnumXmlType.NFe;
            // Parallel.Invoke returns only after its single action has finished, so the handler
            // still waits for DownloadClickedV2.
            Parallel.Invoke(() =>
            {
                DownloadClickedV2();//Download manager V2
            });
        }

        private void btnSendFiles_Click(object sender, EventArgs e)
        {
            OpenFileDialog fdlg = new OpenFileDialog();
            // Several files can be picked at once, and each becomes its own queued upload.
            fdlg.Multiselect = true;

            if (fdlg.ShowDialog() == DialogResult.OK)
            {
                foreach (string fileName in fdlg.FileNames)
                {
                    if (string.IsNullOrEmpty(fileName)) continue;

                    Row row4 = null;
                    // Keeps only the file's name, so "C:\\docs\\a.xml" becomes "a.xml".
                    string shortFileName = System.IO.Path.GetFileName(fileName);
                    // The S3 key joins the open folder and the file name with "/", so currentPath
                    // "notas" and "a.xml" give "notas/a.xml".
                    string pathAWS = currentPath + "/" + shortFileName;

                    // addingToTheQueue adds the file to the queue display and gives back its row
                    // through row4, which the pending item keeps below.
                    addingToTheQueue(true, shortFileName, pathAWS, "0", out row4);

                    // The pending item records the local file as the source (pathOfFile) and the
                    // S3 key as the target (s3FilePath), with upload set to true.
                    DownloadObj down = new DownloadObj();
                    down.upload = true;
                    down.simpleDBOrS3 = 0;
                    down.s3FilePath = pathAWS;
                    down.pathOfFile = fileName;
                    down.row = row4;

                    // The file is only added to listOfPendingDownlods here; this handler transfers
                    // nothing itself.
                    listOfPendingDownlods.Add(down);
                }
            }
        }      

        private void btnCreateFolder_Click(object sender, EventArgs e)
        {
            // The dialog receives the value of FolderName(false) and is centered on the screen.
            var form4 = new CreateFolderForm(FolderName(false)) { StartPosition = FormStartPosition.CenterScreen };
            form4.ShowDialog();

            // ShowDialog is modal, so the S3 listing is refreshed only after the dialog closes,
            // whether or not a folder was created.
            refreshS3Files();
        }
    }
}
