/*
 * Reads values out of a loaded NF-e XML document for an editable report and turns them into
 * display strings. GetFieldValue turns a '>'-separated path into a namespace-qualified descendant
 * XPath, picks one match or joins several, and can pass the text through FormatField. FormatField
 * applies a named format, and for some formats ignores its input and reads the document, the
 * Products list or a lookup table instead. getItens, getDup, getPag and IdItem build lists from
 * the det, dup, detPag/pag elements. Xml and ns must be assigned before any lookup, and Products
 * before formats that read it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml;
using RelatorioEditavel;
using System.ComponentModel;
using System.Globalization;
using CofreWinForm;

namespace XMLReport
{
    /// <summary>
    /// Holds one parsed document (Xml plus ns) together with lists built from it, so that field
    /// lookups and formatting share the same state.
    /// </summary>
    public class XMLCustom : IXMLSearchingFor
    {
        /// <summary>
        /// Assigned by getItens to the number of items whose CFOP was read.
        /// </summary>
        public int NumberOfProducts { get; set; }

        public string CNPJdest {get;set;}
        public string CNPJemit { get; set; }
        public string NumNFe { get; set; }
        public string DataEmissao { get; set; }
        public string Motivo { get; set; }
        public string Protocolo { get; set; }
        /// <summary>
        /// Read by FormatField for SKFCFOP, SKFCFOPFORMAT and NITEM; if it is still null there, the
        /// exception is caught and the input value comes back unchanged.
        /// </summary>
        public List<IItensSearchingFor> Products { get; set; }
        public List<IItensSearchingFor> Duplicatas { get; set; }
        public List<IItensSearchingFor> Pagamento { get; set; }
        /// <summary>
        /// Queried by GetFieldValue and FormatField with the ns prefixes; both must be set before
        /// either method is called.
        /// </summary>
        public XmlDocument Xml { get; set; }
        /// <summary>
        /// Must map the "nfe" prefix, and also the "Signature" prefix for paths that contain
        /// Signature, or the XPath calls fail before any value is read.
        /// </summary>
        public XmlNamespaceManager ns { get; set; }

        /// <summary>
        /// Takes the field from the XML that matches its name.
        /// </summary>
        /// <param name="path">The path the field is - Eg.: nfe>infNFe>emit>CNPJ.</param>
        public string GetFieldValue(string path, string format = "")
        {
            // Each segment becomes a descendant step, so intermediate levels may be skipped:
            // "nfe>infNFe>emit>CNPJ" becomes "//nfe:nfe//nfe:infNFe//nfe:emit//nfe:CNPJ".
            string[] fields = path.Split('>');
            string query = string.Empty;
            XmlNode node = null;

            //Indica se o campo é um cnpj ou cpf
            bool _isNumericField = false;
            foreach (var item in fields)
            {
                //Verifica se o campo é um CPF apenas para formatar
                string formatedPath = item;
                // CNPJCPF is searched as CNPJ first, and the flag lets the CPF fallback below run
                // when no CNPJ is found.
                if (formatedPath == "CNPJCPF")
                {
                    formatedPath = "CNPJ";
                    _isNumericField = true;
                }

                // Trim lets paths written with spaces, such as "emit > CNPJ", still match.
                query += string.Format("//nfe:{0}", formatedPath.Trim());
            }

            if (query.Contains("Signature"))
            {
                // Drops the Signature step and moves the rest into the signature prefix:
                // "Signature>SignedInfo" gives "//nfe:Signature//nfe:SignedInfo", then
                // "//nfe:SignedInfo", then "//Signature:SignedInfo".
                query = query.Replace("//nfe:Signature/", "/");
                query = query.Replace("nfe:", "Signature:");

                node = Xml.SelectSingleNode(query, ns);
                //Verificar nó da assinatura
                if (node != null && node.InnerXml.Contains("Transform"))
                {
                    var res = string.Empty;
                    int i = 1;
                    foreach (XmlNode item in node)
                    {
                        res += string.Format("item: {0} - [", i) + item.Attributes[0].InnerText + "] ";
                        i++;
                    }

                    return res;
                }
            }
            else
            {
                node = Xml.SelectSingleNode(query, ns);
            }

            // All matches are fetched again so that repeated elements, such as several det items,
            // can be told apart from a single value.
            XmlNodeList nodes = Xml.SelectNodes(query, ns);

            if (nodes != null && nodes.Count > 1)
            {
                // With several matches, a path keyword picks the first node whose direct parent
                // has that name, and that text is returned without applying the format. For
                // example, a path containing "ide" returns the match sitting directly under an ide
                // element.
                string parentName = GetParentNodeKeyWord(path);
                if(!string.IsNullOrWhiteSpace(parentName))
                {
                    var node1 = nodes.OfType<XmlNode>().FirstOrDefault(i => i.ParentNode != null && i.ParentNode.Name == parentName);
                    if (node1 != null)
                    {
                        return node1.InnerText;
                    }
                }
                // With no parent keyword, or no match under that parent, every match is joined and
                // the format is applied to the joined text.
                return GetListOfFieldValues(nodes, format);
            }
            else if (node == null && _isNumericField)
            {
                // Reached only with at most one match and no CNPJ node: "dest>CNPJCPF" is tried
                // again as "//nfe:dest//nfe:CPF".
                node = Xml.SelectSingleNode(query.Replace("//nfe:CNPJ", "//nfe:CPF"), ns);
            }

            // A path that matches nothing yields an empty string rather than null.
            if (node == null)
            {
                return string.Empty;
            }

            //caso o campo precise ser formatado
            if (!string.IsNullOrEmpty(format))
            {
                return FormatField(format, node.InnerText);
            }
            else
            {
                return node.InnerText;
            }
        }

        /// <summary>
        /// A plain substring test on the whole path, in a fixed order. refNFP must come before
        /// refNF because "refNF" is contained in "refNFP". Returns empty when no keyword occurs.
        /// </summary>
        private string GetParentNodeKeyWord(string path)
        {
            if (path.Contains("refNFP"))
            {
                return "refNFP";
            }
            else if (path.Contains("refNF"))
            {
                return "refNF";
            }
            else if (path.Contains("refECF"))
            {
                return "refECF";
            }
            else if (path.Contains("ide"))
            {
                return "ide";
            }
            return string.Empty;
        }

        /// <summary>
        /// Concatena a lista de valores de um campo, cada um em uma linha
        /// </summary>
        public string GetListOfFieldValues(XmlNodeList customPathList, string format)
        {
            // Every value, the last one included, is followed by ";\n": the values "1" and "2"
            // give "1;\n2;\n".
            string result = string.Empty;
            foreach (var item in customPathList)
            {
                result += (item as XmlNode).InnerText + ";\n";
            }


            //caso o campo precise ser formatado
            if (!string.IsNullOrEmpty(format))
            {
                // The format sees the whole joined text, not each value on its own.
                return FormatField(format, result);
            }
            else
            {
                return result;
            }
        }


        /// <summary>
        /// Formata a string conforme o formato recebido
        /// </summary>
        public string FormatField(string format, string val)
        {
            // Any exception thrown inside a case is caught, and the method then returns val
            // unchanged.
            try
            {
                string result = val;

                switch (format)
                {
                    //número
                    case "NUMERO":

                        // NUMERO delegates to Utility.EnsureNumericOnly.
                        result = CofreWinForm.Utility.EnsureNumericOnly(val);
                        break;
                    //cfop
                    case "SKFCFOP":
                        // Ignores val and looks up the first product's CFOP. Rows of the
                        // '|'-separated table are scanned from index 1, so row 0 is never
                        // compared. The second field of the first row whose first field equals the
                        // CFOP is returned. Without a match the CFOP itself is returned, or null
                        // when Products is empty.
                        result = Products.FirstOrDefault()?.CFOP;
                        for (int i = 1; i < NFeXmlFields.ArrayCFOPSKF.Length; i++)
                        {
                            string[] arrayFileTXT = NFeXmlFields.ArrayCFOPSKF[i].Split(new char[] { '|' });
                            if (result == arrayFileTXT[0])
                            {
                                result = arrayFileTXT[1];
                                break;
                            }
                        }
                        break;
                    // Same lookup as SKFCFOP, but keyed on val; without a match, val is returned.
                    case "SKFCFOP2":
                        for (int i = 1; i < NFeXmlFields.ArrayCFOPSKF.Length; i++)
                        {
                            string[] arrayFileTXT = NFeXmlFields.ArrayCFOPSKF[i].Split(new char[] { '|' });
                            if (val == arrayFileTXT[0])
                            {
                                result = arrayFileTXT[1];
                                break;
                            }
                        }
                        break;
                    // Same as SKFCFOP, but against the ArrayCFOPNOPSKF table.
                    case "SKFCFOPFORMAT":
                        result = Products.FirstOrDefault()?.CFOP;
                        for (int i = 1; i < NFeXmlFields.ArrayCFOPNOPSKF.Length; i++)
                        {
                            string[] arrayFileTXT = NFeXmlFields.ArrayCFOPNOPSKF[i].Split(new char[] { '|' });
                            if (result == arrayFileTXT[0])
                            {
                                result = arrayFileTXT[1];
                                break;
                            }
                        }
                        break;
                    // Table lookup on ArrayCFOPNOPSKF keyed on val; without a match, val is
                    // returned.
                    case "SKFCFOPFORMAT2":
                        for (int i = 1; i < NFeXmlFields.ArrayCFOPNOPSKF.Length; i++)
                        {
                            string[] arrayFileTXT = NFeXmlFields.ArrayCFOPNOPSKF[i].Split(new char[] { '|' });
                            if (val == arrayFileTXT[0])
                            {
                                result = arrayFileTXT[1];
                                break;
                            }
                        }
                        break;
                    // Table lookup on ArrayCodeSKF keyed on val, from row 1; without a match, val
                    // is returned.
                    case "SKFCODE":
                        for (int i = 1; i < NFeXmlFields.ArrayCodeSKF.Length; i++)
                        {
                            string[] arrayFileTXT = NFeXmlFields.ArrayCodeSKF[i].Split(new char[] { '|' });
                            if (val == arrayFileTXT[0])
                            {
                                result = arrayFileTXT[1];
                                break;
                            }
                        }
                        break;
                    // CNPJ/CPF
                    case "CNPJCPF":

                        // 14 digits are masked as a CNPJ ("12345678000199" gives
                        // "12.345.678/0001-99"), 11 digits as a CPF; any other length is returned
                        // as is.
                        if (val.Length == 14)
                        {
                            MaskedTextProvider mask = new MaskedTextProvider("00\\.000\\.000/0000-00");
                            mask.Set(val);
                            result = mask.ToDisplayString();
                        }

                        else if (val.Length == 11)
                        {
                            MaskedTextProvider mask = new MaskedTextProvider("000\\.000\\.000-00");
                            mask.Set(val);
                            result = mask.ToDisplayString();
                        }
                        break;
                    //Data
                    case "DATASKF":

                        // Only the first 10 characters count (the date part of
                        // "YYYY-MM-DDThh:mm..."). TryParse uses the current culture and serves
                        // only as a check.
                        DateTime dt = DateTime.MinValue;
                        int lenght = 10;

                        if (val.Length < 10)
                        {
                            lenght = val.Length;
                        }

                        if (DateTime.TryParse(val.Substring(0, lenght), out dt))
                        {
                            String[] stringfDt = val.Substring(0, lenght).Split(new char[] { '-', '/' });
                            // Reverses the three parts: "YYYY-MM-DD" gives "DDMMYYYY", while
                            // "DD/MM/YYYY" would give "YYYYMMDD". Fewer than three parts throws,
                            // and the catch returns val.
                            result = stringfDt[2] + stringfDt[1] + stringfDt[0];
                        }
                        else
                        {
                            return result;
                        }
                        break;
                    // DATA checks the first 10 characters as a date and returns them unchanged,
                    // dropping any time part.
                    case "DATA":

                       DateTime dt2 = DateTime.MinValue;
                       int lenght2 = 10;

                        if (val.Length < 10)
                        {
                            lenght2 = val.Length;
                        }

                        if (DateTime.TryParse(val.Substring(0, lenght2), out dt2))
                        {
                            result = val.Substring(0, lenght2);
                        }
                        else
                        {
                            return result;
                        }
                        break;
                    // Ignores val and formats today's date in the current culture's short date
                    // pattern, then passes it through EnsureNumericOnly.
                    case "DATAREPORT":

                            DateTime nowData = DateTime.Now;

                        result = Utility.EnsureNumericOnly(nowData.ToShortDateString());
                        
                        break;
                    // Quantidade do produto
                    case "QTD":
                        // Keeps only the text before the first '.', without rounding: "12.5000"
                        // gives "12".
                        result = val.Substring(0, val.Length).Split('.')[0] as string;
                        break;
                    //valores monetários
                    case "REAL":

                        // The digit count before the first '.' is taken before the separators are
                        // removed, then a comma is put back at that position. For example,
                        // "1234.50" gives _pos 4 and "123450", so the result is "R$ 1234,50". A
                        // value with no separator, such as "150", is converted to a decimal,
                        // giving "R$ 150".
                        bool isPoint = val.Contains('.');
                        bool isComma = val.Contains(',');

                        StringBuilder newVal = new StringBuilder(val);

                        int _pos = newVal.ToString().Split('.')[0].Length;
                        newVal.Replace(",", "");
                        newVal.Replace(".", "");

                        string num = newVal.ToString();
                        result = "R$ " + (isPoint || isComma ? num.Insert(_pos, ".").ToString(CultureInfo.InvariantCulture).Replace('.', ',') : Convert.ToDecimal(num, CultureInfo.InvariantCulture).ToString());

                        break;
                    // Número do item
                    case "NITEM":
                        // Ignores val and returns how many entries Products holds.
                        result = Products.Count.ToString();
                        break;
                    //Decimal  
                    case "DECIMAL":
                        // Parses with en-US rules (dot as decimal separator) and prints in the
                        // current culture. Input that cannot be parsed leaves 0, so the result is
                        // "0".
                        decimal resultrenamed;

                        decimal.TryParse(val,
                            NumberStyles.Any,
                            CultureInfo.CreateSpecificCulture("en-US"),
                            out resultrenamed);

                        result = resultrenamed.ToString();
                        break;
                    // Preco
                    case "PRECO":
                        // Truncates rather than rounds: "123.4567890000" is cut to "123.456789"
                        // and gives "123,45". Input shorter than 10 characters, or without two
                        // digits after the dot, throws, and the catch returns val.
                        int position = 10;
                        var first = val.Substring(0, position).Split('.');
                        result = first[0] + "," + first[1].Substring(0, 2);
                        break;

                    case "ALIQ":
                        // Dots become spaces before Utility.TrimAndEnsureMaximumLength is applied
                        // with a limit of 2.
                        result = Utility.TrimAndEnsureMaximumLength(val.Replace(".", " "), 2);
                        break;

                        //Entrada/Saida
                    case "ENTRADA/SAIDA":
                        // Maps "0" to "E" and "1" to "S"; any other value passes through.
                        if (val == "0") result = "E";
                        if (val == "1") result = "S";
                        break;
                        //CALNORAShipment
                    case "SKFSHIPMENT":
                        // Ignores val and builds "ship_nf_{nNF}-serie-{serie}-dataEmi-{DDMMYYYY}"
                        // from the document. dhEmi is preferred and dEmi used when it is absent. A
                        // missing nNF or serie node throws, and the catch returns val.
                        XmlNode nDataEmi = Xml.SelectSingleNode("//nfe:dhEmi", ns);

                        XmlNode nDataEmi2 = Xml.SelectSingleNode("//nfe:dEmi", ns);

                        XmlNode nNFNode = Xml.SelectSingleNode("//nfe:nNF", ns);

                        XmlNode nnSerieNode = Xml.SelectSingleNode("//nfe:serie", ns);

                        string nDataEmiString = string.Empty;

                        if (nDataEmi != null)
                        {
                            nDataEmiString = nDataEmi.InnerText;
                        }
                        else 
                        {
                            nDataEmiString = nDataEmi2.InnerText;
                        }

                        string nNFVal = nNFNode.InnerText;
                        string serieVal = nnSerieNode.InnerText;
                        string diaMesAno = string.Empty;


                        DateTime dt3 = DateTime.MinValue;
                        int lenght3 = 10;

                        if (nDataEmiString.Length < 10)
                        {
                            lenght3 = nDataEmiString.Length;
                        }

                        if (DateTime.TryParse(nDataEmiString.Substring(0, lenght3), out dt3))
                        {
                            // Splits the full date-time string, so the third part begins with the
                            // day: "YYYY-MM-DDThh:mm:ss-03:00" yields "DDThh:mm:ss", whose first
                            // two characters are the day.
                            String[] stringfDt = nDataEmiString.Split(new char[] { '-', '/' });
                            diaMesAno = (stringfDt[2].Substring(0, 2)) + stringfDt[1] + stringfDt[0];
                        }
                        // If the date does not parse, the dataEmi part stays empty.
                        result = "ship_nf_" + nNFVal + "-serie-" + serieVal + "-dataEmi-" + diaMesAno;
                        break;
                        //Modo frete Seg/CALNORA ST PIS
                    case "SKFSTP":

                        // This is an exact string test: only null or "0.00" give "03", so "0" or
                        // "0.0" give "00".
                        if (val == "0.00" || val == null)
                        {
                            result = "03";
                        }

                        if (val != "0.00" && val != null)
                        {
                            result = "00";
                        }
                        break;
                    //Substitua Tributária
                    case "SKFICMSST":
                        // Only null or empty input is replaced by "0"; other values pass through.
                        if (string.IsNullOrEmpty(val))
                        {
                            result = "0";
                        }
                        break;

                    //Substitua Tributária
                    case "SKFICMSSTALIQ":
                        // Only empty input is changed, to "0" cut to one character; anything else
                        // passes through.
                        if (string.IsNullOrEmpty(val))
                        {
                            val = "0";
                            result = Utility.TrimAndEnsureMaximumLength(val, 1);
                        }
                        break;

                    //Valor total da fatura
                    case "VTOTALFAT":
                        // Ignores val and sums vProd, vICMS and vIPI found under total. For
                        // example, 100.00 + 18.00 + 5.00 gives "123.00" in the current culture's
                        // format.
                        var   nodevProd      = Xml.SelectSingleNode("//nfe:total//nfe:vProd", ns);
                        var   nodeICMS       = Xml.SelectSingleNode("//nfe:total//nfe:vICMS", ns);
                        var   nodeIPI        = Xml.SelectSingleNode("//nfe:total//nfe:vIPI", ns);

                        decimal valTotal,
                                valIpi,
                                valProduto,
                                valICMS ,
                                total = 0;

                        // A missing node counts as 0, and TryParse also leaves 0 for text it
                        // cannot parse.
                        if (nodevProd == null)
                        {
                            valTotal = 0;
                        }
                        else
                        {
                            decimal.TryParse(nodevProd.InnerText, NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-US"), out valTotal);
                        }

                        if (nodeICMS == null)
                        {
                            valICMS = 0;
                        }
                        else
                        {
                            decimal.TryParse(nodeICMS.InnerText, NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-US"), out valICMS);
                        }

                        if (nodeIPI == null)
                        {
                            valIpi = 0;
                        }
                        else
                        {
                            decimal.TryParse(nodeIPI.InnerText, NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-US"), out valIpi);
                        }

                       total = (valTotal + valICMS + valIpi);

                       result = total.ToString();
                        break;
                    default:
                        // The format string is used as a composite format: "{0} un" with "5" gives
                        // "5 un". Bad braces throw FormatException, and the catch returns val.
                        result = string.Format(format, val);
                        break;


                }

                return result;
            }
            catch (Exception ex)
            {
            }

            // Reached only after an exception was caught above.
            return val;
        }
        /// <summary>
        /// Uses the ns property, not a parameter, so ns must be set first. status is written only
        /// when a CFOP is missing.
        /// </summary>
        public List<IItensSearchingFor> getItens(System.Xml.XmlDocument xmlDoc, out string status)
        {
            status = string.Empty;
            bool inequivocal = true;
            int k = 1, m = 0;
            List<IItensSearchingFor> itens_list = new List<IItensSearchingFor>();
            List<int> products_id_list = IdItem(xmlDoc, ns);
            if (!products_id_list.Any())
            {
                return itens_list;
            }

            // Probes the nItem numbers through the nfe namespace until one is not found. With ids
            // [1,2,3], the first pass finds 1, 2 and 3 and sets m to 3. On the second pass k is 4,
            // which exceeds the count, so k becomes 5; no det has nItem 5, and the loop stops. If
            // the first id is not found with the namespace, m stays 0 and an empty list is
            // returned.
            while (inequivocal)
            {
                for (int j = 0; j < products_id_list.Count; j++)
                {
                    if (products_id_list.Count < k)
                    {
                        k++;
                    }
                    else
                    {
                        k = products_id_list[j];
                    }
                    var productSearch = string.Format("//nfe:det[@nItem='{0}']", k);
                    if (xmlDoc.SelectSingleNode(productSearch, ns) == null)
                    {
                        j = products_id_list.Count;
                        inequivocal = false;
                    }
                    else
                    {
                        k++;
                        m = products_id_list.Count;
                    }
                }
            }
            // Reads each item's prod/CFOP in document order. The first item without one returns
            // null instead of a partial list, with the reason appended to status.
            for (int i = 0; i < m; i++)
            {
                ItensCustom itens = new ItensCustom();
                string itensSearch = string.Format("//nfe:det[@nItem='{0}']", products_id_list[i]);
                XmlNode itensNode = xmlDoc.SelectSingleNode(itensSearch + "//nfe:prod//nfe:CFOP", ns);
                if (itensNode == null)
                {
                    status = status + "Código fiscal inválido; ";
                    return null;
                }
                else itens.CFOP = itensNode.InnerText;
                itens_list.Add(itens);
            }
            // Records the count only when every item had a CFOP.
            NumberOfProducts = m;
            return itens_list;
        }
        public List<IItensSearchingFor> getDup(System.Xml.XmlDocument xmlDoc)
        {
            List<IItensSearchingFor> itens_list = new List<IItensSearchingFor>();


            // Matches dup elements by tag name anywhere in the document, regardless of namespace.
            XmlNodeList dupNodes =
                xmlDoc.GetElementsByTagName("dup");

            // Every dup adds one entry, even when some of its children are absent; an absent child
            // leaves that property unassigned, while an empty one stores "".
            foreach (XmlNode node in dupNodes)
            {
                ItensCustom itens = new ItensCustom();

                XmlElement nDupElement = ((XmlElement)node["nDup"]);
                if (nDupElement != null)
                {
                    string val = nDupElement.InnerText;

                    if (string.IsNullOrEmpty(val))
                    {
                        itens.NDup = "";
                    }
                    else
                    {
                        itens.NDup = val;
                    }
                }

                XmlElement dVencElement = ((XmlElement)node["dVenc"]);
                if (dVencElement != null)
                {
                    string val = dVencElement.InnerText;

                    if (string.IsNullOrEmpty(val))
                    {
                        itens.DVenc = "";
                    }
                    else
                    {
                        itens.DVenc = val;
                    }
                }

                XmlElement vDupElement = ((XmlElement)node["vDup"]);
                if (vDupElement != null)
                {
                    string val = vDupElement.InnerText;

                    if (string.IsNullOrEmpty(val))
                    {
                        itens.VDup = "";
                    }
                    else
                    {
                        itens.VDup = val;
                    }
                }

                itens_list.Add(itens);
            }

            return itens_list;
        }

        public List<IItensSearchingFor> getPag(System.Xml.XmlDocument xmlDoc)
        {
            List<IItensSearchingFor> itens_list = new List<IItensSearchingFor>();
            // Prefers detPag entries; the pag elements are used only when no detPag exists.
            var pagNodes = xmlDoc.GetElementsByTagName("detPag");
            if (pagNodes.Count == 0)
            {
                pagNodes = xmlDoc.GetElementsByTagName("pag");
            }
            foreach (XmlNode node in pagNodes)
            {
                ItensCustom itens = new ItensCustom();

                XmlElement tPagElement = ((XmlElement)node["tPag"]);
                if (tPagElement != null)
                {
                    string val = tPagElement.InnerText;

                    if (string.IsNullOrEmpty(val))
                    {
                        itens.TPag = "";
                    }
                    else
                    {
                        itens.TPag = val;
                    }
                }

                XmlElement vPagElement = ((XmlElement)node["vPag"]);
                if (vPagElement != null)
                {
                    string val = vPagElement.InnerText;

                    if (string.IsNullOrEmpty(val))
                    {
                        itens.VPag = "";
                    }
                    else
                    {
                        itens.VPag = val;
                    }
               }

                XmlElement indPagElement = ((XmlElement)node["indPag"]);
                if (indPagElement != null)
                {
                    string val = indPagElement.InnerText;

                    if (string.IsNullOrEmpty(val))
                    {
                        itens.IndPag = "";
                    }
                    else
                    {
                        itens.IndPag = val;
                    }
                }

                // Card details are read only when a card element is present, and each missing
                // field becomes an empty string.
                XmlElement cardElement = ((XmlElement)node["card"]);
                if (cardElement != null)
                {
                    itens.TpIntegra = cardElement["tpIntegra"]?.InnerText ?? string.Empty;
                    itens.CnpjCard = cardElement["CNPJ"]?.InnerText ?? string.Empty;
                    itens.TBand = cardElement["tBand"]?.InnerText ?? string.Empty;
                    itens.CAut = cardElement["cAut"]?.InnerText ?? string.Empty;
                }

                itens_list.Add(itens);
            }

            return itens_list;
        }
        /// <summary>
        /// Carrega uma lista com os valores de item de cada produto da NF-e.
        /// </summary>
        /// <param name="docxmlDoc">Xml Document.</param>
        public static List<int> IdItem(System.Xml.XmlDocument docxmlDoc, System.Xml.XmlNamespaceManager ns)
        {
            // Carrega os elementos com tag det
            List<int> itemNumber_list = new List<int>();
            // Collects the nItem of every det element by tag name, in document order. A det
            // without nItem, or with a non-numeric one, makes this method throw.
            System.Xml.XmlNodeList detNodes = docxmlDoc.GetElementsByTagName("det");
            for (int i = 0; i < detNodes.Count; i++)
            {
                string itemNumber = detNodes[i].Attributes["nItem"].Value;
                // Adiciona na lista
                itemNumber_list.Add(Convert.ToInt32(itemNumber));
            }
            return itemNumber_list;
        }
    }
}
