/*
 * Checks two static members of NFeXmlFields. The first is the XML field catalogue, in which a tag
 * name that occurs more than once is told apart by its parent tag. The second is the pair of
 * code-table arrays, which are read from text files in a folder under the user's application data.
 */
using System;
using System.IO;
using System.Linq;
using RelatorioEditavel;
using Xunit;

namespace Libraries.Tests
{
    public class RelatorioEditavelTests
    {
        [Fact]
        public void FieldCatalogueTellsRepeatedNamesApartByParent()
        {
            var fields = NFeXmlFields.ListXmlFields;

            // Single throws if the catalogue holds more than one CFOP entry under prod, so this
            // also checks that the entry is unique.
            NFeXmlFields cfop = fields.Single(f => f.PathName == "CFOP" && f.ParentName == "prod");
            Assert.True(cfop.IsFromProduct);
            Assert.Contains("CFOP", cfop.FriendlyName);
            Assert.True(fields.Count(f => f.PathName == "CNPJ") > 1);
            Assert.All(fields, f => Assert.False(string.IsNullOrEmpty(f.FriendlyName)));
        }

        [Fact]
        public void CodeTablesAreReadFromTheDownloadCentreFolder()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXVETEC", "Cofre", "DownloadCenter");
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "ListCompany.txt"), new[] { "CODE|NAME", "001|Matriz" });
            File.WriteAllLines(Path.Combine(folder, "CFOP.txt"), new[] { "CFOP|DESC", "5102|Venda" });

            // The assertions below expect that, once the arrays are set to null, the next read
            // fills them from the files just written. Index 1 is the first line after the header
            // line.
            NFeXmlFields.ArrayCodeSKF = null;
            NFeXmlFields.ArrayCFOPSKF = null;

            Assert.Equal("001|Matriz", NFeXmlFields.ArrayCodeSKF[1]);
            Assert.Equal("5102|Venda", NFeXmlFields.ArrayCFOPSKF[1]);
        }
    }
}
