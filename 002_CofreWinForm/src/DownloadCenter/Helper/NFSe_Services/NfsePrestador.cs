using CofreWinForm.Data;
using CofreWinForm.Util;
using System;
using System.Linq;

namespace CofreWinForm.DownloadCenter.Helper.NFSe_Services
{
    /// <summary>
    /// Holds the NFS-e service providers linked to one certificate CNPJ. The constructor also
    /// overwrites the static certCNPJ, so the last instance created decides its value.
    /// </summary>
    public class NfsePrestador
    {
        private DownloadData _downloadData;
        internal DownloadData DownloadData
        {
            get
            {
                // The DownloadData is created on first use and then reused for this instance.
                return _downloadData ?? (_downloadData = new DownloadData());
            }
        }

        /// <summary>
        /// CNPJ do certificado associado ao prestador ou não informado.
        /// </summary>
        public string CertificateCnpj { get; set; }

        /// <summary>
        /// Variável Estatica que recebe o CNPJ do certificado
        /// </summary>
        public static string certCNPJ { get; set; }

        public NfsePrestador(string certificateCnpj)
        {
            this.CertificateCnpj = certificateCnpj;
            certCNPJ = certificateCnpj;
        }

        /// <summary>
        /// Method cuidar da migração dos prestadores de Nfse da tabela antiga para a nova. Esse
        /// Method é exclusivo para migração de serviços que ocorrem apenas uma vez.
        /// </summary>
        public static void MigrationNfseOldTableToNew()
        {
            try
            {
                // Starting as null lets GettingValue report whether the flag was ever stored. Only
                // an explicit true skips the migration.
                bool? moved = null;
                moved = ConfigDownCenter.GettingValue("MigrationNfseOldTableToNew", ref moved, false);
                if (moved == true)
                    return;

                // The flag is written only after the copy returns. If the copy throws, the catch
                // swallows it and the migration runs again on the next start.
                AddPrestadorOldInNewTable();
                ConfigDownCenter.SettingValue("MigrationNfseOldTableToNew", true, ref moved);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Adiciona um um novo prestador passado pelo usuário.
        /// Esse Method é exclusivo para adicionar um novo prestador de Nfse pelo usuário.
        /// </summary>
        /// <param name="cnpjPrestador">CNPJ do prestador de serviço.</param>
        /// <param name="inscMunicial">Inscrição Municipal do prestador.</param>
        /// <param name="errorMessage">Caso ocorra erro será mostrado aqui.</param>
        /// <param name="newCertificate">Se for associado a um novo certificado passa true</param>
        /// <returns></returns>
        public bool AddingNewPrestador(string cnpjPrestador, string inscMunicial, out string errorMessage, bool newCertificate = false)
        {
            try
            {
                // The duplicate check is per certificate and provider pair. The same provider CNPJ
                // can still be added under another certificate.
                if (PrestadorExists(cnpjPrestador))
                {
                    errorMessage = "Prestador já existe";
                    return false;
                }

                // Both branches return true whatever the insert reports. The caller has to read
                // errorMessage to learn that the insert failed.
                if(newCertificate)
                {
                    DownloadData.InsertOrUpdatePrestadoresDirectilyOnTable(CertificateCnpj, cnpjPrestador, inscMunicial, out errorMessage);
                    return true;
                }
                else
                {
                    DownloadData.InsertOrUpdatePrestadores(CertificateCnpj, cnpjPrestador, inscMunicial, out errorMessage);
                    return true;
                }
            }
            catch(Exception ex) 
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Remove um prestador da tabela de NFSETableName pelo CNPJ
        /// </summary>
        /// <param name="prestCnpj"></param>
        public void RemoveCnpjPrestByCnpjPrest(string prestCnpj)
        {
            // Each backslash in the database path is replaced by four before it goes into the
            // connection string format, so the path survives the escaping that format applies.
            using (var connection = new System.Data.SQLite.SQLiteConnection(string.Format(DownloadData.connStr, DownloadData.DataBaseFullName.Replace("\\", "\\\\\\\\"))))
            {
                connection.Open();
                // The table name is concatenated into the SQL text because SQLite parameters can
                // only bind values, not identifiers.
                using (var command = new System.Data.SQLite.SQLiteCommand("DELETE FROM " + DownloadData.PrestadorNfseTableName + " WHERE CertificateCnpj = @certCnpj AND Cnpj = @cnpj", connection))
                {
                    // Null is sent as an empty string.
                    command.Parameters.AddWithValue("@certCnpj", CertificateCnpj ?? string.Empty);
                    command.Parameters.AddWithValue("@cnpj", prestCnpj ?? string.Empty);
                    command.ExecuteNonQuery();
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Remove um prestador da tabela de NFSETableName pelo CNPJ do certificado
        /// </summary>
        /// <param name="certificateCNPJ"></param>
        public void RemoveCnpjPrestByCnpjCert(string certificateCNPJ)
        {
            using (var connection = new System.Data.SQLite.SQLiteConnection(string.Format(DownloadData.connStr, DownloadData.DataBaseFullName.Replace("\\", "\\\\\\\\"))))
            {
                connection.Open();
                using (var command = new System.Data.SQLite.SQLiteCommand("DELETE FROM " + DownloadData.PrestadorNfseTableName + " Where CertificateCnpj = @certCnpj", connection))
                {
                    command.Parameters.AddWithValue("@certCnpj", certificateCNPJ ?? string.Empty);
                    command.ExecuteNonQuery();
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Retorna uma dataTable com todos os prestadores referente ao CertificateCnpj
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable ListingAllPrestByCnpjCert()
        {
            using (var connection = new System.Data.SQLite.SQLiteConnection(string.Format(DownloadData.connStr, DownloadData.DataBaseFullName.Replace("\\", "\\\\\\\\"))))
            {
                connection.Open();
                // LIKE with % on both sides matches substrings. A short CertificateCnpj can
                // therefore return providers of other certificates, and a null CertificateCnpj
                // becomes "%%", which matches every row.
                var command = new System.Data.SQLite.SQLiteCommand("SELECT Cnpj, Insc FROM " + DownloadData.PrestadorNfseTableName + " WHERE CertificateCnpj like @certCnpj", connection);
                command.Parameters.AddWithValue("@certCnpj", "%" + CertificateCnpj + "%");
                System.Data.SQLite.SQLiteDataAdapter da = new System.Data.SQLite.SQLiteDataAdapter(command);
                System.Data.DataSet dsCertificados = new System.Data.DataSet();
                da.Fill(dsCertificados);
                System.Data.DataTable tabCertificados = dsCertificados.Tables[0];
                connection.Close();
                connection.Dispose();
                return tabCertificados;
            }
        }

        /// <summary>
        /// Retorna o token de um prestadorNfse
        /// </summary>
        /// <param name="cnpjPrestador"></param>
        /// <returns></returns>
        public int GetPrestadorByCnpj(string cnpjPrestador)
        {
            using (var connection = new System.Data.SQLite.SQLiteConnection(string.Format(DownloadData.connStr, DownloadData.DataBaseFullName.Replace("\\", "\\\\\\\\"))))
            {
                connection.Open();
                using (var command = new System.Data.SQLite.SQLiteCommand("SELECT * FROM " + DownloadData.PrestadorNfseTableName + " Where Cnpj = @cnpj", connection))
                {
                    command.Parameters.AddWithValue("@cnpj", cnpjPrestador ?? string.Empty);
                    // ExecuteScalar returns the first column of the first row found. The lookup
                    // matches Cnpj under any certificate, and 0 means no row was found.
                    var f = command.ExecuteScalar();
                    if (f != null)
                    {
                        // The early return leaves the using block, which disposes the connection
                        // before Close runs.
                        return Convert.ToInt32(f);
                    }
                }
                connection.Close();
            }
            return 0;
        }

        /// <summary>
        /// Verifica se o prestador existe.
        /// </summary>
        /// <param name="cnpjPrestador"></param>
        public bool PrestadorExists(string cnpjPrestador)
        {
            try
            {
                using (var connection = new System.Data.SQLite.SQLiteConnection(string.Format(DownloadData.connStr, DownloadData.DataBaseFullName.Replace("\\", "\\\\\\\\"))))
                {
                    connection.Open();
                    using (var command = new System.Data.SQLite.SQLiteCommand("SELECT * FROM " + DownloadData.PrestadorNfseTableName + " WHERE CertificateCnpj = @certCnpj AND Cnpj = @cnpj", connection))
                    {
                        command.Parameters.AddWithValue("@certCnpj", CertificateCnpj ?? string.Empty);
                        command.Parameters.AddWithValue("@cnpj", cnpjPrestador ?? string.Empty);
                        // Any row found means the provider exists. Query or connection errors are
                        // reported as "not found".
                        if (command.ExecuteScalar() != null)
                        {
                            return true;
                        }
                    }

                    connection.Close();
                }
            }
            catch (Exception) { return false; }
            return false;
        }

        /// <summary>
        /// Insere os certificados que estão na tabela antiga na nova tabela de prestadores certificado.
        /// Esse Method é exclusivo para migração de serviços que ocorrem apenas uma vez.
        /// </summary>
        public static void AddPrestadorOldInNewTable()
        {
            var certs = Certificate.ListAllCertificates();
            for (var i = 0; i < certs.Rows.Count; i++)
            {
                // Column 1 of the certificate table is taken as the certificate CNPJ.
                string cnpj = certs.Rows[i][1].ToString();
                NfsePrestador nfse = new NfsePrestador(cnpj);
                // The old format is a list of "cnpj|im;" entries. For example, "111|A;222|B;"
                // splits into "111|A", "222|B" and "".
                string prestador = NfseHelper.GettingListCnpjPrestador(cnpj);

                // Se não retornar empty.
                if (!String.IsNullOrEmpty(prestador))
                {
                    string[] values = prestador.Split(new char[] { ';' });
                    // This drops the last element, which is empty when the list ends with ';'. A
                    // list without the trailing ';' loses its last real entry.
                    values = values.Take(values.Length - 1).ToArray();
                    string output;

                    // Para cada CNPJ e IM na matriz, adicionar se não existir.
                    foreach (string cnpjIm in values)
                    {
                        // An entry without '|' makes index 1 throw. The exception ends the whole
                        // migration, and the caller swallows it.
                        string[] cnpjImArray = cnpjIm.Split(new char[] { '|' });
                        // This skips a provider that already exists under any certificate, not
                        // only the current one.
                        if (nfse.GetPrestadorByCnpj(cnpjImArray[0]) == 0)
                            nfse.AddingNewPrestador(cnpjImArray[0], cnpjImArray[1], out output);
                    }
                }
            }
        }
    }
}
