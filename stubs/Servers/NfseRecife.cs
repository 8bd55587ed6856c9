// Stand-in for the Recife prefecture's NFS-e web service (SOAP, namespace http://nfse.recife.pe.gov.br/, ABRASF
// GerarNfse: inputXML GerarNfseEnvio -> outputXML GerarNfseResposta), called by 003 Logic's Nfse_v01 (setting
// NFSe.Recife.Url). A small working replacement: it checks the RPS (one InfRps; the provider's CNPJ and municipal
// inscription; the borrower's CPF or CNPJ; the service value and item; an RPS number, series and type the provider
// has not used yet), numbers the NFS-e per provider with a verification code, stores it as a CompNfse file in the
// folder {StandInData}/nfse-recife and answers it; a rejected RPS is answered a ListaMensagemRetorno with one
// message (code, text, correction) per fault. GET .../nota?nf=&cod= and .../xml?nf=&cod= (the links of the
// settings NFSe.UrlOfNFSe and NFSe.DownloadUrlOfNFSe) answer a stored NFS-e.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Servers
{
    public class NfseRecife : StandIn
    {
        private const string Prefix = "/nfse/recife";
        private static readonly XNamespace Abrasf = "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd";
        private readonly object gate = new object();

        public static string Folder => Path.Combine(DataFolder, "nfse-recife");

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase)) return false;
            Directory.CreateDirectory(Folder);
            if (context.Request.HttpMethod == "GET")
            {
                string number = context.Request.QueryString["nf"], code = (context.Request.QueryString["cod"] ?? string.Empty).Replace("-", string.Empty);
                XElement note = Notes().FirstOrDefault(n => Value(n, "Numero") == number && Value(n, "CodigoVerificacao").Replace("-", string.Empty) == code);
                if (note == null) Reply(context, "NFS-e não encontrada", "text/plain; charset=utf-8", 404);
                else Reply(context, note.ToString());
                return true;
            }

            // Only the text of inputXML is read. The SOAP envelope's other content is ignored, and
            // no XML signature on the RPS is checked, whereas the ABRASF GerarNfse service
            // validates the signature of the RPS it receives.
            string inputXml = XDocument.Parse(ReadBody(context)).Descendants().First(e => e.Name.LocalName == "inputXML").Value;
            string answer;
            lock (gate)
            {
                answer = Generate(inputXml).ToString(SaveOptions.DisableFormatting);
            }
            Reply(context, "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<GerarNfseResponse xmlns=\"http://nfse.recife.pe.gov.br/\"><outputXML>" + SecurityElement.Escape(answer) + "</outputXML></GerarNfseResponse>"
                + "</soap:Body></soap:Envelope>");
            return true;
        }

        private XElement Generate(string inputXml)
        {
            XElement infRps;
            try
            {
                infRps = XElement.Parse(inputXml).Descendants(Abrasf + "InfRps").Single();
            }
            catch (Exception ex) when (ex is XmlException || ex is InvalidOperationException)
            {
                return Answer(Message("E160", "Arquivo em desacordo com o XML Schema.", "Envie um GerarNfseEnvio com um Rps."));
            }

            XElement prestador = infRps.Element(Abrasf + "Prestador"), tomador = infRps.Element(Abrasf + "Tomador"), servico = infRps.Element(Abrasf + "Servico");
            XElement rps = infRps.Element(Abrasf + "IdentificacaoRps");
            string provider = Value(prestador, "Cnpj");
            var faults = new List<XElement>();
            if (!ValidTaxNumber(provider) || provider.Length != 14)
                faults.Add(Message("E46", "CNPJ do prestador inválido.", "Informe o CNPJ do prestador, só com números."));
            if (string.IsNullOrEmpty(Value(prestador, "InscricaoMunicipal")))
                faults.Add(Message("E47", "Inscrição municipal do prestador não informada.", "Informe a inscrição municipal do prestador."));
            string borrower = tomador?.Descendants().FirstOrDefault(e => e.Name == Abrasf + "Cnpj" || e.Name == Abrasf + "Cpf")?.Value;
            if (!ValidTaxNumber(borrower))
                faults.Add(Message("E65", "CPF/CNPJ do tomador inválido.", "Informe o CPF ou o CNPJ do tomador, só com números."));
            decimal value;
            if (!decimal.TryParse(Value(servico, "ValorServicos"), NumberStyles.Number, CultureInfo.InvariantCulture, out value) || value <= 0)
                faults.Add(Message("E20", "Valor dos serviços não informado ou menor que zero.", "Informe o valor dos serviços."));
            if (string.IsNullOrEmpty(Value(servico, "ItemListaServico")))
                faults.Add(Message("E24", "Item da lista de serviço não informado.", "Informe o item da lista de serviço."));
            if (string.IsNullOrEmpty(Value(rps, "Numero")))
                faults.Add(Message("E11", "Número do RPS não informado.", "Informe o número do RPS."));
            var notes = Notes().Where(n => Value(n.Descendants(Abrasf + "PrestadorServico").FirstOrDefault(), "Cnpj") == provider).ToList();
            if (notes.Any(n => new[] { "Numero", "Serie", "Tipo" }.All(f => Value(n.Descendants(Abrasf + "IdentificacaoRps").First(), f) == Value(rps, f))))
                faults.Add(Message("E10", "RPS já informado.", "Envie um RPS com outro número."));
            if (faults.Count > 0)
                return Answer(faults.ToArray());

            int number = notes.Select(n => int.Parse(Value(n, "Numero"))).DefaultIfEmpty(0).Max() + 1;
            string code = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            var compNfse = new XElement(Abrasf + "CompNfse",
                new XElement(Abrasf + "Nfse", new XElement(Abrasf + "InfNfse",
                    new XElement(Abrasf + "Numero", number),
                    new XElement(Abrasf + "CodigoVerificacao", code.Substring(0, 4) + "-" + code.Substring(4)),
                    new XElement(Abrasf + "DataEmissao", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)),
                    rps, infRps.Element(Abrasf + "DataEmissao"), infRps.Element(Abrasf + "NaturezaOperacao"),
                    infRps.Element(Abrasf + "OptanteSimplesNacional"), servico,
                    new XElement(Abrasf + "PrestadorServico", new XElement(Abrasf + "IdentificacaoPrestador", prestador.Elements())),
                    new XElement(Abrasf + "TomadorServico", tomador.Elements()))));
            compNfse.Save(Path.Combine(Folder, provider + "-" + number + ".xml"));
            return new XElement(Abrasf + "GerarNfseResposta", compNfse);
        }

        private static XElement Answer(params XElement[] messages)
        {
            return new XElement(Abrasf + "GerarNfseResposta", new XElement(Abrasf + "ListaMensagemRetorno", messages));
        }

        private static XElement Message(string code, string text, string correction)
        {
            return new XElement(Abrasf + "MensagemRetorno",
                new XElement(Abrasf + "Codigo", code), new XElement(Abrasf + "Mensagem", text), new XElement(Abrasf + "Correcao", correction));
        }

        private static IEnumerable<XElement> Notes()
        {
            return Directory.GetFiles(Folder, "*.xml").Select(XElement.Load);
        }

        // Text of the first element of that name under the element (empty when there is none).
        private static string Value(XElement element, string name)
        {
            return element?.Descendants(Abrasf + name).FirstOrDefault()?.Value ?? string.Empty;
        }

        // CPF (11 digits) or CNPJ (14 digits) with its two check digits (modulo 11).
        private static bool ValidTaxNumber(string number)
        {
            if (number == null || !Regex.IsMatch(number, @"^(\d{11}|\d{14})$") || number.Distinct().Count() == 1) return false;
            for (int length = number.Length - 2; length < number.Length; length++)
            {
                int sum = 0;
                for (int i = 0; i < length; i++)
                    sum += (number[length - 1 - i] - '0') * (number.Length == 14 ? i % 8 + 2 : i + 2);
                if (number[length] - '0' != (sum % 11 < 2 ? 0 : 11 - sum % 11)) return false;
            }
            return true;
        }
    }
}
