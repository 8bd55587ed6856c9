/*
 * Builds the two ISSNet ConsultarNfseEnvio request documents as strings. Both share the same
 * namespaces, the same Prestador block and the same emission-period block, and differ only in
 * whose identifiers fill them. In CreateXmlPrestado the CNPJ and Inscricao fields identify the
 * provider. In CreateXmlTomado the provider comes from CNPJPrestador and InscricaoPrestador, while
 * CNPJ moves into a Tomador block. Both pass their dates through the shared private formatter, and
 * the class holds no state, so calls can come in any order.
 */
using System;
using System.Linq;
using System.Text;

namespace NFSeBrasil.IssNet
{
    public class RequestMethodIssNet
    {
        /// <summary>
        /// Field values are concatenated as given, and the provider CNPJ is always wrapped in a
        /// tc:Cnpj tag whatever its length.
        /// </summary>
        public string CreateXmlPrestado(XmlAbrasfIssNet consulta)
        {

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            stringBuilder.Append("<ConsultarNfseEnvio xmlns=\"http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_nfse_envio.xsd\" xmlns:tc=\"http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd\">");
            stringBuilder.Append("<Prestador>");
            stringBuilder.Append("<tc:CpfCnpj>");
            stringBuilder.Append("<tc:Cnpj>" + consulta.CNPJ + "</tc:Cnpj>");
            stringBuilder.Append("</tc:CpfCnpj>");
            stringBuilder.Append("<tc:InscricaoMunicipal>" + consulta.Inscricao + "</tc:InscricaoMunicipal>");
            stringBuilder.Append("</Prestador>");
            stringBuilder.Append("<PeriodoEmissao>");
            stringBuilder.Append("<DataInicial>" + ConvertDateTimeTypeXml(consulta.DataInicial) + "</DataInicial>");
            stringBuilder.Append("<DataFinal>" + ConvertDateTimeTypeXml(consulta.DataFinal) + "</DataFinal>");
            stringBuilder.Append("</PeriodoEmissao>");            
            stringBuilder.Append("</ConsultarNfseEnvio>");

            return stringBuilder.ToString();
        }

        public string CreateXmlTomado(XmlAbrasfIssNet consulta)
        {

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            stringBuilder.Append("<ConsultarNfseEnvio xmlns=\"http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_nfse_envio.xsd\" xmlns:tc=\"http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd\">");
            stringBuilder.Append("<Prestador>");
            stringBuilder.Append("<tc:CpfCnpj>");
            // A 14-character value goes into tc:Cnpj and any other length, such as an 11-digit
            // number, into tc:Cpf; a null CNPJPrestador throws here because Length is read.
            stringBuilder.Append(consulta.CNPJPrestador.Length == 14 ? "<tc:Cnpj>" + consulta.CNPJPrestador + "</tc:Cnpj>" : "<tc:Cpf>" + consulta.CNPJPrestador + "</tc:Cpf>");
            stringBuilder.Append("</tc:CpfCnpj>");
            stringBuilder.Append("<tc:InscricaoMunicipal>" + consulta.InscricaoPrestador + "</tc:InscricaoMunicipal>");
            stringBuilder.Append("</Prestador>");
            stringBuilder.Append("<PeriodoEmissao>");
            stringBuilder.Append("<DataInicial>" + ConvertDateTimeTypeXml(consulta.DataInicial) + "</DataInicial>");
            stringBuilder.Append("<DataFinal>" + ConvertDateTimeTypeXml(consulta.DataFinal) + "</DataFinal>");
            stringBuilder.Append("</PeriodoEmissao>");
            // The taker is identified only by CNPJ, always under tc:Cnpj, with no municipal
            // registration.
            stringBuilder.Append("<Tomador>");
            stringBuilder.Append("<tc:CpfCnpj>");
            stringBuilder.Append("<tc:Cnpj>" + consulta.CNPJ + "</tc:Cnpj>");
            stringBuilder.Append("</tc:CpfCnpj>");
            stringBuilder.Append("</Tomador>");
            stringBuilder.Append("</ConsultarNfseEnvio>");
            
            return stringBuilder.ToString();
        }


        //função para converter a data no formato que o xml aceita
        private string ConvertDateTimeTypeXml(DateTime dt)
        {
            // Produces a year-month-day date by left-padding month and day to two digits; the time
            // of day is dropped. Example: 5 March 2023 gives month "3" to "03" and day "5" to
            // "05", so the result is "2023-03-05". The year is not padded, so a year below 1000
            // comes out with fewer than four digits.
            string month = dt.Month.ToString();

            string day = dt.Day.ToString();
            if (month.Length == 1) month = "0" + month;
            if (day.Length == 1) day = "0" + day;

            return dt.Year + "-" + month + "-" + day;
        }
    }
}
