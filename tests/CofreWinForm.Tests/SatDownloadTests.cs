using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CofreWinForm.DownloadCenter;
using CofreWinForm.DownloadCenter.Forms;
using CofreWinForm.DownloadCenter.Helper.Sat_Services;
using Xunit;
using static CofreWinForm.Tests.CofreEnvironment;

namespace CofreWinForm.Tests
{
    /// <summary>
    /// The SAT loops (DownloadXmlSatTask) against the SAT portal stand-in, driven in headless
    /// chromium: the portal serves the CF-e written here per company and equipment.
    /// </summary>
    [Collection("Portals")]
    public class SatDownloadTests
    {
        private const string OtherCnpj = "11222333000181";
        private readonly string portal;

        public SatDownloadTests()
        {
            PortalStandIns.Prepare();
            SigningIn();
            new DownloadData().CreateDBTables();
            // Removes every certificate so that only the ones a test adds are looped over; the
            // Single check in the first test relies on this.
            DownloadData.ListingAllCertificates().ForEach(i => DownloadData.RemoveCertificate(i.CertificateID));
            portal = Path.Combine(PortalStandIns.Data, "sat");
            // Portal data left by an earlier test would be served again, so the whole sat folder
            // is deleted.
            if (Directory.Exists(portal))
                Directory.Delete(portal, true);
            // A new folder per test keeps SavedKeys from seeing files written by earlier tests.
            ConfigDownCenter.DirSat = Folder("sat-" + Guid.NewGuid().ToString("N"));
            ConfigDownCenter.DownloadXmlsActive = true;
            ConfigDownCenter.IgnoreAlreadyDownloadedXmlKeys = true;
            // The recheck test expects a CF-e 10 days back to be found and one 20 days back not to
            // be, which fits this 15-day window.
            ConfigDownCenter.DaysToGetSat = "15 dias";
        }

        /// <summary>
        /// Adds the certificate built for the CNPJ, ticks SAT in its settings and drops any
        /// equipment recorded before, so the viewer rows come only from the download under test.
        /// </summary>
        private static void AddingSatCertificate(string cnpj)
        {
            Assert.True(Certificate.AddCertificateFromFile(DownloadCenterTests.MakePfx(cnpj), DownloadCenterTests.CertificatePassword, false, out var message), message);
            DownloadCenterTests.SettingCertificate(cnpj, settings => Field<CheckBox>(settings, "cbxSat").Checked = true);
            DownloadData.RemoveAllEquipamentSat(cnpj);
        }

        /// <summary>
        /// A CF-e of the equipment on the portal; returns its key.
        /// </summary>
        private string PortalCfe(string cnpj, string serie, int number, DateTime emission)
        {
            // With a 14-digit CNPJ and a 9-digit serie the key is 2+4+14+2+9+6+7 = 44 characters,
            // the length SavedKeys cuts out; for example, number 11 is written as 000011.
            var key = $"35{emission:yyMM}{cnpj}59{serie}{number:000000}1234560";
            var folder = Directory.CreateDirectory(Path.Combine(portal, cnpj, serie)).FullName;
            File.WriteAllText(Path.Combine(folder, key + ".xml"), $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><CFe><infCFe Id=\"CFe{key}\" versao=\"0.07\">"
                + $"<ide><cUF>35</cUF><mod>59</mod><nserieSAT>{serie}</nserieSAT><nCFe>{number:000000}</nCFe><dEmi>{emission:yyyyMMdd}</dEmi><hEmi>{emission:HHmmss}</hEmi></ide>"
                + $"<emit><CNPJ>{cnpj}</CNPJ><xNome>Mercado Teste Ltda</xNome><IE>111111111111</IE></emit><dest><CPF>12345678909</CPF></dest>"
                + "<det nItem=\"1\"><prod><cProd>1</cProd><xProd>Cafe</xProd><vProd>12.34</vProd></prod></det>"
                + "<total><ICMSTot><vProd>12.34</vProd></ICMSTot><vCFe>12.34</vCFe></total></infCFe></CFe>");
            return key;
        }

        /// <summary>
        /// The keys of the CF-e files saved in the SAT folder.
        /// </summary>
        private static string[] SavedKeys()
        {
            // Reads each saved file and takes the 44 characters after the 7-character Id="CFe
            // marker. The result is sorted so it compares with the sorted expected keys whatever
            // the file names or order.
            return Directory.GetFiles(ConfigDownCenter.DirSat, "*.xml", SearchOption.AllDirectories)
                .Select(f => File.ReadAllText(f)).Select(x => x.Substring(x.IndexOf("Id=\"CFe") + 7, 44)).OrderBy(k => k).ToArray();
        }

