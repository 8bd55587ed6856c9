/*
 * Builds five São Paulo request documents as strings. Each uses the p1 prefix bound to the
 * prefeitura.sp.gov.br/nfe namespace, with a Cabecalho Versao 1 that names the sender CNPJ. Each
 * method takes its own data class: a CNPJ lookup, a batch lookup by number, a period lookup with
 * paging, a single-note lookup by note and RPS keys, and a batch-information lookup. Values are
 * concatenated as given, and only the period lookup uses the shared private date formatter. The
 * class keeps no state.
 */
using System;
using System.Linq;
using System.Text;

namespace NFSeBrasil.Paulistana
{
    public class RequestMethodPaulistana
    {
        /// <summary>
        /// The sender and the queried taxpayer are separate fields, so they may differ; both are
        /// always written in CNPJ tags.
        /// </summary>
        public string CreateXmlDownloadCNPJ(DownloadCnpj xmlDownload)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append(
                "<p1:PedidoConsultaCNPJ xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:p1=\"http://www.prefeitura.sp.gov.br/nfe\">");
            stringBuilder.Append("<Cabecalho Versao=\"1\">");
            stringBuilder.Append("<CPFCNPJRemetente>");
            stringBuilder.Append("<CNPJ>" + xmlDownload.CpfCnpjRemetente + "</CNPJ>");
            stringBuilder.Append("</CPFCNPJRemetente>");
            stringBuilder.Append("</Cabecalho>");
            stringBuilder.Append("<CNPJContribuinte>");
            stringBuilder.Append("<CNPJ>" + xmlDownload.CnpjContribuinte + "</CNPJ>");
            stringBuilder.Append("</CNPJContribuinte>");
            stringBuilder.Append("</p1:PedidoConsultaCNPJ>");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The batch number is a string and goes into the Cabecalho itself; no Detalhe block is
        /// written.
        /// </summary>
        public string CreateXmlDownloadLote(DownloadLoteRPS xmlDonwnloadLote)
        {

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append(
                "<p1:PedidoConsultaLote xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:p1=\"http://www.prefeitura.sp.gov.br/nfe\">");
            stringBuilder.Append("<Cabecalho Versao=\"1\">");
            stringBuilder.Append("<CPFCNPJRemetente>");
            stringBuilder.Append("<CNPJ>" + xmlDonwnloadLote.CpfCnpjRemetente + "</CNPJ>");
            stringBuilder.Append("</CPFCNPJRemetente>");
            stringBuilder.Append("<NumeroLote>" + xmlDonwnloadLote.NumeroLote + "</NumeroLote>");
            stringBuilder.Append("</Cabecalho>");
            stringBuilder.Append("</p1:PedidoConsultaLote>");

            return stringBuilder.ToString();

        }

