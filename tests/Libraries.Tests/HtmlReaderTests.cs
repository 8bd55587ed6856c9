/*
 * Reads a saved DANFE HTML page with HTMLReader and checks the tax fields that GetProd returns for
 * each product, by zero-based index. The theory rows give the expected ICMS, IPI, PIS and COFINS
 * values as the page shows them, with a comma as the decimal separator. Fields that are the same
 * for both products are asserted as constants.
 */
using System;
using System.IO;
using MountingXmlFromHTML;
using Xunit;

namespace Libraries.Tests
{
    public class HtmlReaderTests
    {
        private static HTMLReader Page()
        {
            // Builds a fresh reader over the same page on each call, so no test depends on
            // another's reads.
            return new HTMLReader(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Html", "danfe.html")));
        }

        [Theory]
        [InlineData(0, "200,00", "18,00", "36,00", "190,00", "10,00", "19,00", "1,65", "2,97", "7,60", "12,92")]
        [InlineData(1, "50,00", "12,00", "6,00", "40,00", "5,00", "2,00", "0,65", "0,20", "3,00", "0,60")]
        public void ProductGivesItsIcmsIpiPisCofins(int prod, string icmsBc, string icmsAliq, string icmsValor, string ipiBc, string ipiAliq,
            string ipiValor, string pisAliq, string pisValor, string cofinsAliq, string cofinsValor)
        {
            var product = Page().GetProd(prod);

            Assert.Equal(new[] { icmsBc, icmsAliq, icmsValor }, new[] { product.IcmsCol_1_2, product.IcmsCol_2_2, product.IcmsCol_3_2 });
            Assert.Equal("3", product.IcmsCol_3_1);
            Assert.Equal(new[] { ipiBc, ipiAliq, ipiValor, "50" },
                new[] { product.ImpostoBaseDeCalculo, product.ImpostoAliquota, product.ImpostoValorIPI, product.ImpostoCST });
            Assert.Equal(new[] { pisAliq, pisValor }, new[] { product.PisAliquota, product.PisValorDoPis });
            Assert.Equal(new[] { cofinsAliq, cofinsValor }, new[] { product.CofinsAliquota, product.CofinsValor });
        }

        [Fact]
        public void IndexPastLastProductReadsEmptyThenZero()
        {
            // Index 2 lies past the two products the theory covers; the reader returns empty
            // fields instead of throwing.
            var product = Page().GetProd(2);

            Assert.Equal(string.Empty, product.PisValorDoPis);
            Assert.Equal(string.Empty, product.CofinsValor);
            Assert.Null(product.IcmsCol_2_3);
            Assert.Equal(string.Empty, product.ImpostoValorIPI);
            Assert.Equal("0.00", product.ImpostoValorIPI);
        }
    }
}
