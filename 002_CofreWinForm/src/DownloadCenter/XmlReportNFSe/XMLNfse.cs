/*
 * Parses an NFS-e document in the ABRASF layout into a flat XMLNfse record of strings for
 * reporting. The static getXmlNfSe loads the text and binds the prefix CompNfse to the ABRASF
 * namespace. It then reads each field in a fixed order with descendant XPath queries under
 * InfNfse. Every field is required: the first missing one stops the parse, puts a Portuguese
 * message in status and returns null, so callers must check for null before reading any property.
 * On success status stays empty.
 */
using System.Xml;

namespace CofreWinForm.DownloadCenter.XmlReportNFSe
{
    public class XMLNfse : IXmlSearchingForNfSe
    {
        #region Attributes
        public string CodVerify { get; set; }
        public string Numero { get; set; }
        /// <summary>
        /// Holds the tomador's CNPJ, or its CPF when the Cnpj element is absent, read from
        /// IdentificacaoTomador/CpfCnpj.
        /// </summary>
        public string CNPJemit { get; set; }
        public string InscMuniEmit { get; set; }
        public string RzSocialEmit { get; set; }
        /// <summary>
        /// Holds the prestador's CNPJ, or its CPF as fallback, read from IdentificacaoPrestador.
        /// </summary>
        public string CNPJdest { get; set; }
        public string InscMuniDes { get; set; }
        public string RzSocialDest { get; set; }
        public string DataEmissao { get; set; }
        public string NumRps { get; set; }
        public string SerieRps { get; set; }
        public string DateEmissRps { get; set; }
        public string NatOper { get; set; }
        public string OptSimple { get; set; }
        /// <summary>
        /// Monetary values are kept as text with the decimal dot replaced by a comma.
        /// </summary>
        public string ValueService { get; set; }
        public string ValueIssRetido { get; set; }
        public string BaseCalc { get; set; }
        public string ValueLiq { get; set; }
        public string Description { get; set; }