        /// <summary>
        /// Every filter, including the dates and page, sits inside Cabecalho rather than in a
        /// separate body element.
        /// </summary>
        public string CreateXmlDownloadPeriodo(DownloadPeriod xmlDownloadPeriodo)
        {

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append(
                    "<p1:PedidoConsultaNFePeriodo xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:p1=\"http://www.prefeitura.sp.gov.br/nfe\">");
            stringBuilder.Append("<Cabecalho Versao=\"1\">");
            stringBuilder.Append("<CPFCNPJRemetente>");
            stringBuilder.Append("<CNPJ>" + xmlDownloadPeriodo.CpfCnpj + "</CNPJ>");
            stringBuilder.Append("</CPFCNPJRemetente>");
            // CpfCnpj is written twice, once as sender and once as the queried document, so the
            // sender always equals the taxpayer being queried.
            stringBuilder.Append("<CPFCNPJ>");
            stringBuilder.Append("<CNPJ>" + xmlDownloadPeriodo.CpfCnpj + "</CNPJ>");
            stringBuilder.Append("</CPFCNPJ>");
            stringBuilder.Append("<Inscricao>" + xmlDownloadPeriodo.Inscricao + "</Inscricao>");
            stringBuilder.Append("<dtInicio>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtInicio) + "</dtInicio>");
            stringBuilder.Append("<dtFim>" + ConvertDateTimeTypeXml(xmlDownloadPeriodo.DtFim) + "</dtFim>");
            // NumeroPagina is an int, so an unset value is written as 0.
            stringBuilder.Append("<NumeroPagina>" + xmlDownloadPeriodo.NumeroPagina + "</NumeroPagina>");
            stringBuilder.Append("</Cabecalho>");
            stringBuilder.Append("</p1:PedidoConsultaNFePeriodo>");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes one Detalhe keyed by note number and a second keyed by RPS series and number,
        /// both with the same InscricaoPrestador.
        /// </summary>
        public string CreateXmlPedidoConsultaNFe(DownloadByNumNfse xmlDownloadSingle)
        {

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append(
                    "<p1:PedidoConsultaNFe xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:p1=\"http://www.prefeitura.sp.gov.br/nfe\">");
            stringBuilder.Append("<Cabecalho Versao=\"1\">");
            stringBuilder.Append("<CPFCNPJRemetente>");
            stringBuilder.Append("<CNPJ>" + xmlDownloadSingle.CNPJ + "</CNPJ>");
            stringBuilder.Append("</CPFCNPJRemetente>");
            stringBuilder.Append("</Cabecalho>");
            stringBuilder.Append("<Detalhe>");
            stringBuilder.Append("<ChaveNFe>");
            stringBuilder.Append("<InscricaoPrestador>" + xmlDownloadSingle.InscricaoPrestador + "</InscricaoPrestador>");
            stringBuilder.Append("<NumeroNFe>" + xmlDownloadSingle.NumeroNFe + "</NumeroNFe>");
            stringBuilder.Append("</ChaveNFe>");
            stringBuilder.Append("</Detalhe>");
            // Both Detalhe blocks are always emitted; NumeroNFe and NumeroRPS are ints, so an
            // unset one is written as 0 rather than left out.
            stringBuilder.Append("<Detalhe>");
            stringBuilder.Append("<ChaveRPS>");
            stringBuilder.Append("<InscricaoPrestador>" + xmlDownloadSingle.InscricaoPrestador + "</InscricaoPrestador>");
            stringBuilder.Append("<SerieRPS>" + xmlDownloadSingle.SerieRPS + "</SerieRPS>");
            stringBuilder.Append("<NumeroRPS>" + xmlDownloadSingle.NumeroRPS + "</NumeroRPS>");
            stringBuilder.Append("</ChaveRPS>");
            stringBuilder.Append("</Detalhe>");
            stringBuilder.Append("</p1:PedidoConsultaNFe>");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The provider registration sits inside Cabecalho next to the sender CNPJ; there is no
        /// body element.
        /// </summary>
        public string CreateXmlInformacoesLote(DownloadInfoLoteRPS pedidoInformacoesLote)
        {

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
            stringBuilder.Append(
                    "<p1:PedidoInformacoesLote xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:p1=\"http://www.prefeitura.sp.gov.br/nfe\">");
            stringBuilder.Append("<Cabecalho Versao=\"1\">");
            stringBuilder.Append("<CPFCNPJRemetente>");
            stringBuilder.Append("<CNPJ>" + pedidoInformacoesLote.CNPJ + "</CNPJ>");
            stringBuilder.Append("</CPFCNPJRemetente>");
            stringBuilder.Append("<InscricaoPrestador>" + pedidoInformacoesLote.InscricaoPrestador + "</InscricaoPrestador>");
            stringBuilder.Append("</Cabecalho>");
            stringBuilder.Append("</p1:PedidoInformacoesLote>");

            return stringBuilder.ToString();

        }

        //função para converter a data no formato que o xml aceita
        private string ConvertDateTimeTypeXml(DateTime dt)
        {
            // Turns a DateTime into year-month-day text, padding month and day to two digits and
            // ignoring the time. Example: 1 July 2021 gives "7" to "07" and "1" to "01", so the
            // result is "2021-07-01". The year is not padded.
            string month = dt.Month.ToString();

            string day = dt.Day.ToString();
            if (month.Length == 1) month = "0" + month;
            if (day.Length == 1) day = "0" + day;

            return dt.Year + "-" + month + "-" + day;
        }
    }
}
