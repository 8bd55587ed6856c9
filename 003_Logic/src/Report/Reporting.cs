/*
 * Produces top-buyer, top-seller and buy/sell comparison reports for the current customer's
 * company and turns them into chart data. Each public report method builds a MongoDB filter string
 * from StartDate, FinalDate and CnpjComparer and runs it through the factory's MongoDb query
 * methods. It returns the raw company list. When that list is not empty, it also fills pie and bar
 * charts from the first ten rows, or a two-series line chart. Set the date range and comparer
 * before calling a report, because the query builders read them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AWSHelper.SimpleDB;
using Logic.Amazon;
using Logic.Infrastructure;

namespace Logic.Report
{
    public class Reporting
    {
        private IAWSnMongoDBFactory _awsFactory;
        /// <summary>
        /// Resolved from the IoC container on first use and cached in the field, so later queries
        /// reuse the same factory instance.
        /// </summary>
        public IAWSnMongoDBFactory AwsFactory => _awsFactory ?? (_awsFactory = IoC.Resolve<IAWSnMongoDBFactory>());
        /// <summary>
        /// StartDate, FinalDate and CnpjComparer are read by the query builders. FinalDate is
        /// treated as a day and widened by 23:59:59.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime FinalDate { get; set; }
        public string CnpjComparer { get; set; }
        private List<string> _hexaColors;

        /// <summary>
        /// Fourteen colours, created once on first access. Pie and bar entries pick them by row
        /// index, which never goes past 9, and the line chart uses indexes 3 and 4.
        /// </summary>
        public List<string> HexaColors => _hexaColors ??
                                          (_hexaColors =
                                              new List<string>()
                                              {
                                                  "#65D558",
                                                  "#00D9D9",
                                                  "#99F8FF",
                                                  "#FFBFBF",
                                                  "#FDFF99",
                                                  "#FF2626",
                                                  "#26FF26",
                                                  "#BFBFFF",
                                                  "#265CFF",
                                                  "#FF4DFF",
                                                  "#AAAAAA",
                                                  "#008C00",
                                                  "#FF9326",
                                                  "#BFFFCF",
                                              });

        /// <summary>
        /// The four top-N reports share one shape. They run the query, and when nothing matched
        /// they return the empty list with both charts left null; otherwise they build both charts
        /// from the same list. The flags passed on choose the label side (destination for buyers,
        /// emitter for sellers) and the value (ValueReport or note count).
        /// </summary>
        public object BuyersByValue(out GraphBar graphBar, out GraphPizza graphPizza)
        {
            graphBar = null;
            graphPizza = null;
            // The buyers and quantity flags go straight to the MongoDB query. The same buyer flag
            // is then reused as the charts' label side.
            var compToReport = ObjQuery(true, ReportTypeEnum.BuyersByValue, false);
            if (compToReport.Count == 0)
            {
                return compToReport;
            }
            graphPizza = GenaratePizza("Top Compradores por Valor", compToReport, true, true);
            graphBar = GenarateBar("Top Compradores por Valor", compToReport, true, true);
            return compToReport;
        }

        public object BuyersByTotalOfBuys(out GraphBar graphBar, out GraphPizza graphPizza)
        {
            graphBar = null;
            graphPizza = null;
            var compToReport = ObjQuery(true, ReportTypeEnum.BuyersByTotalOfBuys, true);
            if (compToReport.Count == 0)
            {
                return compToReport;
            }
            graphPizza = GenaratePizza("Top Compradores por Quant. de Compra", compToReport, true, false);
            graphBar = GenarateBar("Top Compradores por Quant. de Compra", compToReport, true, false);
            return compToReport;
        }

        public object SalesByTotal(out GraphBar graphBar, out GraphPizza graphPizza)
        {
            graphBar = null;
            graphPizza = null;
            var compToReport = ObjQuery(false, ReportTypeEnum.SalesByTotal, false);
            if (compToReport.Count == 0)
            {
                return compToReport;
            }

            graphPizza = GenaratePizza("Top Vendedores por Valor", compToReport, false, true);
            graphBar = GenarateBar("Top Vendedores por Valor", compToReport, false, true);

            return compToReport;
        }

        public object SalesByTotalOfBuys(out GraphBar graphBar, out GraphPizza graphPizza)
        {
            graphBar = null;
            graphPizza = null;
            var compToReport = ObjQuery(false, ReportTypeEnum.SalesByTotalOfBuys, true);
            if (compToReport.Count == 0)
            {
                return compToReport;
            }
            graphPizza = GenaratePizza("Top Vendedores por Quant. de Compra", compToReport, false, false);
            graphBar = GenarateBar("Top Vendedores por Quant. de Compra", compToReport, false, false);
            return compToReport;
        }

        /// <summary>
        /// Runs the comparer-as-emitter and comparer-as-destination queries and draws them as one
        /// line chart. graphLine stays null when neither query returned rows.
        /// </summary>
        public object ComparativeCompanyDate(out GraphLine graphLine)
        {
            graphLine = null;
            var compToReport = ObjQueryComparativeReport();
            if (compToReport.Count == 0)
            {
                return compToReport;
            }
            graphLine = GenerateLine("Comparação de Compra/Venda", compToReport);
            return compToReport;
        }

        /// <summary>
        /// Takes rows in the order the query returned them and keeps at most ten. For example, 15
        /// rows give slices 0 to 9, coloured HexaColors[0] to HexaColors[9].
        /// </summary>
        private GraphPizza GenaratePizza(string graphName, List<CompanyToReport> compToReport, bool buyer, bool value)
        {
            int listCount = compToReport.Count;
            if (listCount > 10)
            {
                listCount = 10;
            }
            var graphPizza = new GraphPizza() {graphName = graphName};

            List<GraphValue> listGraphValues = new List<GraphValue>();
            for (int i = 0; i < listCount; i++)
            {
                var compReport = compToReport[i];

                string tempNameGraph;
                // Buyer reports label each entry with NomeFantasiaDest and CNPJdest, and seller
                // reports with the emitter pair, joined as "Name - CNPJ".
                if (buyer)
                {
                    tempNameGraph = compReport.NomeFantasiaDest + " - " + compReport.CNPJdest;
                }
                else
                {
                    tempNameGraph = compReport.NomeFantasiaEmit + " - " + compReport.CNPJemit;
                }

                // When value is set, ValueReport is printed with the invariant culture, so its
                // decimal separator is a dot (e.g. 1234.5) whatever the server culture. Otherwise
                // the entry shows the NumOfNF count.
                var tempValueGraph = value ? compReport.ValueReport.ToString(CultureInfo.InvariantCulture) : compReport.NumOfNF.ToString();
                listGraphValues.Add(new GraphValue()
                {
                    hexaColor = HexaColors[i],
                    nameGraph = tempNameGraph,
                    valueGraph = tempValueGraph
                });
            }

            graphPizza.listGraphValues = listGraphValues;
            return graphPizza;
        }

        /// <summary>
        /// Uses the same row cap, labels and values as GenaratePizza. The bar also gets the first
        /// palette colour as its series colour.
        /// </summary>
        private GraphBar GenarateBar(string graphName, List<CompanyToReport> compToReport, bool buyer, bool value)
        {
            int listCount = compToReport.Count;
            if (listCount > 10)
            {
                listCount = 10;
            }
            var graphBar = new GraphBar() { hexaColor = HexaColors[0], graphName = graphName };

            List<GraphValue> listGraphValues = new List<GraphValue>();
            for (int i = 0; i < listCount; i++)
            {
                var compReport = compToReport[i];

                string tempNameGraph;
                if (buyer)
                {
                    tempNameGraph = compReport.NomeFantasiaDest + " - " + compReport.CNPJdest;
                }
                else
                {
                    tempNameGraph = compReport.NomeFantasiaEmit + " - " + compReport.CNPJemit;
                }

                var tempValueGraph = value ? compReport.ValueReport.ToString(CultureInfo.InvariantCulture) : compReport.NumOfNF.ToString();
                listGraphValues.Add(new GraphValue()
                {
                    hexaColor = HexaColors[i],
                    nameGraph = tempNameGraph,
                    valueGraph = tempValueGraph
                });
            }

            graphBar.listGraphValues = listGraphValues;
            return graphBar;
        }

        /// <summary>
        /// Splits the combined rows into two series. Rows whose TipoDeEmissao is "Entrada" feed
        /// graphValueEmit (colour 3), and all other rows feed graphValueDest (colour 4). Each point
        /// is appended as the text "[MMDD,value]", so a series value is a literal array string.
        /// </summary>
        private GraphLine GenerateLine(string graphName, List<CompanyToReport> compToReport)
        {
            int listCount = compToReport.Count;
            var graphLine = new GraphLine() { graphName = graphName };
            List<string> timeList = new List<string>();
            List<GraphValue> listGraphValues = new List<GraphValue>();
            var graphValueEmit = new GraphValue() { hexaColor = HexaColors[3] };
            string valueGraphEmit = string.Empty;
            var graphValueDest = new GraphValue() { hexaColor = HexaColors[4] };
            string valueGraphDest = string.Empty;
            bool emit = false;
            bool dest = false;
            bool saida = false;
            for (int i = 0; i < listCount; i++)
            {
                var compReport = compToReport[i];
                // Both series are labelled with the emitter of the first "Saída" row. If no such
                // row exists, their names stay null.
                if (string.IsNullOrEmpty(graphValueEmit.nameGraph) && compReport.TipoDeEmissao == "Saída")
                {
                    graphValueEmit.nameGraph = compReport.NomeFantasiaEmit + " - " + compReport.CNPJemit;
                    graphValueDest.nameGraph = compReport.NomeFantasiaEmit + " - " + compReport.CNPJemit;
                }

                string data_mes;
                string data_dia;
                // Slash dates are read day first, so "5/3/2020" gives mes "03" and dia "05". Dash
                // dates are read as year-month-day, so "2020-03-05" gives the same pair. Padding
                // keeps the MMDD key four digits wide.
                if (compReport.DataEmissao.Contains('/'))
                {
                    var splitData = compReport.DataEmissao.Split('/');
                    data_mes = splitData[1].PadLeft(2, '0');
                    data_dia = splitData[0].PadLeft(2, '0');
                }
                else
                {
                    var splitData = compReport.DataEmissao.Split('-');
                    data_mes = splitData[1].PadLeft(2, '0');
                    data_dia = splitData[2].PadLeft(2, '0');
                }

                if (compReport.TipoDeEmissao == "Entrada")
                {
                    emit = true;
                    string tempTime = data_mes + data_dia;
                    valueGraphEmit = valueGraphEmit + "[" + tempTime + "," + compReport.ValueReport.ToString(CultureInfo.InvariantCulture) + "],";
                    // A time label such as "0305,'05/03'" is added only for Entrada rows reached
                    // while saida is true. saida flips on every row of either type, so only rows
                    // at odd positions in the combined list can add one.
                    if (saida)
                    {
                        string dia = data_dia;
                        string mes = data_mes;
                        timeList.Add(tempTime + ",'" + dia + "/" + mes + "'");
                    }
                }
                else
                {
                    dest = true;
                    string tempTime = data_mes + data_dia;
                    // ValueReport is formatted with the invariant culture here, like the
                    // formatting used in the pie and bar builders.
                    valueGraphDest = valueGraphDest + "[" + tempTime + "," + compReport.ValueReport.ToString(CultureInfo.InvariantCulture) + "],";
                }

                saida = !saida;
            }

            // Drops the trailing comma and wraps the points, so "[0305,12.5],[0306,3]," becomes
            // "[[0305,12.5],[0306,3]]". A series with no rows keeps its empty string instead of
            // "[]".
            if (emit)
            {
                valueGraphEmit = "[" + valueGraphEmit.Remove(valueGraphEmit.Length - 1) + "]";
            }
            if (dest)
            {
                valueGraphDest = "[" + valueGraphDest.Remove(valueGraphDest.Length - 1) + "]";
            }

            graphValueEmit.valueGraph = valueGraphEmit;
            graphValueDest.valueGraph = valueGraphDest;
            listGraphValues.Add(graphValueEmit);
            listGraphValues.Add(graphValueDest);
            graphLine.listGraphValues = listGraphValues;
            graphLine.timeList = timeList;
            return graphLine;
        }

        /// <summary>
        /// Queries under the current customer's CNPJorCPF. buyers and quantity are passed through
        /// unchanged to CompanyReportQueryMongoDB.
        /// </summary>
        private List<CompanyToReport> ObjQuery(bool buyers, ReportTypeEnum reportEnum, bool quantity)
        {
            bool devMode;
            var refreshTime = string.Empty;
            var query = MountingQueryMongoDb(reportEnum);

            var compToReport = AwsFactory.MongoDb.CompanyReportQueryMongoDB(AwsFactory.CurrentCustomer.Company.CNPJorCPF, query, out devMode, refreshTime, out refreshTime, buyers, quantity);
            return compToReport;
        }

        /// <summary>
        /// Emitter-side rows come first and destination-side rows are appended after them.
        /// GenerateLine walks rows in this order, and its alternating saida flag counts across the
        /// whole combined list. The refreshTime returned by the first call is passed into the
        /// second.
        /// </summary>
        private List<CompanyToReport> ObjQueryComparativeReport()
        {
            bool devMode;
            var refreshTime = string.Empty;
            var lastest = AwsFactory.MongoDb.CompanyReportQueryCompareMongoDB(AwsFactory.CurrentCustomer.Company.CNPJorCPF, MountingQueryMongoDbCompareCnpjEmit(), out devMode, refreshTime, out refreshTime, CnpjComparer);
            lastest.AddRange(AwsFactory.MongoDb.CompanyReportQueryCompareMongoDB(AwsFactory.CurrentCustomer.Company.CNPJorCPF, MountingQueryMongoDbCompareCnpjDest(), out devMode, refreshTime, out refreshTime, CnpjComparer));
            return lastest;
        }

        /// <summary>
        /// Doubles single quotes for the quoted values in MountingQuery, so a'b becomes a''b. Null
        /// passes through unchanged.
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped; in the other order, the backslash
        /// added in front of each quote would be doubled too. For example, a\b'c becomes a\\b\'c.
        /// </summary>
        private static string EscapeMongoValue(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Builds a text filter on DataEmissao bounded by two dates, such as 2020-03-01 to
        /// 2020-03-05. When CnpjComparer is set, it adds a condition matching it as either CNPJemit
        /// or CNPJdest.
        /// </summary>
        private string MountingQuery(ReportTypeEnum reportEnum)
        {
            var query = "DataEmissao>='";
            var startDate = string.Format("{0:yyyy-MM-dd}", StartDate);
            // The yyyy-MM-dd format drops the added 23:59:59, so a midnight FinalDate yields just
            // that day. A FinalDate that already carries a time can roll over to the next day.
            var finalDate = string.Format("{0:yyyy-MM-dd}", FinalDate.AddHours(23).AddMinutes(59).AddSeconds(59));
            query += startDate;
            query += "' AND DataEmissao<='";
            query += finalDate;
            query += "'";
            if (string.IsNullOrEmpty(CnpjComparer))
            {
                return query;
            }
            query += " AND (CNPJemit='";
            query += EscapeQueryValue(CnpjComparer);
            query += "'";
            query += " OR CNPJdest='";
            query += EscapeQueryValue(CnpjComparer);
            query += "')";
            return query;
        }

        /// <summary>
        /// Without a comparer the result is {EmissionDate:{$gte: ISODate('2020-03-01T00:00:00')} ,
        /// $and: [{ EmissionDate:{$lte: ISODate('2020-03-05T23:59:59')}}]}. For a midnight
        /// FinalDate, that range ends at the last second of its day.
        /// </summary>
        private string MountingQueryMongoDb(ReportTypeEnum reportEnum)
        {
            string startDate = string.Format("{0:yyyy-MM-ddTHH:mm:ss}", StartDate);
            string finalDate = string.Format("{0:yyyy-MM-ddTHH:mm:ss}", FinalDate.AddHours(23).AddMinutes(59).AddSeconds(59));

            var sb = new System.Text.StringBuilder();
            sb.Append("{");
            sb.Append("EmissionDate:");
            sb.Append("{$gte: ISODate('");
            sb.Append(startDate);
            sb.Append("')}");
            sb.Append(" , ");
            sb.Append("$and: ");
            sb.Append("[{ EmissionDate:");
            sb.Append("{$lte: ISODate('");
            sb.Append(finalDate);
            sb.Append("')}");

            // The leading closing brace ends the first $and element. A second element then
            // requires CnpjEmit or CnpjDest to equal the comparer, and the final run of brackets
            // closes the nested $or arrays, the $and array and the root object.
            if (!string.IsNullOrEmpty(CnpjComparer))
            {
                sb.Append("}, ");
                sb.Append("{ $or: [");
                sb.Append("{CnpjEmit: ");
                sb.Append("'" + EscapeMongoValue(CnpjComparer) + "'}, ");
                sb.Append("{$or: [{");
                sb.Append("CnpjDest: ");
                sb.Append("'" + EscapeMongoValue(CnpjComparer) + "'}");
                sb.Append("] } ] } ] }");
            }
            else
            {
                sb.Append("}]}");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Matches documents whose CnpjEmit equals CnpjComparer within the same widened date range
        /// as the general filter. Its results come first in ObjQueryComparativeReport.
        /// </summary>
        private string MountingQueryMongoDbCompareCnpjEmit()
        {
            string startDate = string.Format("{0:yyyy-MM-ddTHH:mm:ss}", StartDate);
            string finalDate = string.Format("{0:yyyy-MM-ddTHH:mm:ss}", FinalDate.AddHours(23).AddMinutes(59).AddSeconds(59));
            var sb = new System.Text.StringBuilder();
            sb.Append("{");
            sb.Append("CnpjEmit:");
            sb.Append("'" + EscapeMongoValue(CnpjComparer) + "', ");
            sb.Append("$and: [{");
            sb.Append("EmissionDate:");
            sb.Append("{$gte: ISODate('");
            sb.Append(startDate);
            sb.Append("')}},");
            sb.Append("{ EmissionDate:");
            sb.Append("{$lte: ISODate('");
            sb.Append(finalDate);
            sb.Append("')}");
            sb.Append("}]} ");
            return sb.ToString();
        }

        /// <summary>
        /// Mirrors the emitter filter but fixes CnpjDest, and its rows are appended after the
        /// emitter rows.
        /// </summary>
        private string MountingQueryMongoDbCompareCnpjDest()
        {
            string startDate = string.Format("{0:yyyy-MM-ddTHH:mm:ss}", StartDate);
            string finalDate = string.Format("{0:yyyy-MM-ddTHH:mm:ss}", FinalDate.AddHours(23).AddMinutes(59).AddSeconds(59));
            var sb = new System.Text.StringBuilder();
            sb.Append("{");
            sb.Append("CnpjDest:");
            sb.Append("'" + EscapeMongoValue(CnpjComparer) + "', ");
            sb.Append("$and: [{");
            sb.Append("EmissionDate:");
            sb.Append("{$gte: ISODate('");
            sb.Append(startDate);
            sb.Append("')}},");
            sb.Append("{ EmissionDate:");
            sb.Append("{$lte: ISODate('");
            sb.Append(finalDate);
            sb.Append("')}");
            sb.Append("}]} ");
            return sb.ToString();
        }
    }
}