        [Fact]
        public void SatLoopDownloadsTheCfeOfTheCompanysEquipmentsAndRecordsEachEquipment()
        {
            AddingSatCertificate(Cnpj);
            var keys = new[]
            {
                PortalCfe(Cnpj, "900000001", 11, DateTime.Now.AddDays(-3)),
                PortalCfe(Cnpj, "900000001", 12, DateTime.Now.AddDays(-1)),
                PortalCfe(Cnpj, "900000002", 21, DateTime.Now.AddDays(-2))
            }.OrderBy(k => k).ToArray();
            // Taken before the download, so every time stamp the loop writes must be at or after
            // it.
            var start = DateTime.Now;

            DownloadXmlSatTask.DownloadSatV2();

            Assert.Equal(keys, SavedKeys());
            Assert.All(keys, key => Assert.True(DownloadData.XmlExistsOnBaseSat(key)));
            // Single also proves the constructor's cleanup left no other certificate.
            Assert.True(DownloadData.ListingAllCertificates().Single().LastVerificationSat >= start);

            // The viewer is created and shown on the UI thread, read through Reading, and closed
            // before any assertion, so a failed check leaves no form open.
            var viewer = OnUiThread(() =>
            {
                var form = new ViewerEquipamentSat(Cnpj);
                form.Show();
                return form;
            });
            // Cell 1 holds the serie and cell 5 the last consult time; each of the two series
            // written above must appear once.
            var rows = DownloadCenterTests.Reading(viewer, () => Field<DataGridView>(viewer, "dataGridListDetailsEquip").Rows.Cast<DataGridViewRow>()
                .Select(r => new { Serie = (string)r.Cells[1].Value, LastConsult = (DateTime?)r.Cells[5].Value }).ToList());
            var status = DownloadCenterTests.Reading(viewer, () => Field<Label>(viewer, "lblStatus").Text);
            DownloadCenterTests.Closing(viewer);

            Assert.Equal(new[] { "900000001", "900000002" }, rows.Select(r => r.Serie).OrderBy(s => s));
            Assert.All(rows, r => Assert.True(r.LastConsult >= start));
            Assert.Equal("Status : Última consulta realizada com Sucesso", status);
        }

        [Fact]
        public void RecheckGoesBackOverTheConfiguredDaysAndSkipsKeysAlreadyDownloaded()
        {
            AddingSatCertificate(Cnpj);
            var first = PortalCfe(Cnpj, "900000001", 31, DateTime.Now.AddDays(-1));
            DownloadXmlSatTask.DownloadSatV2();
            Assert.Equal(new[] { first }, SavedKeys());
            // Deleting the saved files leaves only the database record of the first key. Its
            // absence after the recheck therefore shows that skipping goes by that record, not by
            // the files on disk.
            foreach (var file in Directory.GetFiles(ConfigDownCenter.DirSat, "*.xml", SearchOption.AllDirectories))
                File.Delete(file);

            // Lots the portal received late, after the equipment's last consult.
            var late = PortalCfe(Cnpj, "900000001", 32, DateTime.Now.AddDays(-10));
            // Twenty days back lies outside the configured window and must not be fetched.
            PortalCfe(Cnpj, "900000001", 33, DateTime.Now.AddDays(-20));
            var lastRecheck = string.Empty;
            // Stores the company's last recheck date, three days back, under the CNPJ-prefixed
            // setting name.
            ConfigDownCenter.SettingValue(Cnpj + ".SatLastRecheking", DateTime.Now.AddDays(-3).ToShortDateString(), ref lastRecheck);

            DownloadXmlSatTask.RecheckingDownloadSatV2();

            Assert.Equal(new[] { late }, SavedKeys());
            Assert.True(DownloadData.XmlExistsOnBaseSat(late));
        }

        [Fact]
        public void PortalErrorReturnIsLoggedAndTheLoopGoesOnWithTheNextCertificate()
        {
            AddingSatCertificate(OtherCnpj);
            AddingSatCertificate(Cnpj);
            PortalCfe(OtherCnpj, PortalStandIns.ErrorSerie, 41, DateTime.Now.AddDays(-1));
            var key = PortalCfe(Cnpj, "900000001", 42, DateTime.Now.AddDays(-1));

            DownloadXmlSatTask.DownloadSatV2();

            // The expected log sits in the SAT log folder under the app data path, named by the
            // day before today and the failing CNPJ.
            var log = Path.Combine(AutomaticCleanInAppData.AppDataPath, "Data", "Log", "SAT", $"logSat - {DateTime.Now.AddDays(-1):yyyyMMdd} - {OtherCnpj} .dat");
            Assert.True(File.Exists(log), log);
            Assert.Contains("<cStat>999</cStat>", File.ReadAllText(log));
            // The second company's CF-e is still saved after the first company's error, and
            // nothing of the failing company is.
            Assert.Equal(new[] { key }, SavedKeys());
        }
    }
}
