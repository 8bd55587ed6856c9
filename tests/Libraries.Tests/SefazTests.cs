/*
 * Exercises the NF-e and CT-e distribution, manifestation and full-download calls against a
 * separate server process that serves XML files from a temporary folder. SefazStandIn is a class
 * fixture: xUnit builds one for all of SefazTests. It starts the server, makes certificates with
 * openssl and writes authorised documents into the folder, and its Dispose kills the process and
 * deletes the folder. DownloadCentre implements the callback interfaces the library calls into and
 * records the requests, manifestations and events in lists for the assertions. Each test uses a
 * recipient CNPJ of its own because all of them share one documents folder.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Xml.Linq;
using XmlLib;
using XmlLib.Fazenda;
using XmlLib.Helper;
using XmlLib.Interfaces;
using XmlLib.Manifestation;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The SEFAZ stand-ins (stubs/Servers) in their own process on the port of the test settings
    /// (App.config: UrlNFeDistribuicaoDFe, UrlCTeDistribuicaoDFe, UrlRecepcaoEvento), serving a
    /// fresh folder of documents; test certificates are made with openssl.
    /// </summary>
    public class SefazStandIn : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can kill the process it started.
        /// </summary>
        private readonly Process server;

        public SefazStandIn()
        {
            // Mono's System.Web puts its own configuration system in place when the first
            // web-service client is made; under the test host that one reads another file than
            // the test assembly's: keep the client one.
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            // Saves the configuration object in use before any web-service client exists. If the
            // private field is absent, the null-conditional calls here and in the restore step do
            // nothing.
            var clientSystem = configSystem?.GetValue(null);
            new XmlLib.NFeRecepcao.RecepcaoEvento().Dispose();
            // Puts the saved object back after the client has been created and disposed, undoing
            // the replacement.
            configSystem?.SetValue(null, clientSystem);

            // A GUID-named folder per fixture keeps runs apart. Root holds the certificates and
            // the server's data folder, and Documents holds the XML files the server serves.
            Root = Path.Combine(Path.GetTempPath(), "SefazTests-" + Guid.NewGuid().ToString("N"));
            Documents = Path.Combine(Root, "documents");
            Directory.CreateDirectory(Documents);
            // Only the port of this URL is used, and the server always listens on 127.0.0.1.
            int port = new Uri(ConfigurationManager.AppSettings["UrlRecepcaoEvento"]).Port;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Servers.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : string.Empty) + "http://127.0.0.1:" + port + "/") { UseShellExecute = false };
            // The server finds its documents folder and its data folder through these two
            // environment variables.
            start.EnvironmentVariables["STANDIN_SefazDocuments"] = Documents;
            start.EnvironmentVariables["STANDIN_StandInData"] = Path.Combine(Root, "data");
            server = Process.Start(start);
            // Waits up to about 10 seconds (100 tries, 100 ms apart) for the port to accept a TCP
            // connection and returns on the first success. If no try succeeds, the loop just ends
            // and the constructor completes without an error.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string Root { get; }

        public string Documents { get; }

        public void Dispose()
        {
            // The server is killed rather than stopped. An IOException from the recursive delete
            // is swallowed, for example when a file is still held, so that cleanup does not fail
            // the test run.
            server.Kill();
            server.Dispose();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }

        /// <summary>A self-signed e-CNPJ-style certificate ("name:CNPJ" subject) as PFX bytes.</summary>
        public byte[] Certificate(string cnpj)
        {
            // The key, certificate and PFX files are named after the CNPJ inside Root, so a second
            // call for the same CNPJ overwrites them.
            string name = Path.Combine(Root, cnpj);
            // -nodes leaves the key file unencrypted so that the export step can read it without a
            // passphrase.
            Run("req -x509 -newkey rsa:2048 -nodes -days 30 -subj \"/CN=EMPRESA TESTE LTDA:" + cnpj + "\" -keyout " + name + ".key -out " + name + ".crt");
            // Legacy PBE: Mono reads no other PKCS#12 encryption.
            Run("pkcs12 -export -in " + name + ".crt -inkey " + name + ".key -out " + name + ".pfx -passout pass:senha -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            return File.ReadAllBytes(name + ".pfx");
        }

        /// <summary>
        /// Runs openssl and fails the calling test if the exit code is not 0. Standard error is
        /// redirected and read to the end before WaitForExit, so a full pipe cannot block the child
        /// while the test waits on it.
        /// </summary>
        private static void Run(string arguments)
        {
            using (var openssl = Process.Start(new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                openssl.StandardError.ReadToEnd();
                openssl.WaitForExit();
                Assert.Equal(0, openssl.ExitCode);
            }
        }

        /// <summary>Puts an authorised CT-e (cteProc) with the given sender into SEFAZ's documents; returns its key.</summary>
        public string AddCTe(string cnpjEmit, string cnpjRem, int number)
        {
            // The key is 4 + 2 + 14 (the CNPJ) + 5 + 9 + 1 + 8 + 1 = 44 characters. Number 7 is
            // padded to 000000007. PadLeft never truncates, so a number longer than 9 digits makes
            // a longer key.
            string key = "4325" + "01" + cnpjEmit + "57001" + number.ToString().PadLeft(9, '0') + "1" + "12345678" + "0";
            // The file name is built from the key, so adding the same emitter and number again
            // replaces the earlier file. The protocol part carries cStat 100.
            File.WriteAllText(Path.Combine(Documents, "cte-" + key + ".xml"),
                "<cteProc versao=\"3.00\" xmlns=\"http://www.portalfiscal.inf.br/cte\"><CTe><infCte Id=\"CTe" + key + "\" versao=\"3.00\">" +
                "<ide><cUF>43</cUF><mod>57</mod><serie>1</serie><nCT>" + number + "</nCT><dhEmi>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</dhEmi></ide>" +
                "<emit><CNPJ>" + cnpjEmit + "</CNPJ><xNome>Transportadora Teste Ltda</xNome></emit><rem><CNPJ>" + cnpjRem + "</CNPJ><xNome>Remetente Teste</xNome></rem>" +
                "<vPrest><vTPrest>250.50</vTPrest></vPrest></infCte></CTe><protCTe versao=\"3.00\"><infProt><cStat>100</cStat></infProt></protCTe></cteProc>");
            return key;
        }

        /// <summary>Puts an authorised NF-e (nfeProc) into SEFAZ's documents; returns its key.</summary>
        public string AddNFe(string cnpjEmit, string cnpjDest, int number)
        {
            // Built like the CT-e key, differing only in the fixed 55001 segment, so an NF-e and a
            // CT-e with the same emitter and number get different keys.
            string key = "4325" + "01" + cnpjEmit + "55001" + number.ToString().PadLeft(9, '0') + "1" + "12345678" + "0";
            // The protocol's chNFe repeats the key. dhEmi and dhRecbto take the current local time
            // with its offset.
            File.WriteAllText(Path.Combine(Documents, "nfe-" + key + ".xml"),
                "<nfeProc versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><NFe><infNFe Id=\"NFe" + key + "\" versao=\"4.00\">" +
                "<ide><cUF>43</cUF><mod>55</mod><serie>1</serie><nNF>" + number + "</nNF><dhEmi>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</dhEmi><tpNF>1</tpNF></ide>" +
                "<emit><CNPJ>" + cnpjEmit + "</CNPJ><xNome>Emitente Teste Ltda</xNome><enderEmit><UF>RS</UF></enderEmit><IE>0960000001</IE></emit>" +
                "<dest><CNPJ>" + cnpjDest + "</CNPJ><xNome>Destinatario Teste SA</xNome></dest>" +
                "<total><ICMSTot><vNF>1500.00</vNF></ICMSTot></total></infNFe></NFe>" +
                "<protNFe versao=\"4.00\"><infProt><tpAmb>1</tpAmb><chNFe>" + key + "</chNFe><dhRecbto>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") +
                "</dhRecbto><nProt>143250000000001</nProt><digVal>abc=</digVal><cStat>100</cStat><xMotivo>Autorizado o uso da NF-e</xMotivo></infProt></protNFe></nfeProc>");
            return key;
        }
    }

    /// <summary>
    /// The download centre's side of the SEFAZ classes, as 002's DownloadXml plays it: the
    /// certificate by CNPJ, the state of a CNPJ, and what the manifestation service hands back.
    /// </summary>
    public class DownloadCentre : IAvulsaNFe, IXmlNFeDownload, IUtilitaryXmlManifestationEventsCTeMethods
    {
        /// <summary>
        /// Maps a CNPJ to its PFX bytes; every certificate made by the fixture uses the password
        /// senha.
        /// </summary>
        public Dictionary<string, byte[]> Certificates { get; } = new Dictionary<string, byte[]>();
        /// <summary>
        /// These three lists are filled only by the callbacks below, so each test can count what
        /// the library reported.
        /// </summary>
        public List<ManifestationObj> Manifestations { get; } = new List<ManifestationObj>();
        public List<string> Requests { get; } = new List<string>();
        public List<string> Events { get; } = new List<string>();

        public X509Certificate2 GetCertificateOfAvulsaNFe(List<string> cnpjs, out string certCNPJAvulsa)
        {
            // Picks the first CNPJ in the list that has a stored certificate; First throws if none
            // of them has one.
            certCNPJAvulsa = cnpjs.First(c => Certificates.ContainsKey(c));
            return FazendaNFeHelper.GetCertificate(Certificates[certCNPJAvulsa], "senha");
        }

        /// <summary>
        /// The manifestation test expects this to be advanced by one per batch sent, from
        /// 21000000000 to 21000000001.
        /// </summary>
        public long ManifestationLotId { get; set; } = 21000000000;
        /// <summary>
        /// Only request XML is kept; the return files the library reports are dropped.
        /// </summary>
        public void SavingManifesteResquestReturnFile(string xmlCont, string fileName, bool request) { if (request) Requests.Add(xmlCont); }
        public void UpdateInsertDownloadManifestation(ManifestationObj manifObj) { Manifestations.Add(manifObj); }
        public void UploadXmlEvent(string xmlEvent) { Events.Add(xmlEvent); }
        /// <summary>
        /// Hands the certificate back unchanged.
        /// </summary>
        public X509Certificate2 TesteCertificate(X509Certificate2 cert) { return cert; }
        public void SaveLogCTe(string exceptionMessage) { }

        /// <summary>
        /// Every CNPJ gets the same state code, whatever its value.
        /// </summary>
        public TCodUfIBGE GetUf(string cnpj) { return TCodUfIBGE.Item43; }
        /// <summary>
        /// The properties from here down only store values; nothing in the tests reads them.
        /// </summary>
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
    }

    /// <summary>
    /// One SefazStandIn is shared by every test in this class, so all of them use the same server
    /// and the same documents folder.
    /// </summary>
    public class SefazTests : IClassFixture<SefazStandIn>
    {
        /// <summary>
        /// The issuer of every document the tests add.
        /// </summary>
        private const string Emitter = "12345678000195";
        private readonly SefazStandIn sefaz;

        public SefazTests(SefazStandIn sefaz)
        {
            this.sefaz = sefaz;
        }

        /// <summary>
        /// Uses the centre as both callback objects and takes its certificate for the CNPJ, so the
        /// certificate must be stored first or the dictionary lookup throws. Runs one query of the
        /// given type from lastNsu; in the recheck test, rechecking fetches that NSU itself.
        /// </summary>
        private static CertConsultReturn Consult(DownloadCentre centre, string cnpj, string lastNsu, EnumXmlType type, bool rechecking = false)
        {
            return new CertificateConsultingHelper(new CertConsultParameters
            {
                UtilitaryXmlManifestationEventsCTeMethods = centre,
                XmlNFeDownload = centre,
                CertificateCnpj = cnpj,
                CertificateData = centre.Certificates[cnpj],
                DecryptPassword = "senha",
                LastNSU = lastNsu,
                IsRechecking = rechecking
            }).Consulting(type);
        }

        [Fact]
        public void DistributionGivesTheDocumentsAfterTheSavedNsuAndSummariesForTheRecipient()
        {
            const string cnpj = "11222333000181";
            var centre = new DownloadCentre();
            centre.Certificates[cnpj] = sefaz.Certificate(cnpj);
            string first = sefaz.AddNFe(Emitter, cnpj, 1);
            string second = sefaz.AddNFe(Emitter, cnpj, 2);

            // From NSU 0 both documents come back as summaries with status 138, in NSU order, and
            // UltNSU is the last one handed out.
            var ret = Consult(centre, cnpj, "0", EnumXmlType.NFe);
            Assert.Equal(138, ret.CStat);
            Assert.Equal(new[] { "000000000000001", "000000000000002" }, ret.LisDocs.Select(d => d.NSU));
            Assert.All(ret.LisDocs, d => Assert.Equal("resNFe_v1.01.xsd", d.Schema));
            Assert.Equal(new[] { first, second }, ret.LisDocs.Select(d => (string)XElement.Parse(d.Xml).Element(XName.Get("chNFe", "http://www.portalfiscal.inf.br/nfe"))));
            Assert.Equal("000000000000002", ret.UltNSU);

            string third = sefaz.AddNFe(Emitter, cnpj, 3);
            // Passing the saved UltNSU returns only the document added since, numbered 3.
            var next = Consult(centre, cnpj, ret.UltNSU, EnumXmlType.NFe);
            Assert.Equal(third, (string)XElement.Parse(next.LisDocs.Single().Xml).Element(XName.Get("chNFe", "http://www.portalfiscal.inf.br/nfe")));
            Assert.Equal("000000000000003", next.UltNSU);

            // With nothing after the last NSU, the status is 137 and the list is empty.
            var none = Consult(centre, cnpj, next.UltNSU, EnumXmlType.NFe);
            Assert.Equal(137, none.CStat);
            Assert.Empty(none.LisDocs);
        }

        [Fact]
        public void CteDistributionGivesTheFullCTeToTheCnpjItNames()
        {
            const string cnpj = "44555666000177";
            var centre = new DownloadCentre();
            centre.Certificates[cnpj] = sefaz.Certificate(cnpj);
            string key = sefaz.AddCTe(Emitter, cnpj, 7);

            // The CT-e comes back whole, in the procCTe schema rather than as a summary, to the
            // CNPJ written in it as the remitter.
            var doc = Consult(centre, cnpj, "0", EnumXmlType.CTe).LisDocs.Single();
            Assert.Equal("procCTe_v3.00.xsd", doc.Schema);
            Assert.Contains("Id=\"CTe" + key + "\"", doc.Xml);
        }

        [Fact]
        public void RecheckAsksForTheOneNsuAgain()
        {
            const string cnpj = "33444555000166";
            var centre = new DownloadCentre();
            centre.Certificates[cnpj] = sefaz.Certificate(cnpj);
            sefaz.AddNFe(Emitter, cnpj, 21);
            string second = sefaz.AddNFe(Emitter, cnpj, 22);

            // With rechecking, NSU 2 is fetched again instead of the ones after it, so the second
            // document comes back.
            var doc = Consult(centre, cnpj, "000000000000002", EnumXmlType.NFe, rechecking: true).LisDocs.Single();
            Assert.Equal("000000000000002", doc.NSU);
            Assert.Contains(second, doc.Xml);
        }

        [Fact]
        public void CienciaIsSignedAndAnswered135ThenTheFullNFeDownloadsAndARepeatIsRejected()
        {
            const string cnpj = "22333444000155";
            var centre = new DownloadCentre();
            centre.Certificates[cnpj] = sefaz.Certificate(cnpj);
            string key = sefaz.AddNFe(Emitter, cnpj, 10);
            var fazenda = new FazendaNFeService();

            // Until the recipient manifests, SEFAZ keeps the full NF-e back; the key stays pending.
            var pending = Assert.Throws<Exception>(() => fazenda.DownloadNFeKey(key, centre.Certificates[cnpj], "senha", "session", cnpj, null, centre, out _, out _, out _, string.Empty));
            // The message starts with the status code followed by " - ".
            Assert.StartsWith("640 - ", pending.Message);

            var manifestation = new ManifestationServiceV2(centre, centre);
            // Event type 210210 on the key, with the recipient's CNPJ as creator.
            var ciencia = new List<ManifestationObj> { new ManifestationObj { xmlKey = key, CnpjCpfCreator = cnpj, tpEvento = 210210 } };
            // One call signs the request, records one manifestation, uploads an event that holds
            // nProt, and advances the lot id by one.
            var result = manifestation.ManifestateNFes(ciencia).Single();
            Assert.True(result.success, result.returnMessage);
            Assert.Equal(135, result.cStatCodReturn);
            Assert.Contains("<Signature", centre.Requests.Single());
            Assert.Equal(key, centre.Manifestations.Single().xmlKey);
            Assert.Contains("<nProt>", centre.Events.Single());
            Assert.Equal(21000000001, centre.ManifestationLotId);

            // After the manifestation, the same download call returns the full nfeProc, with
            // keyMod equal to the key and cancelled false.
            string xml = fazenda.DownloadNFeKey(key, centre.Certificates[cnpj], "senha", "session", cnpj, null, centre, out _, out bool cancelled, out string keyMod, string.Empty);
            Assert.StartsWith("<nfeProc", xml);
            Assert.Equal(key, keyMod);
            Assert.False(cancelled);

            // Sending the same event again fails with status 573 and adds no second manifestation
            // record.
            var repeated = manifestation.ManifestateNFes(ciencia).Single();
            Assert.False(repeated.success);
            Assert.Equal(573, repeated.cStatCodReturn);
            Assert.Single(centre.Manifestations);
        }
    }
}
