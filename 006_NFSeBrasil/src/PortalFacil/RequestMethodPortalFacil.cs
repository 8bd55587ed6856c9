/*
 * Builds four PortalFacil request documents as strings: issued notes by emission period, taken
 * notes by period, a range of note numbers with a page, and a lookup by RPS. The namespace URI
 * differs between them. The provider-period and RPS queries use the homologacao schema address,
 * while the taker and range queries use the nfseoliveira one. Values are concatenated as given,
 * the period queries share the private date formatter, and the class keeps no state.
 */
using System;
using System.Linq;
using System.Text;

namespace NFSeBrasil.PortalFacil
{
    public class RequestMethodPortalFacil
    {
        /// <summary>
        /// CNPJ and Inscricao fill the Prestador block, with the Cnpj element placed directly under
        /// Prestador and no CpfCnpj wrapper.
        /// </summary>
        public string CreateXmlServicePrest(XmlPortalFacil pedido)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append("<ConsultarNfseEnvio xmlns=\"http://homologacaooliveira.portalfacil.com.br/homologacao/schema/nfse_v202.xsd\">");
            stringBuilder.Append("<Prestador>");
            stringBuilder.Append("<Cnpj>" + pedido.CNPJ + "</Cnpj>");
            stringBuilder.Append("<InscricaoMunicipal>" + pedido.Inscricao + "</InscricaoMunicipal>");
            stringBuilder.Append("</Prestador>");
            stringBuilder.Append("<PeriodoEmissao>");
            stringBuilder.Append("<DataInicial>" + this.ConvertDateTimeTypeXml(pedido.DataInicial) + "</DataInicial>");
            stringBuilder.Append("<DataFinal>" + this.ConvertDateTimeTypeXml(pedido.DataFinal) + "</DataFinal>");
            stringBuilder.Append("</PeriodoEmissao>");
            stringBuilder.Append("</ConsultarNfseEnvio>");

            return stringBuilder.ToString();
        }
        /// <summary>
        /// The provider comes from CNPJPrest and InscricaoPrestador, while CNPJ and Inscricao
        /// describe the taker.
        /// </summary>
        public string CreateXmlServiceTomad(XmlPortalFacil pedido)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append("<ConsultarNfseEnvio xmlns=\"http://nfseoliveira.portalfacil.com.br/nfseserv/schema/nfse_v202.xsd\">");
            stringBuilder.Append("<Prestador>");
            stringBuilder.Append("<Cnpj>" + pedido.CNPJPrest + "</Cnpj>");
            stringBuilder.Append("<InscricaoMunicipal>" + pedido.InscricaoPrestador + "</InscricaoMunicipal>");
            stringBuilder.Append("</Prestador>");
            stringBuilder.Append("<PeriodoEmissao>");
            stringBuilder.Append("<DataInicial>" + this.ConvertDateTimeTypeXml(pedido.DataInicial) + "</DataInicial>");
            stringBuilder.Append("<DataFinal>" + this.ConvertDateTimeTypeXml(pedido.DataFinal) + "</DataFinal>");
            stringBuilder.Append("</PeriodoEmissao>");
            stringBuilder.Append("<Tomador>");
            stringBuilder.Append("<CpfCnpj>");
            // Picks the tag by length: 14 characters give Cnpj and anything else Cpf, so an
            // 11-digit value lands in Cpf; a null CNPJ throws when Length is read.
            stringBuilder.Append(pedido.CNPJ.Length == 14
                                     ? "<Cnpj>" + pedido.CNPJ + "</Cnpj>"
                                     : "<Cpf>" + pedido.CNPJ + "</Cpf>");
            stringBuilder.Append("</CpfCnpj>");
            stringBuilder.Append("<InscricaoMunicipal>" + pedido.Inscricao + "</InscricaoMunicipal>");
            stringBuilder.Append("</Tomador>");
            stringBuilder.Append("</ConsultarNfseEnvio>");

            return stringBuilder.ToString();
        }
        /// <summary>
        /// Requests the notes numbered NumNfseIni through NumNfseFin, inserted as given; the
        /// provider tag follows the same 14-character Cnpj/Cpf rule.
        /// </summary>
        public string CreateXmlFaixa(XmlPortalFacil pedido)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append("<ConsultarNfseFaixaEnvio xmlns=\"http://nfseoliveira.portalfacil.com.br/nfseserv/schema/nfse_v202.xsd\">");

            stringBuilder.Append("<Prestador>");
            stringBuilder.Append("<CpfCnpj>");
            stringBuilder.Append(pedido.CNPJ.Length == 14
                                     ? "<Cnpj>" + pedido.CNPJ + "</Cnpj>"
                                     : "<Cpf>" + pedido.CNPJ + "</Cpf>");
            stringBuilder.Append("</CpfCnpj>");
            stringBuilder.Append("<InscricaoMunicipal>" + pedido.Inscricao + "</InscricaoMunicipal>");
            stringBuilder.Append("</Prestador>");
            stringBuilder.Append("<Faixa>");
            stringBuilder.Append("<NumeroNfseInicial>" + pedido.NumNfseIni + "</NumeroNfseInicial>");
            stringBuilder.Append("<NumeroNfseFinal>" + pedido.NumNfseFin + "</NumeroNfseFinal>");
            stringBuilder.Append("</Faixa>");
            // NumeroPagina is an int, so an unset page is written as 0.
            stringBuilder.Append(string.Format("<Pagina>{0}</Pagina>", pedido.NumeroPagina));
            stringBuilder.Append("</ConsultarNfseFaixaEnvio>");
            return stringBuilder.ToString();
        }
        /// <summary>
        /// This declaration names no encoding, unlike the other three; the RPS number is read from
        /// NumNfseIni.
        /// </summary>
        public string CreateXmlPorRps(XmlPortalFacil pedido)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\"?>");
            stringBuilder.Append("<ConsultarNfseRpsEnvio xmlns=\"http://homologacaooliveira.portalfacil.com.br/homologacao/schema/nfse_v202.xsd\">");
            stringBuilder.Append("<IdentificacaoRps>");
            stringBuilder.Append("<Numero>" + pedido.NumNfseIni + "</Numero>");
            // Series is always UNICA and type always 1; only the number and provider vary between
            // calls.
            stringBuilder.Append("<Serie>UNICA</Serie>");
            stringBuilder.Append("<Tipo>1</Tipo>");
            stringBuilder.Append("</IdentificacaoRps>");
            stringBuilder.Append("<Prestador>");
            stringBuilder.Append("<CpfCnpj>");
            stringBuilder.Append("<Cnpj>" + pedido.CNPJ + "</Cnpj>");
            stringBuilder.Append("</CpfCnpj>");
            stringBuilder.Append("<InscricaoMunicipal>" + pedido.Inscricao + "</InscricaoMunicipal>");
            stringBuilder.Append("</Prestador>");
            stringBuilder.Append("</ConsultarNfseRpsEnvio>");

            return stringBuilder.ToString();
        }
        //função para converter a data no formato que o xml aceita
        private string ConvertDateTimeTypeXml(DateTime dt)
        {
            // Formats the date as year-month-day with month and day padded to two digits; the time
            // is discarded. Example: 3 January 2024 gives "2024-01-03". The year is written
            // without padding.
            string month = dt.Month.ToString();

            string day = dt.Day.ToString();
            if (month.Length == 1) month = "0" + month;
            if (day.Length == 1) day = "0" + day;

            return dt.Year + "-" + month + "-" + day;
        }
    }
}
