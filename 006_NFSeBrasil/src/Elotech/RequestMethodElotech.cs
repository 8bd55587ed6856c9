/*
 * Builds two request texts from an XmlElotech object. The first is a period query for issued
 * notes, with the requester's password inside IdentificacaoRequerente. The second is a complete
 * SOAP envelope that asks for one note by number. Both append fixed markup and field values to a
 * StringBuilder and return the string, and the class keeps no state between calls.
 */
using System;
using System.Text;

namespace NFSeBrasil.Elotech
{
    public class RequestMethodElotech
    {
        /// <summary>
        /// Homologa is always written as false, so the input cannot change it. The dates pass
        /// through ConvertDateTimeTypeXml and keep only their date part.
        /// </summary>
        public string CreateXmlDownloadPrestado( XmlElotech xmlDownloadPeriodo)
        {
            var retorno = new StringBuilder();

            retorno.Append("<ConsultarNfseServicoPrestadoEnvio xmlns=\"http://shad.elotech.com.br/schemas/iss/nfse_v1_2.xsd\">");
            retorno.Append("<IdentificacaoRequerente>");
            retorno.Append("<CpfCnpj>");
            retorno.Append("<Cnpj>"+ xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            retorno.Append("<Senha>"+ xmlDownloadPeriodo.Password + "</Senha>");
            retorno.Append("<Homologa>false</Homologa>");
            retorno.Append("</IdentificacaoRequerente>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("<Pagina>" + xmlDownloadPeriodo.NumeroPagina + "</Pagina>");
            retorno.Append("</ConsultarNfseServicoPrestadoEnvio>");            

            return retorno.ToString();
        }

        /// <summary>
        /// Returns a whole SOAP envelope using RPC encoding rather than a bare body. DadosPrestador
        /// carries href="#id1", which points to the tcDadosPrestador element with id="id1" written
        /// after the operation element, so the two attribute values must stay equal.
        /// </summary>
        public string CreateXmlDownloadSigCorpPrestado(XmlElotech xmlDownloadPeriodo)
        {
            var retorno = new StringBuilder();

            retorno.Append("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:tns=\"urn:sigiss_ws\" xmlns:types=\"urn:sigiss_ws/encodedTypes\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
            retorno.Append("<soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">");
            retorno.Append("<tns:ConsultarNotaPrestador><DadosPrestador href=\"#id1\" />");
            // NumNfse is an int formatted by string.Format, so an unset value asks for note 0.
            retorno.Append(string.Format("<Nota xsi:type=\"xsd: int\">{0}</Nota></tns:ConsultarNotaPrestador>", xmlDownloadPeriodo.NumNfse));            
            retorno.Append("<types:tcDadosPrestador id=\"id1\" xsi:type=\"types:tcDadosPrestador\">");
            retorno.Append("<ccm xsi:type=\"xsd:int\">" + xmlDownloadPeriodo.Inscricao + "</ccm>");
            retorno.Append("<cnpj xsi:type=\"xsd:string\">"+ xmlDownloadPeriodo.CpfCnpj + "</cnpj>");
            retorno.Append("<senha xsi:type=\"xsd:string\">"+ xmlDownloadPeriodo.Password + "</senha>");
            // crc, crc_estado and aliquota_simples are written as fixed values and never read from
            // the input.
            retorno.Append("<crc xsi:type=\"xsd:int\">0</crc><crc_estado xsi:type=\"xsd:string\" /><aliquota_simples xsi:type=\"xsd:string\" />");
            retorno.Append("</types:tcDadosPrestador></soap:Body></soap:Envelope>");

            return retorno.ToString();
        }

        /// <summary>
        /// Zero-pads month and day and leaves the year as it is. For example, 9 November 2023 gives
        /// "2023-11-09".
        /// </summary>
        public string ConvertDateTimeTypeXml(DateTime dt)
        {
            var month = dt.Month.ToString();
            var day = dt.Day.ToString();

            if (month.Length == 1)
            {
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
