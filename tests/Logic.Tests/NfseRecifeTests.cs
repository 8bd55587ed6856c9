/*
 * Builds a client certificate with openssl, issues a municipal service invoice for a billing,
 * reads it back in three ways, and shows that issuing the same billing again is refused. Each
 * service call runs in its own request through LogicEnvironment.InNewRequest, while the same
 * service instance is reused across them. MakeCertificate must run before CreateNFSe, because the
 * service loads the pfx from CertificatesLocation.
 */
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Payment.NFSe;
using Logic.Users;
using Xunit;

namespace Logic.Tests
{
    public class NfseRecifeTests
    {
        /// <summary>The client certificate of the Recife service (IXVETEC.pfx in CertificatesLocation), made with openssl.</summary>
        private static void MakeCertificate()
        {
            // The key and certificate paths use Path.Combine, but the pfx path is joined by plain
            // concatenation, so this setting is expected to end with a path separator.
            var folder = ConfigurationManager.AppSettings["CertificatesLocation"];
            Directory.CreateDirectory(folder);
            var key = Path.Combine(folder, "ixvetec.key");
            var crt = Path.Combine(folder, "ixvetec.crt");
            // The two openssl commands run in order: the first makes a self-signed certificate and
            // an unencrypted key, and the second packs those two files into the pfx.
            foreach (var arguments in new[]
            {
                $"req -x509 -newkey rsa:2048 -nodes -keyout {key} -out {crt} -days 30 -subj /CN=IXVETEC",
                // Legacy PBE and MAC: Mono 6.8 cannot read OpenSSL 3's default PKCS#12.
                $"pkcs12 -export -in {crt} -inkey {key} -out {folder}IXVETEC.pfx -passout pass:CERTIFICATE_PASSWORD -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1"
            })
            {
                using (var openssl = Process.Start(new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardError = true }))
                {
                    // Reading stderr to the end before WaitForExit keeps openssl from blocking on
                    // a full pipe.
                    openssl.StandardError.ReadToEnd();
                    openssl.WaitForExit();
                    // Any non-zero exit fails the test before a broken pfx is used.
                    Assert.Equal(0, openssl.ExitCode);
                }
            }
        }

        [SkippableFact]
        public void NfseIsIssuedForABillingAndStoredAndARepeatedRpsIsRejected()
        {
            LogicEnvironment.Start();
            MakeCertificate();
            var customer = LogicEnvironment.NewCurrentCustomer("63000006000189");
            string status;
            IoC.Resolve<ICompanyService>().SaveAddress(customer.CompanyID, new Data.Address { ZipCode = "50030-230", Street1 = "Avenida Marquês de Olinda", Number = "100", Neighborhood = "Recife", City = "Recife", State = "PE" }, out status);
            var db = new CofreEntities();
            // The billing total 298.90 is the amount expected in ValorServicos below.
            var billing = db.Billings.Add(new Billing { CompanyID = customer.CompanyID, BillingTotal = 298.90m });
            db.SaveChanges();

            // The service instance is resolved in one request and then used in the later ones.
            var service = LogicEnvironment.InNewRequest(() => IoC.Resolve<INFSeService>());
            NFSe nfse = null;
            Assert.True(LogicEnvironment.InNewRequest(() => service.CreateNFSe(billing, out status, out nfse)));
            // The verification code is two groups of four uppercase hex digits joined by a hyphen.
            Assert.Matches("^[0-9A-F]{4}-[0-9A-F]{4}$", nfse.VerificationCode);
            Assert.Equal(nfse.NfseID, LogicEnvironment.InNewRequest(() => IoC.Resolve<INFSeService>().GetNFSeByBillId(billing.BillingID)).NfseID);
            // The lookup by number also works with the hyphen removed from the code.
            Assert.Equal(nfse.NfseID, LogicEnvironment.InNewRequest(() => IoC.Resolve<INFSeService>().GetNFSe(nfse.NumNfse.ToString(), nfse.VerificationCode.Replace("-", ""))).NfseID);
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // With true, the link points at the stored XML of the invoice.
                var stored = client.DownloadString(service.GetNFSeLink(nfse.NumNfse.ToString(), nfse.VerificationCode, true));
                Assert.Contains("<Cnpj>63000006000189</Cnpj>", stored);
                Assert.Contains("<ValorServicos>298.90</ValorServicos>", stored);
                Assert.Contains("<CodigoMunicipio>2611606</CodigoMunicipio>", stored);
            }

            // The same billing gives the same RPS number: the service refuses it and its messages come back.
            Assert.False(LogicEnvironment.InNewRequest(() => service.CreateNFSe(billing, out status, out nfse)));
            // Each returned message is joined as Cód, Mensagem and Correção and ends with "<br
            // />".
            Assert.Equal("Cód: E10Mensagem: RPS já informado.Correção: Envie um RPS com outro número.<br />", status);
            // A refused issue leaves the nfse output null.
            Assert.Null(nfse);
        }
    }
}
