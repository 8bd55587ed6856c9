/*
 * Builds NFS-e query bodies from an XmlGinfes object, each starting with an XML declaration that
 * names ISO-8859-1. There are two layouts. One uses a default namespace with identification
 * elements prefixed tipos:, and the methods ending in TIPlan use unprefixed elements in a single
 * default namespace. Prestador queries put Cnpj and InscricaoMunicipal under Prestador. Tomador
 * queries move those two fields to Tomador and fill Prestador from the fields ending in Prest.
 * Dates go through the private ConvertDateTimeTypeXml, and no state is kept between calls.
 */
using System;
using System.Text;

namespace NFSeBrasil.Ginfes
{
    public class RequestMethodGinfes
    {
        /// <summary>
        /// The declaration only names the encoding, so the returned string must be turned into
        /// ISO-8859-1 bytes for that label to be accurate. Unlike the period builders in the other
        /// classes, no Pagina element is written.
        /// </summary>
        public string CreateXmlPrestador( XmlGinfes pedidoInformacoesLote)
        {
            var retorno = new StringBuilder();

            retorno.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            retorno.Append(
                "<ConsultarNfseEnvio xmlns=\"http://www.ginfes.com.br/servico_consultar_nfse_envio_v03.xsd\" xmlns:tipos=\"http://www.ginfes.com.br/tipos_v03.xsd\">");
            retorno.Append("<Prestador>");
            // The tipos: prefix puts Cnpj and InscricaoMunicipal in the types namespace, while
            // Prestador itself stays in the default namespace.
            retorno.Append("<tipos:Cnpj>"+ pedidoInformacoesLote.Cnpj + "</tipos:Cnpj>");
            retorno.Append("<tipos:InscricaoMunicipal>" + pedidoInformacoesLote.InscricaoMunicipal + "</tipos:InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataInicial) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataFinal) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("</ConsultarNfseEnvio>");

            return retorno.ToString();
        }

        /// <summary>
        /// Same content as CreateXmlPrestador, but Cnpj and InscricaoMunicipal are unprefixed and,
        /// with no CpfCnpj wrapper, sit directly under Prestador in the one default namespace.
        /// </summary>
        public string CreateXmlPrestadorTIPlan(XmlGinfes pedidoInformacoesLote)
        {
            var retorno = new StringBuilder();

            retorno.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            retorno.Append(
                "<ConsultarNfseEnvio xmlns=\"http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd\">");
            retorno.Append("<Prestador>");
            retorno.Append("<Cnpj>"+ pedidoInformacoesLote.Cnpj + "</Cnpj>");
            retorno.Append("<InscricaoMunicipal>" + pedidoInformacoesLote.InscricaoMunicipal + "</InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataInicial) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataFinal) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("</ConsultarNfseEnvio>");

            return retorno.ToString();
        }

        /// <summary>
        /// The fields trade places here. Prestador is filled from CnpjPrest and
        /// InscricaoMunicipalPrest, while Cnpj and InscricaoMunicipal identify the Tomador.
        /// </summary>
        public string CreateXmlTomador(XmlGinfes pedidoInformacoesLote)
        {
            var retorno = new StringBuilder();

            retorno.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            retorno.Append(
                "<ConsultarNfseEnvio xmlns=\"http://www.ginfes.com.br/servico_consultar_nfse_envio_v03.xsd\" xmlns:tipos=\"http://www.ginfes.com.br/tipos_v03.xsd\">");
            retorno.Append("<Prestador>");
            retorno.Append("<tipos:Cnpj>" + pedidoInformacoesLote.CnpjPrest + "</tipos:Cnpj>");
            retorno.Append("<tipos:InscricaoMunicipal>" + pedidoInformacoesLote.InscricaoMunicipalPrest + "</tipos:InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataInicial) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataFinal) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("<Tomador>");
            retorno.Append("<tipos:CpfCnpj>");
            // Picks the element by length. A 14-character Cnpj is written as tipos:Cnpj, and any
            // other length, such as an 11-digit CPF or a punctuated 18-character CNPJ, is written
            // as tipos:Cpf. A null Cnpj throws NullReferenceException here, whereas the plain
            // concatenations just write empty text.
            retorno.Append(pedidoInformacoesLote.Cnpj.Length == 14 ? "<tipos:Cnpj>" + pedidoInformacoesLote.Cnpj + "</tipos:Cnpj>" : "<tipos:Cpf>" + pedidoInformacoesLote.Cnpj + "</tipos:Cpf>");
            retorno.Append("</tipos:CpfCnpj>");
            retorno.Append("<tipos:InscricaoMunicipal>" + pedidoInformacoesLote.InscricaoMunicipal + "</tipos:InscricaoMunicipal>");
            retorno.Append("</Tomador>");
            retorno.Append("</ConsultarNfseEnvio>");

            return retorno.ToString();
        }

        /// <summary>
        /// Counterpart of CreateXmlTomador without prefixes. Prestador again comes from the fields
        /// ending in Prest, and Tomador gets a CpfCnpj wrapper.
        /// </summary>
        public string CreateXmlTomadorTIPlan(XmlGinfes pedidoInformacoesLote)
        {
            var retorno = new StringBuilder();

            retorno.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            retorno.Append(
                "<ConsultarNfseEnvio xmlns=\"http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd\">");
            retorno.Append("<Prestador>");
            retorno.Append("<Cnpj>" + pedidoInformacoesLote.CnpjPrest + "</Cnpj>");
            retorno.Append("<InscricaoMunicipal>" + pedidoInformacoesLote.InscricaoMunicipalPrest + "</InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataInicial) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataFinal) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("<Tomador>");
            retorno.Append("<CpfCnpj>");
            // Same length rule as in CreateXmlTomador: exactly 14 characters gives Cnpj, anything
            // else gives Cpf, and null throws.
            retorno.Append(pedidoInformacoesLote.Cnpj.Length == 14 ? "<Cnpj>" + pedidoInformacoesLote.Cnpj + "</Cnpj>" : "<Cpf>" + pedidoInformacoesLote.Cnpj + "</Cpf>");
            retorno.Append("</CpfCnpj>");
            retorno.Append("<InscricaoMunicipal>" + pedidoInformacoesLote.InscricaoMunicipal + "</InscricaoMunicipal>");
            retorno.Append("</Tomador>");
            retorno.Append("</ConsultarNfseEnvio>");

            return retorno.ToString();
        }

        /// <summary>
        /// Queries one note number. NumNfseIni fills NumeroNfse, which sits between Prestador and
        /// PeriodoEmissao, and the period is still sent. NumNfseFin is not read anywhere in this
        /// class.
        /// </summary>
        public string CreateXmlSearchNumNfse(XmlGinfes pedidoInformacoesLote)
        {
            var retorno = new StringBuilder();

            retorno.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            retorno.Append(
                "<ConsultarNfseEnvio xmlns=\"http://www.ginfes.com.br/servico_consultar_nfse_envio_v03.xsd\" xmlns:tipos=\"http://www.ginfes.com.br/tipos_v03.xsd\">");
            retorno.Append("<Prestador>");
            retorno.Append("<tipos:Cnpj>" + pedidoInformacoesLote.Cnpj + "</tipos:Cnpj>");
            retorno.Append("<tipos:InscricaoMunicipal>" + pedidoInformacoesLote.InscricaoMunicipal + "</tipos:InscricaoMunicipal>");
            retorno.Append("</Prestador>");
            retorno.Append("<NumeroNfse>" + pedidoInformacoesLote.NumNfseIni + "</NumeroNfse>");
            retorno.Append("<PeriodoEmissao>");
            retorno.Append("<DataInicial>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataInicial) + "</DataInicial>");
            retorno.Append("<DataFinal>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataFinal) + "</DataFinal>");
            retorno.Append("</PeriodoEmissao>");
            retorno.Append("</ConsultarNfseEnvio>");

            return retorno.ToString();
        }

        /// <summary>
        /// Private date formatter that zero-pads month and day and leaves the year unpadded. For
        /// example, 1 January 2022 gives "2022-01-01".
        /// </summary>
        private string ConvertDateTimeTypeXml(DateTime dt)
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
