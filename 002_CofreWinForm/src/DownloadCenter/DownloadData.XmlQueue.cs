using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using XmlLib.Manifestation;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// The members of the download queues that take or give the queue's own types (DownloadXml,
    /// XmlKeyCertificate, ManifestationObj).
    /// </summary>
    public partial class DownloadData
    {
        /// <summary>
        /// Inserts the document into the NF-e/CT-e queue, or replaces the stored row when update
        /// is set (keeping its certificate and manifestation state when the document has none);
        /// without update a key already queued is left as it is.
        /// </summary>
        public static void AddXml(DownloadXml xml, bool update) => AddXml(XmlTableName, xml, update);

        public static void AddXmlNfce(DownloadXml xml, bool update) => AddXml(XmlNfceTableName, xml, update);

        public static void AddXmlSat(DownloadXml xml, bool update) => AddXml(XmlSatTableName, xml, update);

        private static void AddXml(string table, DownloadXml xml, bool update)
        {
            Execute($@"INSERT OR {(update ? "REPLACE" : "IGNORE")} INTO {table} (XmlKey, CertificateID, RzEmit, RzDest, NumNFe, SerieNFe, ValorNFe,
                SituacaoNFe, DateEmissaoNFe, CNPJEmit, CNPJDest, CNPJCPFTrans, IEemit, IEdest, UFemit, UFdest, CertCnpj, DateOfAdd,
                DateOfDownload, IsProcessingManifest, ManifestationDone, CertA3AndOutCert) VALUES (@key, IFNULL(NULLIF(@cert, 0), IFNULL((SELECT CertificateID FROM {table} WHERE XmlKey = @key), 0)), @rzEmit, @rzDest, @num,
                @serie, @valor, @situacao, @emissao, @cnpjEmit, @cnpjDest, @trans, @ieEmit, @ieDest, @ufEmit, @ufDest, @certCnpj,
                @add, @download, IFNULL(@processing, (SELECT IsProcessingManifest FROM {table} WHERE XmlKey = @key)),
                IFNULL(@done, (SELECT ManifestationDone FROM {table} WHERE XmlKey = @key)), @a3)",
                "@key", xml.XmlKey, "@cert", xml.CertificateID ?? 0, "@rzEmit", xml.RzEmit, "@rzDest", xml.RzDest, "@num", xml.NumNFe,
                "@serie", xml.SerieNFe, "@valor", xml.ValorNFe, "@situacao", xml.SituacaoNFe, "@emissao", xml.DateEmissaoNFe,
                "@cnpjEmit", xml.CNPJEmit, "@cnpjDest", xml.CNPJDest, "@trans", xml.CNPJCPFTrans, "@ieEmit", xml.IEemit, "@ieDest", xml.IEdest,
                "@ufEmit", xml.UFemit, "@ufDest", xml.UFdest, "@certCnpj", xml.CertCnpj,
                "@add", xml.DateOfAdd == DateTime.MinValue ? DateTime.Now : xml.DateOfAdd, "@download", xml.DateOfDownload,
                "@processing", xml.IsProcessingManifest, "@done", xml.ManifestationDone, "@a3", xml.CertA3AndOutCert);
        }

        /// <summary>
        /// NFC-e keys waiting for download, oldest first.
        /// </summary>
        internal static List<XmlKeyCertificate> ListingFilesNfceToDownload(int limit)
        {
            return Table($"SELECT XmlKey, CertCnpj, CertificateID, CertA3AndOutCert FROM {XmlNfceTableName} WHERE DateOfDownload IS NULL ORDER BY DateOfAdd LIMIT @limit", "@limit", limit)
                .Rows.Cast<DataRow>().Select(row => new XmlKeyCertificate
                {
                    XmlKey = row["XmlKey"].ToString(),
                    CertCnpj = row["CertCnpj"].ToString(),
                    CertificateId = row["CertificateID"] == DBNull.Value ? 0 : Convert.ToInt32(row["CertificateID"]),
                    isA3OutCert = row["CertA3AndOutCert"] == DBNull.Value ? (bool?)null : Convert.ToBoolean(row["CertA3AndOutCert"])
                }).ToList();
        }

        /// <summary>
        /// The manifestation stored for the key, or null; withDetail adds the message SEFAZ
        /// returned.
        /// </summary>
        public static ManifestationObj GetManifestationInfo(string xmlKey, bool withDetail)
        {
            return Table($"SELECT * FROM {ManifestationTableName} WHERE XmlKey = @key", "@key", xmlKey).Rows.Cast<DataRow>()
                .Select(row => new ManifestationObj
                {
                    xmlKey = xmlKey,
                    tpEvento = Convert.ToInt32(row["TpEvento"]),
                    justification = row["Justification"].ToString(),
                    returnMessage = withDetail ? row["ReturnMessage"].ToString() : string.Empty
                }).FirstOrDefault();
        }
    }
}
