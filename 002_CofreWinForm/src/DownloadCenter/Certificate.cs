using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// A certificate registered in the download centre. Password is the plain password; the
    /// database keeps it encrypted.
    /// </summary>
    public class Certificate
    {
        public int CertificateID { get; set; }
        public string CNPJ { get; set; }
        public string CertName { get; set; }
        public byte[] BinaryText { get; set; }
        public string Password { get; set; }
        public DateTime ExpirationDate { get; set; }
        public bool? IsProcuration { get; set; }
        public bool ExcludeFromSameCNPJBase { get; set; }
        public DateTime LastVerification { get; set; }
        public DateTime LastVerificationNfse { get; set; }
        public DateTime LastVerificationSat { get; set; }
        public DateTime? LastDownloadNFe { get; set; }
        public string MunincipioName { get; set; }
        public int MunincipioId { get; set; }
        public string InscMuninincipal { get; set; }

        #region Lists

        /// <summary>
        /// Read anew from the database on every access, so callers may add to the list they get.
        /// </summary>
        public static List<Certificate> ListAllCertificatesData => DownloadData.ListingAllCertificates();

        /// <summary>
        /// The certificate table as stored: CertificateID, CNPJ, CertName, … in that order.
        /// </summary>
        public static DataTable ListAllCertificates() => DownloadData.ListingAllCertificatesTable();

        /// <summary>
        /// The A3 certificate chosen in this session (a token in the Windows store); null while
        /// none is chosen.
        /// </summary>
        public static Certificate CertificateA3 { get; set; }

        /// <summary>
        /// An A3 certificate kept only for consults, never for downloads.
        /// </summary>
        public static Certificate CertificateA3ConsultOnly { get; set; }

        public static int CertIdA3 => CertificateA3?.CertificateID ?? -1;

        public static List<Certificate> ListAllCertificatesDataWithA3Consult()
        {
            var list = ListAllCertificatesData;
            if (CertificateA3ConsultOnly != null)
                list.Add(CertificateA3ConsultOnly);
            return list;
        }

        #endregion

        /// <summary>
        /// Reads a .pfx/.p12 file with its password and registers it under the CNPJ (or CPF) of
        /// its subject. A wrong password, an expired certificate, a subject without CNPJ/CPF or a
        /// CNPJ already registered is refused with the message to show.
        /// </summary>
        public static bool AddCertificateFromFile(string fileName, string password, bool isProcuration, out string message)
        {
            if (string.IsNullOrEmpty(password))
            {
                message = MessageCenter.MessagePasswordRquired;
                return false;
            }

            if (Path.GetExtension(fileName).ToLower() == ".cer")
            {
                message = MessageCenter.MessageErrorTypeCertificateInvalid;
                return false;
            }

            var binary = File.ReadAllBytes(fileName);
            X509Certificate2 x509;
            try
            {
                x509 = new X509Certificate2(binary, password, X509KeyStorageFlags.Exportable);
            }
            catch (CryptographicException)
            {
                message = MessageCenter.MessageErrorReadCertificateV2;
                return false;
            }

            if (x509.NotAfter <= DateTime.Now)
            {
                message = string.Format(MessageCenter.MessageErrorCertificateExpired, x509.NotAfter.ToShortDateString());
                return false;
            }

            // e-CNPJ and e-CPF certificates end their common name with ":" and the number.
            var commonName = x509.GetNameInfo(X509NameType.SimpleName, false) ?? string.Empty;
            var match = Regex.Match(commonName, @":(\d{14}|\d{11})$");
            if (!match.Success)
            {
                message = MessageCenter.MessageErrorCertificateInvalid;
                return false;
            }

            var cnpj = match.Groups[1].Value;
            if (ListAllCertificatesData.Any(i => i.CNPJ == cnpj))
            {
                message = MessageCenter.MessageCnpjAddedInMachine;
                return false;
            }

            DownloadData.InsertCertificate(new Certificate
            {
                CNPJ = cnpj,
                CertName = commonName.Substring(0, match.Index),
                BinaryText = binary,
                Password = password,
                ExpirationDate = x509.NotAfter,
                IsProcuration = isProcuration
            });

            message = MessageCenter.MessageCertificateRegistredSuccess;
            return true;
        }
    }
}
