/*
 * Builds two ConsultarNfseEnvio request documents as strings, with no XML declaration and no
 * namespace; both filter by emission period through the shared private date formatter. The
 * prestado variant uses CpfCnpj and Inscricao as the provider. The tomado variant takes the
 * provider from CpfCnpjPrest and InscricaoPrest and moves CpfCnpj and Inscricao into a Tomador
 * block. Neither writes NumeroPagina.
 */
using System;
using System.Linq;
using System.Text;

namespace NFSeBrasil.Pronim
{
    public class RequestMethodPronim
    {
        /// <summary>
        /// The provider document is always written in a Cnpj tag, whatever its length.
        /// </summary>
        public string CreateXmlDownloadPrestado(XmlPronim xmlDownloadPeriodo)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<ConsultarNfseEnvio>");
            stringBuilder.Append("<Prestador>");
            stringBuilder.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>");
            stringBuilder.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            stringBuilder.Append("</Prestador>");
            stringBuilder.Append("<PeriodoEmissao>");
            stringBuilder.Append("<DataInicial>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</DataInicial>");
            stringBuilder.Append("<DataFinal>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</DataFinal>");
            stringBuilder.Append("</PeriodoEmissao>");
            stringBuilder.Append("</ConsultarNfseEnvio>");

            return stringBuilder.ToString();

        }
        public string CreateXmlDownloadTomado(XmlPronim xmlDownloadPeriodo)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<ConsultarNfseEnvio>");
            stringBuilder.Append("<Prestador>");
            stringBuilder.Append("<Cnpj>" + xmlDownloadPeriodo.CpfCnpjPrest + "</Cnpj>");
            stringBuilder.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.InscricaoPrest + "</InscricaoMunicipal>");
            stringBuilder.Append("</Prestador>");
            stringBuilder.Append("<PeriodoEmissao>");
            stringBuilder.Append("<DataInicial>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</DataInicial>");
            stringBuilder.Append("<DataFinal>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</DataFinal>");
            stringBuilder.Append("</PeriodoEmissao>");
            stringBuilder.Append("<Tomador>");
            stringBuilder.Append("<CpfCnpj>");
            // A 14-character CpfCnpj goes into Cnpj and any other length, such as an 11-digit
            // value, into Cpf; a null CpfCnpj throws because Length is read.
            stringBuilder.Append(xmlDownloadPeriodo.CpfCnpj.Length == 14
                                     ? "<Cnpj>" + xmlDownloadPeriodo.CpfCnpj + "</Cnpj>"
                                     : "<Cpf>" + xmlDownloadPeriodo.CpfCnpj + "</Cpf>");
            stringBuilder.Append("</CpfCnpj>");
            stringBuilder.Append("<InscricaoMunicipal>" + xmlDownloadPeriodo.Inscricao + "</InscricaoMunicipal>");
            stringBuilder.Append("</Tomador>");
            stringBuilder.Append("</ConsultarNfseEnvio>");

            return stringBuilder.ToString();

        }
        //função para converter a data no formato que o xml aceita
        private string ConvertDateTimeTypeXml(DateTime dt)
        {
            // Pads month and day to two digits and joins them with the year, ignoring the time.
            // Example: 8 August 2020 gives "2020-08-08". The year is written without padding.
            string month = dt.Month.ToString();

            string day = dt.Day.ToString();
            if (month.Length == 1) month = "0" + month;
            if (day.Length == 1) day = "0" + day;

            return dt.Year + "-" + month + "-" + day;
        }
    }
}
