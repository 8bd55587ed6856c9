/*
 * Queries a SOAP web service for the status of the electronic invoice identified by a key, and
 * turns the XML reply into a TRetConsSitNFe. ReturnStatusNFeV4 picks a certificate and builds a
 * client from one of two generated proxy namespaces, chosen by the key's first two characters. It
 * points the client at the URL from GettingFazendaUrlByUF, sends a serialized ConsSitNFe request
 * and passes the reply node to MoutingAuthenticity. That method copies the key, reason text,
 * receipt time and any event entries into a new object. Failures are returned as an object
 * carrying the key and a message in xMotivo instead of being thrown.
 */
using Amazon.SecurityToken.Model;
using CofreWinForm;
using CofreWinForm.wsautenticidade4;
using CofreWinForm.wsautenticidade5;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using XmlLib;
using XmlLib.Fazenda;
using static XmlLib.Fazenda.FazendaNFeHelper;

namespace CofreWinForm.DownloadCenter
{
    #region [ AuthenticityHelper ]
    public class AuthenticityHelper
    {
        /// <summary>
        /// Gets the Fazenda WS url by UF.
        /// </summary>
        /// <param name="uf">The uf.</param>
        private static string GettingFazendaUrlByUF(string uf)
        {
            // The chain maps a two-character code to a configured URL, and codes listed together
            // in one branch share one endpoint. Any code that matches no branch, including null or
            // empty input, falls through to the default URL.
            var url = string.Empty;
            if (uf == "35")
                url = MessageCenter.UrlByUf35;
            else if (uf == "13")
                url = MessageCenter.UrlByUf13;
            else if (uf == "29")
                url = MessageCenter.UrlByUf29;
            else if (uf == "23")
                url = MessageCenter.UrlByUf23;
            else if (uf == "52")
                url = MessageCenter.UrlByUf52;
            else if (uf == "31")
                url = MessageCenter.UrlByUf31;
            else if (uf == "50")
                url = MessageCenter.UrlByUf50;
            else if (uf == "51")
                url = MessageCenter.UrlByUf51;
            else if (uf == "26")
                url = MessageCenter.UrlByUf26;
            else if (uf == "41")
                url = MessageCenter.UrlByUf41;
            else if (uf == "43")
                url = MessageCenter.UrlByUf43;
            else if (uf == "15")
                url = MessageCenter.UrlByUf15;
            else if (uf == "21")
                url = MessageCenter.UrlByUf15_21;
            else if (uf == "12" || uf == "27" || uf == "16" || uf == "53" || uf == "25" || uf == "33" || uf == "24" || uf == "17" || uf == "14" || uf == "28")
                url = MessageCenter.UrlByUfSVCRS;
            else if (uf == "22")
                url = MessageCenter.UrlByUf22;
            else if (uf == "11")
                url = MessageCenter.UrlByUf11;
            else if (uf == "42")
                url = MessageCenter.UrlByUf42;
            else if (uf == "32")
                url = MessageCenter.UrlByUf32;
            else
                url = MessageCenter.UrlByUfDefault;
            return url;
        }

