/*
 * Tests the download centre's certificate consult and download queue from start to finish.
 * DownloadCentreJobs signs in and registers exactly one fresh certificate. It points the NF-e,
 * CT-e, event and API URLs at the local servers, resets folders and options, and writes authorised
 * NF-e and CT-e XML into the folder those servers serve. Each test starts the consult timer or
 * calls a queue method directly, then polls the SQLite database and the log files through WaitFor.
 * ConfigDownCenter settings, task timers and the database are static and shared, so the
 * constructor and Dispose put them back to known values around every test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Amazon.S3.Model;
using AWSHelper.S3;
using CofreWinForm.DownloadCenter;
using CofreWinForm.DownloadCenter.Logging;
using XmlLib;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// The download centre signed in, with a certificate of a CNPJ of its own (CertCnpj, new to
    /// SEFAZ), its folders under the test root, and SEFAZ played by the stand-ins (stubs/Servers)
    /// over their folder of documents; the consult and queue timers a test starts are stopped at
    /// its end.
    /// </summary>
    public abstract class DownloadCentreJobs : IDisposable
    {
        /// <summary>
        /// CNPJ of the emitter of every generated document; Other is a third party, so the
        /// certificate's company appears only through autXML, as CT-e sender or as recipient.
        /// </summary>
        internal const string Emitter = "98765432000198";
        internal const string Other = "11222333000181";
        /// <summary>
        /// Counter shared by every instance; Interlocked keeps it distinct even when instances are
        /// built on parallel threads.
        /// </summary>
        private static int certificates;
        /// <summary>
        /// Fourteen digits: the first instance gets "40000000000001", the second "40000000000002",
        /// so each test's certificate starts with no saved NSU.
        /// </summary>
        internal readonly string CertCnpj = "40000000" + Interlocked.Increment(ref certificates).ToString("D6");
        /// <summary>The stand-ins' SefazDocuments folder (by default "sefaz" in their StandInData).</summary>
        internal readonly string Documents = Folder(Path.Combine("standins", "sefaz"));
        internal readonly Certificate Cert;
        /// <summary>
        /// Every key made by Key is recorded here and its database rows are removed in Dispose.
        /// </summary>
        private readonly List<string> keys = new List<string>();

        protected DownloadCentreJobs()
        {
            Prepare();
            SigningIn();
            SetAppSetting("UrlNFeDistribuicaoDFe", Url + "NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx");
            SetAppSetting("UrlCTeDistribuicaoDFe", Url + "CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx");
            SetAppSetting("UrlRecepcaoEvento", Url + "RecepcaoEvento/RecepcaoEvento.asmx");
            SetAppSetting("UrlApi", Url + "api");
            // The tables must exist before the certificate listing below can be read or cleared.
            new DownloadData().CreateDBTables();
            // Removing every stored certificate first means the list holds only the one added
            // next, so Single() succeeds; it throws if any other remains.
            DownloadData.ListingAllCertificates().ForEach(i => DownloadData.RemoveCertificate(i.CertificateID));
            // The out message becomes the assertion's failure text when the .pfx is refused.
            Assert.True(Certificate.AddCertificateFromFile(DownloadCenterTests.MakePfx(CertCnpj), DownloadCenterTests.CertificatePassword, false, out var message), message);
            Cert = Certificate.ListAllCertificatesData.Single();

            // Each folder is created under the test root, and the organisation strings below build
            // subfolders inside it.
            ConfigDownCenter.DirNFeCert = Folder("NF-es");
            ConfigDownCenter.DirCTe = Folder("CT-es");
            ConfigDownCenter.DirNfCe = Folder("NFC-es");
            ConfigDownCenter.DirEvents = Folder("Eventos");
            ConfigDownCenter.ManifestationPath = Folder("Manifestacao");
            // Other tests change the organisation and options; these are the defaults.
            ConfigDownCenter.OrganizationNFe = ConfigDownCenter.OrganizationDanfe = "\\CNPJDest\\AnoEmissao\\MesEmissao";
            ConfigDownCenter.OrganizationCTe = ConfigDownCenter.OrganizationDacte = "\\CNPJTom\\AnoEmissao\\MesEmissao";
            ConfigDownCenter.OrganizationNFCe = ConfigDownCenter.OrganizationDanfeNfce = "\\CNPJEmit\\AnoEmissao\\MesEmissao";
            ConfigDownCenter.SaveXmlByNumNFe = ConfigDownCenter.SaveDirWithMonthName = ConfigDownCenter.PrefixDestinatarioInCnpj = false;
            ConfigDownCenter.UseSmtpSettings = ConfigDownCenter.GenerateDanfeAfterDownload = ConfigDownCenter.SaveXmlOnCloud = false;
            ConfigDownCenter.IntervalInMinutesOfConsultNFeCert = "0";
            ConfigDownCenter.ConsultNFesByCertActive = true;
            ConfigDownCenter.DownloadXmlsActive = true;
            CertificateConsultTask.IntervalOfConsultingCertificate = 300;
            DownloadXmlTask.IntervalOfDownloadXml = 300;
        }

        /// <summary>
        /// The timers are static, so a timer left running would keep consulting and downloading
        /// during the next test; a timer a test never started is null and is skipped.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var timer in new[] { CertificateConsultTask.timerConsultingCertificate, DownloadXmlTask.timerConsulting,
                DownloadXmlTask.timerProcessingTooLong, DownloadXmlTask.timerQueueManifestationExpired })
                timer?.Dispose();
            // Runs after the timers stop, so no pending run can write these keys back.
            keys.ForEach(DownloadData.RemoveXmlFromKey);
        }

        internal string Key(string cnpjEmit, int model, int number)
        {
            // Concatenates 4+2+14+2+3+9+1+8+1 = 44 characters; the number is zero-padded to nine
            // digits, so 101 becomes "000000101". It is recorded for cleanup even when a test only
            // puts it in a database row.
            var key = "4325" + "01" + cnpjEmit + model + "001" + number.ToString("D9") + "1" + "12345678" + "0";
            keys.Add(key);
            return key;
        }

        /// <summary>An authorised NF-e (model 55) or NFC-e (65) among SEFAZ's documents, with two items.</summary>
        internal string AddNFe(string cnpjDest, int number, string autXml = null, int model = 55)
        {
            // The file is named after the key; the emission and receipt times are now, so the year
            // and month folders match what Organised computes.
            var key = Key(Emitter, model, number);
            File.WriteAllText(Path.Combine(Documents, key + ".xml"),
                "<nfeProc versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><NFe><infNFe Id=\"NFe" + key + "\" versao=\"4.00\">" +
                "<ide><cUF>43</cUF><mod>" + model + "</mod><serie>1</serie><nNF>" + number + "</nNF><dhEmi>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</dhEmi><tpNF>1</tpNF></ide>" +
                "<emit><CNPJ>" + Emitter + "</CNPJ><xNome>Emitente Teste Ltda</xNome><enderEmit><UF>RS</UF></enderEmit><IE>0960000001</IE></emit>" +
                (cnpjDest == null ? string.Empty : "<dest><CNPJ>" + cnpjDest + "</CNPJ><xNome>Destinatario Teste SA</xNome></dest>") +
                (autXml == null ? string.Empty : "<autXML><CNPJ>" + autXml + "</CNPJ></autXML>") +
                "<det nItem=\"1\"><prod><cProd>A1</cProd><xProd>Parafuso</xProd><qCom>100</qCom><vUnCom>5.00</vUnCom><vProd>500.00</vProd></prod></det>" +
                "<det nItem=\"2\"><prod><cProd>B2</cProd><xProd>Porca</xProd><qCom>200</qCom><vUnCom>5.00</vUnCom><vProd>1000.00</vProd></prod></det>" +
                "<total><ICMSTot><vProd>1500.00</vProd><vICMS>180.00</vICMS><vNF>1500.00</vNF></ICMSTot></total></infNFe></NFe>" +
                "<protNFe versao=\"4.00\"><infProt><tpAmb>1</tpAmb><chNFe>" + key + "</chNFe><dhRecbto>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") +
                "</dhRecbto><nProt>143250000000001</nProt><digVal>abc=</digVal><cStat>100</cStat><xMotivo>Autorizado o uso da NF-e</xMotivo></infProt></protNFe></nfeProc>");
            return key;
        }

        /// <summary>An authorised CT-e among SEFAZ's documents, whose sender is also its taker.</summary>
        internal string AddCTe(string cnpjRem, int number)
        {
            // Model 57 with the certificate as rem; under the \CNPJTom organisation the CT-e is
            // filed under that CNPJ, as the first test checks.
            var key = Key(Emitter, 57, number);
            File.WriteAllText(Path.Combine(Documents, key + ".xml"),
                "<cteProc versao=\"3.00\" xmlns=\"http://www.portalfiscal.inf.br/cte\"><CTe><infCte Id=\"CTe" + key + "\" versao=\"3.00\">" +
                "<ide><cUF>43</cUF><mod>57</mod><serie>1</serie><nCT>" + number + "</nCT><dhEmi>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</dhEmi>" +
                "<toma3><toma>0</toma></toma3></ide><emit><CNPJ>" + Emitter + "</CNPJ><xNome>Transportadora Teste Ltda</xNome></emit>" +
                "<rem><CNPJ>" + cnpjRem + "</CNPJ><xNome>Remetente Teste</xNome></rem><dest><CNPJ>" + Other + "</CNPJ><xNome>Destinatario Teste</xNome></dest>" +
                "<vPrest><vTPrest>250.50</vTPrest></vPrest></infCte></CTe><protCTe versao=\"3.00\"><infProt><nProt>243250000000001</nProt><cStat>100</cStat></infProt></protCTe></cteProc>");
            return key;
        }

        internal static bool Downloaded(string key)
        {
            // Matches the XmlKey column as text against the downloaded listing read with an
            // argument of 1000.
            return DownloadData.ListingFilesDownloaded(1000).Rows.Cast<DataRow>().Any(r => r["XmlKey"].ToString() == key);
        }

        /// <summary>
        /// Same as Downloaded, but over the queue of XMLs still waiting for download.
        /// </summary>
        internal static bool Pending(string key)
        {
            return DownloadData.GetXmlPendingDownloadA1(1000).Rows.Cast<DataRow>().Any(r => r["XmlKey"].ToString() == key);
        }

        /// <summary>Where the organisation set above (\CNPJ\AnoEmissao\MesEmissao) puts a document of today.</summary>
        internal static string Organised(string folder, string cnpj, string key, string extension = ".xml")
        {
            // Month is not zero-padded, so a document of month 3 is expected in folder "3", not
            // "03". Both use DateTime.Now, so a check made just after midnight on a month or year
            // boundary can point to a different folder.
            return Path.Combine(folder, cnpj, DateTime.Now.Year.ToString(), DateTime.Now.Month.ToString(), key + extension);
        }

        internal static string Log(string fileName)
        {
            var file = Path.Combine(LogCertificates.LogPath, fileName);
            // Returns an empty string for a missing log, so a Contains check fails instead of
            // throwing.
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }
    }

    public class CertificateConsultTests : DownloadCentreJobs
    {
        [Fact]
        public void TimerSavesNewNFeAndCTeInTheirFoldersAndDatabaseAndTheNextConsultAsksFromTheSavedNsu()
        {
            // The NF-e goes to Other and reaches this certificate only through autXML; the CT-e
            // names it as sender.
            var nfe = AddNFe(Other, 101, autXml: CertCnpj);
            var cte = AddCTe(CertCnpj, 102);

            // The timer runs the consult repeatedly, so the test waits on results, not on one
            // call.
            CertificateConsultTask.InitiateConsultingCertificateTimer();
            WaitFor(() => Downloaded(nfe) && Downloaded(cte));

            Assert.True(File.Exists(Organised(ConfigDownCenter.DirNFeCert, Other, nfe)));
            Assert.True(File.Exists(Organised(ConfigDownCenter.DirCTe, CertCnpj, cte)));
            // The downloaded row carries the ID of the one certificate registered in the
            // constructor.
            Assert.Equal(Cert.CertificateID, Convert.ToInt32(DownloadData.ListingFilesDownloaded(1000).Rows.Cast<DataRow>().First(r => r["XmlKey"].ToString() == cte)["CertificateID"]));
            // With one document of each type, the saved last NSU for each is 1, padded to 15
            // digits.
            WaitFor(() => CertificateConsultTask.SelectCertLastNsu(Cert, EnumXmlType.NFe, false) == "000000000000001"
                && CertificateConsultTask.SelectCertLastNsu(Cert, EnumXmlType.CTe, false) == "000000000000001");

            // Added after the first consult, so it can only arrive through a later consult that
            // starts from the saved NSU.
            var next = AddNFe(Other, 103, autXml: CertCnpj);
            WaitFor(() => Downloaded(next));

            Assert.True(File.Exists(Organised(ConfigDownCenter.DirNFeCert, Other, next)));
            WaitFor(() => CertificateConsultTask.SelectCertLastNsu(Cert, EnumXmlType.NFe, false) == "000000000000002");
            // The later consult sent NSU 1 and got back one document with ultNSU 2, which is what
            // the NSU log line records.
            Assert.Contains($"| NFe | NSU 000000000000001 | cStat: 138 - Documento localizado. Docs: 1. ultNSU: 000000000000002", Log($"log - NSU - {CertCnpj}.txt"));
        }

        [Fact]
        public void SummaryIsManifestedByTheQueueAndTheFullNFeIsDownloadedAfter()
        {
            // Here the certificate is the recipient, so the NF-e must be manifested by the queue
            // before the full XML comes.
            var nfe = AddNFe(CertCnpj, 201);

            CertificateConsultTask.InitiateConsultingCertificateTimer();
            // Either state is accepted, because a fast timer tick may already have completed the
            // download.
            WaitFor(() => Pending(nfe) || Downloaded(nfe));
            // Starts the download queue, which sends the manifestation and then downloads.
            DownloadXmlTask.ConsultingNFesToDownload();
            WaitFor(() => Downloaded(nfe), 60);

            Assert.True(File.Exists(Organised(ConfigDownCenter.DirNFeCert, CertCnpj, nfe)));
            // The stored manifestation keeps the event type the queue sent.
            Assert.Equal(210210, DownloadData.GetManifestationInfo(nfe, false).tpEvento);
            Assert.Contains($"Sucesso Chave: {nfe} - CertCnpj: {CertCnpj} cStat: 135", Log("log - Manifestacao Automatica.txt"));
        }

        [Fact]
        public void RejectedManifestationIsLoggedWithItsCStatAndStaysPending()
        {
            // A key SEFAZ does not hold (cStat 217).
            var unknown = Key(Emitter, 55, 301);
            // Put straight into the queue, skipping the consult, for a key no served document has.
            DownloadXml.AddDownloadXml(new DownloadXml
            {
                XmlKey = unknown, CertificateID = Cert.CertificateID, CertCnpj = CertCnpj, CNPJDest = CertCnpj, CNPJEmit = Emitter,
                RzEmit = "Emitente Teste Ltda", NumNFe = "301", ValorNFe = "10.00", DateEmissaoNFe = DateTime.Now, DateOfAdd = DateTime.Now
            });

            DownloadXmlTask.ConsultingNFesToDownload();
            WaitFor(() => Log("log - Manifestacao Automatica.txt").Contains($"Erro Chave: {unknown} - CertCnpj: {CertCnpj} cStat: 217"));
            // Stopping the queue timer keeps later retries from changing the row while its state
            // is checked.
            DownloadXmlTask.timerConsulting.Dispose();

            WaitFor(() => Pending(unknown));
            // A rejected manifestation stores no manifestation info for the key.
            Assert.Null(DownloadData.GetManifestationInfo(unknown, false));
        }

        /// <summary>
        /// Marks a queued key as in processing, then backdates DateProcessing with a parameterised
        /// UPDATE, so a test can say how long processing has lasted.
        /// </summary>
        private static void Processing(string key, DateTime since)
        {
            DownloadData.SetManifestationState(key, true, false);
            using (var conn = new SQLiteConnection(string.Format(DownloadData.connStr, DownloadData.DataBaseFullName)))
            using (var command = new SQLiteCommand("UPDATE DownloadXml SET DateProcessing = @date WHERE XmlKey = @key", conn))
            {
                conn.Open();
                command.Parameters.AddWithValue("@date", since);
                command.Parameters.AddWithValue("@key", key);
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void StuckManifestationsAreResetAndExpiredOnesCleaned()
        {
            var stuck = Key(Emitter, 55, 401);
            var recent = Key(Emitter, 55, 402);
            var expired = Key(Emitter, 55, 403);
            foreach (var key in new[] { stuck, recent, expired })
            {
                DownloadXml.AddDownloadXml(new DownloadXml
                {
                    XmlKey = key, CertificateID = Cert.CertificateID, CertCnpj = CertCnpj, CNPJDest = CertCnpj, CNPJEmit = Emitter, NumNFe = "1",
                    DateEmissaoNFe = key == expired ? DateTime.Now.AddDays(-200) : DateTime.Now, DateOfAdd = DateTime.Now
                });
            }
            // Stuck has been processing for three hours and recent for one; only stuck must be
            // reset to pending.
            Processing(stuck, DateTime.Now.AddHours(-3));
            Processing(recent, DateTime.Now.AddHours(-1));

            // The intervals are set before the timers are started by the next two calls.
            DownloadXmlTask.IntervalOfProcessingTooLong = 300;
            DownloadXmlTask.IntervalOfQueueManifestationExpired = 300;
            DownloadXmlTask.QueueA1IsProcessingToLong();
            DownloadXmlTask.QueueManifestationExpired();
            // Waits for both jobs to act: the stuck key is pending again and the expired key is
            // gone from the base.
            WaitFor(() => Pending(stuck) && !DownloadData.XmlExistsOnBase(expired));

            Assert.False(Pending(recent));
            Assert.True(DownloadData.XmlExistsOnBase(recent));
            using (var conn = new SQLiteConnection(string.Format(DownloadData.connStr, DownloadData.DataBaseFullName)))
            using (var command = new SQLiteCommand("SELECT Message FROM Log WHERE XmlKey = @key", conn))
            {
                conn.Open();
                command.Parameters.AddWithValue("@key", expired);
                // The removal of the expired document is logged against its key with the
                // certificate's CNPJ.
                Assert.Equal($"Documento com data de emissão maior que 180 dias - Cnpj Cert. {CertCnpj}", command.ExecuteScalar());
            }
        }

        [Fact]
        public void WithSaveOnCloudTheDownloadedXmlIsUploaded()
        {
            // The setting is static, so it is reset in finally even if the test fails.
            ConfigDownCenter.SaveXmlOnCloud = true;
            try
            {
                var nfe = AddNFe(Other, 501, autXml: CertCnpj);

                CertificateConsultTask.InitiateConsultingCertificateTimer();
                WaitFor(() => Downloaded(nfe), 60);

                // Objects are listed under the signed-in company's Cnpj from the environment, not
                // under the certificate's CNPJ; any key ending in the NF-e's file name counts.
                var uploaded = S3.ListObjects(new ListObjectsRequest { BucketName = S3Client.BucketName, Prefix = "Cofre/XML/" + Cnpj + "/" }).S3Objects;
                Assert.Contains(uploaded, o => o.Key.EndsWith("/" + nfe + ".xml"));
            }
            finally
            {
                ConfigDownCenter.SaveXmlOnCloud = false;
            }
        }
    }
}
