/*
 * Turns a CT-e XML string into an XMLCTe object whose fields are mostly plain strings. getXmlCte
 * loads the document, binds the prefix "cte" to the CT-e namespace, and reads each field with
 * XPath. It formats CNPJ/CPF numbers with display masks, maps the modal code to a transport name,
 * and resolves the service taker through GettingTomador. It also collects the infQ quantity
 * entries into ItensInfQ objects. A missing emission date, receipt date or infCte element returns
 * null with status set; any other missing node only writes a message to status and leaves its
 * property unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace XMLReportCTe
{
    /// <summary>
    /// One quantity entry read from an infCTeNorm infQ element; getXmlCte puts "-" in any field
    /// whose child element is absent.
    /// </summary>
    public class ItensInfQ
    {
        /// <summary>
        /// Raw text of the cUnid child, or "-" when absent.
        /// </summary>
        private string cUnid;

        public string cunid
        {
            get { return cUnid; }
            set { cUnid = value; }
        }

        private string tpMed;

        public string tpmed
        {
            get { return tpMed; }
            set { tpMed = value; }
        }

        /// <summary>
        /// Kept as the raw text, so no numeric parsing or rounding happens here.
        /// </summary>
        private string qCarga;
        public string qcarga
        {
            get { return qCarga; }
            set { qCarga = value; }
        }

    }

    /// <summary>
    /// Holds a single CNPJ string; getXmlCte builds no instances of it.
    /// </summary>
    public class ItensAutoXml
    {
        private string CNPJ;
        public string cnpj
        {
            get { return CNPJ; }
            set { CNPJ = value; }
        }
    }
    /// <summary>
    /// Pairs a name with a value, both kept as strings.
    /// </summary>
    public class ItensComp
    {
        private string xNome;

        public string xnome
        {
            get { return xNome; }
            set { xNome = value; }
        }

        private string vComp;

        public string vcomp
        {
            get { return vComp; }
            set { vComp = value; }
        }
    }

    /// <summary>
    /// Pairs a field name with its text, both kept as strings.
    /// </summary>
    public class ItensObsCont
    {

        private string xCampo;

        public string xcampo
        {
            get { return xCampo; }
            set { xCampo = value; }
        }

        private string xText;

        public string xtexto
        {
            get { return xText; }
            set { xText = value; }
        }
    }

    /// <summary>
    /// Holds one key string; getXmlCte builds no instances of it.
    /// </summary>
    public class ItensInfNFe
    {
        private string xChave;

        public string xchave
        {
            get { return xChave; }
            set { xChave = value; }
        }
    }

    /// <summary>
    /// Result of getXmlCte; every value is text taken from the XML, some passed through a display
    /// mask or a code-to-name mapping.
    /// </summary>
    public class XMLCTe : IXMLSearchingForCTe
    {
        /// <summary>
        /// Holds the masked form only when the source CNPJ has exactly 14 characters; otherwise
        /// getXmlCte leaves it null.
        /// </summary>
        public string CNPJemit { get; set; }
        public string NomeEmit { get; set; }
        public string CFOP { get; set; }
        public string CNPJdest { get; set; }
        public string ChaveCTe { get; set; }
        public string Protocolo { get; set; }
        public string Motivo { get; set; }
        public string municipioEnvio { get; set; }
        public string naturezaOperacao { get; set; }
        public string DataEmissao { get; set; }
        public string NumProtocolo { get; set; }
        public string DataRecebimento { get; set; }
        public string IEemit { get; set; }
        public string ValorTotalDoServico { get; set; }
        public string UFEnvio { get; set; }
        public string MeioDeTransporte { get; set; }
        public string NomeDest { get; set; }
        public string CNPJrem { get; set; }
        public string CNPJtom { get; set; }
        public string NomeRem { get; set; }
        public string NomeTom { get; set; }
        public string TomadorDoServico { get; set; }
        public string OutroTomCNPJ { get; set; }
        public string OutroTomNome { get; set; }
        /// <summary>
        /// Derived from ChaveCTe: takes the 9 characters starting at index 25 and strips leading
        /// zeros. For example, if those characters are "000001234", the result is "1234". A key
        /// shorter than 34 characters makes Substring throw ArgumentOutOfRangeException, and an
        /// all-zero segment gives an empty string.
        /// </summary>
        public string NumCTe
        {
            get
            {
                if (!string.IsNullOrEmpty(ChaveCTe))
                    return ChaveCTe.Substring(25, 9).TrimStart(new char[1] { '0' });
                else
                    return string.Empty;
            }
            // Assignments are discarded, so the value always comes from ChaveCTe.
            set
            {
            }
        }
        public string BaseICMSCTe { get; set; }
        public string ValorICMSCTe { get; set; }
        public string NumNFeMercadoriaTrans { get; set; }
        public string UFEmitCTe { get; set; }
        public string valCarga { get; set; }
        public string proPred { get; set; }
        public List<ItensInfQ> listInfQ { get; set; }
        /// <summary>
        /// getXmlCte never assigns this or the following lists, so they stay null unless a caller
        /// sets them.
        /// </summary>
        public List<ItensAutoXml> listAutXml { get; set; }
        public List<ItensComp> listComp { get; set; }
        public List<ItensObsCont> listObsCont { get; set; }
        public List<ItensInfNFe> listInfNFe { get; set; }
        public List<ItensInfNFe> listInfDocInfNFe { get; set; }

        /// <summary>
        /// Returns null in three hard-failure cases: no dhEmi or an unparseable one, no dhRecbto or
        /// an unparseable one, and no infCte. Otherwise it returns a filled object. status starts
        /// empty, and each later missing-node message replaces it, except the emitter CNPJ message,
        /// which is appended. So after a successful parse, status usually holds only the most
        /// recent problem.
        /// </summary>
        public static XMLCTe getXmlCte(string xml, out string status)
        {
            status = string.Empty;
            XMLCTe newCTe = new XMLCTe();
            var xmlDoc = new XmlDocument();
            // Malformed XML makes LoadXml throw XmlException, which this method does not catch.
            xmlDoc.LoadXml(xml);
            var ns = new XmlNamespaceManager(xmlDoc.NameTable);
            // Every XPath below uses the cte prefix, so elements outside this namespace are not
            // matched.
            ns.AddNamespace("cte", "http://www.portalfiscal.inf.br/cte");

            #region datas de emissão e recebimento
            //verificar a existencia da data de emissao da chave da cte
            var nodeDataEmissao = xmlDoc.SelectSingleNode("//cte:ide//cte:dhEmi", ns);
            // The // axes match the first dhEmi under any ide element anywhere in the document.
            if (nodeDataEmissao == null)
            {
                status = "Data de Emissão inválida";
                return null;
            }
            else
            {
                DateTime dataTry = DateTime.MinValue;
                // Keeps only the date part. A value shaped like "YYYY-MM-DDThh:mm:ss-03:00" is cut
                // to its first 10 characters. Shorter text is used whole, so Substring never runs
                // past the end.
                int number = 10;

                if (nodeDataEmissao.InnerText.Length < 10)
                {
                    number = nodeDataEmissao.InnerText.Length;

                }
                // TryParse follows the current culture. The property stores the truncated text,
                // not the parsed DateTime.
                if (DateTime.TryParse(nodeDataEmissao.InnerText.Substring(0, number), out dataTry))
                {
                    newCTe.DataEmissao = nodeDataEmissao.InnerText.Substring(0, number);
                }
                else
                {
                    status = "Data de Emissão inválida";
                    return null;
                }
            }

            //verificar a existencia da data de recebimento da chave da cte
            var nodeDataRecebimento = xmlDoc.SelectSingleNode("//cte:protCTe//cte:dhRecbto", ns);
            if (nodeDataRecebimento == null)
            {
                status = "Data de Recebimento inválida";
                return null;
            }
            else
            {
                // Same truncate-and-check rule as the emission date, applied to the protocol's
                // receipt time.
                DateTime dataTry = DateTime.MinValue;
                int number = 10;
                if (nodeDataRecebimento.InnerText.Length < 10)
                {
                    number = nodeDataRecebimento.InnerText.Length;
                }

                if (DateTime.TryParse(nodeDataRecebimento.InnerText.Substring(0, number), out dataTry))
                {
                    newCTe.DataRecebimento = nodeDataRecebimento.InnerText.Substring(0, number);
                }
                else
                {
                    status = "Data de Recebimento inválida";
                    return null;
                }
            }
            #endregion

            #region cnpjs
            // Only the first CNPJ under emit is read. When it is missing, the empty string fails
            // the length check below and CNPJemit stays null.
            var nodeCNPJEmit = xmlDoc.SelectSingleNode("//cte:emit//cte:CNPJ", ns);
            string valCNPJEmit = string.Empty;
            if (nodeCNPJEmit == null)
            {
                status += "CNPJ emit inválido; ";
            }
            else
            {
                valCNPJEmit = nodeCNPJEmit.InnerText;
            }

            var nodeCNPJDest = xmlDoc.SelectSingleNode("//cte:dest//cte:CNPJ", ns);
            string valCNPJDest = string.Empty;
            // The recipient may be a person, so a CPF is tried when no CNPJ is found; if neither
            // exists, the value stays empty.
            if (nodeCNPJDest == null)
            {
                nodeCNPJDest = xmlDoc.SelectSingleNode("//cte:dest//cte:CPF", ns);
                if (nodeCNPJDest != null)
                {
                    valCNPJDest = nodeCNPJDest.InnerText;
                }
            }
            else
            {
                valCNPJDest = nodeCNPJDest.InnerText;
            }

            // Example: "11222333000144" is displayed as "11.222.333/0001-44", and an 11-digit CPF
            // "12345678901" as "123.456.789-01".
            MaskedTextProvider cnpjMask = new MaskedTextProvider(@"00\.000\.000/0000-00");
            MaskedTextProvider cpfMask = new MaskedTextProvider(@"000\.000\.000-00");

            // Set replaces the mask's whole content, so one provider is reused for several
            // numbers, and each display string is read right after its Set.
            if (valCNPJEmit.Length == 14)
            {
                cnpjMask.Set(valCNPJEmit).ToString();
                newCTe.CNPJemit = cnpjMask.ToDisplayString();
            }
            // Length picks the mask: 14 characters is a CNPJ, 11 is a CPF, and any other length
            // leaves CNPJdest null.
            if (valCNPJDest.Length == 14)
            {
                cnpjMask.Set(valCNPJDest).ToString();
                newCTe.CNPJdest = cnpjMask.ToDisplayString();
            }
            else if (valCNPJDest.Length == 11)
            {
                cpfMask.Set(valCNPJDest).ToString();
                newCTe.CNPJdest = cpfMask.ToDisplayString();
            }
            #endregion

            #region coisas em geral
            // Without infCte there is no key, so parsing stops here even though dates and CNPJs
            // were already filled in.
            var nodeChave = xmlDoc.SelectSingleNode("//cte:infCte", ns);
            if (nodeChave == null)
            {
                status = "CTe: ID da CT-e inválida";
                return null;
            }
            else
            {
                // The Id attribute is assumed present. Removing "CTe" leaves the bare key, which
                // NumCTe then slices.
                newCTe.ChaveCTe = nodeChave.Attributes["Id"].InnerText.Replace("CTe", "");
            }


            var nodeMunicipioEnvio = xmlDoc.SelectSingleNode("//cte:ide//cte:xMunEnv", ns);
            if (nodeMunicipioEnvio == null)
            {
                // Plain assignment, so this message replaces the emitter CNPJ text appended
                // earlier; the checks below replace it the same way.
                status = "Municipio de Envio inválido; ";
            }
            else
            {
                newCTe.municipioEnvio = nodeMunicipioEnvio.InnerText;
            }

            var nodeNaturezaOperacao = xmlDoc.SelectSingleNode("//cte:ide//cte:natOp", ns);
            if (nodeNaturezaOperacao == null)
            {
                status = "Natureza Operação inválido; ";
            }
            else
            {
                newCTe.naturezaOperacao = nodeNaturezaOperacao.InnerText;
            }

            var nodeProtocolo = xmlDoc.SelectSingleNode("//cte:protCTe//cte:nProt", ns);
            if (nodeProtocolo == null)
            {
                status = "Nº Protocolo inválido; ";
            }
            else
            {
                newCTe.NumProtocolo = nodeProtocolo.InnerText;
            }

            var nodeIEEmite = xmlDoc.SelectSingleNode("//cte:emit//cte:IE", ns);
            if (nodeIEEmite == null)
            {
                status = "IEemit inválido; ";
            }
            else
            {
                newCTe.IEemit = nodeIEEmite.InnerText;
            }

            var nodeNomeEmit = xmlDoc.SelectSingleNode("//cte:emit//cte:xNome", ns);
            if (nodeNomeEmit == null)
            {
                status = "xNome inválido; ";
            }
            else
            {
                newCTe.NomeEmit = nodeNomeEmit.InnerText;
            }

            var nodeUFEnv = xmlDoc.SelectSingleNode("//cte:ide//cte:UFEnv", ns);
            if (nodeUFEnv == null)
            {
                status = "ufEnvio inválido; ";
            }
            else
            {
                newCTe.UFEnvio = nodeUFEnv.InnerText;
            }

            var nodeBaseCTe = xmlDoc.SelectSingleNode("//cte:imp//cte:ICMS//cte:vBC", ns);
            if (nodeBaseCTe == null)
            {
                status = "baseICMSCTe inválido; ";
            }
            else
            {
                newCTe.BaseICMSCTe = nodeBaseCTe.InnerText;
            }

            var nodeValICMS = xmlDoc.SelectSingleNode("//cte:imp//cte:ICMS//cte:vICMS", ns);
            if (nodeValICMS == null)
            {
                status = "valorICMSCTe inválido; ";
            }
            else
            {
                newCTe.ValorICMSCTe = nodeValICMS.InnerText;
            }

            // Matches the first nDoc anywhere in the document, not one tied to a specific section.
            var nodeNumNFe = xmlDoc.SelectSingleNode("//cte:nDoc", ns);
            if (nodeNumNFe == null)
            {
                status = "numNFeMercadoriaTrans inválido; ";
            }
            else
            {
                newCTe.NumNFeMercadoriaTrans = nodeNumNFe.InnerText;
            }

            var nodeUFEmit = xmlDoc.SelectSingleNode("//cte:emit//cte:enderEmit//cte:UF", ns);
            if (nodeUFEmit == null)
            {
                status = "ufEmit inválido; ";
            }
            else
            {
                newCTe.UFEmitCTe = nodeUFEmit.InnerText;
            }

            var nodeMeiodeTrans = xmlDoc.SelectSingleNode("//cte:ide//cte:modal", ns);
            if (nodeMeiodeTrans == null)
            {
                status = "MeioDeTransporte inválido; ";
            }
            else
            {
                // Maps codes "01" to "05" to transport names; any other code leaves
                // MeioDeTransporte null without touching status.
                switch (nodeMeiodeTrans.InnerText)
                {
                    case "01":
                        newCTe.MeioDeTransporte = "Rodoviário";
                        break;
                    case "02":
                        newCTe.MeioDeTransporte = "Aéreo";
                        break;
                    case "03":
                        newCTe.MeioDeTransporte = "Aquaviário";
                        break;
                    case "04":
                        newCTe.MeioDeTransporte = "Ferroviário";
                        break;
                    case "05":
                        newCTe.MeioDeTransporte = "Dutoviário";
                        break;
                }
            }

            var nodeXNomeDest = xmlDoc.SelectSingleNode("//cte:dest//cte:xNome", ns);
            if (nodeXNomeDest == null)
            {
                status = "NomeDest inválido; ";
            }
            else
            {
                newCTe.NomeDest = nodeXNomeDest.InnerText;
            }

            var nodeCNPJrem = xmlDoc.SelectSingleNode("//cte:rem//cte:CNPJ", ns);
            if (nodeCNPJrem == null)
            {
                status = "CNPJrem inválido; ";
            }
            else
            {
                newCTe.CNPJrem = nodeCNPJrem.InnerText;

                // CNPJrem keeps the raw text and is replaced by the masked form only at exactly 14
                // characters; no CPF mask is tried here.
                if (nodeCNPJrem.InnerText.Length == 14)
                {
                    cnpjMask.Set(nodeCNPJrem.InnerText).ToString();
                    newCTe.CNPJrem = cnpjMask.ToDisplayString();
                }
            }

            var nodeXNomeRem = xmlDoc.SelectSingleNode("//cte:rem//cte:xNome", ns);
            if (nodeXNomeRem == null)
            {
                status = "NomeRem inválido; ";
            }
            else
            {
                newCTe.NomeRem = nodeXNomeRem.InnerText;
            }
            #endregion
            #region Tomador
            // Both element spellings toma03 and toma3 are accepted. Their toma code picks which
            // party element supplies the taker's document and name.
            if ( xmlDoc.SelectSingleNode("//cte:ide//cte:toma03", ns)!= null ||
                 xmlDoc.SelectSingleNode("//cte:ide//cte:toma3", ns) != null)
            {
                // Falls back to toma3 when toma03 has no toma child.
                var nodeTomadorStn = xmlDoc.SelectSingleNode("//cte:ide//cte:toma03//cte:toma", ns) ?? xmlDoc.SelectSingleNode("//cte:ide//cte:toma3//cte:toma", ns);
                switch (nodeTomadorStn.InnerText)
                {
                    // Code "0" selects the rem element, so CNPJtom and NomeTom come from the
                    // sender block.
                    case "0":
                        newCTe.TomadorDoServico = "Remetente";
                        GettingTomador("rem", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    case "1":
                        newCTe.TomadorDoServico = "Expedidor";
                        GettingTomador("exped", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    case "2":
                        newCTe.TomadorDoServico = "Recebedor";
                        GettingTomador("receb", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    case "3":
                        newCTe.TomadorDoServico = "Destinatário";
                        GettingTomador("dest", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    // Any code other than 0 to 3 leaves TomadorDoServico, CNPJtom and NomeTom
                    // unset.
                    default:
                        break;
                }
            }
            else
            {
                // Without toma03/toma3 the taker is described inline under toma04 or toma4. The
                // path segment passed down expands to "//cte:ide//cte:toma04//cte:CNPJ".
                // TomadorDoServico is not set on this path.
                if (xmlDoc.SelectSingleNode("//cte:ide//cte:toma04", ns) != null)
                {
                    GettingTomador("ide//cte:toma04", ref xmlDoc, ref ns, ref newCTe);
                }
                else
                {
                    // Also taken when neither element exists, in which case GettingTomador finds
                    // nothing and fills its defaults.
                    GettingTomador("ide//cte:toma4", ref xmlDoc, ref ns, ref newCTe);
                }
            }
            #endregion
            #region Outro Tomador
            // Only the toma4 spelling is searched here, independently of the branch above.
            var nodeOutTomCNPJ = xmlDoc.SelectSingleNode("//cte:toma4//cte:CNPJ", ns);
            if (nodeOutTomCNPJ == null)
            {
                status = "OutroTomCNPJ inválido; ";
            }
            else
            {
                newCTe.OutroTomCNPJ = nodeOutTomCNPJ.InnerText;

                if (nodeOutTomCNPJ.InnerText.Length == 14)
                {
                    cnpjMask.Set(nodeOutTomCNPJ.InnerText).ToString();
                    newCTe.OutroTomCNPJ = cnpjMask.ToDisplayString();
                }
            }

            var nodeOutTomNome = xmlDoc.SelectSingleNode("//cte:toma4//cte:xNome", ns);
            if (nodeOutTomNome == null)
            {
                status = "NomeRem inválido; ";
            }
            else
            {
                newCTe.OutroTomNome = nodeOutTomNome.InnerText;
            }
            #endregion
            #region Carga and Prod.Pred
            // Both cargo values are stored as raw text, with no number parsing.
            var nodeVCarga = xmlDoc.SelectSingleNode("//cte:infCTeNorm//cte:vCarga", ns);
            if (nodeVCarga == null)
            {
                status = "Valor Invalido; ";
            }
            else
            {
                newCTe.valCarga = nodeVCarga.InnerText;
            }

            var nodeProdPred = xmlDoc.SelectSingleNode("//cte:infCTeNorm//cte:proPred", ns);
            if (nodeProdPred == null)
            {
                status = "Valor Invalido; ";
            }
            else
            {
                newCTe.proPred = nodeProdPred.InnerText;
            }
            #endregion
            #region CFOP/TotalFrete
            // CFOP and total service value are optional: a missing node leaves the property null
            // and does not touch status.
            var nodeCFOP = xmlDoc.SelectSingleNode("//cte:ide//cte:CFOP", ns);
            if (nodeCFOP != null)
            {
                newCTe.CFOP = nodeCFOP.InnerText;
            }

            var nodeTotFrete = xmlDoc.SelectSingleNode("//cte:vPrest//cte:vTPrest", ns);
            if (nodeTotFrete != null)
            {
                newCTe.ValorTotalDoServico = nodeTotFrete.InnerText;
            }
            #endregion

            #region InformacoesQ
            // A missing infQ gives an empty node list, so listInfQ ends up as an empty list, never
            // null.
            var nodeslistQ = xmlDoc.SelectNodes("//cte:infCTeNorm//cte:infQ", ns);
            List<ItensInfQ> infQ = new List<ItensInfQ>();
            if (nodeslistQ != null)
            {
                foreach (XmlNode item in nodeslistQ)
                {
                    ItensInfQ initensInfQCTe = new ItensInfQ();
                    // The relative path reads only direct cUnid children of this infQ, not
                    // elements elsewhere in the document.
                    var cunid = item.SelectSingleNode("cte:cUnid", ns);
                    if (cunid != null)
                    {
                        initensInfQCTe.cunid = cunid.InnerText;
                    }
                    else
                    {
                        initensInfQCTe.cunid = "-";
                    }

                    var tpMed = item.SelectSingleNode("cte:tpMed", ns);
                    if (tpMed != null)
                    {
                        initensInfQCTe.tpmed = tpMed.InnerText;
                    }
                    else
                    {
                        initensInfQCTe.tpmed = "-";
                    }

                    var qCarga = item.SelectSingleNode("cte:qCarga", ns);
                    if (qCarga != null)
                    {
                        initensInfQCTe.qcarga = qCarga.InnerText;
                    }
                    else
                    {
                        initensInfQCTe.qcarga = "-";
                    }
                    // Entries keep document order.
                    infQ.Add(initensInfQCTe);
                }
            }
            newCTe.listInfQ = infQ;
            #endregion
            return newCTe;
        }

        /// <summary>
        /// Fills CNPJtom and NomeTom for the party element named by xPathFormat. The value is
        /// inserted after "//cte:" in each XPath, so it can be a single element name or a longer
        /// path such as "ide//cte:toma04". The ref parameters are only read, apart from the
        /// properties set on newCTe.
        /// </summary>
        private static void GettingTomador(string xPathFormat, ref XmlDocument xmlDoc, ref XmlNamespaceManager ns, ref XMLCTe newCTe)
        {
            // Tries CNPJ first and falls back to CPF under the same element.
            var nodeCNPJtom = xmlDoc.SelectSingleNode($"//cte:{xPathFormat}//cte:CNPJ", ns) ?? xmlDoc.SelectSingleNode($"//cte:{xPathFormat}//cte:CPF", ns);
                // When neither is found, this 14-character default is used, and its length routes
                // it through the CNPJ mask below.
                newCTe.CNPJtom = nodeCNPJtom?.InnerText ?? "00000000000000";
                MaskedTextProvider cnpjMask = new MaskedTextProvider(@"00\.000\.000/0000-00");
                MaskedTextProvider cpfMask = new MaskedTextProvider(@"000\.000\.000-00");
                // Same length rule as the recipient: 14 characters uses the CNPJ mask, 11 the CPF
                // mask, and any other length is kept raw.
                if (newCTe.CNPJtom.Length == 14)
                {
                    cnpjMask.Set(newCTe.CNPJtom).ToString();
                    newCTe.CNPJtom = cnpjMask.ToDisplayString();
                }
                else if (newCTe.CNPJtom.Length == 11)
                {
                    cpfMask.Set(newCTe.CNPJtom).ToString();
                    newCTe.CNPJtom = cpfMask.ToDisplayString();
                }
                // Uses xFant when xNome is absent, and "-" when neither exists.
                var nodeNomeTomador = xmlDoc.SelectSingleNode("//cte:" +xPathFormat+ "//cte:xNome", ns)?? xmlDoc.SelectSingleNode($"//cte:{xPathFormat}//cte:xFant", ns);
                newCTe.NomeTom = nodeNomeTomador?.InnerText ?? "-";
        }
    }
}
