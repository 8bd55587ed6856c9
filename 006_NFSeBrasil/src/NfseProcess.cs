using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using NFSeBrasil.Ginfes;
using NFSeBrasil.Helper.Service;
using NFSeBrasil.Helper.Util;
using XmlLib;
using XmlLib.NFSe;

namespace NFSeBrasil
{
    /// <summary>
    /// Downloads a company's NFS-e from its municipality's web service: the municipality's layout
    /// (MunicipiosHelper) picks the request builder, the signing, the SOAP operation and the reader
    /// of the answer, and the notes read are handed to the caller's INfseCommonService.
    /// </summary>
    public class NfseProcess
    {
        private readonly INfseCommonService nfseCommon;

        public NfseProcess(INfseCommonService nfseCommon)
        {
            this.nfseCommon = nfseCommon;
        }

        /// <summary>
        /// Asks for the notes the company issued (prestado) and, for each of its providers, the
        /// notes it received (tomado) between dtIni and dtFim. A municipality without a supported
        /// layout is reported on the status line and skipped. When a consult fails, the
        /// certificate's last verification goes back to dtIni, so the period is asked again.
        /// </summary>
        public void DownloadNfSe(X509Certificate2 certA1, int municipioId, string cnpj, string inscMunicipal, string dtIni, string dtFim,
            string municipioName, bool isA3, string certificateId, string password, bool prestado, bool tomado, string phraseOrLogin,
            List<IProviderNfseBrasil> providers, string numNfseIni, string numNfseFin)
        {
            if (municipioName == null || !MunicipiosHelper.MunicipioLayout.TryGetValue(municipioName, out var municipio))
            {
                nfseCommon.ChangeDownloadXmlStatus($"Download de NFS-e não disponível para o município {municipioName} ({municipioId}) - Empresa: {cnpj}");
                return;
            }

            if (!nfseCommon.ValidateData(municipioName, cnpj, inscMunicipal, password, numNfseIni, numNfseFin))
                return;

            nfseCommon.UserTls12();
            var request = new XmlGinfes
            {
                Cnpj = cnpj,
                InscricaoMunicipal = inscMunicipal,
                DataInicial = DateTime.Parse(dtIni),
                DataFinal = DateTime.Parse(dtFim)
            };

            try
            {
                nfseCommon.ChangeDownloadXmlStatus($"Consultando NFS-e do cnpj '{cnpj}' em {municipioName}");
                if (prestado)
                    Consult(certA1, municipioName, municipio.Layout, request, false, isA3);

                if (tomado)
                {
                    foreach (var provider in providers ?? new List<IProviderNfseBrasil>())
                    {
                        request.CnpjPrest = provider.Cnpj;
                        request.InscricaoMunicipalPrest = provider.InscMunicipal;
                        Consult(certA1, municipioName, municipio.Layout, request, true, isA3);
                    }
                }
            }
            catch (Exception ex)
            {
                nfseCommon.ChangeDownloadXmlStatus($"Erro ao consultar NFS-e do cnpj '{cnpj}' em {municipioName}: {ex.Message}");
                nfseCommon.UpdateCertificateNfse(certificateId, request.DataInicial);
            }
        }

        /// <summary>
        /// One consult: builds the layout's request, sends it, and stores the notes of the answer.
        /// An answer with an error message is logged and put on the status line.
        /// </summary>
        private void Consult(X509Certificate2 cert, string municipioName, EnumNFSeType layout, XmlGinfes request, bool servTomado, bool isA3)
        {
            var builder = new RequestMethodGinfes();
            var reader = new NFSe();
            var url = MunicipiosHelper.UrlWebService(municipioName);
            string status;
            string answer;

            switch (layout)
            {
                case EnumNFSeType.Ginfes:
                    // Ginfes asks for a signed ConsultarNfseEnvio, sent as arg1 with its header in arg0.
                    var dados = nfseCommon.SignRequestNfSe(Document(servTomado ? builder.CreateXmlTomador(request) : builder.CreateXmlPrestador(request)), cert);
                    answer = PostSoap(url, "", cert, "<ns1:ConsultarNfseV3 xmlns:ns1=\"http://producao.ginfes.com.br\"><arg0>"
                        + SecurityElement.Escape("<ns2:cabecalho versao=\"3\" xmlns:ns2=\"http://www.ginfes.com.br/cabecalho_v03.xsd\"><versaoDados>3</versaoDados></ns2:cabecalho>")
                        + "</arg0><arg1>" + SecurityElement.Escape(dados) + "</arg1></ns1:ConsultarNfseV3>", "return");
                    nfseCommon.SaveLogLastResponse(answer, request.Cnpj);
                    if (!reader.ValidateReturnGinfes(answer, out status, out _))
                        break;
                    Save(reader.GetXmlGinfesNfse(answer, municipioName, out status), request, isA3);
                    return;

                default:
                    // ABRASF 1.0 (the ABRASF/arquivos namespace): ConsultarNfseEnvio, not signed, as inputXML.
                    var envio = Document(servTomado ? builder.CreateXmlTomadorTIPlan(request) : builder.CreateXmlPrestadorTIPlan(request)).OuterXml;
                    answer = PostSoap(url, "http://notacarioca.rio.gov.br/ConsultarNfse", cert, "<ConsultarNfseRequest xmlns=\"http://notacarioca.rio.gov.br/\"><inputXML>"
                        + SecurityElement.Escape(envio) + "</inputXML></ConsultarNfseRequest>", "outputXML");
                    nfseCommon.SaveLogLastResponse(answer, request.Cnpj);
                    if (!reader.ValidateReturnAbrasf(answer, out status))
                        break;
                    Save(reader.ReadAbrasfV1(answer, municipioName, out status, servTomado, request.Cnpj), request, isA3);
                    return;
            }

            nfseCommon.ChangeDownloadXmlStatus($"NFS-e {municipioName} - Empresa: {request.Cnpj} - {status}");
        }

        private void Save(List<IXmlMongoDB> notes, XmlGinfes request, bool isA3)
        {
            if (notes.Count > 0)
                nfseCommon.SaveXmlInListDownloaded(notes, request.InscricaoMunicipal, request.Cnpj, isA3);
        }

        /// <summary>
        /// The request as a document without its XML declaration, as it travels inside the SOAP
        /// parameter.
        /// </summary>
        private static XmlDocument Document(string xml)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.LoadXml(xml);
            if (document.FirstChild is XmlDeclaration)
                document.RemoveChild(document.FirstChild);
            return document;
        }

        /// <summary>
        /// Posts a SOAP 1.1 envelope around operation (the client certificate goes with it) and
        /// returns the text of the answer's result element; a SOAP fault throws with its message.
        /// </summary>
        private static string PostSoap(string url, string soapAction, X509Certificate2 cert, string operation, string resultName)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"" + soapAction + "\"");
            request.ClientCertificates.Add(cert);
            var body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + operation + "</soap:Body></soap:Envelope>");
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);

            string text;
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var reader = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
            }

            var elements = XDocument.Parse(text).Descendants().ToList();
            var result = elements.FirstOrDefault(e => e.Name.LocalName == resultName);
            if (result == null)
                throw new WebException(elements.FirstOrDefault(e => e.Name.LocalName == "faultstring")?.Value ?? text);
            return result.Value;
        }
    }
}
