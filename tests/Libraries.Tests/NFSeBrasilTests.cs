/*
 * Unit tests that build the query XML for each municipal NFS-e layout family from a filled-in
 * query object, then read the result back by element local name. Each test calls one request
 * builder, parses the string it returns with the shared Values helper, and compares element texts
 * in document order. Because the order is kept, repeated elements such as Cnpj also show the order
 * in which a builder writes the parties. Only the Ginfes test looks at namespaces; every other
 * check ignores them.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NFSeBrasil.Abrasfv2;
using NFSeBrasil.Elotech;
using NFSeBrasil.Ginfes;
using NFSeBrasil.IssNet;
using NFSeBrasil.JoaoPessoa;
using NFSeBrasil.Paulistana;
using NFSeBrasil.PortalFacil;
using NFSeBrasil.Pronim;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>Each layout family builds its request from the given values, read back element by element.</summary>
    public class NFSeBrasilTests
    {
        /// <summary>
        /// Start and End differ in month and in day, so a swapped or misformatted date shows up.
        /// The tests expect both written as year-month-day with no time part.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2023, 1, 5), End = new DateTime(2023, 11, 30);

        private static string[] Values(string xml, string localName)
        {
            // Matches on local name only, so an element is found whatever namespace or prefix the
            // builder gives it. Values come back in document order. When nothing matches the array
            // is empty, and the callers' Single then throws, so a missing element fails the test.
            return XDocument.Parse(xml).Descendants().Where(e => e.Name.LocalName == localName).Select(e => e.Value).ToArray();
        }

        [Fact]
        public void AbrasfV2ReceivedQueryNamesCompanyAsConsulenteAndTomador()
        {
            string xml = new RequestMethodAbrasfV2().CreateXmlDownloadTomado(new XmlAbrasfV2
            { CpfCnpj = "11222333000181", Inscricao = "123", CpfCnpjPrest = "99888777000166", InscricaoPrest = "456", DtInicio = Start, DtFim = End, NumeroPagina = 2 });

            // Three Cnpj elements are expected: the company, then the provider, then the company
            // again. So the company appears both as the party asking and as the taker, with the
            // provider between them.
            Assert.Equal(new[] { "11222333000181", "99888777000166", "11222333000181" }, Values(xml, "Cnpj"));
            Assert.Equal("2023-01-05", Values(xml, "DataInicial").Single());
            Assert.Equal("2023-11-30", Values(xml, "DataFinal").Single());
            Assert.Equal("2", Values(xml, "Pagina").Single());
        }

        [Fact]
        public void ElotechCarriesPasswordAndPeriod()
        {
            string xml = new RequestMethodElotech().CreateXmlDownloadPrestado(new XmlElotech
            { CpfCnpj = "11222333000181", Inscricao = "123", Password = "secret", DtInicio = Start, DtFim = End, NumeroPagina = 1 });

            // Single also proves the password element appears exactly once in the request.
            Assert.Equal("secret", Values(xml, "Senha").Single());
            // The municipal registration is written as InscricaoMunicipal, taken from the
            // Inscricao property of the query.
            Assert.Equal("123", Values(xml, "InscricaoMunicipal").Single());
            Assert.Equal("2023-01-05", Values(xml, "DataInicial").Single());
        }

        [Fact]
        public void GinfesPutsProviderInTiposNamespace()
        {
            string xml = new RequestMethodGinfes().CreateXmlPrestador(new XmlGinfes
            { Cnpj = "11222333000181", InscricaoMunicipal = "123", DataInicial = Start, DataFinal = End });

            // Single here fails if the request holds more than one Cnpj, so only the provider is
            // identified in this query.
            XElement cnpj = XDocument.Parse(xml).Descendants().Single(e => e.Name.LocalName == "Cnpj");
            // This is the only namespace check in the file: the provider's Cnpj must sit in the
            // Ginfes types namespace, not in the message's own namespace.
            Assert.Equal("http://www.ginfes.com.br/tipos_v03.xsd", cnpj.Name.NamespaceName);
            Assert.Equal("11222333000181", cnpj.Value);
            Assert.Equal("2023-11-30", Values(xml, "DataFinal").Single());
        }

        [Fact]
        public void IssNetProviderQuery()
        {
            string xml = new RequestMethodIssNet().CreateXmlPrestado(new XmlAbrasfIssNet
            { CNPJ = "11222333000181", Inscricao = "123", DataInicial = Start, DataFinal = End });

            Assert.Equal("11222333000181", Values(xml, "Cnpj").Single());
            Assert.Equal("123", Values(xml, "InscricaoMunicipal").Single());
            Assert.Equal("2023-01-05", Values(xml, "DataInicial").Single());
        }

        [Fact]
        public void AbrasfSeveralQueryByCompetencePeriod()
        {
            string xml = new RequestMethodAbrasfSeveral().CreateXmlPrestador(new XmlAbrasfSeveral
            { Cnpj = "11222333000181", DataInicial = Start, DataFinal = End, Pagination = 3 });

            Assert.Equal("11222333000181", Values(xml, "Cnpj").Single());
            Assert.Equal("2023-01-05", Values(xml, "DataInicial").Single());
            // Pagination on the query object comes out as the Pagina element, written as plain
            // digits.
            Assert.Equal("3", Values(xml, "Pagina").Single());
        }

        [Fact]
        public void PaulistanaPeriodQueryHeader()
        {
            string xml = new RequestMethodPaulistana().CreateXmlDownloadPeriodo(new DownloadPeriod
            { CpfCnpj = "11222333000181", Inscricao = "123", DtInicio = Start, DtFim = End, NumeroPagina = 1 });

            // This layout spells the element CNPJ in upper case and writes it twice, both times
            // with the company's number.
            Assert.Equal(new[] { "11222333000181", "11222333000181" }, Values(xml, "CNPJ"));
            Assert.Equal("2023-01-05", Values(xml, "dtInicio").Single());
            Assert.Equal("2023-11-30", Values(xml, "dtFim").Single());
        }

        [Fact]
        public void PortalFacilProviderQuery()
        {
            string xml = new RequestMethodPortalFacil().CreateXmlServicePrest(new XmlPortalFacil
            { CNPJ = "11222333000181", Inscricao = "123", DataInicial = Start, DataFinal = End });

            Assert.Equal("11222333000181", Values(xml, "Cnpj").Single());
            Assert.Equal("2023-11-30", Values(xml, "DataFinal").Single());
        }

        [Fact]
        public void PronimTakerIsCnpjOrCpfByLength()
        {
            var pronim = new RequestMethodPronim();
            var query = new XmlPronim { CpfCnpj = "11222333000181", Inscricao = "123", CpfCnpjPrest = "99888777000166", InscricaoPrest = "456", DtInicio = Start, DtFim = End };

            // With a 14-digit CpfCnpj, the taker is written as Cnpj, and it comes after the
            // provider's Cnpj.
            Assert.Equal(new[] { "99888777000166", "11222333000181" }, Values(pronim.CreateXmlDownloadTomado(query), "Cnpj"));

            // The same query object is reused with an 11-digit value. Length alone switches the
            // taker to a Cpf element, and no Cnpj is looked for.
            query.CpfCnpj = "12345678909";
            Assert.Equal("12345678909", Values(pronim.CreateXmlDownloadTomado(query), "Cpf").Single());
        }
    }
}
