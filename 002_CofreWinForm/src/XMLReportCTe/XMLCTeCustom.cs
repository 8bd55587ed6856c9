/*
 * Wraps a parsed CT-e XML document and reads values from it for reports. The static
 * getXmlCteCustom loads the text, maps the "cte" prefix, fills the header properties (key, issue
 * date, masked emitter and recipient documents, protocol number and reason) and then builds the
 * item lists through the GetItens* methods, which query through the Xml and ns it has just set.
 * GetFieldValue later resolves a '>'-separated path against the same document and can pass the
 * text it finds to FormatField, which rewrites it by format code. Xml and ns must be set before
 * GetFieldValue or any GetItens* method runs, because they are used without checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Xml;
using CofreWinForm;


namespace XMLReportCTe
{
    /// <summary>
    /// Holds the header values read once by getXmlCteCustom and the lists of repeated groups; every
    /// property has a public setter, so callers can also fill or replace them.
    /// </summary>
    public class XMLCTeCustom : IXMLSearchingForCTe
    {
        /// <summary>
        /// Masked recipient CNPJ or CPF; stays null when no recipient document is found or its
        /// length is neither 14 nor 11.
        /// </summary>
        public string CNPJdest { get; set; }

        /// <summary>
        /// Masked emitter CNPJ; only set when the emitter CNPJ has exactly 14 characters, since the
        /// emitter CPF is never looked up.
        /// </summary>
        public string CNPJemit { get; set; }

        /// <summary>
        /// The first ten characters of dhEmi (the yyyy-MM-dd part of an ISO timestamp), kept as
        /// text only after they parse as a date.
        /// </summary>
        public string DataEmissao { get; set; }

        public XmlDocument Xml { get; set; }

        /// <summary>
        /// Maps the "cte" prefix that every query in this class uses, except the protocol queries,
        /// which use their own manager.
        /// </summary>
        public XmlNamespaceManager ns { get; set; }

        public string NumCTe { get; set; }

        public string ChaveCTe { get; set; }

        public string Protocolo { get; set; }

        public string Motivo { get; set; }

        /// <summary>
        /// One entry per infQ group under infCTeNorm, with "-" for absent children.
        /// </summary>
        public List<ItensInfQ> listInfQ { get; set; }

        /// <summary>
        /// One entry per autXML group, holding its CNPJ or CPF unmasked.
        /// </summary>
        public List<ItensAutoXml> listAutXml { get; set; }

        /// <summary>
        /// Name and value of each Comp group under vPrest.
        /// </summary>
        public List<ItensComp> listComp { get; set; }

        /// <summary>
        /// Field name and text of each ObsCont group under compl.
        /// </summary>
        public List<ItensObsCont> listObsCont { get; set; }

        /// <summary>
        /// Keys of infNFe groups found under rem.
        /// </summary>
        public List<ItensInfNFe> listInfNFe { get; set; }

        /// <summary>
        /// Keys of infNFe groups found under infCTeNorm and infDoc, kept apart from listInfNFe
        /// because they come from a different branch.
        /// </summary>
        public List<ItensInfNFe> listInfDocInfNFe { get; set; }

        // busca o valor no xml utilizando o apontamento 
        // informado.
        public string GetFieldValue(string path, string format = "")
        {
            // Each segment becomes a descendant step, so "emit>CNPJCPF" turns into
            // "//cte:emit//cte:CNPJ" and the first match in document order wins, whatever the
            // depth between segments.
            string[] pathParts = path.Split('>');
            string fullPath = String.Empty;
            bool isCNPJOrCPF = false;
            foreach (string p in pathParts)
            {
                string searchField = p;
                // The comparison uses the untrimmed segment, so the token must appear without
                // surrounding spaces for the CNPJ/CPF substitution to happen.
                if (searchField == "CNPJCPF")
                {
                    searchField = "CNPJ";
                    isCNPJOrCPF = true;
                }
                fullPath += String.Format("//cte:{0}", searchField.Trim());
            }
            XmlNode currentNode = Xml.SelectSingleNode(fullPath, ns);
            // Replace rewrites every "//cte:CNPJ" step in the path, so the retry looks for a CPF
            // in the same place the CNPJ was expected.
            if (currentNode == null & isCNPJOrCPF)
            {
                //Se nulo o node, tentar com um cpf.
                currentNode = Xml.SelectSingleNode(fullPath.Replace("//cte:CNPJ", "//cte:CPF"), ns);
            }
            if (currentNode == null)
            {
                // A missing node yields an empty string rather than null, and no format is applied
                // to it.
                return String.Empty;
            }

            // caso precise formatar a saída
            if (!String.IsNullOrEmpty(format))
            {
                return FormatField(format, currentNode.InnerText);
            }

            return currentNode.InnerText;
        }

        // formatar a saída, conforme o pedido

        public string FormatField(string format, string val)
        {
            // Any exception thrown inside a case is swallowed, and the method then returns val
            // unchanged.
            try
            {
                // Cases that only change retVal under a condition (CNPJCPF, DATA, DATASKF) return
                // the input as it came when that condition fails.
                string retVal = val;

                switch (format)
                {
                    case "NUMERO":
                        retVal = Utility.EnsureNumericOnly(val);
                        break;
                    case "DECIMAL":
                        decimal aux;
                        // The input is read with '.' as the decimal point; if parsing fails, aux
                        // stays 0 and the result is "0". ToString uses the current culture, so
                        // "12.50" can come out as "12,50".
                        decimal.TryParse(val, NumberStyles.Any, new CultureInfo("en-US"), out aux);
                        retVal = aux.ToString();
                        break;
                    case "PRECO":
                        // receber o preco e formatar para xx,xx a partir dos 10 primeiros caracteres
                        int tam = 10;
                        // Keeps the integer part and the first two decimals of the first ten
                        // characters: "1234.567890" gives "1234.56789" and then "1234,56". Input
                        // shorter than ten characters, with no '.' or with fewer than two decimals
                        // throws, so val is returned.
                        string[] aux2 = val.Substring(0, tam).Split('.');
                        retVal = aux2[0] + "," + aux2[1].Substring(0, 2);
                        break;
                    case "REAL":
                        StringBuilder builder = new StringBuilder(val);
                        // Both separators are dropped and the digits are read as cents, which
                        // assumes exactly two decimal places: "1.234,56" becomes "123456" and then
                        // "R$ 1234,56".
                        builder.Replace(",", "");
                        builder.Replace(".", "");

                        string value = (builder.ToString());

                        retVal = "R$ " + (Convert.ToDouble(value) / 100).ToString(CultureInfo.InvariantCulture).Replace('.', ',');
                        break;
                    case "QTD":
                        // receber a quantidade e formatar para xxxxxxx 
                        retVal = val.Substring(0, val.Length).Split('.')[0];
                        break;
                    case "ALIQ":
                        // Dots become spaces before the text goes to the Utility helper with a
                        // limit of 2.
                        retVal = Utility.TrimAndEnsureMaximumLength(val.Replace(".", " "), 2);
                        break;
                    case "CNPJCPF":
                        // Only 14-character values get the CNPJ mask and only 11-character values
                        // get the CPF mask; other lengths pass through unmasked. The return value
                        // of Set is not used.
                        if (val.Length == 14)
                        {
                            MaskedTextProvider mskCNPJ = new MaskedTextProvider(@"00\.000\.000/0000-00");
                            mskCNPJ.Set(val).ToString();
                            retVal = mskCNPJ.ToDisplayString();
                        }
                        else if (val.Length == 11)
                        {
                            MaskedTextProvider mskCPF = new MaskedTextProvider(@"000\.000\.000-00");
                            mskCPF.Set(val).ToString();
                            retVal = mskCPF.ToDisplayString();
                        }
                        break;
                    case "DATA":
                        var dtAux = DateTime.MinValue;
                        var takeData = 10;
                        // Values shorter than ten characters are tested whole; retVal changes only
                        // when the leading part parses as a date, otherwise the original text is
                        // returned.
                        if (val.Length < 10)
                        {
                            takeData = val.Length;
                        }
                        if (DateTime.TryParse(val.Substring(0, takeData), out dtAux))
                        {
                            retVal = val.Substring(0, takeData);
                        }
                        break;
                    case "DATASKF":
                        var dtAux2 = DateTime.MinValue;
                        var takeData2 = 10;
                        if (val.Length < 10)
                        {
                            takeData2 = val.Length;
                        }
                        if (DateTime.TryParse(val.Substring(0, takeData2), out dtAux2))
                        {
                            // The date parts are reversed and joined with no separator, so
                            // yyyy-MM-dd becomes ddMMyyyy and dd/MM/yyyy becomes yyyyMMdd; fewer
                            // than three parts throws and val is returned.
                            var dataPartes = val.Substring(0, takeData2).Split(new Char[] { '-', '/' });
                            retVal = dataPartes[2] + dataPartes[1] + dataPartes[0];
                        }
                        break;
                    case "DATAREPORT":
                        // Ignores val and returns today's date in the current culture's short
                        // format, passed through the Utility digit helper.
                        DateTime data = DateTime.Now;
                        retVal = Utility.EnsureNumericOnly(data.ToShortDateString());
                        break;
                    case "ENTRADA/SAIDA":
                        // Only "1" maps to "E"; every other value, empty included, maps to "S".
                        if (val == "1")
                        {
                            retVal = "E";
                        }
                        else
                        {
                            retVal = "S";
                        }
                        break;
                    case "VTOTALFAT":
                        // These queries use an "nfe" prefix, so ns must map it. The sum adds
                        // vProd, vICMS and vIPI, with a missing element or unparsable text
                        // counting as 0.
                        XmlNode vProd = this.Xml.SelectSingleNode("//nfe:total//nfe:vProd", this.ns);
                        XmlNode vIcms = this.Xml.SelectSingleNode("//nfe:total//nfe:vICMS", this.ns);
                        XmlNode vIpi = this.Xml.SelectSingleNode("//nfe:total//nfe:vIPI", this.ns);

                        decimal vProdDec;
                        if (vProd == null)
                            vProdDec = 0;
                        else
                            decimal.TryParse(vProd.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vProdDec);

                        decimal vIcmsDec;
                        if (vIcms == null)
                            vIcmsDec = 0;
                        else
                            decimal.TryParse(vIcms.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vIcmsDec);

                        decimal vIpiDec;
                        if (vIpi == null)
                            vIpiDec = 0;
                        else
                            decimal.TryParse(vIpi.InnerText, NumberStyles.Any, new CultureInfo("en-US"), out vIpiDec);


                        retVal = (vProdDec + vIcmsDec + vIpiDec).ToString();
                        break;
                    default:
                        // Any other code is used as a composite format string, so "[{0}]" wraps
                        // the value; a code with no placeholder returns the code itself, and
                        // unbalanced braces throw, so val is returned.
                        retVal = String.Format(format, val);
                        break;
                }

                return retVal;
            }
            catch (Exception)
            {
            }
            return val;
        }

        //Retorna o xml do cteCustomizado
        public static XMLCTeCustom getXmlCteCustom(string xml, out string status)
        {
            status = string.Empty;
            XMLCTeCustom data = new XMLCTeCustom();

            // instanciar o documento xml carregando o xml informado
            XmlDocument docxmlDoc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // during load.
            docxmlDoc.XmlResolver = null;
            // Malformed XML throws here, and the exception is not caught in this method.
            docxmlDoc.LoadXml(xml);

            // namespace manager
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(docxmlDoc.NameTable);
            nsmgr.AddNamespace("cte", "http://www.portalfiscal.inf.br/cte");

            data.Xml = docxmlDoc;
            data.ns = nsmgr;

            //Chave CTe - ID
            XmlNode idcte = docxmlDoc.SelectSingleNode("//cte:infCte", nsmgr);
            if (idcte == null)
            {
                status = "CTe: ID da CT-e inválida";
                return null;
            }
            else
            {
                // The key is the Id attribute with "CTe" removed; infCte must carry an Id
                // attribute, or this access throws.
                data.ChaveCTe = idcte.Attributes["Id"].InnerText.Replace("CTe", "");
            }

            // pegar a data de emissão
            XmlNode dataEmi = docxmlDoc.SelectSingleNode("//cte:ide//cte:dhEmi", nsmgr);
            if (dataEmi == null)
            {
                status = "Data de Emissão inválida";
                return null;
            }
            else
            {
                // Uses the same ten-character rule as the DATA format, but a value that does not
                // parse here rejects the whole document with null.
                var dtAux = DateTime.MinValue;
                int takeData = 10;
                if (dataEmi.InnerText.Length < 10)
                {
                    takeData = dataEmi.InnerText.Length;
                }
                if (DateTime.TryParse(dataEmi.InnerText.Substring(0, takeData), out dtAux))
                {
                    data.DataEmissao = dataEmi.InnerText.Substring(0, takeData);
                }
                else
                {
                    status = "Data de Emissão inválida";
                    return null;
                }
            }

            //Pegar o CNPJ/CPF Emitente
            string cpfcnpjemit = string.Empty;
            // A missing emitter CNPJ only adds a message to status, and loading goes on.
            XmlNode emit = docxmlDoc.SelectSingleNode("//cte:emit//cte:CNPJ", nsmgr);
            if (emit == null)
            {
                status += "CNPJ emit inválido; ";
            }
            else
            {
                cpfcnpjemit = emit.InnerText;
            }

            //Pegar o CNPJ/CPF Destinatario
            string cpfcnpjdest = string.Empty;
            // The recipient falls back from CNPJ to CPF; when neither exists, cpfcnpjdest stays
            // empty, nothing is added to status and CNPJdest stays null.
            XmlNode dest = docxmlDoc.SelectSingleNode("//cte:dest//cte:CNPJ", nsmgr);
            if (dest == null)
            {
                dest = docxmlDoc.SelectSingleNode("//cte:dest//cte:CPF", nsmgr);
                if (dest != null)
                {
                    cpfcnpjdest = dest.InnerText;
                }
            }
            else
            {
                cpfcnpjdest = dest.InnerText;
            }

            // Each mask is created once and reused for emitter and recipient, since Set replaces
            // the previous contents before the display string is read.
            MaskedTextProvider mskCNPJ = new MaskedTextProvider(@"00\.000\.000/0000-00");
            MaskedTextProvider mskCPF = new MaskedTextProvider(@"000\.000\.000-00");
            // condição para verificar se é CNPJ ou CPF, caso seja CPF irá aplicar uma máscara diferente
            if (cpfcnpjemit.Length == 14)
            {
                mskCNPJ.Set(cpfcnpjemit).ToString();
                data.CNPJemit = mskCNPJ.ToDisplayString();
            }
            if (cpfcnpjdest.Length == 14)
            {
                mskCNPJ.Set(cpfcnpjdest).ToString();
                data.CNPJdest = mskCNPJ.ToDisplayString();
            }
            else if (cpfcnpjdest.Length == 11)
            {
                mskCPF.Set(cpfcnpjdest).ToString();
                data.CNPJdest = mskCPF.ToDisplayString();
            }

            // namespace manager para protCTe
            XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(docxmlDoc.NameTable);
            nsmgr2.AddNamespace("protCTe", "http://www.portalfiscal.inf.br/cte");
            XmlNode Protocolo = docxmlDoc.SelectSingleNode("//protCTe:infProt//protCTe:nProt", nsmgr2);
            if (Protocolo != null)
            {
                data.Protocolo = Protocolo.InnerText;
            }

            XmlNode Motivo = docxmlDoc.SelectSingleNode("//protCTe:infProt//protCTe:xMotivo", nsmgr2);
            if (Motivo != null)
            {
                data.Motivo = Motivo.InnerText;
            }

            // The lists are built last, because each GetItens* method queries through this.ns,
            // which must already hold the manager set above.
            data.listInfQ = data.GetItensInfQ(docxmlDoc, out status);
            data.listAutXml = data.GetItensAutXml(docxmlDoc, out status);
            data.listComp = data.GetItensComp(docxmlDoc, out status);
            data.listObsCont = data.GetItensObsCont(docxmlDoc, out status);
            data.listInfNFe = data.GetItensInfNFe(docxmlDoc, out status);
            data.listInfDocInfNFe = data.GetItensInfDocInfNFe(docxmlDoc, out status);

            return data;
        }

        //separa os itens
        public static List<int> IdItem(XmlDocument docxmlDoc, XmlNamespaceManager ns)
        {
            // Collects the nItem attribute of every element whose qualified name is "det", in
            // document order; a det without nItem or with a non-numeric value throws.
            List<int> ids = new List<int>();
            XmlNodeList listItens = docxmlDoc.GetElementsByTagName("det");

            for (int i = 0; i < listItens.Count; i++)
            {
                string id = listItens[i].Attributes["nItem"].Value;
                ids.Add(Convert.ToInt32(id));
            }
            return ids;
        }

        //Pega o InfQ
        public List<ItensInfQ> GetItensInfQ(XmlDocument xmlDoc, out string status)
        {
            status = "";
            List<ItensInfQ> InstItensInfQ = new List<ItensInfQ>();
            // No matches give an empty list; each infQ becomes one item, and any child that is
            // missing becomes "-".
            XmlNodeList nodeList = xmlDoc.SelectNodes("//cte:infCTeNorm//cte:infQ", this.ns);
            if (nodeList != null)
            {
                foreach (XmlNode nodeinfQ in nodeList)
                {
                    ItensInfQ item = new ItensInfQ();
                    XmlNode cunid = nodeinfQ.SelectSingleNode("cte:cUnid", ns);
                    if (cunid != null)
                    {
                        item.cunid = cunid.InnerText;
                    }
                    else
                    {
                        item.cunid = "-";
                    }

                    XmlNode tpmed = nodeinfQ.SelectSingleNode("cte:tpMed", ns);
                    if (tpmed != null)
                    {
                        item.tpmed = tpmed.InnerText;
                    }
                    else
                    {
                        item.tpmed = "-";
                    }

                    XmlNode qdscarga = nodeinfQ.SelectSingleNode("cte:qCarga", ns);
                    if (qdscarga != null)
                    {
                        item.qcarga = qdscarga.InnerText;
                    }
                    else
                    {
                        item.qcarga = "-";
                    }
                    InstItensInfQ.Add(item);
                }
            }
            return InstItensInfQ;
        }

        //Pega o InfNFEs
        public List<ItensInfNFe> GetItensInfNFe(XmlDocument xmlDoc, out string status)
        {
            status = "";
            List<ItensInfNFe> InstItensInfNFe = new List<ItensInfNFe>();
            // Only infNFe groups under rem are read; an entry without chave is kept with "-" so
            // the list count matches the groups found.
            XmlNodeList nodeList = xmlDoc.SelectNodes("//cte:rem//cte:infNFe", this.ns);
            if (nodeList != null)
            {
                foreach (XmlNode nodeinfQ in nodeList)
                {
                    ItensInfNFe item = new ItensInfNFe();
                    XmlNode chave = nodeinfQ.SelectSingleNode("cte:chave", ns);
                    if (chave != null)
                    {
                        item.xchave = chave.InnerText;
                    }
                    else
                    {
                        item.xchave = "-";
                    }
                    InstItensInfNFe.Add(item);
                }
            }
            return InstItensInfNFe;
        }

        //Pega a chave do campo NFe relacionado no campo de documentos
        public List<ItensInfNFe> GetItensInfDocInfNFe(XmlDocument xmlDoc, out string status)
        {
            status = "";
            List<ItensInfNFe> InstItensInfNFe = new List<ItensInfNFe>();
            // Reads infNFe groups inside infDoc under infCTeNorm, with the same "-" rule for a
            // missing key.
            XmlNodeList nodeList = xmlDoc.SelectNodes("//cte:infCTeNorm//cte:infDoc//cte:infNFe", this.ns);
            if (nodeList != null)
            {
                foreach (XmlNode nodeinfQ in nodeList)
                {
                    ItensInfNFe item = new ItensInfNFe();
                    XmlNode chave = nodeinfQ.SelectSingleNode("cte:chave", ns);
                    if (chave != null)
                    {
                        item.xchave = chave.InnerText;
                    }
                    else
                    {
                        item.xchave = "-";
                    }
                    InstItensInfNFe.Add(item);
                }
            }
            return InstItensInfNFe;
        }

        //Pega o Auto Xml
        public List<ItensAutoXml> GetItensAutXml(XmlDocument xmlDoc, out string status)
        {
            status = "";
            List<ItensAutoXml> InstItensAutXml = new List<ItensAutoXml>();
            // autXML is matched at any depth; CNPJ is tried first, then CPF, then "-", and either
            // document lands in the same cnpj field without a mask.
            XmlNodeList nodeList = xmlDoc.SelectNodes("//cte:autXML", this.ns);
            if (nodeList != null)
            {
                foreach (XmlNode nodeinfQ in nodeList)
                {
                    ItensAutoXml item = new ItensAutoXml();
                    XmlNode cunid = nodeinfQ.SelectSingleNode("cte:CNPJ", ns);
                    if (cunid != null)
                    {
                        item.cnpj = cunid.InnerText;
                    }
                    else
                    {
                        cunid = nodeinfQ.SelectSingleNode("cte:CPF", ns);
                        if (cunid != null)
                        {
                            item.cnpj = cunid.InnerText;
                        }
                        else item.cnpj = "-";
                    }
                    InstItensAutXml.Add(item);
                }
            }
            return InstItensAutXml;
        }

        //Pega o Comp
        public List<ItensComp> GetItensComp(XmlDocument xmlDoc, out string status)
        {
            status = "";
            List<ItensComp> InstItensComp = new List<ItensComp>();
            // Values are kept as raw text from vComp, with no number parsing.
            XmlNodeList nodeList = xmlDoc.SelectNodes("//cte:vPrest//cte:Comp", this.ns);
            if (nodeList != null)
            {
                foreach (XmlNode nodeinfQ in nodeList)
                {
                    ItensComp item = new ItensComp();
                    XmlNode xnome = nodeinfQ.SelectSingleNode("cte:xNome", ns);
                    if (xnome != null)
                    {
                        item.xnome = xnome.InnerText;
                    }
                    else
                    {
                        item.xnome = "-";
                    }

                    XmlNode vcomp = nodeinfQ.SelectSingleNode("cte:vComp", ns);
                    if (vcomp != null)
                    {
                        item.vcomp = vcomp.InnerText;
                    }
                    else
                    {
                        item.vcomp = "-";
                    }
                    InstItensComp.Add(item);
                }
            }
            return InstItensComp;
        }

        //Pega o ObsCont
        public List<ItensObsCont> GetItensObsCont(XmlDocument xmlDoc, out string status)
        {
            status = "";
            List<ItensObsCont> InstItensObsCont = new List<ItensObsCont>();
            XmlNodeList nodeList = xmlDoc.SelectNodes("//cte:compl//cte:ObsCont", this.ns);
            if (nodeList != null)
            {
                foreach (XmlNode nodeinfQ in nodeList)
                {
                    ItensObsCont item = new ItensObsCont();
                    XmlNode xtexto = nodeinfQ.SelectSingleNode("cte:xTexto", ns);
                    if (xtexto != null)
                    {
                        item.xtexto = xtexto.InnerText;
                    }
                    else
                    {
                        item.xtexto = "-";
                    }

                    // xCampo is read from an attribute of ObsCont, unlike xTexto, which is a child
                    // element.
                    XmlNode xcampo = nodeinfQ.Attributes["xCampo"];
                    if (xcampo != null)
                    {
                        item.xcampo = xcampo.InnerText;
                    }
                    else
                    {
                        item.xcampo = "-";
                    }
                    InstItensObsCont.Add(item);
                }
            }
            return InstItensObsCont;
        }

    }
}
