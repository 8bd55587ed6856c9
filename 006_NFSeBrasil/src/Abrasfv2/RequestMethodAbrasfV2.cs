/*
 * Builds NFS-e query request bodies as XML strings from an XmlAbrasfV2 object: notes issued by a
 * Prestador over a period, notes received over a period, notes within a number range, an RPS lot,
 * and an RPS lookup that carries a credenciais block. Every builder starts an empty StringBuilder,
 * appends fixed tags and the input's field values in a set element order, and returns the text
 * with no XML declaration or envelope. Period dates pass through ConvertDateTimeTypeXml. The class
 * has no fields, so calls share no state and may be made in any order.
 */
using System;
using System.Text;

namespace NFSeBrasil.Abrasfv2
{
    public class RequestMethodAbrasfV2
    {
        /// <summary>
        /// Writes the same element sequence as CreateXmlDownloadPrestado but under a different
        /// default namespace. Because elements in another namespace are different names to a schema
        /// validator, the two builders are not interchangeable.
        /// </summary>
        public string CreateXmlDownloadPrestadoBetha(XmlAbrasfV2 xmlDownloadPeriodo)
        {
            var retorno = new StringBuilder();

            retorno.Append("<ConsultarNfseServicoPrestadoEnvio xmlns=\"http://www.betha.com.br/e-nota-contribuinte-ws\">");
            retorno.Append("<Prestador>");
            retorno.Append("<CpfCnpj>");
            // CpfCnpj always goes inside a Cnpj element, whatever its length, so an 11-digit CPF
            // is also written as Cnpj here. A null field concatenates as an empty string, which
            // gives an empty element rather than an exception.
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<PeriodoEmissao>");
            // Only the date part of DtInicio and DtFim is sent, because ConvertDateTimeTypeXml
            // drops the time of day.
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            // NumeroPagina is an int, so if it was never set the request asks for page 0.
            retorno.Append("<Pagina>" + xmlDownloadPeriodo.NumeroPagina + "</Pagina>");
            retorno.Append("</ConsultarNfseServicoPrestadoEnvio>");

            return retorno.ToString();
        }