        /// <summary>
        /// Every path returns an object rather than throwing. A null key, or one shorter than two
        /// characters, throws inside the try and comes back as that exception's message in xMotivo.
        /// </summary>
        internal TRetConsSitNFe ReturnStatusNFeV4(string key)
        {
            Certificate certificado;
            try
            {
                // The consult-only certificate wins. Otherwise the first registered certificate
                // whose CNPJ is longer than 11 characters is used, so a list with an 11-character
                // entry followed by a 14-character entry yields the 14-character one.
                certificado = Certificate.CertificateA3ConsultOnly;
                if (certificado == null)
                {
                    certificado = Certificate.ListAllCertificatesData.FirstOrDefault(i => i.CNPJ.Length > 11);
                }

                if (certificado == null)
                {
                    // Without a certificate no request is sent, and the result holds only the key
                    // and the message.
                    return new TRetConsSitNFe { chNFe = key, xMotivo = MessageCenter.MessageNoCertificateRegistred };
                }

                // Builds the X509 certificate from the stored binary text and password. It is
                // added to the client's certificates for the HTTPS call.
                var cert = FazendaNFeHelper.GetCertificate(certificado.BinaryText, certificado.Password);
                var estado = key.Substring(0, 2);
                // Codes "35" and "13" use the client class from wsautenticidade4, and every other
                // code uses wsautenticidade5. Both branches are configured identically, so any
                // setting change must be made in both.
                if (estado == "35" || estado == "13")
                {
                    var ws = new CofreWinForm.wsautenticidade4.NFeConsultaProtocolo4();
                    ws.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
                    // The timeout is in milliseconds, so 40000 means 40 seconds.
                    ws.Timeout = 40000;
                    ws.ClientCertificates.Add(cert);
                    ws.Proxy = new ProxyConfiguration().CofreWebProxy;
                    ws.UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials;
                    // Replaces the URL the generated client was built with, so the request goes to
                    // the endpoint mapped for the key's prefix.
                    ws.Url = GettingFazendaUrlByUF(key.Substring(0, 2));
                    // The request carries version Item400, the key, environment Item1 and service
                    // CONSULTAR. It is serialized to an XmlNode, which is the argument the
                    // generated nfeConsultaNF method takes.
                    var parcialXML = SerializeObjToXmlNode(new ConsSitNFe()
                    {
                        versao = TVerConsSitNFe.Item400,
                        chNFe = key,
                        tpAmb = TAmb.Item1,
                        xServ = TConsSitNFeXServ.CONSULTAR
                    }, typeof(ConsSitNFe));
                    var arrayXml = ws.nfeConsultaNF(parcialXML);
                    string status = string.Empty;
                    // The status output is not used afterwards.
                    var ret = MoutingAuthenticity(key, arrayXml, out status);
                    return ret;
                }
                else
                {
                    var ws = new CofreWinForm.wsautenticidade5.NFeConsultaProtocolo4();
                    ws.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
                    ws.Timeout = 40000;
                    ws.ClientCertificates.Add(cert);
                    ws.Proxy = new ProxyConfiguration().CofreWebProxy;
                    ws.UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials;
                    ws.Url = GettingFazendaUrlByUF(key.Substring(0, 2));
                    var parcialXML = SerializeObjToXmlNode(new ConsSitNFe()
                    {
                        versao = TVerConsSitNFe.Item400,
                        chNFe = key,
                        tpAmb = TAmb.Item1,
                        xServ = TConsSitNFeXServ.CONSULTAR
                    }, typeof(ConsSitNFe));
                    var arrayXml = ws.nfeConsultaNF(parcialXML);
                    string status = string.Empty;
                    var ret = MoutingAuthenticity(key, arrayXml, out status);
                    return ret;
                }
            }
            catch (Exception ex)
            {
                // A timeout is recognised only by an exact match of the message text against the
                // configured string. Any other wording falls to the generic branch, which returns
                // the raw exception message.
                if (ex.Message == MessageCenter.TimeOut)
                {
                    return new TRetConsSitNFe { chNFe = key, xMotivo = MessageCenter.MessageErrorReturnTimeOutFazenda };
                }
                var ret = new TRetConsSitNFe { chNFe = key, xMotivo = ex.Message };
                return ret;
            }
        }

