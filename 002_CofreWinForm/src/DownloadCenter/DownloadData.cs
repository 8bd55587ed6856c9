/*
 * Keeps all of the download centre's state in one SQLite file under the user's roaming application
 * data folder. Every method goes through Execute, Scalar or Table. Each of these opens its own
 * connection, binds name/value parameter pairs, runs one statement and closes again, so no
 * connection or transaction is shared between calls. The tables must exist before any query; the
 * settings methods create them once through the TablesCreated Lazy. Readers turn rows into
 * Certificate, EquipamentoSat and MissingNsu objects, mapping NULL columns to null, false, zero or
 * DateTime.MinValue. Most writers use INSERT OR REPLACE on each table's primary key.
 */
using CofreWinForm.DownloadCenter.Helper;
using CofreWinForm.DownloadCenter.Helper.Sat_Services;
using CofreWinForm.Util;
using FazendaSchemas.Cfe;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using EnumTypeOfManifestation = XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation;
using EnumXmlType = XmlLib.EnumXmlType;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// The download centre's SQLite database: settings, certificates, the download queues of
    /// NF-e/CT-e, NFC-e and CF-e, manifestations, events, SAT equipment, NSUs to recheck, NFS-e
    /// providers, XML waiting to be saved and the log of keys not downloaded.
    /// </summary>
    public partial class DownloadData
    {
        #region FilePaths
        /// <summary>
        /// This field hides System.IO.Path inside the class, which is why the calls here spell out
        /// System.IO.Path.Combine. The folder is AppData\IXVETEC\Cofre\Data under the roaming
        /// profile.
        /// </summary>
        internal static string Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXVETEC", "Cofre", "Data");
        /// <summary>
        /// OpenConnection fills {0} with DataBaseFullName through string.Format.
        /// </summary>
        public static string connStr = "Data Source={0};";
        public static string DataBaseFullName = System.IO.Path.Combine(Path, "downloadcenter.db");
        public static string PrestadorNfseTableName = "PrestadorNfse";
        /// <summary>
        /// Table names are pasted into the SQL text, so they must stay plain identifiers. All
        /// values travel as parameters instead.
        /// </summary>
        private const string SettingTableName = "Setting";
        private const string CertificateTableName = "Certificate";
        private const string XmlTableName = "DownloadXml";
        private const string XmlNfceTableName = "DownloadXmlNfce";
        private const string XmlSatTableName = "DownloadXmlSat";
        private const string ManifestationTableName = "Manifestation";
        private const string EventTableName = "Event";
        private const string EquipamentSatTableName = "EquipamentSat";
        private const string MissingNsuTableName = "MissingNsu";
        private const string TempXmlSaverTableName = "TempXmlSaver";
        private const string LogTableName = "Log";
        private const string NfseSpTableName = "ConfigNfseSp";
        #endregion

        #region Database Methods

        /// <summary>
        /// Columns of the three download queues; readers address them by these names.
        /// </summary>
        private const string XmlColumns = @"XmlKey varchar(60) PRIMARY KEY, CertificateID INT, RzEmit varchar(255), RzDest varchar(255),
            NumNFe varchar(20), SerieNFe varchar(10), ValorNFe varchar(20), SituacaoNFe varchar(20), DateEmissaoNFe DATETIME,
            CNPJEmit varchar(14), CNPJDest varchar(14), CNPJCPFTrans varchar(14), IEemit varchar(20), IEdest varchar(20),
            UFemit varchar(2), UFdest varchar(2), CertCnpj varchar(14), DateOfAdd DATETIME, DateOfDownload DATETIME NULL,
            IsProcessingManifest BOOLEAN NULL, ManifestationDone BOOLEAN NULL, CertA3AndOutCert BOOLEAN NULL, DateProcessing DATETIME NULL";

        /// <summary>
        /// Creates the folder, then the database file, then each table with "if not exists", so it
        /// can run at every start. An existing table is never altered here, so changing a column
        /// list has no effect on a database created earlier.
        /// </summary>
        public void CreateDBTables()
        {
            if (!Directory.Exists(Path))
                Directory.CreateDirectory(Path);
            // Creates an empty file only when none exists, so existing data is kept.
            if (!File.Exists(DataBaseFullName))
                SQLiteConnection.CreateFile(DataBaseFullName);

            // One row per Key; InsertOrUpdateSetting relies on that primary key for its replace.
            Execute($"CREATE TABLE if not exists {SettingTableName} (Key varchar(255) PRIMARY KEY, Value TEXT)");
            // AUTOINCREMENT keeps IDs increasing and never hands out a deleted certificate's ID
            // again. CNPJ has no unique constraint.
            Execute($@"CREATE TABLE if not exists {CertificateTableName} (CertificateID INTEGER PRIMARY KEY AUTOINCREMENT, CNPJ varchar(14),
                CertName varchar(255), BinaryText BLOB, Password TEXT, ExpirationDate DATETIME, IsProcuration BOOLEAN NULL,
                ExcludeFromSameCNPJBase BOOLEAN, LastVerification DATETIME, LastVerificationNfse DATETIME, LastVerificationSat DATETIME,
                LastDownloadNFe DATETIME NULL, MunincipioName varchar(100), MunincipioId INT, InscMuninincipal varchar(20), DateOfAdd DATETIME)");
            // The three queues share XmlColumns, so one reader can handle a row from any of them.
            // XmlKey is unique within each table but not across tables.
            Execute($"CREATE TABLE if not exists {XmlTableName} ({XmlColumns})");
            Execute($"CREATE TABLE if not exists {XmlNfceTableName} ({XmlColumns})");
            Execute($"CREATE TABLE if not exists {XmlSatTableName} ({XmlColumns})");
            // One row per key, so a later manifestation of the same key replaces the earlier one.
            Execute($@"CREATE TABLE if not exists {ManifestationTableName} (XmlKey varchar(60) PRIMARY KEY, TpEvento INT,
                Justification varchar(255), ReturnMessage TEXT, DateOfAdd DATETIME)");
            // The composite key keeps one row per key and event type; storing the same type again
            // overwrites it.
            Execute($@"CREATE TABLE if not exists {EventTableName} (XmlKey varchar(60), ProtCode varchar(20), EventType INT,
                ProtDescription varchar(255), EventDate DATETIME, IsCanceled BOOLEAN, XmlSource TEXT, PRIMARY KEY (XmlKey, EventType))");
            // An equipment is identified by the certificate CNPJ together with its series number.
            Execute($@"CREATE TABLE if not exists {EquipamentSatTableName} (CertCnpj varchar(14), NumberSeries varchar(20), Situation varchar(50),
                DtLastCommunication DATETIME NULL, DtLastCommunicationUpdate DATETIME, DtLastVerification DATETIME NULL,
                IsProcessing BOOLEAN, DtCreated DATETIME, PRIMARY KEY (CertCnpj, NumberSeries))");
            // Id is the only key, so the same NSU can be recorded more than once.
            Execute($@"CREATE TABLE if not exists {MissingNsuTableName} (Id INTEGER PRIMARY KEY AUTOINCREMENT, Nsu varchar(15),
                CnpjCertificate varchar(14), XmlType INT, Tries INT, TryMessage TEXT, DtCreated DATETIME, DtLastTry DATETIME)");
            Execute($@"CREATE TABLE if not exists {TempXmlSaverTableName} (XmlKey varchar(60) PRIMARY KEY, FullPath varchar(500),
                XmlSource TEXT, Saved BOOLEAN, DateOfAdd DATETIME)");
            // No key: every log call adds a row.
            Execute($"CREATE TABLE if not exists {LogTableName} (Date DATETIME, XmlKey varchar(60), Message TEXT, LogType INT)");
            // No unique constraint on (CertificateCnpj, Cnpj).
            // InsertOrUpdatePrestadoresDirectilyOnTable keeps the pairs single by updating before
            // it inserts.
            Execute($@"CREATE TABLE if not exists {PrestadorNfseTableName} (Id INTEGER PRIMARY KEY AUTOINCREMENT, CertificateCnpj varchar(14),
                Cnpj varchar(14), Insc varchar(20))");
            Execute($@"CREATE TABLE if not exists {NfseSpTableName} (CnpjProcurator varchar(14) PRIMARY KEY, UserName varchar(100),
                Password TEXT, AutomaticProcessing BOOLEAN, AutomaticGuideProcessing BOOLEAN, PathToSave varchar(500),
                DayOfProcessing INT, IsLoginWithCertificate BOOLEAN, BinaryCert BLOB, ListClients BLOB)");
        }

        /// <summary>
        /// Drops the NFS-e SP tables of older versions (one per procurator and client); true when
        /// the drop ran.
        /// </summary>
        public static bool DropOldDataBase()
        {
            // Returns false instead of throwing if either drop fails. If the first drop succeeded,
            // that table stays dropped.
            try
            {
                Execute("DROP TABLE if exists NfseSpPortal");
                Execute("DROP TABLE if exists NfseSpPortalCustomer");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A new connection for every statement; the callers' using blocks close it.
        /// </summary>
        private static SQLiteConnection OpenConnection()
        {
            var conn = new SQLiteConnection(string.Format(connStr, DataBaseFullName));
            conn.Open();
            return conn;
        }

        /// <summary>
        /// A null value is bound as DBNull.Value, so C# null always reaches SQLite as NULL. An odd
        /// number of arguments makes parameters[i + 1] throw IndexOutOfRangeException.
        /// </summary>
        private static SQLiteCommand Command(SQLiteConnection conn, string sql, object[] parameters)
        {
            var command = new SQLiteCommand(sql, conn);
            // Parameters come in name/value pairs: "@key", value, "@other", value.
            for (var i = 0; i < parameters.Length; i += 2)
                command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
            return command;
        }

        /// <summary>
        /// Returns the number of rows changed. InsertOrUpdatePrestadoresDirectilyOnTable uses that
        /// count to decide whether to insert.
        /// </summary>
        private static int Execute(string sql, params object[] parameters)
        {
            using (var conn = OpenConnection())
            using (var command = Command(conn, sql, parameters))
                return command.ExecuteNonQuery();
        }

        /// <summary>
        /// ExecuteScalar returns null when there is no row and DBNull.Value when the first column
        /// is NULL. Callers must handle both cases.
        /// </summary>
        private static object Scalar(string sql, params object[] parameters)
        {
            using (var conn = OpenConnection())
            using (var command = Command(conn, sql, parameters))
                return command.ExecuteScalar();
        }

        private static DataTable Table(string sql, params object[] parameters)
        {
            using (var conn = OpenConnection())
            using (var command = Command(conn, sql, parameters))
            {
                var ds = new DataSet();
                new SQLiteDataAdapter(command).Fill(ds);
                // Fill always adds a first table, even when no rows match, so the result is an
                // empty DataTable rather than null.
                return ds.Tables[0];
            }
        }

        /// <summary>
        /// Both C# null and DBNull mean "no date". Any other value goes through Convert.ToDateTime.
        /// </summary>
        private static DateTime? NullableDate(object value) => value == null || value == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(value);

        /// <summary>
        /// A missing date becomes DateTime.MinValue, the earliest value a DateTime can hold.
        /// </summary>
        private static DateTime Date(object value) => NullableDate(value) ?? DateTime.MinValue;

        #endregion

        #region Settings

        /// <summary>
        /// Program.Main reads the settings (CreatingFolders) before it creates the tables, so the
        /// first use of the settings creates them.
        /// </summary>
        private static readonly Lazy<bool> TablesCreated = new Lazy<bool>(() =>
        {
            // Lazy<T> with no mode argument runs this factory once, even if several threads read a
            // setting at the same time. An exception thrown here is cached and rethrown on every
            // later access.
            new DownloadData().CreateDBTables();
            return true;
        });

        /// <summary>
        /// The stored text of a setting, or null when it was never stored.
        /// </summary>
        internal static string GetSettingValue(string key)
        {
            // Reading Value runs the table creation on the first call only.
            _ = TablesCreated.Value;
            var value = Scalar($"SELECT Value FROM {SettingTableName} WHERE Key = @key", "@key", key);
            // Returns null for a missing key or a stored NULL. InsertOrUpdateSetting writes "" for
            // null, so a key written with null comes back as "", not null.
            return value == null || value == DBNull.Value ? null : value.ToString();
        }

        internal static void InsertOrUpdateSetting(string key, string value)
        {
            _ = TablesCreated.Value;
            // Replaces the row with the same Key, so each setting keeps only its last value.
            Execute($"INSERT OR REPLACE INTO {SettingTableName} (Key, Value) VALUES (@key, @value)", "@key", key, "@value", value ?? string.Empty);
        }

        #endregion

        #region Certificates

        /// <summary>
        /// IsProcuration keeps NULL as null. ExcludeFromSameCNPJBase reads NULL as false, and
        /// MunincipioId reads NULL as 0. The three LastVerification dates read NULL as
        /// DateTime.MinValue, while LastDownloadNFe stays nullable.
        /// </summary>
        private static Certificate ReadCertificate(DataRow row)
        {
            return new Certificate
            {
                CertificateID = Convert.ToInt32(row["CertificateID"]),
                CNPJ = row["CNPJ"].ToString(),
                CertName = row["CertName"].ToString(),
                BinaryText = row["BinaryText"] as byte[],
                Password = Encryption.Decrypt(row["Password"].ToString()),
                ExpirationDate = Date(row["ExpirationDate"]),
                IsProcuration = row["IsProcuration"] == DBNull.Value ? (bool?)null : Convert.ToBoolean(row["IsProcuration"]),
                ExcludeFromSameCNPJBase = row["ExcludeFromSameCNPJBase"] != DBNull.Value && Convert.ToBoolean(row["ExcludeFromSameCNPJBase"]),
                LastVerification = Date(row["LastVerification"]),
                LastVerificationNfse = Date(row["LastVerificationNfse"]),
                LastVerificationSat = Date(row["LastVerificationSat"]),
                LastDownloadNFe = NullableDate(row["LastDownloadNFe"]),
                MunincipioName = row["MunincipioName"].ToString(),
                MunincipioId = row["MunincipioId"] == DBNull.Value ? 0 : Convert.ToInt32(row["MunincipioId"]),
                InscMuninincipal = row["InscMuninincipal"].ToString()
            };
        }

        internal static DataTable ListingAllCertificatesTable()
        {
            // Ordering by ID lists certificates in the order they were added.
            return Table($"SELECT * FROM {CertificateTableName} ORDER BY CertificateID");
        }

        public static List<Certificate> ListingAllCertificates()
        {
            return ListingAllCertificatesTable().Rows.Cast<DataRow>().Select(ReadCertificate).ToList();
        }

        /// <summary>
        /// Certificates still valid at the given moment.
        /// </summary>
        public static List<Certificate> ListingCertificatesForConsult(DateTime now)
        {
            // A strict comparison: a certificate whose ExpirationDate equals now is already
            // excluded.
            return Table($"SELECT * FROM {CertificateTableName} WHERE ExpirationDate > @now ORDER BY CertificateID", "@now", now)
                .Rows.Cast<DataRow>().Select(ReadCertificate).ToList();
        }

        /// <summary>
        /// The CertificateID registered for the CNPJ, or 0 when there is none.
        /// </summary>
        public static int GetCertificateCNPJByCnpj(string cnpj)
        {
            // Scalar returns null when no certificate has the CNPJ, and "?? 0" turns that into 0.
            // No ORDER BY is used, so if several rows share the CNPJ, the one SQLite returns first
            // is used.
            return Convert.ToInt32(Scalar($"SELECT CertificateID FROM {CertificateTableName} WHERE CNPJ = @cnpj", "@cnpj", cnpj) ?? 0);
        }

        public static int InsertCertificate(Certificate cert)
        {
            // DateOfAdd is always the moment of insertion, never a value taken from cert.
            Execute($@"INSERT INTO {CertificateTableName} (CNPJ, CertName, BinaryText, Password, ExpirationDate, IsProcuration,
                ExcludeFromSameCNPJBase, LastVerification, LastVerificationNfse, LastVerificationSat, LastDownloadNFe, MunincipioName,
                MunincipioId, InscMuninincipal, DateOfAdd) VALUES (@cnpj, @name, @binary, @password, @expiration, @procuration,
                @exclude, @lastVerification, @lastNfse, @lastSat, @lastDownload, @munName, @munId, @insc, @now)",
                "@cnpj", cert.CNPJ, "@name", cert.CertName, "@binary", cert.BinaryText, "@password", Encryption.Encrypt(cert.Password),
                "@expiration", cert.ExpirationDate, "@procuration", cert.IsProcuration, "@exclude", cert.ExcludeFromSameCNPJBase,
                "@lastVerification", cert.LastVerification, "@lastNfse", cert.LastVerificationNfse, "@lastSat", cert.LastVerificationSat,
                "@lastDownload", cert.LastDownloadNFe, "@munName", cert.MunincipioName, "@munId", cert.MunincipioId,
                "@insc", cert.InscMuninincipal, "@now", DateTime.Now);
            // The new ID is not taken from the insert itself. A second query looks it up by CNPJ.
            return GetCertificateCNPJByCnpj(cert.CNPJ);
        }

        public static void RemoveCertificate(int certificateId)
        {
            // Only the certificate row is deleted; queue rows that carry its CertificateID are
            // left as they are.
            Execute($"DELETE FROM {CertificateTableName} WHERE CertificateID = @id", "@id", certificateId);
        }

        /// <summary>
        /// Sets the last NFS-e verification of the certificate.
        /// </summary>
        public static void UpdateCertificate(int certificateId, DateTime? lastVerificationNfse)
        {
            // Passing null stores NULL, which ReadCertificate reads back as DateTime.MinValue.
            Execute($"UPDATE {CertificateTableName} SET LastVerificationNfse = @date WHERE CertificateID = @id", "@date", lastVerificationNfse, "@id", certificateId);
        }

        /// <summary>
        /// Sets the last SAT portal consult of the certificate; null makes it due at once.
        /// </summary>
        public static void UpdateCertificateSat(int certificateId, DateTime? lastVerificationSat)
        {
            // A null date is stored as NULL, which ReadCertificate turns into DateTime.MinValue.
            Execute($"UPDATE {CertificateTableName} SET LastVerificationSat = @date WHERE CertificateID = @id", "@date", lastVerificationSat, "@id", certificateId);
        }

        /// <summary>
        /// Sets the last NF-e/CT-e consult (by NSU) of the certificate.
        /// </summary>
        public static void UpdateCertificateVerification(int certificateId, DateTime lastVerification)
        {
            Execute($"UPDATE {CertificateTableName} SET LastVerification = @date WHERE CertificateID = @id", "@date", lastVerification, "@id", certificateId);
        }

        /// <summary>
        /// Sets the municipality (name and IBGE code) and the municipal registration the certificate's
        /// NFS-e are consulted with.
        /// </summary>
        public static void UpdateCertificateMunicipio(int certificateId, string municipioName, int municipioId, string inscMunicipal)
        {
            // All three municipal fields are overwritten together, including with null values.
            Execute($"UPDATE {CertificateTableName} SET MunincipioName = @name, MunincipioId = @munId, InscMuninincipal = @insc WHERE CertificateID = @id",
                "@name", municipioName, "@munId", municipioId, "@insc", inscMunicipal, "@id", certificateId);
        }

        #endregion

        #region Download queues

        public static bool XmlExistsOnBase(string xmlKey) => XmlExists(XmlTableName, xmlKey);

        public static bool XmlExistsOnBaseNfce(string xmlKey) => XmlExists(XmlNfceTableName, xmlKey);

        public static bool XmlExistsOnBaseSat(string xmlKey) => XmlExists(XmlSatTableName, xmlKey);

        private static bool XmlExists(string table, string xmlKey)
        {
            // SELECT 1 yields 1 for a match and no row otherwise, which Scalar reports as null.
            return Scalar($"SELECT 1 FROM {table} WHERE XmlKey = @key", "@key", xmlKey) != null;
        }

        public static void RemoveXmlFromKey(string xmlKey)
        {
            Execute($"DELETE FROM {XmlTableName} WHERE XmlKey = @key", "@key", xmlKey);
        }

        public static void RemoveXmlFromKeyNfce(string xmlKey)
        {
            Execute($"DELETE FROM {XmlNfceTableName} WHERE XmlKey = @key", "@key", xmlKey);
        }

        /// <summary>
        /// Marks a queued NF-e as being manifested (processing) and whether the manifestation is
        /// done; DateProcessing records when processing started.
        /// </summary>
        public static void SetManifestationState(string xmlKey, bool isProcessing, bool manifestationDone)
        {
            // When isProcessing is false, DateProcessing is cleared to NULL, so
            // GetManifestationIsProcessingTooLong no longer sees the key. The (object) cast lets
            // the conditional mix a DateTime with null.
            Execute($@"UPDATE {XmlTableName} SET IsProcessingManifest = @processing, ManifestationDone = @done,
                DateProcessing = @date WHERE XmlKey = @key", "@processing", isProcessing, "@done", manifestationDone,
                "@date", isProcessing ? (object)DateTime.Now : null, "@key", xmlKey);
        }

        /// <summary>
        /// NF-e of A1 certificates waiting for their manifestation: not downloaded, not being
        /// processed, not manifested yet; oldest first.
        /// </summary>
        public static DataTable GetXmlPendingDownloadA1(int limit)
        {
            // CertificateID > 0 leaves out rows with no certificate (0 or NULL). IFNULL treats
            // NULL flags as false, so new rows qualify. With limit 50 and 80 eligible rows, the 50
            // oldest come back.
            return Table($@"SELECT * FROM {XmlTableName} WHERE DateOfDownload IS NULL AND CertificateID > 0
                AND IFNULL(IsProcessingManifest, 0) = 0 AND IFNULL(ManifestationDone, 0) = 0 ORDER BY DateOfAdd LIMIT @limit", "@limit", limit);
        }

        /// <summary>
        /// Keys marked as processing for more than two hours.
        /// </summary>
        public static DataTable GetManifestationIsProcessingTooLong()
        {
            // Rows whose processing started before now minus two hours come back; for example, a
            // row that started at 09:00 appears once the clock passes 11:00. A NULL DateProcessing
            // never matches, because a comparison with NULL is not true.
            return Table($"SELECT XmlKey FROM {XmlTableName} WHERE IsProcessingManifest = 1 AND DateProcessing < @limit",
                "@limit", DateTime.Now.AddHours(-2));
        }

        /// <summary>
        /// Queued NF-e issued more than 180 days ago, which can no longer be manifested.
        /// </summary>
        public static DataTable ListNfeExpiredDateManifestation()
        {
            // Only rows not yet downloaded are listed. A row issued 181 days ago falls before the
            // limit and is listed; one issued 179 days ago is not. A NULL DateEmissaoNFe never
            // matches.
            return Table($"SELECT XmlKey, CNPJDest FROM {XmlTableName} WHERE DateOfDownload IS NULL AND DateEmissaoNFe < @limit",
                "@limit", DateTime.Now.AddDays(-180));
        }

        public static DataTable ListingFilesNotDownloaded(bool avulso, int limit, out int count, bool pendingManifestation = false)
        {
            // The filter is built only from fixed text chosen by the two flags, so no caller value
            // enters the SQL. When avulso is true, only rows without a certificate are taken;
            // otherwise only rows with a CertificateID above zero.
            var where = $"DateOfDownload IS NULL AND {(avulso ? "IFNULL(CertificateID, 0) = 0" : "CertificateID > 0")}"
                + (pendingManifestation ? " AND IFNULL(ManifestationDone, 0) = 0" : string.Empty);
            // count covers every matching row, while the table below is capped. With 250 pending
            // rows and limit 100, count is 250 and 100 rows come back, newest first.
            count = Convert.ToInt32(Scalar($"SELECT COUNT(*) FROM {XmlTableName} WHERE {where}"));
            return Table($"SELECT * FROM {XmlTableName} WHERE {where} ORDER BY DateOfAdd DESC LIMIT @limit", "@limit", limit);
        }

        public static DataTable ListingFilesNFCeNotDownloaded(int limit, out int count)
        {
            // The same total-versus-page split as ListingFilesNotDownloaded, without the
            // certificate filter.
            count = Convert.ToInt32(Scalar($"SELECT COUNT(*) FROM {XmlNfceTableName} WHERE DateOfDownload IS NULL"));
            return Table($"SELECT * FROM {XmlNfceTableName} WHERE DateOfDownload IS NULL ORDER BY DateOfAdd DESC LIMIT @limit", "@limit", limit);
        }

        /// <summary>
        /// Keys waiting for an A3 certificate, optionally only those of the A3 certificate's CNPJ.
        /// </summary>
        public static DataTable ListingFilesNotDownloadedA3(int limit, out int count, string currentA3Cnpj = null)
        {
            // The CNPJ condition is added only for a non-empty CNPJ; otherwise every row waiting
            // for an A3 certificate is counted and listed.
            var where = "DateOfDownload IS NULL AND CertA3AndOutCert = 1" + (string.IsNullOrEmpty(currentA3Cnpj) ? string.Empty : " AND CertCnpj = @cnpj");
            count = Convert.ToInt32(Scalar($"SELECT COUNT(*) FROM {XmlTableName} WHERE {where}", "@cnpj", currentA3Cnpj));
            return Table($"SELECT * FROM {XmlTableName} WHERE {where} ORDER BY DateOfAdd DESC LIMIT @limit", "@cnpj", currentA3Cnpj, "@limit", limit);
        }

        public static DataTable ListingFilesDownloaded(int limit)
        {
            // The most recently downloaded rows come first, at most limit of them.
            return Table($"SELECT * FROM {XmlTableName} WHERE DateOfDownload IS NOT NULL ORDER BY DateOfDownload DESC LIMIT @limit", "@limit", limit);
        }

        /// <summary>
        /// Downloaded documents by download and issue period; empty filters are ignored and
        /// typeList picks the queue ("NFCe", "SAT", anything else NF-e/CT-e).
        /// </summary>
        public static DataTable ListingFilesDownloaded(int limit, DateTime dateFrom, DateTime dateTo, DateTime dateFromEmi, DateTime dateToEmi,
            string cnpj, string cnpjemit, string xmlKey, string numNfe, string typeList)
        {
            // "NFCe" and "SAT" must match exactly, including case; any other text, null included,
            // selects the NF-e/CT-e queue.
            var table = typeList == "NFCe" ? XmlNfceTableName : typeList == "SAT" ? XmlSatTableName : XmlTableName;
            // Each end date is moved to midnight of the following day, so the whole last day is
            // included. A null or empty cnpj, cnpjemit, key or number disables that filter. The
            // cnpj filter matches either the recipient or the certificate's CNPJ.
            return Table($@"SELECT * FROM {table} WHERE DateOfDownload BETWEEN @from AND @to AND DateEmissaoNFe BETWEEN @fromEmi AND @toEmi
                AND (@cnpj = '' OR CNPJDest = @cnpj OR CertCnpj = @cnpj) AND (@cnpjEmit = '' OR CNPJEmit = @cnpjEmit)
                AND (@key = '' OR XmlKey = @key) AND (@num = '' OR NumNFe = @num) ORDER BY DateOfDownload DESC LIMIT @limit",
                "@from", dateFrom.Date, "@to", dateTo.Date.AddDays(1), "@fromEmi", dateFromEmi.Date, "@toEmi", dateToEmi.Date.AddDays(1),
                "@cnpj", cnpj ?? string.Empty, "@cnpjEmit", cnpjemit ?? string.Empty, "@key", xmlKey ?? string.Empty, "@num", numNfe ?? string.Empty,
                "@limit", limit);
        }

        /// <summary>
        /// Queued NF-e with the manifestation they received (TpEvento), added in the period.
        /// </summary>
        public static DataTable ListingFilesDownloadedManifestation(int limit, DateTime dateFrom, DateTime dateTo, string cnpjEmit, string cnpjDest,
            string numNFe, EnumTypeOfManifestation enumManifestation, bool pendingDownload = false)
        {
            // The LEFT JOIN keeps rows that have no manifestation; their TpEvento is NULL. A value
            // of 0 in enumManifestation returns all rows. Any other value keeps only rows whose
            // TpEvento equals it, which drops the unmanifested rows.
            return Table($@"SELECT x.*, m.TpEvento, m.ReturnMessage FROM {XmlTableName} x LEFT JOIN {ManifestationTableName} m ON m.XmlKey = x.XmlKey
                WHERE x.DateOfAdd BETWEEN @from AND @to AND (@cnpjEmit = '' OR x.CNPJEmit = @cnpjEmit) AND (@cnpjDest = '' OR x.CNPJDest = @cnpjDest)
                AND (@num = '' OR x.NumNFe = @num) AND (@tpEvento = 0 OR m.TpEvento = @tpEvento) AND (@pending = 0 OR x.DateOfDownload IS NULL)
                ORDER BY x.DateOfAdd DESC LIMIT @limit",
                "@from", dateFrom.Date, "@to", dateTo.Date.AddDays(1), "@cnpjEmit", cnpjEmit ?? string.Empty, "@cnpjDest", cnpjDest ?? string.Empty,
                "@num", numNFe ?? string.Empty, "@tpEvento", Convert.ToInt32(enumManifestation), "@pending", pendingDownload, "@limit", limit);
        }

        #endregion

        #region Manifestations and events

        public static void InsertOrUpdateManifestation(string xmlKey, int tpEvento, string justification, string returnMessage)
        {
            // Replacing on XmlKey keeps only the latest manifestation of each key, with DateOfAdd
            // reset to now.
            Execute($@"INSERT OR REPLACE INTO {ManifestationTableName} (XmlKey, TpEvento, Justification, ReturnMessage, DateOfAdd)
                VALUES (@key, @tpEvento, @justification, @message, @now)", "@key", xmlKey, "@tpEvento", tpEvento,
                "@justification", justification, "@message", returnMessage, "@now", DateTime.Now);
        }

        public static void InsertOrUpdateEvents(string xmlKey, string protCode, int eventType, string protDescription, DateTime eventDate, bool isCanceled, string xmlSource)
        {
            // Storing an event type already saved for the key overwrites its protocol, date,
            // cancel flag and XML.
            Execute($@"INSERT OR REPLACE INTO {EventTableName} (XmlKey, ProtCode, EventType, ProtDescription, EventDate, IsCanceled, XmlSource)
                VALUES (@key, @prot, @type, @description, @date, @canceled, @xml)", "@key", xmlKey, "@prot", protCode, "@type", eventType,
                "@description", protDescription, "@date", eventDate, "@canceled", isCanceled, "@xml", xmlSource);
        }

        /// <summary>
        /// Keeps an XML whose file could not be written, to be saved again later.
        /// </summary>
        public static void InsertOrUpdateTempXmlSaver(string xmlKey, string fullPath, string xmlSource, bool saved)
        {
            // Keyed by XmlKey, so saving a key again replaces its path and XML. Saved decides
            // whether ListingTempXmlSaver returns the row.
            Execute($@"INSERT OR REPLACE INTO {TempXmlSaverTableName} (XmlKey, FullPath, XmlSource, Saved, DateOfAdd)
                VALUES (@key, @path, @xml, @saved, @now)", "@key", xmlKey, "@path", fullPath, "@xml", xmlSource, "@saved", saved, "@now", DateTime.Now);
        }

        /// <summary>
        /// XML kept by InsertOrUpdateTempXmlSaver and not saved yet.
        /// </summary>
        public static DataTable ListingTempXmlSaver()
        {
            // Returns only rows whose Saved flag is false.
            return Table($"SELECT XmlKey, FullPath, XmlSource FROM {TempXmlSaverTableName} WHERE Saved = 0");
        }

        public void InsertLog(string xmlKey, string message, int logType)
        {
            // Each call adds a new row stamped with the current time; nothing is ever replaced.
            Execute($"INSERT INTO {LogTableName} (Date, XmlKey, Message, LogType) VALUES (@now, @key, @message, @type)",
                "@now", DateTime.Now, "@key", xmlKey, "@message", message, "@type", logType);
        }

        #endregion

        #region SAT equipment

        /// <summary>
        /// A NULL IsProcessing reads as false. The two last-communication and verification dates
        /// stay nullable, while the others fall back to DateTime.MinValue.
        /// </summary>
        private static IEquipamentSat ReadEquipament(DataRow row)
        {
            return new EquipamentoSat
            {
                CertCnpj = row["CertCnpj"].ToString(),
                NumberSeries = row["NumberSeries"].ToString(),
                Situation = row["Situation"].ToString(),
                DtLastCommunication = NullableDate(row["DtLastCommunication"]),
                DtLastCommunicationUpdate = Date(row["DtLastCommunicationUpdate"]),
                DtLastVerification = NullableDate(row["DtLastVerification"]),
                IsProcessing = row["IsProcessing"] != DBNull.Value && Convert.ToBoolean(row["IsProcessing"]),
                DtCreated = Date(row["DtCreated"])
            };
        }

        public static List<IEquipamentSat> ListingEquipamentsSat(string cnpj)
        {
            return Table($"SELECT * FROM {EquipamentSatTableName} WHERE CertCnpj = @cnpj ORDER BY NumberSeries", "@cnpj", cnpj)
                .Rows.Cast<DataRow>().Select(ReadEquipament).ToList();
        }

        public static IEquipamentSat GetEquipamentsSat(string cnpj, string numberSeries)
        {
            // Returns null when the CNPJ and series pair is not stored.
            return Table($"SELECT * FROM {EquipamentSatTableName} WHERE CertCnpj = @cnpj AND NumberSeries = @num", "@cnpj", cnpj, "@num", numberSeries)
                .Rows.Cast<DataRow>().Select(ReadEquipament).FirstOrDefault();
        }

        /// <summary>
        /// Stores the equipment as given; with onlyLastVerification only its last consult date
        /// and processing flag change.
        /// </summary>
        public static void InsertOrUpdateEquipamentSat(IEquipamentSat equipament, bool onlyLastVerification = false)
        {
            // Only the verification date and processing flag are written. If the pair has no row
            // yet, nothing is inserted and no error is raised.
            if (onlyLastVerification)
            {
                Execute($@"UPDATE {EquipamentSatTableName} SET DtLastVerification = @verification, IsProcessing = @processing
                    WHERE CertCnpj = @cnpj AND NumberSeries = @num", "@verification", equipament.DtLastVerification,
                    "@processing", equipament.IsProcessing, "@cnpj", equipament.CertCnpj, "@num", equipament.NumberSeries);
                return;
            }

            // The subquery reads the old DtCreated before the replace deletes the row, so an
            // existing equipment keeps its creation date. A new one gets now.
            Execute($@"INSERT OR REPLACE INTO {EquipamentSatTableName} (CertCnpj, NumberSeries, Situation, DtLastCommunication,
                DtLastCommunicationUpdate, DtLastVerification, IsProcessing, DtCreated) VALUES (@cnpj, @num, @situation, @communication,
                @communicationUpdate, @verification, @processing, IFNULL((SELECT DtCreated FROM {EquipamentSatTableName}
                WHERE CertCnpj = @cnpj AND NumberSeries = @num), @now))", "@cnpj", equipament.CertCnpj, "@num", equipament.NumberSeries,
                "@situation", equipament.Situation, "@communication", equipament.DtLastCommunication,
                "@communicationUpdate", equipament.DtLastCommunicationUpdate, "@verification", equipament.DtLastVerification,
                "@processing", equipament.IsProcessing, "@now", DateTime.Now);
        }

        public static void RemoveAllEquipamentSat(string cnpj)
        {
            // Removes every equipment of that CNPJ in a single statement.
            Execute($"DELETE FROM {EquipamentSatTableName} WHERE CertCnpj = @cnpj", "@cnpj", cnpj);
        }

        #endregion

        #region NSUs to recheck

        /// <summary>
        /// XmlType is cast from its stored integer. Tries and XmlType are read with
        /// Convert.ToInt32, which throws on a NULL column.
        /// </summary>
        private static MissingNsu ReadMissingNsu(DataRow row)
        {
            return new MissingNsu
            {
                Id = Convert.ToInt32(row["Id"]),
                Nsu = row["Nsu"].ToString(),
                CnpjCertificate = row["CnpjCertificate"].ToString(),
                XmlType = (EnumXmlType)Convert.ToInt32(row["XmlType"]),
                Tries = Convert.ToInt32(row["Tries"]),
                TryMessage = row["TryMessage"].ToString(),
                DtCreated = Date(row["DtCreated"]),
                DtLastTry = Date(row["DtLastTry"])
            };
        }

        /// <summary>
        /// NSUs with the given number of tries that were recorded since the given moment.
        /// </summary>
        public List<MissingNsu> ListingNsu(int tries, DateTime since)
        {
            // Tries must match exactly: ListingNsu(0, since) returns only NSUs never retried, and
            // ListingNsu(1, since) only those tried once. DtCreated >= since includes rows created
            // at exactly that moment.
            return Table($"SELECT * FROM {MissingNsuTableName} WHERE Tries = @tries AND DtCreated >= @since", "@tries", tries, "@since", since)
                .Rows.Cast<DataRow>().Select(ReadMissingNsu).ToList();
        }

        public MissingNsu GetMissingNsu(int id)
        {
            // Returns null when no row has the Id.
            return Table($"SELECT * FROM {MissingNsuTableName} WHERE Id = @id", "@id", id).Rows.Cast<DataRow>().Select(ReadMissingNsu).FirstOrDefault();
        }

        public void AddNsu(MissingNsu missingNsu)
        {
            // Always inserts a new row, even for an NSU already recorded.
            Execute($@"INSERT INTO {MissingNsuTableName} (Nsu, CnpjCertificate, XmlType, Tries, TryMessage, DtCreated, DtLastTry)
                VALUES (@nsu, @cnpj, @type, @tries, @message, @created, @lastTry)", "@nsu", missingNsu.Nsu, "@cnpj", missingNsu.CnpjCertificate,
                "@type", (int)missingNsu.XmlType, "@tries", missingNsu.Tries, "@message", missingNsu.TryMessage, "@created", missingNsu.DtCreated,
                "@lastTry", missingNsu.DtLastTry);
        }

        public void UpdateMissingNsu(MissingNsu missingNsu)
        {
            // Only the retry count, message and last-try time change; the NSU, CNPJ, type and
            // creation date stay as first added.
            Execute($"UPDATE {MissingNsuTableName} SET Tries = @tries, TryMessage = @message, DtLastTry = @lastTry WHERE Id = @id",
                "@tries", missingNsu.Tries, "@message", missingNsu.TryMessage, "@lastTry", missingNsu.DtLastTry, "@id", missingNsu.Id);
        }

        public void RemoveNsuById(int id)
        {
            Execute($"DELETE FROM {MissingNsuTableName} WHERE Id = @id", "@id", id);
        }

        #endregion

        #region NFS-e providers and the SP portal

        /// <summary>
        /// Adds the provider to the certificate, or updates its municipal registration.
        /// </summary>
        public bool InsertOrUpdatePrestadoresDirectilyOnTable(string certificateCnpj, string cnpjPrestador, string inscMunicipal, out string errorMessage)
        {
            // The update runs first. Only when it changes 0 rows is a new row inserted; if
            // duplicates already exist, all of them are updated. Both statements use separate
            // connections with no transaction. A database error is returned through errorMessage,
            // and the method returns false.
            errorMessage = string.Empty;
            try
            {
                if (Execute($"UPDATE {PrestadorNfseTableName} SET Insc = @insc WHERE CertificateCnpj = @cert AND Cnpj = @cnpj",
                        "@insc", inscMunicipal, "@cert", certificateCnpj, "@cnpj", cnpjPrestador) == 0)
                    Execute($"INSERT INTO {PrestadorNfseTableName} (CertificateCnpj, Cnpj, Insc) VALUES (@cert, @cnpj, @insc)",
                        "@cert", certificateCnpj, "@cnpj", cnpjPrestador, "@insc", inscMunicipal);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same as InsertOrUpdatePrestadoresDirectilyOnTable, for a certificate already
        /// registered.
        /// </summary>
        public bool InsertOrUpdatePrestadores(string certificateCnpj, string cnpjPrestador, string inscMunicipal, out string errorMessage)
        {
            // An unknown certificate CNPJ makes GetCertificateCNPJByCnpj return 0, so the provider
            // is refused before any write.
            if (GetCertificateCNPJByCnpj(certificateCnpj) == 0)
            {
                errorMessage = MessageCenter.MessageCertificateNotFound;
                return false;
            }

            return InsertOrUpdatePrestadoresDirectilyOnTable(certificateCnpj, cnpjPrestador, inscMunicipal, out errorMessage);
        }

        /// <summary>
        /// Removes the SP portal login with all its companies.
        /// </summary>
        public static void RemoveConfigByCnpj()
        {
            // There is no WHERE clause, so every row of ConfigNfseSp is deleted, whatever its
            // procurator.
            Execute($"DELETE FROM {NfseSpTableName}");
        }

        #endregion
    }
}
