/*
 * Checks that IoC, once initialized with UnityDependencyResolver, hands out one shared
 * IZipService. It also checks that compressing a string round-trips and that the reported savings
 * are consistent.
 */
using System.Linq;
using System.Text;
using Logic.Infrastructure;
using Logic.Zip;
using Xunit;

namespace Logic.Tests
{
    public class ZipServiceTests
    {
        [Fact]
        public void ZipServiceIsResolvedThroughIoCAndCompressesStrings()
        {
            IoC.Initialize(new UnityDependencyResolver());
            var zip = IoC.Resolve<IZipService>();
            Assert.Same(zip, IoC.Resolve<IZipService>());

            var xml = string.Concat(Enumerable.Repeat("<det><prod><xProd>Produto</xProd></prod></det>", 20));
            var compressed = zip.ZipString(xml);
            // The compressed string is turned back into bytes with code page 1252 before
            // DescompressString restores the text.
            Assert.Equal(xml, zip.DescompressString(Encoding.GetEncoding(1252).GetBytes(compressed)));

            int bytesEconomy;
            // The fragment is repeated 20 times, so compression saves more than half the size.
            Assert.True(zip.SpaceEconomyPercent(compressed, xml, out bytesEconomy, false) > 50);
            // The byte saving given by SpaceEconomyPercent must equal BytesEconomy computed from
            // the two lengths.
            Assert.Equal(zip.BytesEconomy(xml.Length, compressed.Length), bytesEconomy);
        }
    }
}
