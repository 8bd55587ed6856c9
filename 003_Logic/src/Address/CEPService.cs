/*
 * Looks up a CEP through one of two XML web services whose URL templates come from settings, with
 * defaults used when a setting is absent, and maps the reply into an EnderecoCEP. Both methods
 * strip hyphens, dots and surrounding spaces from the code and put it into the template's {0}
 * placeholder. They then load the reply straight from that URL and read exactly one result
 * element. Any failure along the way, such as a network error, a missing element or a reply
 * without exactly one result element, is rethrown as a plain Exception carrying only the original
 * message.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Logic.Infrastructure;
using Logic.Setting;

namespace Logic.Address
{
    public class CEPService: ICEPService
    {
        public EnderecoCEP ConsultaCEP(string cep)
        {
            string correiosURL = IoC.Resolve<ISettingService>().GetSettingValue("CEP.Url.RepublicaVirtual", "http://republicavirtual.com.br/web_cep.php?cep={0}&formato=xml");

            // Trim runs after the hyphen is removed and dots are stripped last, so "01001-000 "
            // and "01.001-000" both end as "01001000" before being placed in the URL.
            cep = cep.Replace("-", "").Trim();
            cep = cep.Replace(".", "");

            var endereco = new EnderecoCEP();
            try
            {
                // The cleaned code is not checked for length or digits; whatever remains is
                // inserted into the URL as is.
                cep = String.Format(correiosURL, cep);

                // The loaded document is added under a new root so that Elements("webservicecep")
                // can match the document's own root element as a child.
                var xRoot = new XElement("root");
                xRoot.Add(XElement.Load(cep));
                // Single throws unless exactly one matching element exists, and .Value on a
                // missing child throws NullReferenceException; both are caught below.
                var teste = (from d in xRoot.Elements("webservicecep")
                             select new
                             {
                                 Resultado = d.Element("resultado").Value.ToString(),
                                 txtresultado = d.Element("resultado_txt").Value.ToString(),
                                 UF = d.Element("uf").Value.ToString(),
                                 Cidade = d.Element("cidade").Value.ToString(),
                                 Bairro = d.Element("bairro").Value.ToString(),
                                 TipoLogradouro = d.Element("tipo_logradouro").Value.ToString(),
                                 Logradouro = d.Element("logradouro").Value.ToString()
                             }).Single();

                endereco.UF = teste.UF;
                endereco.Cidade = teste.Cidade;
                endereco.Bairro = teste.Bairro;
                endereco.TipoLogradouro = teste.TipoLogradouro;
                endereco.Logradouro = teste.Logradouro;

                // The address fields are copied before this switch, so they are set even when the
                // code is reported as not found; "0", any unknown value and an empty string all
                // give the not-found text.
                switch (teste.Resultado)
                {
                    case "0":
                        endereco.TipoCEP = "CEP não encontrado!";
                        break;
                    case "1":
                        endereco.TipoCEP = "CEP completo encontrado!";
                        break;
                    case "2":
                        endereco.TipoCEP = "CEP único encontrado!";
                        break;
                    default:
                        endereco.TipoCEP = "CEP não encontrado!";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept; the original exception type and stack trace are not
                // attached to the new one.
                throw new Exception("Erro ao buscar CEP informado. ERROR: " + ex.Message);
            }

            return endereco;
        }

        /// <summary>
        /// Same flow against a second service whose reply root is xmlcep and whose city comes from
        /// localidade; TipoLogradouro and TipoCEP are never set here and stay null.
        /// </summary>
        public EnderecoCEP ConsultaCEPV2(string cep)
        {
            string correiosURL = IoC.Resolve<ISettingService>().GetSettingValue("CEP.Url.ViaCep", "https://viacep.com.br/ws/{0}/xml");

            cep = cep.Replace("-", "").Trim();
            cep = cep.Replace(".", "");

            var endereco = new EnderecoCEP();
            try
            {
                cep = string.Format(correiosURL, cep);

                var xRoot = new XElement("root");
                xRoot.Add(XElement.Load(cep));
                var teste = (from d in xRoot.Elements("xmlcep")
                             select new
                             {
                                 UF = d.Element("uf").Value,
                                 Cidade = d.Element("localidade").Value,
                                 Bairro = d.Element("bairro").Value,
                                 Logradouro = d.Element("logradouro").Value
                             }).Single();

                endereco.UF = teste.UF;
                endereco.Cidade = teste.Cidade;
                endereco.Bairro = teste.Bairro;
                endereco.Logradouro = teste.Logradouro;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao buscar CEP informado. ERROR: " + ex.Message);
            }

            return endereco;
        }
    }

    /// <summary>
    /// Address result returned by both lookups; every property stays null unless the lookup assigns
    /// it.
    /// </summary>
    public class EnderecoCEP
    {
        public string TipoLogradouro { get; set; }
        public string Logradouro { get; set; }
        public string Bairro { get; set; }
        public string UF { get; set; }
        public string Cidade { get; set; }
        public string TipoCEP { get; set; }
    }
}