        /// <summary>
        /// Moutings the authenticity.
        /// </summary>
        private TRetConsSitNFe MoutingAuthenticity(string key, XmlNode xmlResultNode, out string status)
        {
            // status stays empty on every return path.
            status = string.Empty;
            // Declared outside the try so that the outer catch can still return the reason text
            // when parsing fails after it was read.
            var xmotivo = string.Empty;
            try
            {
                TRetConsSitNFe protocolo = new TRetConsSitNFe();
                // The indexer returns a direct child element. If chNFe is missing it yields null,
                // and the resulting exception sends control to the outer catch with the generic
                // error message.
                protocolo.chNFe = xmlResultNode["chNFe"].InnerText;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlResultNode.OwnerDocument.NameTable);
                // The XPath queries below use the nfe prefix bound to this URI. Without the
                // mapping, SelectSingleNode and SelectNodes would throw on the undeclared prefix.
                nsmgr.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");
                protocolo.xMotivo = xmlResultNode["xMotivo"].InnerText;
                xmotivo = protocolo.xMotivo;

                // The 'T' separator is replaced by a space before Convert.ToDateTime. If protNFe
                // is absent the call throws, and the outer catch returns the xMotivo already read,
                // without events.
                var horaLocal = Convert.ToDateTime(xmlResultNode.SelectSingleNode("//nfe:protNFe//nfe:infProt//nfe:dhRecbto", nsmgr).InnerText.Replace("T", " "));

                // Only the receipt time is filled in protNFe; every other protocol field keeps its
                // default.
                protocolo.protNFe = new TProtNFe();
                protocolo.protNFe.infProt = new TProtNFeInfProt();

                protocolo.protNFe.infProt.dhRecbto = horaLocal;

                // Any failure while reading events is swallowed. The protocol is still returned
                // with whatever was set before the failure.
                try
                {

                    // A path starting with "//" searches the whole owner document, not just the
                    // subtree of xmlResultNode.
                    XmlNodeList procEventoNFe = xmlResultNode.SelectNodes("//nfe:procEventoNFe", nsmgr);
                    // SelectNodes returns an empty list rather than null when nothing matches, so
                    // the count check below decides whether events are stored.
                    if (procEventoNFe != null)
                    {
                        List<TProcEvento> arrayEvents = new List<TProcEvento>();
                        foreach (XmlNode item in procEventoNFe)
                        {
                            TProcEvento newEvent = new TProcEvento();
                            newEvent.evento = new TEvento();
                            newEvent.evento.infEvento = new TEventoInfEvento();
                            newEvent.evento.infEvento.detEvento = new TEventoInfEventoDetEvento();
                            // Each field is read relative to the current event. A missing node is
                            // stored as "-", so consumers always find a string.
                            var tpEventoNode = item.SelectSingleNode("nfe:evento//nfe:infEvento//nfe:tpEvento", nsmgr);
                            if (tpEventoNode != null)
                            {
                                newEvent.evento.infEvento.tpEvento = tpEventoNode.InnerText;
                            }
                            else
                            {
                                newEvent.evento.infEvento.tpEvento = "-";
                            }

                            var dhEventoNode = item.SelectSingleNode("nfe:evento//nfe:infEvento//nfe:dhEvento", nsmgr);
                            if (dhEventoNode != null)
                            {
                                // The event time stays a string; only the 'T' is swapped for a
                                // space, with no date parsing.
                                newEvent.evento.infEvento.dhEvento = dhEventoNode.InnerText.Replace("T", " ");
                            }
                            else
                            {
                                newEvent.evento.infEvento.dhEvento = "-";
                            }

                            var descEventoNode = item.SelectSingleNode("nfe:evento//nfe:infEvento//nfe:detEvento//nfe:descEvento", nsmgr);
                            if (descEventoNode != null)
                            {
                                newEvent.evento.infEvento.detEvento.descEvento = descEventoNode.InnerText;
                            }
                            else
                            {
                                newEvent.evento.infEvento.detEvento.descEvento = "-";
                            }

                            var chaveCTeNode = item.SelectSingleNode("nfe:evento//nfe:infEvento//nfe:detEvento//nfe:chCTe", nsmgr);
                            if (chaveCTeNode != null)
                            {
                                newEvent.evento.infEvento.detEvento.chaveCTe = chaveCTeNode.InnerText;
                            }
                            else
                            {
                                newEvent.evento.infEvento.detEvento.chaveCTe = "-";
                            }

                            var cteEmitCNPJNode = item.SelectSingleNode("nfe:evento//nfe:infEvento//nfe:detEvento//nfe:emit//nfe:CNPJ", nsmgr);
                            if (cteEmitCNPJNode != null)
                            {
                                newEvent.evento.infEvento.detEvento.cteEmitCNPJ = cteEmitCNPJNode.InnerText;
                            }
                            else
                            {
                                newEvent.evento.infEvento.detEvento.cteEmitCNPJ = "-";
                            }

                            var cteEmitIENode = item.SelectSingleNode("nfe:evento//nfe:infEvento//nfe:detEvento//nfe:emit//nfe:IE", nsmgr);
                            if (cteEmitIENode != null)
                            {
                                newEvent.evento.infEvento.detEvento.cteEmitIE = cteEmitIENode.InnerText;
                            }
                            else
                            {
                                newEvent.evento.infEvento.detEvento.cteEmitIE = "-";
                            }

                            var cteEmitxNomeNode = item.SelectSingleNode("nfe:evento//nfe:infEvento//nfe:detEvento//nfe:emit//nfe:xNome", nsmgr);
                            if (cteEmitxNomeNode != null)
                            {
                                newEvent.evento.infEvento.detEvento.cteEmitxNome = cteEmitxNomeNode.InnerText;
                            }
                            else
                            {
                                newEvent.evento.infEvento.detEvento.cteEmitxNome = "-";
                            }

                            arrayEvents.Add(newEvent);
                        }
                        // With no events, procEventoNFe stays null rather than becoming an empty
                        // array.
                        if (arrayEvents.Count > 0)
                        {
                            protocolo.procEventoNFe = arrayEvents.ToArray();
                        }
                    }
                }
                catch (Exception)
                {
                }
                return protocolo;
            }
            catch (Exception)
            {
                // Returns the reason already read if there is one, otherwise the generic
                // authenticity-consult error message.
                if (string.IsNullOrEmpty(xmotivo))
                {
                    return new TRetConsSitNFe { chNFe = key, xMotivo = MessageCenter.MessageErrorConsultAuntentic };
                }
                else
                {
                    return new TRetConsSitNFe { chNFe = key, xMotivo = xmotivo };
                }
            }
        }
    }
    #endregion
}
