/*
 * Feeds sample fiscal XML files from Data/XmlLib through XmlLib's readers and checks what they
 * extract. Most tests go through XmlHelper.IsXmlValid, which detects the document kind and returns
 * success as a bool. It hands back a status text, the parsed IXmlMongoDB record and the detected
 * kind through out parameters. Other tests call a single reader directly: NFSe.GetNFSe, CTe.GetCTe
 * or XmlNfe.GetXml. NFS-e reads run inside InBrazil so values and dates are parsed under pt-BR.
 * The last test checks the CNPJ and CPF check-digit validators.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using XmlLib;
using XmlLib.Fazenda;
using XmlLib.Fazenda.Manifestation;
using XmlLib.Helper;
using XmlLib.Interfaces;
using XmlLib.NFe;
using Xunit;

namespace Libraries.Tests
{
    public class XmlLibTests
    {
        /// <summary>
        /// Samples are read from Data/XmlLib under the test assembly's base directory.
        /// </summary>
        private static string Read(string name)
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "XmlLib", name));
        }

        // The NFS-e readers convert values and dates with the current culture, written for the
        // Brazilian one the program runs under.
        private static T InBrazil<T>(Func<T> read)
        {
            // The previous culture is restored in finally, so a reader that throws doesn't leave
            // pt-BR on the thread for later tests.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                return read();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// One row per document kind. cnpjDest is null where the sample has no recipient, value is
        /// null where the record carries none, and date is the emission day in invariant yyyy-MM-dd
        /// form.
        /// </summary>
        [Theory]
        [InlineData("nfe.xml", EnumXmlType.NFe, "43200312345678000195550010000012341123456789", "12345678000195", "98765432000110", "2020-03-15", 1500.00)]
        [InlineData("nfce.xml", EnumXmlType.NFCe, "43200412345678000195650010000000451123456780", "12345678000195", null, "2020-04-02", 35.90)]
        [InlineData("cte.xml", EnumXmlType.CTe, "43200512345678000195570010000007891123456786", "12345678000195", "98765432000110", "2020-05-20", null)]
        [InlineData("cfe.xml", EnumXmlType.CFe, "35200612345678000195599000040190001231234560", "12345678000195", "12345678909", "2020-06-10", 12.34)]
        [InlineData("nfse-paulistana.xml", EnumXmlType.NFSe, "AB12CD34500112345678000195", "12345678000195", "98765432000110", "2020-08-10", 800.00)]
        [InlineData("nfse-abrasf.xml", EnumXmlType.NFSe, "XYZ98732112345678000195", "12345678000195", "98765432000110", "2020-09-05", 1200.50)]
        [InlineData("nfse-ginfes.xml", EnumXmlType.NFSe, "GNF557712345678000195", "12345678000195", "12345678909", "2020-10-12", 99.90)]
        public void DocumentIsDetectedAndRead(string file, EnumXmlType type, string key, string cnpjEmit, string cnpjDest, string date, double? value)
        {
            // The three locals are assigned up front because out assignments made inside a lambda
            // don't count as definite assignment for the reads that follow it.
            string status = null;
            IXmlMongoDB xml = null;
            EnumXmlType detected = EnumXmlType.Indefined;

            // status serves as the failure message and is read after IsXmlValid has run, since
            // arguments are evaluated left to right.
            Assert.True(InBrazil(() => XmlHelper.IsXmlValid(Read(file), out status, out xml, out detected)), status);

            Assert.Equal(type, detected);
            Assert.Equal(type, xml.XmlType);
            Assert.Equal(key, xml.XmlKey);
            Assert.Equal(cnpjEmit, xml.CnpjEmit);
            Assert.Equal(cnpjDest, xml.CnpjDest);
            // Only the date part is compared, so the time of emission is ignored.
            Assert.Equal(DateTime.Parse(date, CultureInfo.InvariantCulture), xml.EmissionDate.Date);
            // The CT-e record carries no value.
            if (value != null)
            {
                // Compared to 2 decimal places to absorb floating-point rounding.
                Assert.Equal(value.Value, xml.Value, 2);
            }
        }

        [Fact]
        public void NFSeKeepsTheAmpersandOfANameAndOfItsXml()
        {
            string status = null;
            IXmlMongoDB xml = null;
            EnumXmlType detected = EnumXmlType.Indefined;
            // &amp; is the escaped ampersand in the XML text. The record's name must hold it
            // decoded, while the Xml kept on the NFSe object must still hold it escaped.
            var text = Read("nfse-abrasf.xml").Replace("Tomador Abrasf SA", "Tomador Abrasf &amp; Filhos SA");

            Assert.True(InBrazil(() => XmlHelper.IsXmlValid(text, out status, out xml, out detected)), status);
            Assert.Equal("Tomador Abrasf & Filhos SA", xml.CompanyNameDest);
            Assert.Contains("Tomador Abrasf &amp; Filhos SA", ((XmlLib.NFSe.NFSe)xml).Xml);
        }

        [Fact]
        public void NFSeOfBlumenauIsReadByTheSingleDocumentEntryPoint()
        {
            string status = null;
            // Adding this xmlns to RetornoConsulta puts the paulistana sample into the namespace
            // the Blumenau reading expects, so the values come from the same sample data.
            var text = Read("nfse-paulistana.xml").Replace("<RetornoConsulta ", "<RetornoConsulta xmlns=\"http://nfse.blumenau.sc.gov.br\" ");

            var nfse = InBrazil(() => XmlLib.NFSe.NFSe.GetNFSe(text, ref status));
            Assert.Equal(5001, nfse.NumNFe);
            Assert.Equal("12345678000195", nfse.CnpjEmit);
            Assert.Equal(800.00, nfse.Value, 2);
        }

        [Fact]
        public void CTeCarriesItsPartiesStatusAndLinkedNFe()
        {
            // Starts empty, and GetCTe must leave it unchanged on success, as the first assertion
            // checks.
            string status = string.Empty;
            var cte = XmlLib.CTe.CTe.GetCTe(Read("cte.xml"), ref status);

            Assert.Equal(string.Empty, status);
            Assert.Equal("55666777000188", cte.CnpjRem);
            // toma3 = 0: the remitter pays.
            Assert.Equal("55666777000188", cte.CnpjTom);
            Assert.Equal("43200312345678000195550010000012341123456789", cte.InfNFeID);
            Assert.Equal(100, cte.CStatus);
        }

        [Fact]
        public void InutilizationIsReadWithItsRangeAndProtocol()
        {
            string status = null;
            IXmlMongoDB xml = null;
            EnumXmlType detected = EnumXmlType.Indefined;

            // No InBrazil here: this reader is expected to work under whatever culture the test
            // runs in.
            Assert.True(XmlHelper.IsXmlValid(Read("nfe-inut.xml"), out status, out xml, out detected), status);

            // The reader's kind and the one the MongoDB layer files it under are one value.
            Assert.Equal(EnumXmlType.NFeInutilizada, detected);
            Assert.Equal(EnumXmlType.NFeInutilizada, xml.XmlType);
            Assert.Equal("12345678000195", xml.CnpjEmit);
            Assert.Equal(new DateTime(2020, 7, 1), xml.EmissionDate);
            // The range ends come back as text.
            Assert.Equal("10", xml.NFIni);
            Assert.Equal("20", xml.NFFin);
            Assert.Equal("12345678000195143200000000009", xml.InfNFeID);
        }

        [Theory]
        [InlineData("cte-event.xml", "43200512345678000195570010000007891123456786")]
        [InlineData("nfe-event.xml", "43200312345678000195550010000012341123456789")]
        public void CancellationEventIsFiledUnderItsDocument(string file, string documentKey)
        {
            string status = null;
            IXmlMongoDB xml = null;
            EnumXmlType detected = EnumXmlType.Indefined;

            Assert.True(XmlHelper.IsXmlValid(Read(file), out status, out xml, out detected), status);

            Assert.Equal(EnumXmlType.Events, detected);
            // Whichever of InfNFeID and InfCTeID the reader filled for the event's document is
            // checked.
            Assert.Equal(documentKey, xml.InfNFeID ?? xml.InfCTeID);
            // Each event entry is the code, a dash, the code again, the document key, then 01.
            Assert.Equal("110111-110111" + documentKey + "01", xml.Events[0]);
            // Every generation's name of code 110111 is the value the event reader sets.
            Assert.Equal(EnumTypeOfManifestation.Canc_NFe, xml.EventType);
            // Splitting on '-' isolates the code. Enum.Parse accepts the numeric text and must
            // land on Cancelamento, the same value as Canc_NFe above.
            Assert.Equal(EnumTypeOfManifestation.Cancelamento, (EnumTypeOfManifestation)Enum.Parse(typeof(EnumTypeOfManifestation), xml.Events[0].Split('-')[0]));
            Assert.Equal(101, xml.CStatus);
        }

        [Fact]
        public void MalformedOrIncompleteXmlIsRejectedWithItsStatus()
        {
            string status = null;
            IXmlMongoDB xml = null;
            EnumXmlType detected = EnumXmlType.Indefined;

            // Truncated XML is rejected with a non-empty status and no record.
            Assert.False(XmlHelper.IsXmlValid("<nfeProc><NFe><infNFe>", out status, out xml, out detected));
            Assert.NotEmpty(status);
            Assert.Null(xml);

            // String.Replace removes every CNPJ element holding the issuer's number. The document
            // is still detected as CT-e, but it fails the issuer check with exactly this status
            // text.
            var withoutIssuer = Read("cte.xml").Replace("<CNPJ>12345678000195</CNPJ>", string.Empty);
            Assert.False(XmlHelper.IsXmlValid(withoutIssuer, out status, out xml, out detected));
            Assert.Equal(EnumXmlType.CTe, detected);
            Assert.Equal("CTe: CNPJ Emitente inválido", status);

            // A well-formed document of no known kind stays Indefined.
            Assert.False(XmlHelper.IsXmlValid("<documento><numero>1</numero></documento>", out status, out xml, out detected));
            Assert.Equal(EnumXmlType.Indefined, detected);
        }

        /// <summary>
        /// A minimal record for XmlNfe.GetXml to fill; GetUf answers Item43 for any CNPJ.
        /// </summary>
        private class Download : IXmlNFeDownload
        {
            public string XmlKey { get; set; }
            public string XmlKeyRef { get; set; }
            public string CertCnpj { get; set; }
            public DateTime DateEmissaoNFe { get; set; }
            public string NumNFe { get; set; }
            public string SerieNFe { get; set; }
            public string ValorNFe { get; set; }
            public string RzEmit { get; set; }
            public string RzDest { get; set; }
            public string CNPJEmit { get; set; }
            public string CNPJDest { get; set; }
            public string CNPJCPFTrans { get; set; }
            public string IEemit { get; set; }
            public string IEdest { get; set; }
            public string UFemit { get; set; }
            public string UFdest { get; set; }
            public string CNPJRem { get; set; }
            public string RzRem { get; set; }
            public string CNPJTom { get; set; }
            public string CNPJPre { get; set; }
            public string RzPre { get; set; }
            public string InscMunicipal { get; set; }
            public string CodVerify { get; set; }
            public TCodUfIBGE GetUf(string cnpj) { return TCodUfIBGE.Item43; }
        }

        [Fact]
        public void DownloadedNFeFillsTheDownloadCentreRecord()
        {
            // GetXml fills and returns the record it was given, and reports problems through
            // status.
            var download = XmlNfe.GetXml(Read("nfe.xml"), out var status, new Download());

            Assert.Equal(string.Empty, status);
            Assert.Equal("43200312345678000195550010000012341123456789", download.XmlKey);
            Assert.Equal("1234", download.NumNFe);
            Assert.Equal("1", download.SerieNFe);
            // The value is kept as text, with a point as the decimal separator.
            Assert.Equal("1500.00", download.ValorNFe);
            Assert.Equal("0960000001", download.IEemit);
            Assert.Equal("SC", download.UFdest);
            Assert.Equal("11222333000181", download.CNPJCPFTrans);
        }

        /// <summary>
        /// Punctuated numbers are accepted. A changed last digit, all-equal digits, or a number of
        /// the other kind all fail. 12345678900 differs from the valid CPF 123.456.789-09 only in
        /// its check digits.
        /// </summary>
        [Theory]
        [InlineData("12.345.678/0001-95", true, false)]
        [InlineData("12345678000196", false, false)]
        [InlineData("11111111111111", false, false)]
        [InlineData("123.456.789-09", false, true)]
        [InlineData("12345678900", false, false)]
        public void CnpjAndCpfCheckDigits(string number, bool isCnpj, bool isCpf)
        {
            Assert.Equal(isCnpj, XmlHelper.ValidaCNPJ(number));
            Assert.Equal(isCpf, XmlHelper.ValidaCPF(number));
        }
    }
}
