/*
 * Reads a CF-e (SAT) document into an XMLSat header plus a list of item records for reporting.
 * GetXmlCfe loads the text and binds the prefix infCFe to the empty namespace URI. It reads header
 * fields with descendant XPath; a missing required field sets status and returns null. It then
 * calls getItens, which walks every det element, re-queries each one by its nItem attribute and
 * formats prices. IdItem separately lists the nItem numbers of all det elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using XMLReport;

namespace CofreWinForm.DownloadCenter.XmlReportSat
{
    public class XMLSat : IXmlSearchingForSat
    {
        public string Numero { get; set; }
        public string Serie { get; set; }
        public string DataEmissao { get; set; }
        public string CNPJemit { get; set; }
        public string RzSocialEmit { get; set; }
        public string CNPJdest { get; set; }
        public string SubTot { get; set; }
        public string Discount { get; set; }
        public string Total { get; set; }
        public string ValuePaid { get; set; }
        public string Troco { get; set; }
        public string NatOper { get; set; }
        public string OptSimple { get; set; }
        /// <summary>
        /// Set from getItens; can be null when an item lacks a required field.
        /// </summary>
        public List<IItensSearchingFor> Products { get; set; }

        public static XMLSat GetXmlCfe(string xml, out string status)
        {
            status = "";

            var sat = new XMLSat();

            var xmlDoc = new XmlDocument();

            xmlDoc.LoadXml(xml);

            var ns = new XmlNamespaceManager(xmlDoc.NameTable);
            // With an empty URI, a name such as infCFe:nCFe matches elements that carry no
            // namespace.
            ns.AddNamespace("infCFe", "");

            var numCfe = xmlDoc.SelectSingleNode("//infCFe:nCFe", ns);
            if (numCfe == null)
            {
                status = "Número da CFe inválido";
                return null;
            }
            sat.Numero = numCfe.InnerXml;

            var serie = xmlDoc.SelectSingleNode("//infCFe:nserieSAT", ns);
            if (serie == null)
            {
                status = "Serie inválida";
                return null;
            }
            sat.Serie = serie.InnerXml;

            var dt = xmlDoc.SelectSingleNode("//infCFe:dEmi", ns);
            if (dt == null)
            {
                status = "Data de Emissão inválida";
                return null;
            }
            // dEmi is expected as eight digits yyyyMMdd and is rewritten as yyyy-MM-dd. Text
            // shorter than eight characters makes Substring throw.
            sat.DataEmissao = dt.InnerXml.Substring(0, 4) + "-" + dt.InnerXml.Substring(4, 2) + "-" + dt.InnerXml.Substring(6, 2);

            // The // under emit finds the CNPJ at any depth. A CPF is accepted when no CNPJ
            // exists.
            var cnpjEmit = xmlDoc.SelectSingleNode("//infCFe:emit//infCFe:CNPJ", ns);
            if (cnpjEmit == null)
            {
                cnpjEmit = xmlDoc.SelectSingleNode("//infCFe:emit//infCFe:CPF", ns);
                if (cnpjEmit == null)
                {
                    status = "CNPJ Emit inválido";
                    return null;
                }
            }
            sat.CNPJemit = cnpjEmit.InnerXml;

            var rzSocEm = xmlDoc.SelectSingleNode("//infCFe:emit//infCFe:xNome", ns);
            if (rzSocEm == null)
            {
                status = "Razão Social inválida";
                return null;
            }
            sat.RzSocialEmit = rzSocEm.InnerXml;

            // The buyer is optional: with neither CNPJ nor CPF the value ends up as an empty
            // string and the parse continues.
            var cnpjDest = xmlDoc.SelectSingleNode("//infCFe:dest//infCFe:CNPJ", ns);
            if (cnpjDest == null)
            {
                cnpjDest = xmlDoc.SelectSingleNode("//infCFe:dest//infCFe:CPF", ns);
                if (cnpjDest == null)
                    sat.CNPJdest = "";
            }
            sat.CNPJdest = cnpjDest?.InnerXml ?? "";

            var subTotal = xmlDoc.SelectSingleNode("//infCFe:total//infCFe:ICMSTot//infCFe:vProd", ns);
            if (subTotal == null)
            {
                status = "SubTotal Invalido";
                return null;
            }
            sat.SubTot = subTotal.InnerXml;

            // The subtotal discount is preferred, then ICMSTot vDesc. With neither, the default
            // 0,00 is written with a comma, while the other header amounts keep the XML's own
            // text.
            var discount = xmlDoc.SelectSingleNode("//infCFe:total//infCFe:DescAcrEntr//infCFe:vDescSubtot", ns);
            if (discount == null)
            {
                discount = xmlDoc.SelectSingleNode("//infCFe:total//infCFe:ICMSTot//infCFe:vDesc", ns);
            }
            sat.Discount = discount?.InnerXml ?? "0,00";

            var total = xmlDoc.SelectSingleNode("//infCFe:total//infCFe:vCFe", ns);
            if (total == null)
            {
                status = "valor total inválido";
                return null;
            }
            sat.Total = total.InnerXml;

            // With several MP payment groups, only the first vMP in document order is taken.
            var valPaid = xmlDoc.SelectSingleNode("//infCFe:pgto//infCFe:MP//infCFe:vMP", ns);
            if (valPaid == null)
            {
                status = "valor pago inválido";
                return null;
            }
            sat.ValuePaid = valPaid.InnerXml;

            var troco = xmlDoc.SelectSingleNode("//infCFe:pgto//infCFe:vTroco", ns);
            if (troco == null)
            {
                status = "Valor do troco inválido";
                return null;
            }
            sat.Troco = troco.InnerXml;

            // status is reassigned here. A complete header can therefore come back with item
            // messages in status and with Products null.
            sat.Products = sat.getItens(xmlDoc, ns, out status);

            return sat;
        }

        /// <summary>
        /// Builds one Itens per det element in document order. A missing NCM or quantity only
        /// appends a message to status and keeps the item. A missing unit price, total, CFOP or
        /// description returns null for the whole list, discarding the items gathered so far.
        /// </summary>
        public List<IItensSearchingFor> getItens(XmlDocument xmlDoc, XmlNamespaceManager ns, out string status)
        {
            status = "";
            var itens = new List<IItensSearchingFor>();
            var nodes = xmlDoc.SelectNodes("//infCFe:det", ns);
            if (nodes == null)
                return null;
            foreach (XmlNode xmlItem in nodes)
            {
                // The first attribute of det is taken as the item number; items whose value is
                // null or empty are skipped.
                var nItem = xmlItem.Attributes[0]?.Value;
                if (String.IsNullOrEmpty(nItem))
                    continue;

                var vm = new Itens();
                // For nItem 3 the prefix is //infCFe:det[@nItem='3']. Each query below appends a
                // path such as //infCFe:prod//infCFe:NCM, so fields come from the first det
                // carrying that number.
                var xPath = String.Format("//infCFe:det[@nItem='{0}']", nItem);
                var ncm = xmlDoc.SelectSingleNode(xPath + "//infCFe:prod//infCFe:NCM", ns);
                if (ncm == null)
                {
                    status += "NCM Inválido; ";
                }
                else
                {
                    vm.NCM = ncm.InnerText;
                }

                var qTrib = xmlDoc.SelectSingleNode(xPath + "//infCFe:prod//infCFe:qCom", ns);
                if (qTrib == null)
                {
                    status += "Quantidade inválida; ";
                }
                else
                {
                    vm.Quantidade = qTrib.InnerText;
                }

                var vUntrib = xmlDoc.SelectSingleNode(xPath + "//infCFe:prod//infCFe:vUnCom", ns);
                if (vUntrib == null)
                {
                    status += "Valor Unitário inválida; ";
                    return null;
                }

                double resultC = Convert.ToDouble(vUntrib.InnerText.Replace('.', ','));

                // vs counts the digits of the two-decimal form. In a comma culture 12.5 gives
                // 12,50 and vs 1250 (4 digits), so the five-decimal format yields 12,50000.
                // 12345.67 has 7 digits and becomes 12.345,6700; 123456.78 has 8 and becomes
                // 123.456,780.
                var vs = resultC.ToString("0.00").Replace(".", "").Replace(",", "");
                var s = "";
                if (vs.Length <= 5)
                {
                    s = resultC.ToString("0.00000");
                }
                else if (vs.Length == 6 || vs.Length == 7)
                {
                    s = resultC.ToString("0,0.0000");
                }
                else if (vs.Length > 7)
                {
                    s = resultC.ToString("0,0.000");
                }

                vm.PrecoUnitario = s;

                var vProd = xmlDoc.SelectSingleNode(xPath + "//infCFe:prod//infCFe:vProd", ns);
                if (vProd == null)
                {
                    status += "Valor Total inválido; ";
                    return null;
                }
                double result = Convert.ToDouble(vProd.InnerText.Replace('.', ','));

                // Group separators are added, e.g. 1234.5 becomes 1.234,50 in a comma culture.
                vm.ValorTotalProd = result.ToString("0,0.00");

                var cfop = xmlDoc.SelectSingleNode(xPath + "//infCFe:prod//infCFe:CFOP", ns);
                if (cfop == null)
                {
                    status += "Código fiscal inválido; ";
                    return null;
                }
                vm.CFOP = cfop.InnerText;

                var uc = xmlDoc.SelectSingleNode(xPath + "//infCFe:prod//infCFe:uCom", ns);
                if (uc == null)
                {
                    vm.uCom = "";
                }
                else
                {
                    vm.uCom = uc.InnerText;
                }

                var xProd = xmlDoc.SelectSingleNode(xPath + "//infCFe:prod//infCFe:xProd", ns);
                if (xProd == null)
                {
                    status += "Descrição do produto inválida; ";
                    return null;
                }
                vm.DescProduto = xProd.InnerText;

                // CST is tried first and CSOSN, used under the Simples Nacional regime, is the
                // fallback; with neither the field is blank.
                var icms = xmlDoc.SelectSingleNode(xPath + "//infCFe:imposto//infCFe:ICMS//infCFe:CST", ns);
                if (icms == null)
                {
                    var icmsSimp = xmlDoc.SelectSingleNode(xPath + "//infCFe:imposto//infCFe:ICMS//infCFe:CSOSN", ns);
                    if (icmsSimp == null)
                    {
                        vm.CSTICMS = "";
                    }
                    else
                    {
                        vm.CSTICMS = icmsSimp.InnerText;
                    }
                }
                else
                {
                    vm.CSTICMS = icms.InnerText;
                }

                // Optional tax values only swap the dot for a comma and stay blank when absent.
                var vIcms = xmlDoc.SelectSingleNode(xPath + "//infCFe:imposto//infCFe:ICMS//infCFe:vICMS", ns);
                if (vIcms == null)
                {
                    vm.ValorICMS = "";
                }
                else
                {
                    vm.ValorICMS = vIcms.InnerText.Replace('.', ',');
                }

                var pis = xmlDoc.SelectSingleNode(xPath + "//infCFe:imposto//infCFe:PIS//infCFe:CST", ns);
                if (pis == null)
                {
                    vm.PisCST = "";
                }
                else
                {
                    vm.PisCST = pis.InnerText;
                }

                var vPis = xmlDoc.SelectSingleNode(xPath + "//infCFe:imposto//infCFe:PIS//infCFe:vPIS", ns);
                if (vPis == null)
                {
                    vm.ValorPIS = "";
                }
                else
                {
                    vm.ValorPIS = vPis.InnerText.Replace('.', ',');
                }

                var cofins = xmlDoc.SelectSingleNode(xPath + "//infCFe:imposto//infCFe:COFINS//infCFe:CST", ns);
                if (cofins == null)
                {
                    vm.CofinsCST = "";
                }
                else
                {
                    vm.CofinsCST = cofins.InnerText;
                }

                var vCofins = xmlDoc.SelectSingleNode(xPath + "//infCFe:imposto//infCFe:COFINS//infCFe:vCOFINS", ns);
                if (vCofins == null)
                {
                    vm.ValorCOFINS = "";
                }
                else
                {
                    vm.ValorCOFINS = vCofins.InnerText.Replace('.', ',');
                }

                // Product code and EAN default to a dash rather than an empty string when missing.
                var cProd = xmlDoc.SelectSingleNode(xPath + "//infCFe:prod//infCFe:cProd", ns);
                if (cProd == null)
                {
                    vm.CProd = "-";
                }
                else
                {
                    vm.CProd = cProd.InnerText;
                }

                var cEan = xmlDoc.SelectSingleNode(xPath + "//infCFe:prod//infCFe:cEAN", ns);
                if (cEan == null)
                {
                    vm.cEAN = "-";
                }
                else
                {
                    vm.cEAN = cEan.InnerText;
                }

                itens.Add(vm);
            }

            return itens;
        }

        /// <summary>
        /// Matches elements by the tag name det across the whole document and returns their nItem
        /// values as integers in document order. A det without nItem, or with a non-numeric value,
        /// throws.
        /// </summary>
        public static List<int> IdItem(XmlDocument docxmlDoc, XmlNamespaceManager ns)
        {
            var ids = new List<int>();
            var xmlItens = docxmlDoc.GetElementsByTagName("det");

            for (int i = 0; i < xmlItens.Count; i++)
            {
                var item = xmlItens[i].Attributes["nItem"].Value;
                ids.Add(Convert.ToInt32(item));
            }
            return ids;
        }
    }
}
