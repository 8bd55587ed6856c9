/*
 * Reads single values out of an XML document whose elements are addressed through the "nfe"
 * namespace prefix, so the caller's XmlNamespaceManager must bind that prefix. GetFieldValue
 * handles item-level fields: it turns a '>'-separated path into a descendant XPath under one det
 * element, then either returns the matched text or, when a format name is given, works out a
 * derived amount, rate or code. The SKFSHIPMENT format reads document-wide header elements
 * instead. GetFieldDupValue and GetFieldPagValue take the Nth dup or pag element and return one
 * named child. None of the methods read or write the instance fields, so every call depends only
 * on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;

namespace XMLReport {
    /// <summary>
    /// Implements IItensSearchingFor. Because the lookup methods keep no per-call state in the
    /// instance, one object can serve repeated calls over different documents.
    /// </summary>
    public class ItensCustom : IItensSearchingFor {
        /// <summary>
        /// String holders exposed through the properties below; no method in this class sets or
        /// reads them.
        /// </summary>
        private string nDup;
        private string dVenc;
        private string vDup;

        private string tPag;
        private string vPag;
        private string indPag;
        private string tpIntegra;
        private string cnpjCard;
        private string tBand;
        private string cAut;
        private string vTroco;

        public string NDup {
            get { return nDup; }
            set { nDup = value; }
        }
        public string DVenc {
            get { return dVenc; }
            set { dVenc = value; }
        }

        public string VDup {
            get { return vDup; }
            set { vDup = value; }
        }

        public string TPag {
            get { return tPag; }
            set { tPag = value; }
        }

        public string VPag {
            get { return vPag; }
            set { vPag = value; }
        }

        public string IndPag {
            get { return indPag; }
            set { indPag = value; }
        }

        public string TpIntegra {
            get { return tpIntegra; }
            set { tpIntegra = value; }
        }

        public string CnpjCard {
            get { return cnpjCard; }
            set { cnpjCard = value; }
        }

        public string TBand {
            get { return tBand; }
            set { tBand = value; }
        }

        public string CAut {
            get { return cAut; }
            set { cAut = value; }
        }

        public string VTroco {
            get { return vTroco; }
            set { vTroco = value; }
        }

        /// <summary>
        /// Auto-property; not used by the lookup methods here.
        /// </summary>
        public string CFOP {
            get;
            set;
        }

        /// <summary>
        /// path names elements joined by '&gt;' and prodNum is a 1-based position into the item
        /// list. The result is the InnerText of the first match inside that item, a computed string
        /// when format names a known rule, or string.Empty.
        /// </summary>
        public string GetFieldValue(string path, int prodNum, ref System.Xml.XmlNamespaceManager ns, ref System.Xml.XmlDocument xml, string format = "") {
            ItensCustom iCustom = new ItensCustom();
            XMLCustom validCustom = new XMLCustom();

            // The item ids are rebuilt on every call. prodNum - 1 indexes this list, so prodNum 0
            // or a value above its count makes the List indexer throw ArgumentOutOfRangeException.
            List<int> idList = XMLCustom.IdItem(xml, ns);

            // The "nItem" path returns the requested position itself, not the nItem attribute
            // stored in the document.
            if (path == "nItem")
                return prodNum.ToString();

            string xpath;
            // The position is mapped to the stored id. For example, with ids [10, 20, 30] and
            // prodNum 2 this gives "//nfe:det[@nItem='20']".
            xpath = string.Format("//nfe:det[@nItem='{0}']", idList[prodNum - 1]);

            // Each segment becomes a descendant step, so intermediate elements need not be direct
            // children. For example, "dest>CNPJCPF" becomes "//nfe:dest//nfe:CNPJ" and marks the
            // path for the CPF fallback.
            string[] fieldports = path.Split('>');
            string pathDest = string.Empty;
            bool isCpfCnpj = false;
            foreach (string s in fieldports) {
                string field = s;

                if (field == "CNPJCPF") {
                    field = "CNPJ";
                    isCpfCnpj = true;
                }

                pathDest += string.Format("//nfe:{0}", field);
            }

            XmlNode node = xml.SelectSingleNode(xpath + pathDest, ns);
            // When no CNPJ was found, the same path is retried with every CNPJ step swapped for
            // CPF, so one path serves either identifier.
            if (node == null && isCpfCnpj) {
                node = xml.SelectSingleNode(xpath + pathDest.Replace("//nfe:CNPJ", "//nfe:CPF"), ns);
            }

            // A missing node only ends the call when no format is given. With a format, execution
            // goes on with an empty fieldValue so computed rules still run.
            if (node == null && string.IsNullOrEmpty(format))
                return string.Empty;

            string fieldValue = string.Empty;
            if (node != null) {
                fieldValue = node.InnerText;
            }
            // Each named format below returns directly. Any other non-empty format falls through
            // to XMLCustom.FormatField.
            if (!string.IsNullOrEmpty(format)) {
                if (format == "SKFVALCONTABIL") {
                    Decimal vProd = new Decimal();
                    // Amounts are parsed with en-US rules, so '.' is the decimal separator. A
                    // failed parse, including the empty fieldValue of a missing node, leaves vProd
                    // at 0.
                    Decimal.TryParse(fieldValue, NumberStyles.Any, new CultureInfo("en-US"), out vProd);

                    // These lookups are scoped to this item's det element. An absent IPI or
                    // ICMS-ST node counts as 0.
                    XmlNode nodeIpi = xml.SelectSingleNode(xpath + "//nfe:imposto//nfe:IPI//nfe:vIPI", ns);
                    XmlNode nodeSt = xml.SelectSingleNode(xpath + "//nfe:imposto//nfe:ICMS//nfe:vICMSST", ns);;
                    Decimal vIpi = new Decimal();
                    if (nodeIpi == null)
                        vIpi = 0;
                    else
                        Decimal.TryParse(nodeIpi.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vIpi);

                    Decimal vSt = new Decimal();
                    if (nodeSt == null)
                        vSt = 0;
                    else
                        Decimal.TryParse(nodeSt.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vSt);
                    
                    // Decimal addition keeps the scale. For example, 100.00 + 10.00 + 5.50 gives
                    // 115.50, and replacing '.' turns the text into "115,50".
                    fieldValue = ((vProd) + (vIpi) + (vSt)).ToString().Replace('.', ',');
                    
                    return fieldValue;
                } else if (format == "SKFVALCONTABIL2") {
                    Decimal vProd = new Decimal();
                    Decimal.TryParse(fieldValue, NumberStyles.Any, new CultureInfo("en-US"), out vProd);

                    XmlNode nodeIpi = xml.SelectSingleNode(xpath + "//nfe:imposto//nfe:IPI//nfe:vIPI", ns);
                    XmlNode nodeSt = xml.SelectSingleNode(xpath + "//nfe:imposto//nfe:ICMS//nfe:vICMSST", ns);
                    XmlNode vOutro = xml.SelectSingleNode(xpath + "//nfe:prod//nfe:vOutro", ns);

                    Decimal vIpi = new Decimal();
                    if (nodeIpi == null)
                        vIpi = 0;
                    else
                        Decimal.TryParse(nodeIpi.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vIpi);

                    Decimal vSt = new Decimal();
                    if (nodeSt == null)
                        vSt = 0;
                    else
                        Decimal.TryParse(nodeSt.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vSt);

                    Decimal voutro = new Decimal();
                    if (vOutro == null)
                        voutro = 0;
                    else
                        Decimal.TryParse(vOutro.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out voutro);

                    fieldValue = ((vProd) + (vIpi) + (vSt) + (voutro)).ToString().Replace('.', ',');

                    return fieldValue;
                }
                else if (format == "SKFSHIPMENT") {
                    // The shipment key comes from the document header, not from the selected item.
                    // dhEmi is preferred and dEmi is the fallback; one of them, nNF and serie must
                    // all exist, or reading InnerText throws NullReferenceException.
                    XmlNode nodeDataHoraEmi = xml.SelectSingleNode("//nfe:dhEmi", ns);
                    XmlNode nodeDataEmi = xml.SelectSingleNode("//nfe:dEmi", ns);
                    XmlNode nodeNumeroNF = xml.SelectSingleNode("//nfe:nNF", ns);
                    XmlNode nodeSerie = xml.SelectSingleNode("//nfe:serie", ns);

                    string textoDataHoraEmi = string.Empty;
                    if (nodeDataHoraEmi != null) {
                        textoDataHoraEmi = nodeDataHoraEmi.InnerText;
                    }
                    else {
                        textoDataHoraEmi = nodeDataEmi.InnerText;
                    }

                    string numeroNF = nodeNumeroNF.InnerText;
                    string serie = nodeSerie.InnerText;
                    string dataEmiFormatada = string.Empty;
                    DateTime dataEmi = DateTime.MinValue;

                    // At most the first 10 characters are parsed. Shorter text is taken whole so
                    // that Substring does not throw.
                    int lenReal = 10;
                    if (textoDataHoraEmi.Length < 10)
                    {
                        lenReal = textoDataHoraEmi.Length;
                    }
                    if(DateTime.TryParse(textoDataHoraEmi.Substring(0, lenReal), out dataEmi)) {
                        textoDataHoraEmi.Substring(0, lenReal);

                        // The full text is split on '-' or '/' and reordered as day, month, year,
                        // which assumes a year-month-day input. "YYYY-MM-DDThh:mm:ss-03:00" splits
                        // into [YYYY, MM, DDThh:mm:ss, 03:00], and the result is "DDMMYYYY".
                        string[] dataEmiSplit = textoDataHoraEmi.Split(new char[] { '-', '/' });
                        dataEmiFormatada = dataEmiSplit[2].Substring(0, 2) + dataEmiSplit[1] + dataEmiSplit[0];
                    }

                    // The result has the shape "ship_nf_<nNF>-serie-<serie>-dataEmi-<DDMMYYYY>".
                    // The date part stays empty when the date prefix did not parse.
                    fieldValue = "ship_nf_" + numeroNF + "-serie-" + serie + "-dataEmi-" + dataEmiFormatada;

                    return fieldValue;
                } else if (format == "SKFSTC") {
                    XmlNode nodeICMSST = xml.SelectSingleNode(xpath + "//nfe:imposto//nfe:ICMS//nfe:vICMSST", ns);
                    XmlNode nodeICMS = xml.SelectSingleNode(xpath + "//nfe:imposto//nfe:ICMS//nfe:vICMS", ns);

                    string icmsst = string.Empty;
                    string icms = string.Empty;
                    Decimal vIcmsSt = 0;
                    Decimal vIcms = 0;
                    if (nodeICMSST != null)
                        Decimal.TryParse(nodeICMSST.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vIcmsSt);
                    if (nodeICMS != null)
                        Decimal.TryParse(nodeICMS.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vIcms);

                    // "0,00" is used only as a marker for a zero amount. A non-zero amount leaves
                    // the string empty, and the checks below compare against the marker.
                    if (vIcmsSt == 0) {
                        icmsst = "0,00";
                    }
                    if (vIcms == 0) {
                        icms = "0,00";
                    }
                    if (icms == "0,00" && icmsst == "0,00") {
                        fieldValue = "41";
                    }
                    if (icms != "0,00" && icmsst == "0,00") {
                        fieldValue = "00";
                    }
                    // This check runs last, so a non-zero vICMSST gives "10" whatever vICMS holds.
                    if (icmsst != "0,00") {
                        fieldValue = "10";
                    }
                    return fieldValue;
                } else if (format == "SKFALIQPIS") {
                    // The item's NCM element must exist, or InnerText throws. The code "00" takes
                    // the lower rate at once.
                    string ncm = xml.SelectSingleNode(xpath + "//nfe:prod//nfe:NCM", ns).InnerText;
                    if (ncm == "00") {
                        fieldValue = "1,65";
                        return fieldValue;
                    }
                    if (ncm != null) {
                        // A code matches by a 4-character prefix, an exact 8-character value, a
                        // StartsWith prefix, or a 6-character prefix. For example, "87089990"
                        // matches "8708" and yields "2,3". A code that is not matched early needs
                        // at least six characters, or Substring throws.
                        if (ncm.Substring(0, 4) == "4009" || ncm.Substring(0, 4) == "6813" || ncm.Substring(0, 4) == "8431" ||
                        ncm.Substring(0, 4) == "8511" || ncm.Substring(0, 4) == "8707" || ncm.Substring(0, 4) == "8708" ||
                        ncm == "40161010" || ncm == "40169990" || ncm == "70071100" || ncm == "70072100" || ncm == "70091000" ||
                        ncm == "73201000" || ncm == "83012000" || ncm == "83023000" || ncm == "84073390" || ncm == "84073490" ||
                        ncm == "84089090" || ncm == "84122110" || ncm == "84122190" || ncm == "84123110" || ncm == "84136019" ||
                        ncm == "84139100" || ncm == "84148019" || ncm == "84148021" || ncm == "84148022" || ncm == "84149039" ||
                        ncm == "84212300" || ncm == "84213100" || ncm == "84314100" || ncm == "84314200" || ncm == "84329000" ||
                        ncm == "84339090" || ncm == "84811000" || ncm == "84812090" || ncm == "84818092" || ncm == "84818099" ||
                        ncm == "84832000" || ncm == "85011019" || ncm == "85071000" || ncm == "85123000" || ncm == "85129000" ||
                        ncm == "85365090" || ncm == "85443000" || ncm == "90292010" || ncm == "90299010" || ncm == "90303921" ||
                        ncm == "90318040" || ncm == "91040000" || ncm == "94012000" || ncm.StartsWith("8483601") ||
                        ncm.StartsWith("90328922") || ncm.Substring(0, 6) == "840820" || ncm.Substring(0, 6) == "840991" ||
                        ncm.Substring(0, 6) == "840999" || ncm.Substring(0, 6) == "841330" || ncm.Substring(0, 6) == "841520" ||
                        ncm.Substring(0, 6) == "848330" || ncm.Substring(0, 6) == "848340" || ncm.Substring(0, 6) == "848350" ||
                        ncm.Substring(0, 6) == "850520" || ncm.Substring(0, 6) == "851220" || ncm.Substring(0, 6) == "851240" ||
                        ncm.Substring(0, 6) == "848310" || ncm.Substring(0, 6) == "853910" || ncm.Substring(0, 6) == "870600") {
                            fieldValue = "2,3";
                        }
                        else {
                            fieldValue = "1,65";
                        }
                    }
                    else {
                        fieldValue = "2,3";
                    }
                    return fieldValue;

                } else if (format == "SKFALIQCOFINS") {
                    // Same NCM handling as SKFALIQPIS, but it returns "10,8" for listed codes and
                    // "7,60" otherwise. This code list appears four times in this method, so an
                    // edit must be repeated in every copy.
                    string ncm = xml.SelectSingleNode(xpath + "//nfe:prod//nfe:NCM", ns).InnerText;
                    if (ncm == "00") {
                        fieldValue = "7,60";
                        return fieldValue;
                    }
                    if (ncm != null) {
                        if (ncm.Substring(0, 4) == "4009" || ncm.Substring(0, 4) == "6813" || ncm.Substring(0, 4) == "8431" ||
                        ncm.Substring(0, 4) == "8511" || ncm.Substring(0, 4) == "8707" || ncm.Substring(0, 4) == "8708" ||
                        ncm == "40161010" || ncm == "40169990" || ncm == "70071100" || ncm == "70072100" || ncm == "70091000" ||
                        ncm == "73201000" || ncm == "83012000" || ncm == "83023000" || ncm == "84073390" || ncm == "84073490" ||
                        ncm == "84089090" || ncm == "84122110" || ncm == "84122190" || ncm == "84123110" || ncm == "84136019" ||
                        ncm == "84139100" || ncm == "84148019" || ncm == "84148021" || ncm == "84148022" || ncm == "84149039" ||
                        ncm == "84212300" || ncm == "84213100" || ncm == "84314100" || ncm == "84314200" || ncm == "84329000" ||
                        ncm == "84339090" || ncm == "84811000" || ncm == "84812090" || ncm == "84818092" || ncm == "84818099" ||
                        ncm == "84832000" || ncm == "85011019" || ncm == "85071000" || ncm == "85123000" || ncm == "85129000" ||
                        ncm == "85365090" || ncm == "85443000" || ncm == "90292010" || ncm == "90299010" || ncm == "90303921" ||
                        ncm == "90318040" || ncm == "91040000" || ncm == "94012000" || ncm.StartsWith("8483601") ||
                        ncm.StartsWith("90328922") || ncm.Substring(0, 6) == "840820" || ncm.Substring(0, 6) == "840991" ||
                        ncm.Substring(0, 6) == "840999" || ncm.Substring(0, 6) == "841330" || ncm.Substring(0, 6) == "841520" ||
                        ncm.Substring(0, 6) == "848330" || ncm.Substring(0, 6) == "848340" || ncm.Substring(0, 6) == "848350" ||
                        ncm.Substring(0, 6) == "850520" || ncm.Substring(0, 6) == "851220" || ncm.Substring(0, 6) == "851240" ||
                        ncm.Substring(0, 6) == "848310" || ncm.Substring(0, 6) == "853910" || ncm.Substring(0, 6) == "870600") {
                            fieldValue = "10,8";
                        }
                        else {
                            fieldValue = "7,60";
                        }
                    }
                    else {
                        fieldValue = "10,8";
                    }
                    return fieldValue;

                }
                else if (format == "IMPOSTOPIS") {
                    double impostopis = 0;
                    XmlNode nodeNcm = xml.SelectSingleNode(xpath + "//nfe:prod//nfe:NCM", ns);
                    XmlNode nodeVProd = xml.SelectSingleNode(xpath + "//nfe:prod//nfe:vProd", ns);
                    Decimal vProd = new Decimal();
                    if (nodeVProd == null)
                        vProd = 0;
                    else
                        Decimal.TryParse(nodeVProd.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vProd);
                    string ncm = nodeNcm.InnerText;
                    // For NCM "00" the default rate of 1,65 is applied to vProd.
                    if (ncm == "00") {
                        impostopis = (1.65 * Convert.ToDouble(vProd)) / 100;
                        fieldValue = impostopis.ToString().Replace(".", ",");
                        return fieldValue;
                    }
                    // Same NCM list and preconditions as SKFALIQPIS; listed codes use 2.3 percent
                    // and all others 1.65.
                    if (ncm != null) {
                        if (ncm.Substring(0, 4) == "4009" || ncm.Substring(0, 4) == "6813" || ncm.Substring(0, 4) == "8431" ||
                        ncm.Substring(0, 4) == "8511" || ncm.Substring(0, 4) == "8707" || ncm.Substring(0, 4) == "8708" ||
                        ncm == "40161010" || ncm == "40169990" || ncm == "70071100" || ncm == "70072100" || ncm == "70091000" ||
                        ncm == "73201000" || ncm == "83012000" || ncm == "83023000" || ncm == "84073390" || ncm == "84073490" ||
                        ncm == "84089090" || ncm == "84122110" || ncm == "84122190" || ncm == "84123110" || ncm == "84136019" ||
                        ncm == "84139100" || ncm == "84148019" || ncm == "84148021" || ncm == "84148022" || ncm == "84149039" ||
                        ncm == "84212300" || ncm == "84213100" || ncm == "84314100" || ncm == "84314200" || ncm == "84329000" ||
                        ncm == "84339090" || ncm == "84811000" || ncm == "84812090" || ncm == "84818092" || ncm == "84818099" ||
                        ncm == "84832000" || ncm == "85011019" || ncm == "85071000" || ncm == "85123000" || ncm == "85129000" ||
                        ncm == "85365090" || ncm == "85443000" || ncm == "90292010" || ncm == "90299010" || ncm == "90303921" ||
                        ncm == "90318040" || ncm == "91040000" || ncm == "94012000" || ncm.StartsWith("8483601") ||
                        ncm.StartsWith("90328922") || ncm.Substring(0, 6) == "840820" || ncm.Substring(0, 6) == "840991" ||
                        ncm.Substring(0, 6) == "840999" || ncm.Substring(0, 6) == "841330" || ncm.Substring(0, 6) == "841520" ||
                        ncm.Substring(0, 6) == "848330" || ncm.Substring(0, 6) == "848340" || ncm.Substring(0, 6) == "848350" ||
                        ncm.Substring(0, 6) == "850520" || ncm.Substring(0, 6) == "851220" || ncm.Substring(0, 6) == "851240" ||
                        ncm.Substring(0, 6) == "848310" || ncm.Substring(0, 6) == "853910" || ncm.Substring(0, 6) == "870600") {
                            impostopis = (2.3 * Convert.ToDouble(vProd)) / 100;
                            fieldValue = impostopis.ToString();
                            fieldValue = fieldValue.Replace(".", ",");
                        }
                        else {
                            impostopis = (1.65 * Convert.ToDouble(vProd)) / 100;
                            fieldValue = impostopis.ToString();
                            fieldValue = fieldValue.Replace(".", ",");
                        }
                    }
                    else {
                        impostopis = (2.3 * Convert.ToDouble(vProd)) / 100;
                        fieldValue = impostopis.ToString();
                        fieldValue = fieldValue.Replace(".", ",");
                    }
                    return fieldValue;

                }
                else if (format == "IMPOSTOCOFINS") {
                    // Mirrors IMPOSTOPIS with 10.8 percent for listed NCM codes and 7.6 percent
                    // otherwise. For example, vProd 1000 under the code "00" gives "76".
                    double impostocofins = 0;
                    XmlNode nodeNcm = xml.SelectSingleNode(xpath + "//nfe:prod//nfe:NCM", ns);
                    XmlNode nodeVProd = xml.SelectSingleNode(xpath + "//nfe:prod//nfe:vProd", ns);
                    Decimal vProd = new Decimal();
                    if (nodeVProd == null)
                        vProd = 0;
                    else
                        Decimal.TryParse(nodeVProd.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vProd);
                    string ncm = nodeNcm.InnerText;
                    if (ncm == "00") {
                        impostocofins = (7.6 * Convert.ToDouble(vProd)) / 100;
                        fieldValue = impostocofins.ToString().Replace(".", ",");
                        return fieldValue;
                    }
                    if (ncm != null) {
                        if (ncm.Substring(0, 4) == "4009" || ncm.Substring(0, 4) == "6813" || ncm.Substring(0, 4) == "8431" ||
                        ncm.Substring(0, 4) == "8511" || ncm.Substring(0, 4) == "8707" || ncm.Substring(0, 4) == "8708" ||
                        ncm == "40161010" || ncm == "40169990" || ncm == "70071100" || ncm == "70072100" || ncm == "70091000" ||
                        ncm == "73201000" || ncm == "83012000" || ncm == "83023000" || ncm == "84073390" || ncm == "84073490" ||
                        ncm == "84089090" || ncm == "84122110" || ncm == "84122190" || ncm == "84123110" || ncm == "84136019" ||
                        ncm == "84139100" || ncm == "84148019" || ncm == "84148021" || ncm == "84148022" || ncm == "84149039" ||
                        ncm == "84212300" || ncm == "84213100" || ncm == "84314100" || ncm == "84314200" || ncm == "84329000" ||
                        ncm == "84339090" || ncm == "84811000" || ncm == "84812090" || ncm == "84818092" || ncm == "84818099" ||
                        ncm == "84832000" || ncm == "85011019" || ncm == "85071000" || ncm == "85123000" || ncm == "85129000" ||
                        ncm == "85365090" || ncm == "85443000" || ncm == "90292010" || ncm == "90299010" || ncm == "90303921" ||
                        ncm == "90318040" || ncm == "91040000" || ncm == "94012000" || ncm.StartsWith("8483601") ||
                        ncm.StartsWith("90328922") || ncm.Substring(0, 6) == "840820" || ncm.Substring(0, 6) == "840991" ||
                        ncm.Substring(0, 6) == "840999" || ncm.Substring(0, 6) == "841330" || ncm.Substring(0, 6) == "841520" ||
                        ncm.Substring(0, 6) == "848330" || ncm.Substring(0, 6) == "848340" || ncm.Substring(0, 6) == "848350" ||
                        ncm.Substring(0, 6) == "850520" || ncm.Substring(0, 6) == "851220" || ncm.Substring(0, 6) == "851240" ||
                        ncm.Substring(0, 6) == "848310" || ncm.Substring(0, 6) == "853910" || ncm.Substring(0, 6) == "870600") {
                            impostocofins = (10.8 * Convert.ToDouble(vProd)) / 100;
                            fieldValue = impostocofins.ToString();
                            fieldValue = fieldValue.Replace(".", ",");
                        }
                        else {
                            impostocofins = (7.6 * Convert.ToDouble(vProd)) / 100;
                            fieldValue = impostocofins.ToString();
                            fieldValue = fieldValue.Replace(".", ",");
                        }
                    }
                    else {
                        impostocofins = (10.8 * Convert.ToDouble(vProd)) / 100;
                        fieldValue = impostocofins.ToString();
                        fieldValue = fieldValue.Replace(".", ",");
                    }
                    return fieldValue;
                }
                else {
                   // Any other format is handed to XMLCustom with the document attached, so that
                   // method can read beyond the single field value.
                   validCustom.Xml = xml;
                   fieldValue = validCustom.FormatField(format, fieldValue);
                }
            }


            return fieldValue;
        }

        /// <summary>
        /// Unlike GetFieldValue, prodNum here is a 0-based index into the document's dup elements,
        /// and ns is not used.
        /// </summary>
        public string GetFieldDupValue(string path, int prodNum, out bool isDucplicata, ref System.Xml.XmlNamespaceManager ns, ref System.Xml.XmlDocument xml, string format = "") {
            ItensCustom iCustom = new ItensCustom();
            string[] fieldports = path.Split('>');
            string path1 = string.Empty;

            foreach (string s in fieldports) {
                path1 += string.Format("//nfe:{0}", s);
            }

            isDucplicata = false;

            XmlNode node = null;
            string value = string.Empty;

            // The test is a case-sensitive substring match anywhere in the built path, so any
            // segment containing "dup" qualifies.
            if (path1.Contains("dup")) {
                var dirList = path1.Split('/');
                // GetElementsByTagName matches the element's qualified name, so only elements
                // named exactly "dup" are counted. An index past the end yields null instead of
                // throwing.
                node = xml.GetElementsByTagName("dup")[prodNum];

                // Splitting "//nfe:dup//nfe:nDup" on '/' gives ["", "", "nfe:dup", "",
                // "nfe:nDup"], so the last entry is the target field.
                var element = dirList.LastOrDefault();

                if (element != null) {
                    // The XmlNode string indexer returns the first direct child element with that
                    // name. Only the last path segment is used, so it must sit directly under dup.
                    XmlElement elementNode = node == null ? null : node[element.Replace("nfe:", "")];
                    if (elementNode != null)
                        value = elementNode.InnerText;
                }

                // The flag is set whenever the path mentions dup, even when no matching element or
                // child was found.
                isDucplicata = true;
            }

            // When node is null, value is still empty, so both returns give string.Empty.
            if (node == null && string.IsNullOrEmpty(format))
                return string.Empty;

            return value;
        }

        /// <summary>
        /// Same lookup as GetFieldDupValue over 0-based pag elements. For example,
        /// "pag&gt;detPag&gt;tPag" searches for tPag as a direct child of the selected pag element,
        /// and detPag is not consulted.
        /// </summary>
        public string GetFieldPagValue(string path, int prodNum, out bool isPagamento, ref System.Xml.XmlNamespaceManager ns, ref System.Xml.XmlDocument xml, string format = "") {
            ItensCustom iCustom = new ItensCustom();
            string[] fieldports = path.Split('>');
            string path1 = string.Empty;

            foreach (string s in fieldports) {
                path1 += string.Format("//nfe:{0}", s);
            }

            isPagamento = false;

            XmlNode node = null;
            string value = string.Empty;

            if (path1.Contains("pag")) {
                var dirList = path1.Split('/');
                // A prodNum beyond the number of pag elements yields null, and the method then
                // returns an empty value.
                node = xml.GetElementsByTagName("pag")[prodNum];

                var element = dirList.LastOrDefault();

                if (element != null) {
                    XmlElement elementNode = node == null ? null : node[element.Replace("nfe:", "")];
                    if (elementNode != null)
                        value = elementNode.InnerText;
                }

                // isPagamento is set whenever the path mentions pag, whether or not a value was
                // found.
                isPagamento = true;
            }

            if (node == null && string.IsNullOrEmpty(format))
                return string.Empty;

            return value;
        }



    }
}
