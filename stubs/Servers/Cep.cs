// Stand-in for the two public CEP (postal code) look-up services that Logic's CEPService calls
// (settings CEP.Url.RepublicaVirtual and CEP.Url.ViaCep): /web_cep.php?cep=…&formato=xml answers the
// <webservicecep> shape (resultado 1 full address, 2 a city's single CEP, 0 not found) and /ws/{cep}/xml
// the <xmlcep> shape (<erro>true</erro> when not found), both from the small table below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;

namespace Servers
{
    public class Cep : StandIn
    {
        /// <summary>CEP → UF, city, neighbourhood, street type, street (empty street: the city's single CEP).</summary>
        private static readonly Dictionary<string, string[]> Addresses = new Dictionary<string, string[]>
        {
            { "01001000", new[] { "SP", "São Paulo", "Sé", "Praça", "da Sé" } },
            { "20040020", new[] { "RJ", "Rio de Janeiro", "Centro", "Avenida", "Rio Branco" } },
            { "50030230", new[] { "PE", "Recife", "Recife", "Avenida", "Marquês de Olinda" } },
            { "69945000", new[] { "AC", "Acrelândia", "", "", "" } },
        };

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (path.Equals("/web_cep.php", StringComparison.OrdinalIgnoreCase))
            {
                var found = Addresses.TryGetValue(Digits(context.Request.QueryString["cep"]), out var a);
                var result = !found ? "0" : a[4].Length == 0 ? "2" : "1";
                var text = result == "0" ? "cep não encontrado" : result == "1" ? "sucesso - cep completo" : "sucesso - cep único";
                a = a ?? new[] { "", "", "", "", "" };
                Reply(context, "<?xml version=\"1.0\" encoding=\"utf-8\"?><webservicecep>" + Element("resultado", result) + Element("resultado_txt", text)
                    + Element("uf", a[0]) + Element("cidade", a[1]) + Element("bairro", a[2]) + Element("tipo_logradouro", a[3]) + Element("logradouro", a[4])
                    + "</webservicecep>");
                return true;
            }

            var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[0] != "ws" || parts[2] != "xml")
                return false;
            var cep = Digits(parts[1]);
            if (!Addresses.TryGetValue(cep, out var address))
            {
                Reply(context, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><xmlcep><erro>true</erro></xmlcep>");
                return true;
            }
            Reply(context, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><xmlcep>" + Element("cep", cep.Substring(0, 5) + "-" + cep.Substring(5))
                + Element("logradouro", (address[3] + " " + address[4]).Trim()) + Element("complemento", "") + Element("bairro", address[2])
                + Element("localidade", address[1]) + Element("uf", address[0]) + "</xmlcep>");
            return true;
        }

        private static string Digits(string value)
        {
            return new string((value ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        private static string Element(string name, string value)
        {
            return "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
        }
    }
}
