/*
 * Reads the product lines of an NF-e electronic invoice XML into string-only objects. XML carries
 * invoice header fields as plain properties, and its getItens method walks each det element,
 * locating it by its nItem attribute. For each item it copies the text of prod and imposto
 * children into a new Itens. The caller must supply a namespace manager that binds the "nfe"
 * prefix. Unit price and line total are reformatted as numbers, while every other value is kept as
 * raw text or replaced by a placeholder when absent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Security.Cryptography.X509Certificates;
using XmlLib.Helper;

namespace XMLReport
{
    /// <summary>
    /// The header properties below are plain storage; getItens neither reads nor writes any of
    /// them, and only returns its item list to the caller.
    /// </summary>
    public class XML : IXMLSearchingFor
    {
        public string DataEmissao { get; set; }
        public string DataEntradaSaida { get; set; }
        public string CNPJemit { get; set; }
        public string CNPJdest { get; set; }
        public string NaturezaOperacao { get; set; }
        public string NomeFantasiaEmit { get; set; }
        public string NomeFantasiaDest { get; set; }
        public string RazaoSocialEmit { get; set; }
        public string RazaoSocialDest { get; set; }
        public string UFDest { get; set; }
        public string UFEmit { get; set; }
        public string NumNFe { get; set; }
        public string ValorNFe { get; set; }
        public string Chave { get; set; }
        public List<IItensSearchingFor> Products { get; set; }
        public List<IItensSearchingFor> Duplicatas { get; set; }
        public List<IItensSearchingFor> Pagamento { get; set; }
        public string ProductValue { get; set; }
        public string TotalICMS { get; set; }
        public string TotalIPI { get; set; }
        public string TipoDaOperacao { get; set; }
        public string infCpl { get; set; }
        public string infAdFisco { get; set; }
        public string FormaPagamento { get; set; }

        /// <summary>
        /// Builds one Itens per product index found in the document. status is reset on entry and
        /// collects messages ending in "; ". Returns an empty list when no index is found, null as
        /// soon as a required field (vUnCom, vProd, CFOP or xProd) is missing, discarding items
        /// already built, and otherwise the full list. That list can still come with a non-empty
        /// status from missing NCM or qCom.
        /// </summary>
        public List<IItensSearchingFor> getItens(XmlDocument xmlDoc, XmlNamespaceManager ns, out string status)
        {
            status = string.Empty;
            List<IItensSearchingFor> result = new List<IItensSearchingFor>();
            int prodCount;
            // The helper returns the nItem values plus a separate count through prodCount. The
            // loop bounds itself by that count, so prodCount must not exceed numItenList.Count or
            // numItenList[j] throws.
            List<int> numItenList = XmlHelper.GetProductIndex(xmlDoc, ns, "nfe", out prodCount);

            // No product indices: return the empty list with status still empty.
            if (!numItenList.Any())
                return result;

            for (int j = 0; j < prodCount; j++) //Loop para trazer os procutos de acordo com a quantidade de produtos encontratos existentes na nota
            {
                var productAtual = new Itens();
                // Every later query appends a descendant step to this det selector, and
                // SelectSingleNode takes the first match in document order. If two det elements
                // share an nItem, the first one's values are used.
                string xpath = $"//nfe:det[@nItem='{numItenList[j]}']";
                XmlNode prod_NCM = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:NCM", ns);
                // A missing NCM is only reported; the item is still added with NCM left null.
                if (prod_NCM == null)
                    status += "NCM Inválido; ";
                else
                    productAtual.NCM = prod_NCM.InnerText;

                XmlNode prod_qCom = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:qCom", ns);
                // Same soft handling as NCM: Quantidade stays null and processing continues.
                if (prod_qCom == null)
                    status += "Quantidade inválida; ";
                else
                    productAtual.Quantidade = prod_qCom.InnerText;
                var xAux = $"{xpath}//nfe:prod//nfe:vUnCom";
                XmlNode prod_vUnCom = xmlDoc.SelectSingleNode(xAux, ns);
                if (prod_vUnCom == null)
                {
                    status += "Valor Unitário inválida; ";
                    // Hard failure: returning null drops every item collected so far, so callers
                    // must check for null before using the list.
                    return null;
                }
                // The XML number is parsed with a dot decimal separator regardless of the
                // machine's culture; text that is not a valid number throws FormatException, which
                // is not caught here.
                var vUnCOM = Convert.ToDouble(prod_vUnCom.InnerText, CultureInfo.InvariantCulture);
                // Counts the digits at two-decimal precision by formatting in the current culture
                // and stripping both separator characters, so the count does not depend on which
                // culture is active. A minus sign, if present, also counts toward the length.
                var aux = (vUnCOM).ToString("0.00").Replace(".", "").Replace(",", "");
                var format = "";
                // Fewer digits get more decimals. Examples: 12.5 gives "1250" (length 4) and so
                // "12.50000"; 1234.5 gives "123450" (length 6) and so "1,234.5000"; 123456.7 gives
                // "12345670" (length 8) and so "123,456.700". Separators follow the current
                // culture, so under pt-BR the second example becomes "1.234,5000". The three
                // branches cover every length, so format is always replaced.
                if (aux.Length <= 5)
                    format = (vUnCOM).ToString("0.00000");
                else if (aux.Length == 6 || aux.Length == 7)
                    format = (vUnCOM).ToString("0,0.0000");
                else if (aux.Length > 7)
                    format = (vUnCOM).ToString("0,0.000");
                XmlNode prod_vProd = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:vProd", ns);
                if (prod_vProd == null)
                {
                    status += "Valor Total inválido; ";
                    return null;
                }
                // Parsed the same way as vUnCom; for example 1234.5 becomes "1,234.50" with
                // thousands grouping and exactly two decimals.
                var vProd = Convert.ToDouble(prod_vProd.InnerText, CultureInfo.InvariantCulture);
                productAtual.ValorTotalProd = (vProd).ToString("0,0.00");
                // The formatted unit price is stored only after vProd has been found, so a missing
                // total leaves no partial price behind.
                productAtual.PrecoUnitario = format;
                XmlNode imposto_p_ICMS = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:pICMS", ns);
                // Absent ICMS rate defaults to "0.00"; a present value is copied as raw XML text,
                // not reformatted like the prices.
                if (imposto_p_ICMS == null)
                    productAtual.PercentualICMS = "0.00";
                else
                    productAtual.PercentualICMS = imposto_p_ICMS.InnerText;
                XmlNode imposto_v_IPI = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:vIPI", ns);
                if (imposto_v_IPI == null)
                    productAtual.ValorIPI = "0.00";
                else
                    productAtual.ValorIPI = imposto_v_IPI.InnerText;
                XmlNode prod_CFOP = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:CFOP", ns);
                // CFOP is mandatory: its absence aborts the whole call with null.
                if (prod_CFOP == null)
                {
                    status += "Código fiscal inválido; ";
                    return null;
                }

                productAtual.CFOP = prod_CFOP.InnerText;
                XmlNode imposto_p_IPI = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:pIPI", ns);
                if (imposto_p_IPI == null)
                    productAtual.PercentualDoIPI = "0.00";
                else
                    productAtual.PercentualDoIPI = imposto_p_IPI.InnerText;
                XmlNode prod_uCom = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:uCom", ns);
                if (prod_uCom == null)
                    productAtual.uCom = "";
                else
                    productAtual.uCom = prod_uCom.InnerText;
                XmlNode prod_xProd = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:xProd", ns);
                // Product description is mandatory; missing it returns null like the other
                // required fields.
                if (prod_xProd == null)
                {
                    status += "Descrição do produto inválida; ";
                    return null;
                }
                productAtual.DescProduto = prod_xProd.InnerText;
                // The path goes through the ICMS group because vICMS-like names can also appear
                // under other tax groups.
                XmlNode imposto_v_ICMS = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:ICMS//nfe:vICMS", ns);
                if (imposto_v_ICMS == null)
                    productAtual.ValorICMS = "0.00";
                else
                    productAtual.ValorICMS = imposto_v_ICMS.InnerText;
                // The path is restricted to the ICMS group because PIS and COFINS also carry a CST
                // element. When ICMS has no CST, the CSOSN code is stored in the same CSTICMS
                // property, and an empty string is stored if neither exists.
                XmlNode imposto_ICMS_CST = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:ICMS//nfe:CST", ns);
                if (imposto_ICMS_CST == null)
                {
                    XmlNode CSOSN = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:ICMS//nfe:CSOSN", ns);
                    if (CSOSN == null)
                        productAtual.CSTICMS = "";
                    else
                        productAtual.CSTICMS = CSOSN.InnerText;
                }
                else
                {
                    productAtual.CSTICMS = imposto_ICMS_CST.InnerText;
                }
                // Restricting the query to the PIS group keeps it from picking up the ICMS or
                // COFINS CST.
                XmlNode imposto_Pis_CST = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:PIS//nfe:CST", ns);
                if (imposto_Pis_CST == null)
                    productAtual.PisCST = "";
                else
                    productAtual.PisCST = imposto_Pis_CST.InnerText;
                XmlNode imposto_Cofins_CST = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:COFINS//nfe:CST", ns);

                if (imposto_Cofins_CST == null)
                    productAtual.CofinsCST = "";
                else
                    productAtual.CofinsCST = imposto_Cofins_CST.InnerText;
                // From here on, absent optional values become "-". Consumers therefore see three
                // different "missing" markers across fields: "0.00", "" and "-".
                XmlNode prod_xPed = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:xPed", ns);
                if (prod_xPed == null)
                    productAtual.XPed = "-";
                else
                    productAtual.XPed = prod_xPed.InnerText;
                XmlNode imposto_orig = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:ICMS//nfe:orig", ns);
                if (imposto_orig == null)
                    productAtual.Orig = "-";
                else
                    productAtual.Orig = imposto_orig.InnerText;
                // vBC is read only from the ICMS group, so a base of calculation present only
                // under PIS or COFINS is not picked up here.
                XmlNode imposto_vBC = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:ICMS//nfe:vBC", ns);
                if (imposto_vBC == null)
                    productAtual.VBC = "-";
                else
                    productAtual.VBC = imposto_vBC.InnerText;
                XmlNode imposto_vPIS = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:PIS//nfe:vPIS", ns);
                if (imposto_vPIS == null)
                    productAtual.ValorPIS = "-";
                else
                    productAtual.ValorPIS = imposto_vPIS.InnerText;
                XmlNode imposto_vCOFINS = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:COFINS//nfe:vCOFINS", ns);
                if (imposto_vCOFINS == null)
                    productAtual.ValorCOFINS = "-";
                else
                    productAtual.ValorCOFINS = imposto_vCOFINS.InnerText;
                XmlNode prod_CProd = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:cProd", ns);
                if (prod_CProd == null)
                    productAtual.CProd = "-";
                else
                    productAtual.CProd = prod_CProd.InnerText;
                XmlNode cEAN = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:cEAN", ns);
                if (cEAN == null)
                    productAtual.cEAN = "-";
                else
                    productAtual.cEAN = cEAN.InnerText;
                XmlNode cEANtrib = xmlDoc.SelectSingleNode($"{xpath}//nfe:prod//nfe:cEANTrib", ns);
                if (cEANtrib == null)
                    productAtual.cEANTrib = "-";
                else
                    productAtual.cEANTrib = cEANtrib.InnerText;
                // The ICMS substitution fields pMVAST, vBCST and vICMSST are read from the ICMS
                // group only. pICMSST on Itens is never filled by this method.
                XmlNode pMVAST = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:ICMS//nfe:pMVAST", ns);
                if (pMVAST == null)
                    productAtual.pMVAST = "-";
                else
                    productAtual.pMVAST = pMVAST.InnerText;
                XmlNode vBCST = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:ICMS//nfe:vBCST", ns);
                if (vBCST == null)
                    productAtual.vBCST = "-";
                else
                    productAtual.vBCST = vBCST.InnerText;
                XmlNode vICMSST = xmlDoc.SelectSingleNode($"{xpath}//nfe:imposto//nfe:ICMS//nfe:vICMSST", ns);
                if (vICMSST == null)
                    productAtual.vICMSST = "-";
                else
                    productAtual.vICMSST = vICMSST.InnerText;
                // The item is added only after every required field has been found, so the list
                // never contains an item that triggered a null return.
                result.Add(((IItensSearchingFor)productAtual));
            }
            return result;
        }
    }
    /// <summary>
    /// Plain data holder for one invoice product line; every property just gets or sets its backing
    /// field with no validation or conversion. getItens never assigns CodFab or pICMSST, so they
    /// stay null for items it builds.
    /// </summary>
    public class Itens : IItensSearchingFor
    {
        private string ncm;
        private string quantidade;
        private string precoUnitario;
        private string percentualICMS;
        private string valorIPI;
        private string percentualDoIPI;
        private string descProduto;
        private string valorICMS;
        private string cfop;
        private string xPed;
        private string vBC;
        private string orig;
        private string valorPIS;
        private string valorCOFINS;
        private string cProd;
        private string codFab;
        private string cean;
        private string cEanTrib;
        private string pMvast;
        private string vBcst;
        private string vIcmsst;
        private string pIcmsst;
        /// <summary>
        /// Backing field for the lowercase uCom property below; the field and property names differ
        /// only in letter case.
        /// </summary>
        private string UCom;
        public string Orig
        {
            get {
                return orig;
            }
            set {
                orig = value;
            }
        }
        public string ValorPIS
        {
            get {
                return valorPIS;
            }
            set {
                valorPIS = value;
            }
        }
        public string ValorCOFINS
        {
            get {
                return valorCOFINS;
            }
            set {
                valorCOFINS = value;
            }
        }
        public string CProd
        {
            get {
                return cProd;
            }
            set {
                cProd = value;
            }
        }
        /// <summary>
        /// Not filled by getItens, so it stays null unless another caller sets it.
        /// </summary>
        public string CodFab
        {
            get {
                return codFab;
            }
            set {
                codFab = value;
            }
        }
        /// <summary>
        /// Holds either the barcode text from cEAN or "-" when the element is absent.
        /// </summary>
        public string cEAN
        {
            get {
                return cean;
            }
            set {
                cean = value;
            }
        }
        public string cEANTrib
        {
            get {
                return cEanTrib;
            }
            set {
                cEanTrib = value;
            }
        }
        public string pMVAST
        {
            get {
                return pMvast;
            }
            set {
                pMvast = value;
            }
        }
        public string vBCST
        {
            get {
                return vBcst;
            }
            set {
                vBcst = value;
            }
        }
        public string vICMSST
        {
            get {
                return vIcmsst;
            }
            set {
                vIcmsst = value;
            }
        }
        /// <summary>
        /// Not filled by getItens, unlike the other three substitution properties.
        /// </summary>
        public string pICMSST
        {
            get {
                return pIcmsst;
            }
            set {
                pIcmsst = value;
            }
        }
        public string XPed
        {
            get {
                return xPed;
            }
            set {
                xPed = value;
            }
        }
        public string uCom
        {
            get {
                return UCom;
            }
            set {
                UCom = value;
            }
        }
        public string VBC
        {
            get {
                return vBC;
            }
            set {
                vBC = value;
            }
        }
        public string NCM {
            get {
                return ncm;
            }
            set {
                ncm=value;
            }
        }

        public string Quantidade
        {
            get {
                return quantidade;
            }
            set {
                quantidade = value;
            }
        }

        /// <summary>
        /// Unlike its neighbours this is an auto-property; getItens stores the grouped, two-decimal
        /// total here.
        /// </summary>
        public string ValorTotalProd { get; set; }

        /// <summary>
        /// Holds the culture-formatted unit price whose decimal count depends on the digit length
        /// of the value.
        /// </summary>
        public string PrecoUnitario
        {
            get {
                return precoUnitario;
            }
            set {
                precoUnitario = value;
            }
        }

        public string PercentualICMS
        {
            get {
                return percentualICMS;
            }
            set {
                percentualICMS = value;
            }
        }

        public string ValorIPI
        {
            get {
                return valorIPI;
            }
            set {
                valorIPI = value;
            }
        }

        public string CFOP
        {
            get {
                return cfop;
            }
            set {
                cfop = value;
            }
        }

        public string PercentualDoIPI
        {
            get {
                return percentualDoIPI;
            }
            set {
                percentualDoIPI = value;
            }
        }

        public string DescProduto
        {
            get {
                return descProduto;
            }
            set {
                descProduto = value;
            }
        }

        public string ValorICMS
        {
            get {
                return valorICMS;
            }
            set {
                valorICMS = value;
            }
        }
        /// <summary>
        /// May hold either an ICMS CST code or a CSOSN code, depending on which element the item
        /// carried.
        /// </summary>
        private string cstICMS;
        public string CSTICMS
        {
            get {
                return cstICMS;
            }
            set {
                cstICMS = value;
            }
        }
        /// <summary>
        /// Filled from the PIS group's CST only; an empty string means the element was absent.
        /// </summary>
        private string pisCST;
        public string PisCST
        {
            get { return pisCST; }
            set { pisCST = value; }
        }
        /// <summary>
        /// Filled from the COFINS group's CST only; an empty string means the element was absent.
        /// </summary>
        private string cofinsCST;
        public string CofinsCST
        {
            get { return cofinsCST; }
            set { cofinsCST = value; }
        }
    }
}