        /// <summary>
        /// Mirrors CreateXmlDownloadTomado under the other namespace. The querying party's CpfCnpj
        /// and Inscricao fill both Consulente and Tomador, and the Prestador block reads the
        /// separate CpfCnpjPrest and InscricaoPrest fields.
        /// </summary>
        public string CreateXmlDownloadTomadoBetha(XmlAbrasfV2 xmlDownloadPeriodo)
        {
            var retorno = new StringBuilder();

            retorno.Append("<ConsultarNfseServicoTomadoEnvio xmlns=\"http://www.betha.com.br/e-nota-contribuinte-ws\">");
            retorno.Append("<Consulente>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("</Consulente>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("<Prestador>");
            retorno.Append("<CpfCnpj>");
            // CpfCnpjPrest and InscricaoPrest are the only inputs that differ from the Consulente
            // block. If they are left null, the Prestador's Cnpj and InscricaoMunicipal are
            // written empty.
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpjPrest + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.InscricaoPrest + "</InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<Tomador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("</Tomador>");
            retorno.Append("<Pagina>" + xmlDownloadPeriodo.NumeroPagina + "</Pagina>");
            retorno.Append("</ConsultarNfseServicoTomadoEnvio>");


            return retorno.ToString();
        }

        /// <summary>
        /// Period query for notes issued by the Prestador, covering DtInicio to DtFim and page
        /// NumeroPagina, in the default ABRASF namespace. Field values are appended verbatim with
        /// no escaping, so they must not contain characters such as &lt; or &amp;, or the result is
        /// not well-formed XML.
        /// </summary>
        public string CreateXmlDownloadPrestado(XmlAbrasfV2 xmlDownloadPeriodo)
        {
            var retorno = new StringBuilder();

            retorno.Append(
                "<ConsultarNfseServicoPrestadoEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
            retorno.Append("<Prestador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>"+ xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("<Pagina>" + xmlDownloadPeriodo.NumeroPagina + "</Pagina>");
            retorno.Append("</ConsultarNfseServicoPrestadoEnvio>");


            return retorno.ToString();
        }

        /// <summary>
        /// Period query for received notes. The element order is Consulente, PeriodoEmissao,
        /// Prestador, Tomador, Pagina. The querying party's identification appears twice, as
        /// Consulente and as Tomador, while Prestador comes from CpfCnpjPrest and InscricaoPrest.
        /// </summary>
        public string CreateXmlDownloadTomado(XmlAbrasfV2 xmlDownloadPeriodo)
        {
            var retorno = new StringBuilder();

            retorno.Append(
                "<ConsultarNfseServicoTomadoEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
            retorno.Append("<Consulente>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>"+ xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("</Consulente>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("<Prestador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpjPrest + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.InscricaoPrest + "</InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<Tomador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("</Tomador>");
            retorno.Append("<Pagina>" + xmlDownloadPeriodo.NumeroPagina + "</Pagina>");
            retorno.Append("</ConsultarNfseServicoTomadoEnvio>");


            return retorno.ToString();
        }

        /// <summary>
        /// Queries by note number instead of by period. NumNfseIni and NumNfseFin are strings
        /// inserted unchanged, so nothing here checks that they are numeric or that the lower bound
        /// comes first. The Pagina element is still written.
        /// </summary>
        public string CreateXmlDownloadPorFaixa(XmlAbrasfV2 xmlDownloadFaixa)
        {
            var retorno = new StringBuilder();

            retorno.Append(
                "<ConsultarNfseFaixaEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");
            retorno.Append("<Prestador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadFaixa.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadFaixa.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<Faixa>");
            retorno.Append("<NumeroNfseInicial>" + xmlDownloadFaixa.NumNfseIni + "</NumeroNfseInicial>");
            retorno.Append("<NumeroNfseFinal>" + xmlDownloadFaixa.NumNfseFin + "</NumeroNfseFinal>");
            retorno.Append("</Faixa>");
            retorno.Append("<Pagina>" + xmlDownloadFaixa.NumeroPagina + "</Pagina>");
            retorno.Append("</ConsultarNfseFaixaEnvio>");

            return retorno.ToString();
        }




        // método consultar notas prestadas no issOnline
        public string CreateXmlDownloadPrestadoIssOnline(XmlAbrasfV2 xmlDownloadPeriodo)
        {
            // Same period query as CreateXmlDownloadPrestado, except that Senha and FraseSecreta
            // are placed inside Prestador after InscricaoMunicipal, filled from Password and
            // PhraseSecret. A null in either writes an empty element.
            var retorno = new StringBuilder();

            retorno.Append("<ConsultarNfseServicoPrestadoEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
            retorno.Append("<Prestador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("<Senha>" + xmlDownloadPeriodo.Password + "</Senha>");
            retorno.Append("<FraseSecreta>" + xmlDownloadPeriodo.PhraseSecret + "</FraseSecreta>");
            retorno.Append("</Prestador>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("<Pagina>" + xmlDownloadPeriodo.NumeroPagina + "</Pagina>");
            retorno.Append("</ConsultarNfseServicoPrestadoEnvio>");

            return retorno.ToString();
        }

        // método consultar notas tomadas no issOnline
        public string CreateXmlDownloadTomadoIssOnline(XmlAbrasfV2 xmlDownloadPeriodo)
        {
            // Period query for received notes in which the credential elements sit inside
            // Prestador. Unlike CreateXmlDownloadTomado there is no Consulente block, and Tomador
            // follows PeriodoEmissao, filled with the querying party's CpfCnpj and Inscricao.
            var retorno = new StringBuilder();

            retorno.Append(
                "<ConsultarNfseServicoTomadoEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
            retorno.Append("<Prestador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("<Senha>PASSWORD_PLACEHOLDER</Senha>");
            retorno.Append("<FraseSecreta>SECRET_PHRASE_PLACEHOLDER</FraseSecreta>");
            retorno.Append("</Prestador>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("<Tomador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("</Tomador>");
            retorno.Append("<Pagina>" + xmlDownloadPeriodo.NumeroPagina + "</Pagina>");
            retorno.Append("</ConsultarNfseServicoTomadoEnvio>");

            return retorno.ToString();
        }

        // método consultar notas por RPS no issOnline        
        public string CreateXmlDownloadRpsIssOnline(XmlAbrasfV2 xmlDownloadPeriodo)
        {
            // Builds a ConsultarLoteRpsEnvio body. Of the input, only CpfCnpj and Inscricao are
            // read, so the period, page, Password and PhraseSecret fields have no effect on the
            // output.
            var retorno = new StringBuilder();

            retorno.Append("<ConsultarLoteRpsEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
            retorno.Append("<Protocolo>024904</Protocolo>");            
            retorno.Append("<Prestador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("<Senha>PASSWORD_PLACEHOLDER</Senha>");
            retorno.Append("<FraseSecreta>SECRET_PHRASE_PLACEHOLDER</FraseSecreta>");
            retorno.Append("</Prestador>");
            retorno.Append("</ConsultarLoteRpsEnvio>");


            return retorno.ToString();
        }


        // método consultar notas por RPS no BsitBr
        public string CreateXmlDownloadPrestadoBsitBr(XmlAbrasfV2 xmlDownloadPeriodo)
        {
            // Builds a ConsultarNfseRpsEnvio body, with credenciais placed before IdentificacaoRps
            // and Prestador last. As in CreateXmlDownloadRpsIssOnline, only CpfCnpj and Inscricao
            // come from the input.
            var retorno = new StringBuilder();

            retorno.Append("<ConsultarNfseRpsEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
            retorno.Append("<credenciais>");
            retorno.Append("<usuario>USER_PLACEHOLDER</usuario>");
            retorno.Append("<senha>PASSWORD_PLACEHOLDER</senha>");
            retorno.Append("<chavePrivada>PRIVATE_KEY_PLACEHOLDER</chavePrivada>");
            retorno.Append("</credenciais>");
            retorno.Append("<IdentificacaoRps>");
            retorno.Append("<Numero>1</Numero>");
            retorno.Append("<Tipo>R1</Tipo>");
            retorno.Append("</IdentificacaoRps>");
            retorno.Append("<Prestador>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("</ConsultarNfseRpsEnvio>");

            return retorno.ToString();
        }


        /// <summary>
        /// Formats the date part as year-month-day, padding month and day to two digits by hand.
        /// For example, 5 March 2021 gives month "3" padded to "03" and day "5" padded to "05", so
        /// the result is "2021-03-05". The year is not padded, so a year below 1000 gives fewer
        /// than four digits. The time of day and Kind are ignored.
        /// </summary>
        public string ConvertDateTimeTypeXml(DateTime dt)
        {
            var month = dt.Month.ToString();
            var day = dt.Day.ToString();

            if (month.Length == 1) {
                month = "0" + month;
            }
            
            if (day.Length == 1)
            {
                day = "0" + day;
            }
            
            return dt.Year + "-" + month + "-" + day;
        }
    }
}
