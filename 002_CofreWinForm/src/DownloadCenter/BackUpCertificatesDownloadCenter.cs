using CofreWinForm.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// Backup of the registered certificates: a zip holding one JSON list of the certificates,
    /// their passwords encrypted. The automatic backup writes one file a day into BkpPath.
    /// </summary>
    public static class BackUpCertificatesDownloadCenter
    {
        private const string EntryName = "certificados.json";

        internal static string BkpPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\NF-e IXVETEC\\Backup";

        public static void BkpCertificates()
        {
            try
            {
                if (!Directory.Exists(BkpPath))
                    Directory.CreateDirectory(BkpPath);
                ExportCertificates(BkpPath + "\\Certificados_" + DateTime.Now.ToString("yyyyMMdd") + ".bkp");
            }
            catch (Exception ex)
            {
                Logging.LogCertificates.InsertLogAutoManifestation("Backup automático dos certificados: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes every registered certificate into the file; returns how many.
        /// </summary>
        public static int ExportCertificates(string fileName)
        {
            var certificates = Certificate.ListAllCertificatesData;
            certificates.ForEach(i => i.Password = Encryption.Encrypt(i.Password));

            using (var file = File.Create(fileName))
            using (var zip = new ZipArchive(file, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry(EntryName).Open()))
                writer.Write(JsonConvert.SerializeObject(certificates));

            return certificates.Count;
        }

        /// <summary>
        /// Registers the certificates of a backup file whose CNPJ is not registered yet; returns
        /// how many were added.
        /// </summary>
        public static int ImportCertificates(string fileName)
        {
            List<Certificate> certificates;
            using (var file = File.OpenRead(fileName))
            using (var zip = new ZipArchive(file, ZipArchiveMode.Read))
            using (var reader = new StreamReader(zip.GetEntry(EntryName).Open()))
                certificates = JsonConvert.DeserializeObject<List<Certificate>>(reader.ReadToEnd());

            var registered = Certificate.ListAllCertificatesData.Select(i => i.CNPJ).ToList();
            var added = 0;
            foreach (var certificate in certificates.Where(i => !registered.Contains(i.CNPJ)))
            {
                certificate.Password = Encryption.Decrypt(certificate.Password);
                DownloadData.InsertCertificate(certificate);
                added++;
            }

            return added;
        }
    }
}
