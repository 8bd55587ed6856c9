/*
 * Reads and writes the São Paulo NFS-e portal logins kept in the ConfigNfseSp table, using
 * DownloadData's shared Table and Execute helpers. Passwords go through Encryption.Encrypt when
 * written and Encryption.Decrypt when read. The client list is stored as a binary-serialized blob
 * and turned back into a List<NfseSpPortalCustomer> on reading. Rows are keyed by CnpjProcurator,
 * so saving a procurator again replaces its row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using CofreWinForm.Util;
using NFSeBrasil.NfseSpPortal;
using NFSeBrasil.NfseSpPortal.Data;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// The São Paulo NFS-e portal logins (one per procurator) with their companies; ListClients
    /// is kept as the bytes of NfseHelper.ToByteArray (binary serialization).
    /// </summary>
    public partial class DownloadData
    {
        /// <summary>
        /// Every stored login, or only the procurator's when a CNPJ is given.
        /// </summary>
        public static List<IConfigNfseSpPortal> GetConfigAllOrByProcurator(string cnpjProcurator = "")
        {
            // The "@cnpj = ''" test makes the filter optional. Passing "" lists every login, and
            // passing a CNPJ lists only that procurator's row. A null argument becomes "" first,
            // so it also lists all.
            return Table($"SELECT * FROM {NfseSpTableName} WHERE @cnpj = '' OR CnpjProcurator = @cnpj", "@cnpj", cnpjProcurator ?? string.Empty)
                .Rows.Cast<DataRow>().Select(row => (IConfigNfseSpPortal)new ConfigNfseSpPortal
                {
                    // A NULL or zero-length ListClients blob gives an empty list instead of going
                    // to the deserializer. A NULL BinaryCert becomes null through the "as byte[]"
                    // cast.
                    CnpjProcurator = row["CnpjProcurator"].ToString(),
                    UserName = row["UserName"].ToString(),
                    Password = Encryption.Decrypt(row["Password"].ToString()),
                    AutomaticProcessing = Convert.ToBoolean(row["AutomaticProcessing"]),
                    AutomaticGuideProcessing = Convert.ToBoolean(row["AutomaticGuideProcessing"]),
                    PathToSave = row["PathToSave"].ToString(),
                    DayOfProcessing = Convert.ToInt32(row["DayOfProcessing"]),
                    IsLoginWithCertificate = Convert.ToBoolean(row["IsLoginWithCertificate"]),
                    BinaryCert = row["BinaryCert"] as byte[],
                    ListClients = row["ListClients"] is byte[] bytes && bytes.Length > 0
                        ? (List<NfseSpPortalCustomer>)new BinaryFormatter().Deserialize(new MemoryStream(bytes))
                        : new List<NfseSpPortalCustomer>()
                }).ToList();
        }

        /// <summary>
        /// Stores the login; a null listClients keeps the companies already stored for it.
        /// </summary>
        public static bool InsertOrUpdateConfigNfseSp(IConfigNfseSpPortal config, byte[] listClients)
        {
            // INSERT OR REPLACE removes any row with the same CnpjProcurator and inserts the new
            // one. The IFNULL subquery is evaluated while the VALUES row is built, so a null
            // listClients copies the old blob into the new row. With no earlier row and a null
            // list, the column stays NULL, and reading it gives an empty list.
            Execute($@"INSERT OR REPLACE INTO {NfseSpTableName} (CnpjProcurator, UserName, Password, AutomaticProcessing, AutomaticGuideProcessing,
                PathToSave, DayOfProcessing, IsLoginWithCertificate, BinaryCert, ListClients) VALUES (@cnpj, @user, @password, @automatic,
                @guide, @path, @day, @withCert, @cert, IFNULL(@clients, (SELECT ListClients FROM {NfseSpTableName} WHERE CnpjProcurator = @cnpj)))",
                "@cnpj", config.CnpjProcurator, "@user", config.UserName, "@password", Encryption.Encrypt(config.Password),
                "@automatic", config.AutomaticProcessing, "@guide", config.AutomaticGuideProcessing, "@path", config.PathToSave,
                "@day", config.DayOfProcessing, "@withCert", config.IsLoginWithCertificate, "@cert", config.BinaryCert, "@clients", listClients);
            // Always returns true. A database error surfaces as an exception from Execute, not as
            // false.
            return true;
        }
    }
}
