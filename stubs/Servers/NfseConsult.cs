// Stand-in for the municipal NFS-e consult web services that NFSeBrasil.NfseProcess calls (settings
// NfseUrl.{municipality}): the ABRASF 1.0 service at /WSNacional/nfse.asmx (ConsultarNfse, inputXML →
// outputXML) and the Ginfes v3 service at /ServiceGinfesImpl (ConsultarNfseV3, arg0/arg1 → return, the
// ConsultarNfseEnvio signed with the client's certificate). Both answer the notes stored as XML files
// (one CompNfse/Nfse each) in the folder of setting NfseFolder (default {StandInData}/nfse) that the
// request's provider issued in its period, or, when the request names a Tomador, those the provider
// issued to it, in the order of their file names; each in the namespaces of that layout's answer.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Linq;

namespace Servers
{
    public class NfseConsult : StandIn
    {
        private static readonly XNamespace Abrasf = "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd";
        private static readonly XNamespace GinfesResposta = "http://www.ginfes.com.br/servico_consultar_nfse_resposta_v03.xsd";
        private static readonly XNamespace GinfesTipos = "http://www.ginfes.com.br/tipos_v03.xsd";

        public static string NfseFolder => Setting("NfseFolder", Path.Combine(DataFolder, "nfse"));

        public override bool Handle(HttpListenerContext context, string path)
        {
            bool ginfes = path.Equals("/ServiceGinfesImpl", StringComparison.OrdinalIgnoreCase);
            if (!ginfes && !path.Equals("/WSNacional/nfse.asmx", StringComparison.OrdinalIgnoreCase))
                return false;

            var operation = XDocument.Parse(ReadBody(context)).Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
            var envio = operation.Elements().First(e => e.Name.LocalName == (ginfes ? "arg1" : "inputXML")).Value;
            string answer = ginfes ? AnswerGinfes(envio) : AnswerAbrasf(envio);

            Reply(context, "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + (ginfes
                    ? "<ns2:ConsultarNfseV3Response xmlns:ns2=\"http://producao.ginfes.com.br\"><return>" + SecurityElement.Escape(answer) + "</return></ns2:ConsultarNfseV3Response>"
                    : "<ConsultarNfseResponse xmlns=\"http://notacarioca.rio.gov.br/\"><outputXML>" + SecurityElement.Escape(answer) + "</outputXML></ConsultarNfseResponse>")
                + "</soap:Body></soap:Envelope>");
            return true;
        }

        private static string AnswerAbrasf(string envio)
        {
            var lista = new XElement(Abrasf + "ListaNfse", Notes(XElement.Parse(envio)).Select(note => Renamed(note, Abrasf, Abrasf)));
            return new XElement(Abrasf + "ConsultarNfseResposta", lista).ToString(SaveOptions.DisableFormatting);
        }

        private static string AnswerGinfes(string envio)
        {
            var root = new XElement(GinfesResposta + "ConsultarNfseResposta",
                new XAttribute(XNamespace.Xmlns + "ns3", GinfesResposta), new XAttribute(XNamespace.Xmlns + "ns4", GinfesTipos));
            if (!SignatureValid(envio))
            {
                root.Add(new XElement(GinfesResposta + "ListaMensagemRetorno", new XElement(GinfesTipos + "MensagemRetorno",
                    new XElement(GinfesTipos + "Codigo", "E43"), new XElement(GinfesTipos + "Mensagem", "Assinatura do XML inválida ou ausente."),
                    new XElement(GinfesTipos + "Correcao", "Assine o ConsultarNfseEnvio com o certificado do prestador."))));
            }
            else
            {
                root.Add(new XElement(GinfesResposta + "ListaNfse", Notes(XElement.Parse(envio)).Select(note => Renamed(note, GinfesResposta, GinfesTipos))));
            }
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// The enveloped XML-DSig signature of the request checks against the certificate it carries.
        /// </summary>
        private static bool SignatureValid(string envio)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml(envio);
            var signature = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signature.Count == 0)
                return false;
            var signedXml = new SignedXml(document);
            signedXml.LoadXml((XmlElement)signature[0]);
            return signedXml.CheckSignature();
        }

        /// <summary>
        /// The stored notes (their CompNfse) that the request asks for: issued by its Prestador
        /// (CNPJ and municipal registration), or by its Prestador to its Tomador, in its period.
        /// </summary>
        private static XElement[] Notes(XElement envio)
        {
            var prestador = Child(envio, "Prestador");
            var tomador = Child(envio, "Tomador");
            var periodo = Child(envio, "PeriodoEmissao");
            var start = DateTime.Parse(Value(periodo, "DataInicial"));
            var end = DateTime.Parse(Value(periodo, "DataFinal"));
            Directory.CreateDirectory(NfseFolder);

            return Directory.GetFiles(NfseFolder, "*.xml").OrderBy(f => f).Select(f => XElement.Load(f)).Select(CompNfse).Where(note =>
            {
                var emission = DateTime.Parse(Value(note, "DataEmissao")).Date;
                var provider = Child(note, "PrestadorServico");
                if (emission < start || emission > end || Value(provider, "Cnpj") != Value(prestador, "Cnpj"))
                    return false;
                return tomador == null
                    ? Value(provider, "InscricaoMunicipal") == Value(prestador, "InscricaoMunicipal")
                    : Value(Child(note, "TomadorServico"), "Cnpj") == Value(tomador, "Cnpj");
            }).ToArray();
        }

        private static XElement CompNfse(XElement stored)
        {
            return stored.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == "CompNfse")
                ?? new XElement("CompNfse", stored.DescendantsAndSelf().First(e => e.Name.LocalName == "Nfse"));
        }

        /// <summary>
        /// A copy of the note with CompNfse in one namespace and everything inside it in another.
        /// </summary>
        private static XElement Renamed(XElement compNfse, XNamespace outer, XNamespace inner)
        {
            var copy = new XElement(compNfse);
            foreach (var element in copy.DescendantsAndSelf())
            {
                element.Name = inner + element.Name.LocalName;
                element.Attributes().Where(a => a.IsNamespaceDeclaration).Remove();
            }
            copy.Name = outer + "CompNfse";
            return copy;
        }

        internal static XElement Child(XElement scope, string localName)
        {
            return scope?.Descendants().FirstOrDefault(e => e.Name.LocalName == localName);
        }

        internal static string Value(XElement scope, string localName)
        {
            return Child(scope, localName)?.Value ?? string.Empty;
        }
    }
}
