/*
 * Builds three consultation request documents as strings, each declaring ISO-8859-1 in its header;
 * since the result is a .NET string, the bytes actually sent depend on how the caller encodes it.
 * One asks for a single note by provider registration and note number under a Blumenau namespace.
 * The other two use the ABRASF namespace to query by competence period and page. All field values
 * are concatenated as given, dates go through the shared private formatter, and the class keeps no
 * state.
 */
using System;
using System.Linq;
using System.Text;

namespace NFSeBrasil.JoaoPessoa
{
    public class RequestMethodAbrasfSeveral
    {
        /// <summary>
        /// Only Cnpj, InscMunicipal and NumNfse are read; the sender header carries Versao 1 and
        /// the CNPJ is always placed in a CNPJ tag.
        /// </summary>
        public string CreateXmlServicePrestBlumenau(XmlAbrasfSeveral pedido)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append(
                "<p1:PedidoConsultaNFe xmlns:p1=\"http://nfse.blumenau.sc.gov.br\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");
            stringBuilder.Append("<Cabecalho Versao=\"1\">");
            stringBuilder.Append("<CPFCNPJRemetente><CNPJ>" + pedido.Cnpj + "</CNPJ></CPFCNPJRemetente>");
            stringBuilder.Append("</Cabecalho>");
            stringBuilder.Append("<Detalhe><ChaveNFe>");
            stringBuilder.Append("<InscricaoPrestador>" + pedido.InscMunicipal + "</InscricaoPrestador>");
            stringBuilder.Append("<NumeroNFe>" + pedido.NumNfse + "</NumeroNFe>");
            stringBuilder.Append("</ChaveNFe></Detalhe>");
            stringBuilder.Append("</p1:PedidoConsultaNFe>");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Queries by competence period using Cnpj as the provider; Pagination is an int, so an
        /// unset value is written as page 0.
        /// </summary>
        public string CreateXmlPrestador(XmlAbrasfSeveral pedidoInformacoesLote)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append(
                "<ConsultarNfseServicoPrestadoEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
            stringBuilder.Append("<Prestador>");
            stringBuilder.Append("<CpfCnpj>");
            stringBuilder.Append("<Cnpj>" + pedidoInformacoesLote.Cnpj + "</Cnpj>");
            stringBuilder.Append("</CpfCnpj>");
            stringBuilder.Append("</Prestador>");
            stringBuilder.Append("<PeriodoCompetencia>");
            stringBuilder.Append("<DataInicial>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataInicial) + "</DataInicial>");
            stringBuilder.Append("<DataFinal>" + ConvertDateTimeTypeXml(pedidoInformacoesLote.DataFinal) + "</DataFinal>");
            stringBuilder.Append("</PeriodoCompetencia>");
            stringBuilder.Append("<Pagina>" + pedidoInformacoesLote.Pagination + "</Pagina>");
            stringBuilder.Append("</ConsultarNfseServicoPrestadoEnvio>");

            return stringBuilder.ToString();

        }


        /// <summary>
        /// Cnpj fills the Consulente block and CnpjPrest the Prestador block. Every element carries
        /// the nfse prefix bound to the ABRASF namespace, unlike the unprefixed provider query
        /// above.
        /// </summary>
        public string CreateXmlTomador(XmlAbrasfSeveral pedido)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append(
                "<nfse:ConsultarNfseServicoTomadoEnvio xmlns:nfse=\"http://www.abrasf.org.br/nfse.xsd\">");
            stringBuilder.Append("<nfse:Consulente>");
            stringBuilder.Append("<nfse:CpfCnpj>");
            stringBuilder.Append("<nfse:Cnpj>" + pedido.Cnpj + "</nfse:Cnpj>");
            stringBuilder.Append("</nfse:CpfCnpj>");
            stringBuilder.Append("</nfse:Consulente>");
            stringBuilder.Append("<nfse:PeriodoCompetencia>");
            stringBuilder.Append("<nfse:DataInicial>" + ConvertDateTimeTypeXml(pedido.DataInicial) + "</nfse:DataInicial>");
            stringBuilder.Append("<nfse:DataFinal>" + ConvertDateTimeTypeXml(pedido.DataFinal) + "</nfse:DataFinal>");
            stringBuilder.Append("</nfse:PeriodoCompetencia>");
            stringBuilder.Append("<nfse:Prestador>");
            stringBuilder.Append("<nfse:CpfCnpj>");
            stringBuilder.Append("<nfse:Cnpj>" + pedido.CnpjPrest + "</nfse:Cnpj>");
            stringBuilder.Append("</nfse:CpfCnpj>");
            stringBuilder.Append("</nfse:Prestador>");
            stringBuilder.Append("<nfse:Pagina>" + pedido.Pagination + "</nfse:Pagina>");
            stringBuilder.Append("</nfse:ConsultarNfseServicoTomadoEnvio>");

            return stringBuilder.ToString();

        }


        //função para converter a data no formato que o xml aceita
        private string ConvertDateTimeTypeXml(DateTime dt)
        {
            // Left-pads month and day to two digits and joins them with the year by hyphens,
            // dropping the time. Example: 9 November 2022 gives "2022-11-09", where only the day
            // needed padding. The year is written as is, so years below 1000 have fewer than four
            // digits.
            string month = dt.Month.ToString();

            string day = dt.Day.ToString();
            if (month.Length == 1) month = "0" + month;
            if (day.Length == 1) day = "0" + day;

            return dt.Year + "-" + month + "-" + day;
        }
    }
}