        public string CodServMun { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// LoadXml throws XmlException on text that is not well-formed. That exception is not
        /// caught here, so it reaches the caller instead of becoming a status message.
        /// </summary>
        public static XMLNfse getXmlNfSe(string xml, out string status)
        {
            status = "";
            var nfse = new XMLNfse();

            var xmlDoc = new XmlDocument();

            xmlDoc.LoadXml(xml);
            var ns = new XmlNamespaceManager(xmlDoc.NameTable);
            // Elements are matched by namespace URI, not by prefix. A document whose elements use
            // another URI, or none, finds no nodes and fails at the first check.
            ns.AddNamespace("CompNfse", "http://www.abrasf.org.br/nfse.xsd");

            // SelectSingleNode returns the first match in document order, and // searches all
            // descendants of InfNfse at any depth.
            var numNfse = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:Numero", ns);

            if (numNfse == null)
            {
                status = "Número da NFS-e inválido";
                return null;
            }

            // InnerXml keeps any markup nested inside the element, not only its text.
            nfse.Numero = numNfse.InnerXml;

            var dtEmiss = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:DataEmissao", ns);

            if (dtEmiss == null)
            {
                status = "Data de Emissão inválida";
                return null;
            }

            nfse.DataEmissao = dtEmiss.InnerXml;

            var codVerify = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:CodigoVerificacao", ns);

            if (codVerify == null)
            {
                status = "Cod. verificação inválido";
                return null;
            }

            nfse.CodVerify = codVerify.InnerXml;

            // Restricting the search to IdentificacaoRps picks the RPS number rather than the
            // NFS-e number read above.
            var numRps = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:IdentificacaoRps//CompNfse:Numero", ns);

            if (numRps == null)
            {
                status = "Num. RPS inválido";
                return null;
            }

            nfse.NumRps = numRps.InnerXml;

            var serieRps = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:IdentificacaoRps//CompNfse:Serie", ns);

            if (serieRps == null)
            {
                status = "Serie RPS inválido";
                return null;
            }

            nfse.SerieRps = serieRps.InnerXml;

            var dtEmissRps = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:DataEmissaoRps", ns);

            if (dtEmissRps == null)
            {
                status = "Data Emissão RPS inválido";
                return null;
            }

            nfse.DateEmissRps = dtEmissRps.InnerXml;

            var natOper = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:NaturezaOperacao", ns);

            if (natOper == null)
            {
                status = "DNatureza da operação inválido";
                return null;
            }

            nfse.NatOper = natOper.InnerXml;

            var simp = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:OptanteSimplesNacional", ns);

            if (simp == null)
            {
                status = "Optante do simples inválido";
                return null;
            }

            // Only the exact text "1" maps to SIM; any other value, including "2" or the digit
            // with surrounding whitespace, yields NÃO.
            nfse.OptSimple = simp.InnerXml == "1" ? "SIM" : "NÃO";

            var valService = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:Servico//CompNfse:Valores//CompNfse:ValorServicos", ns);

            if (valService == null)
            {
                status = "Valor do serviço inválido";
                return null;
            }

            // Only the decimal point is converted, e.g. 1500.00 becomes 1500,00; no parsing or
            // rounding takes place.
            nfse.ValueService = valService.InnerXml.Replace(".", ",");

            var issRet = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:Servico//CompNfse:Valores//CompNfse:ValorIssRetido", ns);

            if (issRet == null)
            {
                status = "Valor ISS retido inválido";
                return null;
            }

            nfse.ValueIssRetido = issRet.InnerXml.Replace(".", ",");

            var baseCal = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:Servico//CompNfse:Valores//CompNfse:BaseCalculo", ns);

            if (baseCal == null)
            {
                status = "Valor da base de calculo inválido";
                return null;
            }

            nfse.BaseCalc = baseCal.InnerXml.Replace(".", ",");

            var valLiq = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:Servico//CompNfse:Valores//CompNfse:ValorLiquidoNfse", ns);

            if (valLiq == null)
            {
                status = "Valor liquido inválido";
                return null;
            }

            nfse.ValueLiq = valLiq.InnerXml.Replace(".", ",");

            var disc = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:Servico//CompNfse:Discriminacao", ns);

            if (disc == null)
            {
                status = "Descrição inválida";
                return null;
            }

            nfse.Description = disc.InnerXml;

            var codm = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:Servico//CompNfse:CodigoMunicipio", ns);

            if (codm == null)
            {
                status = "Cod Município inválida";
                return null;
            }

            nfse.CodServMun = codm.InnerXml;

            // From here the prestador's data fills the *Dest properties and the tomador's data
            // fills the *Emit properties.
            var imDest = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:PrestadorServico//CompNfse:IdentificacaoPrestador//CompNfse:InscricaoMunicipal", ns);

            if (imDest == null)
            {
                status = "Inscriç. Municipal inválida";
                return null;
            }

            nfse.InscMuniDes = imDest.InnerXml;

            var cnpjDest = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:PrestadorServico//CompNfse:IdentificacaoPrestador//CompNfse:Cnpj", ns);

            // A CPF is the fallback when the prestador has no Cnpj element; the parse fails only
            // when both are missing.
            if (cnpjDest == null)
            {
                cnpjDest = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:PrestadorServico//CompNfse:IdentificacaoPrestador//CompNfse:Cpf", ns);
                if (cnpjDest == null)
                {
                    status = "Cnpj tomador inválido";
                    return null;
                }
            }
            nfse.CNPJdest = cnpjDest.InnerXml;

            var rzSocialDest = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:PrestadorServico//CompNfse:RazaoSocial", ns);

            if (rzSocialDest == null)
            {
                status = "razão social prestador inválida";
                return null;
            }
            nfse.RzSocialDest = rzSocialDest.InnerXml;

            var imEmit = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:TomadorServico//CompNfse:IdentificacaoTomador//CompNfse:InscricaoMunicipal", ns);

            if (imEmit == null)
            {
                status = "Inscriç. Municipal tomador inválida";
                return null;
            }

            nfse.InscMuniEmit = imEmit.InnerXml;

            var cnpjEmit = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:TomadorServico//CompNfse:IdentificacaoTomador//CompNfse:CpfCnpj//CompNfse:Cnpj", ns);

            // The tomador's tax ID sits one level deeper, under CpfCnpj, and likewise falls back
            // to Cpf.
            if (cnpjEmit == null)
            {
                cnpjEmit = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:TomadorServico//CompNfse:IdentificacaoTomador//CompNfse:CpfCnpj//CompNfse:Cpf", ns);

                if (cnpjEmit == null)
                {
                    status = "Cnpj tomador inválido";
                    return null;
                }
            }

            nfse.CNPJemit = cnpjEmit.InnerXml;


            var rzSocial = xmlDoc.SelectSingleNode("//CompNfse:InfNfse//CompNfse:TomadorServico//CompNfse:RazaoSocial", ns);

            if (rzSocial == null)
            {
                status = "razão social tomador inválida";
                return null;
            }
            nfse.RzSocialEmit = rzSocial.InnerXml;


            // Reaching this point means every required node was found and status is still empty.
            return nfse;
        }
        #endregion
    }
}
