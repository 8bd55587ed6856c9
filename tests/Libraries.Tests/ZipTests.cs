/*
 * Round-trips text through ZipService and unpacks zip archives built in memory with DotNetZip,
 * including saving event entries into a folder.
 */
using System.IO;
using System.Text;
using Ionic.Zip;
using Xunit;
using Zip;

namespace Libraries.Tests
{
    public class ZipTests
    {
        [Fact]
        public void StringRoundTripsThroughZipString()
        {
            // The 500 repeated characters make the text compress below its length, and ç checks
            // non-ASCII text.
            string text = "<NFe>" + new string('x', 500) + "ção</NFe>";
            string zipped = ZipService.ZipString(text);

            Assert.True(zipped.Length < text.Length);
            // The zipped string goes back to bytes through code page 1252, so the round trip
            // relies on ZipString's output fitting that code page.
            Assert.Equal(text, ZipService.DescompressString(Encoding.GetEncoding(1252).GetBytes(zipped)));
        }

        private static MemoryStream ZipOf(params string[] nameAndText)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipFile())
            {
                // Arguments come as name and text pairs, so their count must be even.
                for (int i = 0; i < nameAndText.Length; i += 2)
                {
                    zip.AddEntry(nameAndText[i], nameAndText[i + 1]);
                }
                zip.Save(stream);
            }
            // Rewound so that ZipService reads from the start.
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void ZipOfXmlUnpacksIntoTextsAndSavesEventsApart()
        {
            Assert.Equal(new[] { "<nfeProc>1</nfeProc>", "<cteProc>2</cteProc>" },
                ZipService.DecompressXmls(ZipOf("a.xml", "<nfeProc>1</nfeProc>", "b.xml", "<cteProc>2</cteProc>")));

            string events = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(events);
            // With true, event entries are written into the folder under their bare file name,
            // without ev/, and the returned stream holds the other XML.
            MemoryStream kept = ZipService.DescompactXmlZip(ZipOf("nfe.xml", "<nfeProc>1</nfeProc>", "ev/procEventoNFe1.xml", "<procEventoNFe/>"), events, true);

            Assert.Equal("<nfeProc>1</nfeProc>", new StreamReader(kept).ReadToEnd());
            Assert.Equal("<procEventoNFe/>", File.ReadAllText(Path.Combine(events, "procEventoNFe1.xml")));

            // An event that can't be saved (its folder is missing) comes back with the rest.
            kept = ZipService.DescompactXmlZip(ZipOf("nfe.xml", "<nfeProc>1</nfeProc>", "ev/procEventoNFe1.xml", "<procEventoNFe/>"), Path.Combine(events, "missing"), true);
            Assert.Contains("<procEventoNFe/>", new StreamReader(kept).ReadToEnd());
        }
    }
}
