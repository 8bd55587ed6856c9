/*
 * Keeps two SQLite database files under the user's roaming application-data folder: a log database
 * with a Log table, and a file database whose File table records XML files by path and key, with a
 * sent flag and a compact text copy. Each operation opens its own short-lived connection built
 * from the static paths, and most first call CreateTable or CreateLogTable so that the folder, the
 * file and the table exist before querying. Files enter through InsertXmlFile with Sended = 0 and
 * are read back in batches of unsent rows by the GetThe... readers. UpdateXml then sets a row to
 * Sended = 1 and clears its compact copy, and CleanAndShrinkFileTable later deletes old sent rows.
 * SQL goes through the Acess helper's Query and Select. InsertXmlFile and the GetThe... readers
 * log errors through LogHelper and return false or null; most other methods let exceptions
 * propagate, and the two Removing methods swallow them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace CofreWinForm.Data
{
    /// <summary>
    /// Instances hold no per-call state beyond the fixed log paths, so any instance can be used;
    /// the static members work against the same file database.
    /// </summary>
    public class SqLiteHelper
    {
        #region FilePaths
        // Declarations
        internal static string Path = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre";
        /// <summary>
        /// Table name used in every log statement; it is formatted straight into the SQL text
        /// rather than bound as a parameter.
        /// </summary>
        private string LogtableName = "Log";
        private static string LogfileName = "log.db";
        /// <summary>
        /// Static initializers run in textual order, so Path must stay declared above this line; if
        /// it moved below, Path would still be null here and Path.Combine would throw while the
        /// type initializes.
        /// </summary>
        private static string LogPath = System.IO.Path.Combine(Path, @"Data\Log");
        /// <summary>
        /// Resolves to Path\Data\Log\log.db, a separate file from the XML database, so log writes
        /// and file-table writes never share a connection.
        /// </summary>
        private string LogfileFullName = System.IO.Path.Combine(LogPath, LogfileName);
        /// <summary>
        /// Table name of the XML file records; like LogtableName, it is formatted into SQL rather
        /// than bound.
        /// </summary>
        private static string XmlFileTableName = "File";
        private static string fileName = "file.db";
        private static string fPath = System.IO.Path.Combine(Path, "Data");
        /// <summary>
        /// Resolves to Path\Data\file.db; every file-table method and the static maintenance
        /// methods connect to this path.
        /// </summary>
        private static string fileFullName = System.IO.Path.Combine(fPath, fileName);
        #endregion

        #region Database Methods


        /// <summary>
        /// Creates the folder and an empty SQLite file only when the file is missing, so calling it
        /// on every operation leaves existing data untouched.
        /// </summary>
        internal void CreateDBFile()
        {

            if (!File.Exists(fileFullName))
            {
                // The folder must exist first, because SQLiteConnection.CreateFile does not create
                // missing directories.
                if (!Directory.Exists(fPath))
                {
                    Directory.CreateDirectory(fPath);
                }
                SQLiteConnection.CreateFile(fileFullName);
            }
        }

        /// <summary>
        /// Same create-if-missing sequence as CreateDBFile, applied to the log file and its
        /// Data\Log folder.
        /// </summary>
        internal void CreateLogDBFile()
        {

            if (!File.Exists(LogfileFullName))
            {
                if (!Directory.Exists(LogPath))
                {
                    Directory.CreateDirectory(LogPath);
                }
                SQLiteConnection.CreateFile(LogfileFullName);
            }
        }
        #endregion

        #region LogMethods
        /// <summary>
        /// Ensures the log file and its table exist. It returns true or throws; there is no false
        /// path, so callers' if checks only ever take the true branch.
        /// </summary>
        internal bool CreateLogTable()
        {
            try
            {
                CreateLogDBFile();
                using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", LogfileFullName)))
                {
                    conn.Open();
                    // The IF NOT EXISTS clause makes this statement idempotent, which is what
                    // allows it to run before every log insert and listing.
                    var def = Acess.Query(string.Format("CREATE TABLE if not exists {0} (date DATETIME, message varchar(120), exceptionInner varchar(355), logType int)",
                     LogtableName), conn);
                    // Close and Dispose are repeated inside the using block; the using statement
                    // would dispose the connection anyway.
                    conn.Close();
                    conn.Dispose();
                }
                return true;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one log row stamped with the current local time. It returns true on success, and
        /// any failure from table creation or the insert is rethrown to the caller.
        /// </summary>
        internal bool InsertLog(string message, string exceptionInner, int logType)
        {
            // Truncates to the declared column sizes, for example a 200-character message keeps
            // its first 120 characters after trimming; null stays null.
            message = TrimAndEnsureMaximumLength(message, 120);
            exceptionInner = TrimAndEnsureMaximumLength(exceptionInner, 355);
            bool flag = false;
            try
            {
                if (CreateLogTable())
                {
                    using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", LogfileFullName)))
                    {
                        conn.Open();
                        // The four ? placeholders are anonymous, so they are filled in the order
                        // the parameters are added; that order must match the column list.
                        SQLiteCommand command = new SQLiteCommand(string.Format(
                                         @"INSERT INTO {0} (date , message, exceptionInner, logType) values (?,?,?,?)",
                                          LogtableName), conn);

                        command.Parameters.Add(new SQLiteParameter
                        {
                            ParameterName = "date",
                            Value = DateTime.Now
                        });
                        command.Parameters.Add(new SQLiteParameter
                        {
                            ParameterName = "message",
                            Value = message
                        });
                        command.Parameters.Add(new SQLiteParameter
                        {
                            ParameterName = "exceptionInner",
                            Value = exceptionInner
                        });
                        command.Parameters.Add(new SQLiteParameter
                        {
                            ParameterName = "logType",
                            Value = logType
                        });

                        var a = Acess.Query(command, conn);
                        conn.Close();
                        conn.Dispose();

                    }
                    return true;
                }

            }
            catch (Exception)
            {
                throw;
            }
            // Reached only if CreateLogTable returned false, which it never does; the method
            // otherwise returns true or throws.
            return flag;
        }

        /// <summary>
        /// Convenience overload that stores an empty string as the inner-exception text.
        /// </summary>
        internal bool InsertLog(string message, int logType)
        {
            return InsertLog(message, "", logType);
        }

        /// <summary>
        /// Returns date and message rows from the log whose date lies in the day range from
        /// dataInicial through the whole of dataFinal, optionally filtered by a substring.
        /// Exceptions are not caught here.
        /// </summary>
        internal DataTable ListingLog(DateTime dataInicial, DateTime dataFinal, string textToSearch)
        {
            if (CreateLogTable())
            {
                using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", LogfileFullName)))
                {
                    conn.Open();
                    SQLiteCommand command = null;

                    // A null or empty search uses the unfiltered query; otherwise the message must
                    // contain the text.
                    if (!string.IsNullOrEmpty(textToSearch))
                    {
                        command = new SQLiteCommand(string.Format("SELECT date, message FROM {0} WHERE (date BETWEEN :datainicial AND :datafinal) AND message LIKE :textTosearch", LogtableName), conn);
                    }
                    else
                    {
                        command = new SQLiteCommand(string.Format("SELECT date, message FROM {0} WHERE (date BETWEEN :datainicial AND :datafinal)", LogtableName), conn);
                    }
                    // BETWEEN is inclusive, so the end bound is the midnight that starts the day
                    // after dataFinal: a dataFinal of day 10 at 15:30 becomes day 11 at 00:00, and
                    // all of day 10 is included.
                    DateTime formatedDatafinal = dataFinal.AddDays(1).Date;

                    command.Parameters.Add("datainicial", DbType.Date).Value = dataInicial.Date;
                    command.Parameters.Add("datafinal", DbType.Date).Value = formatedDatafinal.Date;
                    // Wraps the text in % wildcards, so "erro" becomes "%erro%"; SQLite LIKE
                    // compares ASCII letters without regard to case, and any % or _ typed by the
                    // user also acts as a wildcard.
                    command.Parameters.Add("textTosearch", DbType.String).Value = "%" + textToSearch + "%";


                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    // The adapter fills a single result set, so Tables[0] is the query's table,
                    // even when it has no rows.
                    var dt = ds.Tables[0];
                    conn.Close();
                    conn.Dispose();

                    return dt;
                }
            }
            else
                return null;
        }


        #endregion
       

        #region FolderDatabase


        /// <summary>
        /// Lists file records whose date falls in the day range. With a search text it returns only
        /// date and FullPath for paths containing that text; without one it also returns XmlKey,
        /// Sended and XmlCompact, so callers receive different column sets.
        /// </summary>
        internal DataTable ListingXml(DateTime dataInicial, DateTime dataFinal, string textToSearch)
        {

            if (CreateTable())
            {
                using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                {
                    conn.Open();

                    SQLiteCommand command = null;

                    if (!string.IsNullOrEmpty(textToSearch))
                    {
                        command = new SQLiteCommand(string.Format("SELECT date, FullPath FROM {0} WHERE (date BETWEEN :datainicial AND :datafinal) AND FullPath LIKE :textTosearch", XmlFileTableName), conn);
                    }
                    else
                    {
                        command = new SQLiteCommand(string.Format("SELECT date, FullPath, XmlKey, Sended, XmlCompact FROM {0} WHERE (date BETWEEN :datainicial AND :datafinal)", XmlFileTableName), conn);

                    }

                    // The end day is included: a dataFinal of day 10 becomes day 11 at 00:00, as in
                    // ListingLog.
                    DateTime formatedDatafinal = dataFinal.AddDays(1).Date;

                    command.Parameters.Add("datainicial", DbType.Date).Value = dataInicial.Date;
                    command.Parameters.Add("datafinal", DbType.Date).Value = formatedDatafinal.Date;
                    command.Parameters.Add("textTosearch", DbType.String).Value = "%" + textToSearch + "%";


                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    var dt = ds.Tables[0];
                    conn.Close();
                    conn.Dispose();

                    return dt;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Returns one page of sent records, as XmlKey and FullPath, within the day range. take and
        /// skip are formatted into LIMIT and OFFSET: take 50 with skip 100 gives matches 101
        /// through 150. No ORDER BY is given, so pages follow SQLite's return order.
        /// </summary>
        internal DataTable ListingXml(DateTime dataInicial, DateTime dataFinal, int take, int skip)
        {

            if (CreateTable())
            {
                using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                {
                    conn.Open();

                    SQLiteCommand command = new SQLiteCommand(string.Format("SELECT XmlKey,FullPath FROM {0} WHERE (date BETWEEN :datainicial AND :datafinal) AND Sended = 1 LIMIT {1} OFFSET {2}", XmlFileTableName, take, skip), conn);

                    // The end day is included, as in the other ListingXml.
                    DateTime formatedDatafinal = dataFinal.AddDays(1).Date;

                    command.Parameters.Add("datainicial", DbType.Date).Value = dataInicial.Date;
                    command.Parameters.Add("datafinal", DbType.Date).Value = formatedDatafinal.Date;


                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    var dt = ds.Tables[0];
                    conn.Close();
                    conn.Dispose();

                    return dt;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// File-table counterpart of CreateLogTable: it ensures the file exists, creates the File
        /// table if needed, and returns true or rethrows.
        /// </summary>
        internal bool CreateTable()
        {

            try
            {
                CreateDBFile();
                using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                {
                    conn.Open();
                    // Sended is an INT used as a flag: InsertXmlFile and the update branch write
                    // 0, UpdateXml writes 1, and the readers compare against 1.
                    var def = Acess.Query(string.Format("CREATE TABLE if not exists {0} (date DATETIME, FullPath varchar(500), XmlKey varchar(60), Sended INT, XmlCompact Text)",
                     XmlFileTableName), conn);
                    conn.Close();
                    conn.Dispose();
                }
                return true;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stores a file by XmlKey. A new key inserts a row, while an existing key updates every
        /// row with that key to the new path and compact text and resets it to unsent. It returns
        /// true on success; errors are logged and false is returned.
        /// </summary>
        internal bool InsertXmlFile(string FullPath, string XmlKey, string XmlCompact)
        {
            bool flag = false;
            try
            {
                if (CreateTable())
                {
                    using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                    {
                        conn.Open();

                        // VerifyIfKeyExistsInDataBase returns true when no row has this key, so
                        // true means insert and false means update.
                        if (VerifyIfKeyExistsInDataBase(XmlKey, conn))
                        {
                            // The five ? placeholders are positional, so parameters must be added
                            // in the column order of the INSERT.
                            SQLiteCommand command = new SQLiteCommand(string.Format(
                                        @"INSERT INTO {0} (date , FullPath, XmlKey, Sended, XmlCompact) VALUES (?,?,?,?,?)",
                                        XmlFileTableName), conn);

                            command.Parameters.Add(new SQLiteParameter
                            {
                                ParameterName = "date",
                                Value = DateTime.Now
                            });
                            command.Parameters.Add(new SQLiteParameter
                            {
                                ParameterName = "FullPath",
                                Value = FullPath
                            });
                            command.Parameters.Add(new SQLiteParameter
                            {
                                ParameterName = "XmlKey",
                                Value = XmlKey
                            });
                            // New rows always start unsent, which makes them visible to the Sended
                            // != 1 readers.
                            command.Parameters.Add(new SQLiteParameter
                            {
                                ParameterName = "Sended",
                                Value = 0
                            });
                            command.Parameters.Add(new SQLiteParameter
                            {
                                ParameterName = "XmlCompact",
                                Value = XmlCompact
                            });

                            var a = Acess.Query(command, conn);
                        }
                        else
                        {
                            // Named :parameters are matched by name, so the order of the Add calls
                            // below does not matter here.
                            SQLiteCommand command = new SQLiteCommand(string.Format(
                                   @"UPDATE {0} SET date = :datenow, FullPath = :fullpath, Sended = :sended, 
                                                                                XmlCompact = :xmlCompact WHERE XmlKey = :xmlkey",
                                   XmlFileTableName), conn);

                            command.Parameters.Add("datenow", DbType.DateTime).Value = DateTime.Now;
                            command.Parameters.Add("fullpath", DbType.String).Value = FullPath;
                            // Re-storing an already sent key puts it back in the unsent queue.
                            command.Parameters.Add("sended", DbType.Int32).Value = 0;
                            command.Parameters.Add("xmlkey", DbType.String).Value = XmlKey;
                            command.Parameters.Add("xmlCompact", DbType.String).Value = XmlCompact;
                            var a = Acess.Query(command, conn);
                        }
                        conn.Close();
                        conn.Dispose();

                    }
                    return true;
                }
            }

            catch (Exception ex)
            {
                // The exception is logged rather than rethrown, and the method falls through to
                // return false.
                LogHelper.InsertExpectionLog("InsertXmlFileMethod: " + ex.Message, ex, LogEnumType.SQLiteError);
            }

            return flag;
        }

        /// <summary>
        /// Returns the FullPath of up to 5 unsent rows, null if an error was logged, or an empty
        /// list when none are pending.
        /// </summary>
        internal List<string> GetTheKeyInData()
        {
            List<string> listKeys = new List<string>();
            try
            {
                if (CreateTable())
                {
                    using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                    {
                        conn.Open();
                        var results = Acess.Select(string.Format("SELECT FullPath FROM {0} WHERE Sended != 1 Limit 5", XmlFileTableName), conn);
                        foreach (var result in results)
                        {
                            // Each result row holds only the FullPath column, so this inner loop
                            // adds one string per row.
                            foreach (var item in result)
                            {
                                listKeys.Add(item.ToString());
                            }
                        }
                        conn.Close();
                        conn.Dispose();
                    }
                    return listKeys;
                }
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog("Error: Get Key in data >" + ex.Message, ex, LogEnumType.SQLiteError);
            }
            return null;
        }

        /// <summary>
        /// Maps FullPath to XmlCompact for up to limitOfResults unsent rows. SQLite treats a
        /// negative LIMIT as no limit. It returns null if an error was logged.
        /// </summary>
        internal Dictionary<string, string> GetTheKeyInDataDic(int limitOfResults)
        {
            Dictionary<string, string> resultDic = new Dictionary<string, string>();
            try
            {
                if (CreateTable())
                {
                    using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                    {
                        conn.Open();
                        var results = Acess.Select(string.Format("SELECT FullPath, XmlCompact FROM {0} WHERE Sended != 1 Limit {1}", XmlFileTableName, limitOfResults), conn);
                        foreach (var result in results)
                        {
                            try
                            {
                                // Dictionary.Add throws on a repeated path; the empty catch drops
                                // that row, so the first row for a path wins and the loop
                                // continues with later rows.
                                resultDic.Add(result[0].ToString(), result[1].ToString());
                            }
                            catch (Exception)
                            {


                            }

                        }
                        conn.Close();
                        conn.Dispose();
                    }
                    return resultDic;
                }
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog("Error Method GetTheKeyInData: ", ex, LogEnumType.SQLiteError);
            }
            return null;
        }

        /// <summary>
        /// Same unsent selection as GetTheKeyInDataDic, but it returns only the paths as a list, so
        /// repeated paths are kept.
        /// </summary>
        internal List<string> GetThePathInDataDic(int limitOfResults)
        {
            List<string> listPathDic = new List<string>();
            try
            {
                if (CreateTable())
                {
                    using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                    {
                        conn.Open();
                        var results = Acess.Select(string.Format("SELECT FullPath FROM {0} WHERE Sended != 1 Limit {1}", XmlFileTableName, limitOfResults), conn);
                        foreach (var result in results)
                        {
                             listPathDic.Add(result[0].ToString());
                        }
                        conn.Close();
                        conn.Dispose();
                    }
                    return listPathDic;
                }
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog("Error Method GetTheKeyInData: ", ex, LogEnumType.SQLiteError);
            }
            return null;

        }

        /// <summary>
        /// Returns the XmlCompact text of up to limitOfResults unsent rows, in SQLite's return
        /// order.
        /// </summary>
        internal List<string> GetTheKeyInData(int limitOfResults)
        {
            List<string> listKeys = new List<string>();
            try
            {
                if (CreateTable())
                {
                    using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                    {
                        conn.Open();
                        var results = Acess.Select(string.Format("SELECT XmlCompact FROM {0} WHERE Sended != 1 Limit {1}", XmlFileTableName, limitOfResults), conn);
                        foreach (var result in results)
                        {
                            listKeys.Add(result[0].ToString());
                        }
                        conn.Close();
                        conn.Dispose();
                    }
                    return listKeys;
                }
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog("Error Method GetTheKeyInData: ", ex, LogEnumType.SQLiteError);
            }
            return null;
        }



        /// <summary>
        /// Returns the XmlCompact of rows with the given key, whatever their Sended value, up to
        /// limitOfResults.
        /// </summary>
        internal List<string> GetTheKeyInData(string xmlKey, int limitOfResults)
        {
            List<string> listKeysKey = new List<string>();
            try
            {
                if (CreateTable())
                {
                    using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                    {
                        conn.Open();
                        // The key is placed inside a quoted literal, with each single quote
                        // doubled so that it stays inside that literal: O'X becomes 'O''X'. A null
                        // key formats as an empty string and matches only empty keys.
                        var results = Acess.Select(string.Format("SELECT XmlCompact FROM {0} WHERE XmlKey = '{1}' Limit {2}", XmlFileTableName, xmlKey?.Replace("'", "''"), limitOfResults), conn);
                        foreach (var result in results)
                        {
                            listKeysKey.Add(result[0].ToString());
                        }
                        conn.Close();
                        conn.Dispose();
                    }
                    return listKeysKey;
                }
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog("Error Method GetTheKeyInData: ", ex, LogEnumType.SQLiteError);
            }
            return null;
        }

        /// <summary>
        /// Returns matching FullPath values; a non-empty result means the path is already recorded.
        /// </summary>
        internal List<string> GetThePathInData(string filePath, int limitOfResults)
        {
            List<string> listKeysPath = new List<string>();
            try
            {
                if (CreateTable())
                {
                    using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                    {
                        conn.Open();
                        var results = Acess.Select(string.Format("SELECT FullPath FROM {0} WHERE FullPath = '{1}' Limit {2}", XmlFileTableName, filePath?.Replace("'", "''"), limitOfResults), conn);
                        foreach (var result in results)
                        {
                            listKeysPath.Add(result[0].ToString());
                        }
                        conn.Close();
                        conn.Dispose();
                    }
                    return listKeysPath;
                }
            }
            catch (Exception ex)
            {
                LogHelper.InsertExpectionLog("Error Method GetTheKeyInData: ", ex, LogEnumType.SQLiteError);
            }
            return null;
        }

        /// <summary>
        /// The result is inverted relative to the name: it returns false when at least one row has
        /// the key and true when none does. It runs on the caller's open connection.
        /// </summary>
        internal bool VerifyIfKeyExistsInDataBase(string XmlKey, SQLiteConnection conne)
        {
            if (Acess.Select(string.Format("SELECT XmlKey FROM {0} Where XmlKey = '{1}'", XmlFileTableName, XmlKey?.Replace("'", "''")), conne).Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same inverted result as the key check, applied to FullPath. Because Replace is called
        /// without ?., a null path throws here.
        /// </summary>
        internal bool VerifyIfPathExistsInDataBase(string FullPath, SQLiteConnection conne)
        {
            if (Acess.Select(string.Format("SELECT FullPath FROM {0} Where FullPath = '{1}'", XmlFileTableName, FullPath.Replace("'", "''")), conne).Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the two checks above, this returns true when the path is present. It does not
        /// call CreateTable, and it returns from inside the using block, which still disposes the
        /// connection.
        /// </summary>
        internal bool VerifyIfFullPathExistsInDataBase(string Fullpath)
        {
            using (SQLiteConnection conne = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
            {
                conne.Open();
                if (Acess.Select(string.Format("SELECT FullPath FROM {0} Where FullPath = '{1}'", XmlFileTableName, Fullpath?.Replace("'", "''")), conne).Count > 0)
                {
                    return true;
                }
                conne.Close();
            }
            return false;
        }

        /// <summary>
        /// Returns every row's XmlKey and Sended as a list of column lists, which may be empty; the
        /// early return inside using still disposes the connection.
        /// </summary>
        internal List<List<object>> ListXml()
        {
            List<List<object>> retorno = null;
            if (CreateTable())
            {
                using (SQLiteConnection conne = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                {
                    conne.Open();
                    retorno = Acess.Select(string.Format("SELECT XmlKey, Sended FROM {0}", XmlFileTableName), conne);
                    if (retorno.Count > 0)
                    {
                        return retorno;
                    }
                    conne.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Counts rows with Sended = 1 when sended is true, or Sended = 0 when it is false; rows
        /// holding any other value fall in neither count.
        /// </summary>
        internal int CountListXmlUpload(bool sended)
        {
            int count = 0;		
            if (!CreateTable())
            {
                return count;
            }
				
            using (var connection = new SQLiteConnection(@"Data Source=" + fileFullName + ";"))
            {
                connection.Open();

                // The boolean becomes the literal 1 or 0 in the SQL text, so no parameter is
                // needed.
                var sql = $"SELECT COUNT(*) FROM {XmlFileTableName} WHERE Sended = {(sended ? 1 : 0)}";
                var command =
                    new SQLiteCommand(connection)
                    {
                        CommandText = sql
                    };
                // COUNT(*) yields a 64-bit integer; Convert.ToInt32 narrows it for the return
                // value.
                count = Convert.ToInt32(command.ExecuteScalar());

                connection.Close();
                connection.Dispose();
            }
            return count;
        }

        /// <summary>
        /// Marks a file as sent. The XmlKey argument is compared with the FullPath column, so
        /// callers pass the path. A matching row gets Sended = 1 and an empty XmlCompact, which
        /// drops the stored compact copy.
        /// </summary>
        internal bool UpdateXml(string XmlKey)
        {
            using (SQLiteConnection conne = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
            {
                conne.Open();

                // VerifyIfPathExistsInDataBase returns false when the path exists, so the update
                // runs only for a known path.
                if (!VerifyIfPathExistsInDataBase(XmlKey, conne))
                {
                    SQLiteCommand command = new SQLiteCommand(string.Format(
                        @"UPDATE {0} SET Sended = :sended, XmlCompact = :xmlCompact  WHERE FullPath = :fullPath",
                        XmlFileTableName), conne);

                    command.Parameters.Add("sended", DbType.Int32).Value = 1;
                    command.Parameters.Add("fullPath", DbType.String).Value = XmlKey;
                    command.Parameters.Add("xmlCompact", DbType.String).Value = string.Empty;

                    var a = Acess.Query(command, conne);
                }

                conne.Close();
                conne.Dispose();
            }
            // The success log entry with type 21 is written whether or not a row matched, and the
            // method returns true in both cases; only an exception stops it.
            InsertLog(string.Format("Xml Chave nº {0} enviado com sucesso.", XmlKey), 21);
            return true;
        }
        #endregion

        #region SettingsMethod
        /// <summary>
        /// Queries the file database with columns Enviado and InvalidXML, which are absent from the
        /// File table that CreateTable defines. It only ensures that the log table exists before
        /// connecting.
        /// </summary>
        internal DataTable ListingFilesDB(DateTime dataInicial, DateTime dataFinal, string textToSearch)
        {

            if (CreateLogTable())
            {
                using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                {
                    conn.Open();
                    SQLiteCommand command = null;

                    if (!string.IsNullOrEmpty(textToSearch))
                    {
                        command = new SQLiteCommand(string.Format("SELECT date , FullPath, XmlKey, Enviado, InvalidXML FROM {0} WHERE (date BETWEEN :datainicial AND :datafinal) AND FullPath LIKE :textTosearch", LogtableName), conn);
                    }
                    else
                    {
                        command = new SQLiteCommand(string.Format("SELECT date , FullPath, XmlKey, Enviado, InvalidXML FROM {0} WHERE (date BETWEEN :datainicial AND :datafinal)", XmlFileTableName), conn);
                    }
                    // The added hours are removed by the .Date used when binding below: a
                    // dataFinal of day 10 becomes day 11 at 23:59:59, and then day 11 at 00:00,
                    // the same bound ListingLog uses.
                    DateTime formatedDatafinal = dataFinal.Date.AddDays(1).AddHours(23).AddMinutes(59).AddSeconds(59);

                    command.Parameters.Add("datainicial", DbType.Date).Value = dataInicial.Date;
                    command.Parameters.Add("datafinal", DbType.Date).Value = formatedDatafinal.Date;
                    command.Parameters.Add("textTosearch", DbType.String).Value = "%" + textToSearch + "%";


                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    var dt = ds.Tables[0];
                    conn.Close();
                    conn.Dispose();

                    return dt;
                }
            }
            else
                return null;
        }

        public static void PragmaCheck()
        {
            using (SQLiteConnection conne = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
            {
                conne.Open();
                var comand = new SQLiteCommand(string.Format("PRAGMA integrity_check;"), conne);
                var results = Acess.Select("PRAGMA integrity_check;", conne);

                conne.Close();
                conne.Dispose();
            }
        }

        /// <summary>
        /// Deletes every log row but keeps the table and the file; any exception is swallowed, so
        /// the caller gets no sign of failure.
        /// </summary>
        internal void RemovingAllLog()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", LogfileFullName)))
                {
                    conn.Open();
                    var a = Acess.Query(new SQLiteCommand(string.Format("DELETE FROM {0}", LogtableName), conn), conn);
                    conn.Close();
                    conn.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes every file record, sent or not, and swallows errors the same way; the file keeps
        /// its size until a VACUUM runs.
        /// </summary>
        internal void RemovingAllFiles()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};", fileFullName)))
                {
                    conn.Open();
                    var a = Acess.Query(new SQLiteCommand(string.Format("DELETE FROM {0}", XmlFileTableName), conn), conn);
                    conn.Close();
                    conn.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns null or empty input unchanged. Otherwise it trims, then cuts to maxLength: "
        /// abcdef " with maxLength 3 gives "abc", and an all-space string becomes "".
        /// </summary>
        public static string TrimAndEnsureMaximumLength(string str, int maxLength)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            var workStr = str.Trim();

            if (workStr.Length > maxLength)
            {
                return workStr.Substring(0, maxLength);
            }

            return workStr;
        }

       

        /// <summary>
        /// Formats the current size of the file database through Utility.BytesToString;
        /// FileInfo.Length throws if the file does not exist yet.
        /// </summary>
        public static string SizeCofreFile()
        {
            return Utility.BytesToString(new FileInfo(fileFullName).Length);
        }

        /// <summary>
        /// Deletes sent rows older than daysToDelete days and then runs VACUUM to shrink the file.
        /// The returned flag is the VACUUM result only, because the delete's result is overwritten.
        /// </summary>
        public static bool CleanAndShrinkFileTable(int daysToDelete)
        {
            bool flag;

            using (var connection = new SQLiteConnection(@"Data Source=" + fileFullName + ";"))
            {
                connection.Open();

                // The cutoff is the date part only, formatted yyyy-MM-dd, and compared with the
                // stored date as text: with 30, rows dated before the day 30 days ago that have
                // Sended = 1 are removed.
                string sinceFormatedDate = string.Format("{0:yyyy-MM-dd}", DateTime.Now.AddDays(-daysToDelete));

                flag = Acess.Query(@"DELETE From " + XmlFileTableName + " WHERE date < '" + sinceFormatedDate + "' AND Sended = 1", connection);

                // VACUUM rebuilds the database file so that pages freed by the delete are returned
                // to the filesystem.
                flag = Acess.Query("VACUUM", connection);

                connection.Close();
            }
            return flag;
        }

        #endregion
    }
}
