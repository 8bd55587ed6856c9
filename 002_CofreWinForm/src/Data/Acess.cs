/*
 * Runs SQL against a SQLite connection the caller supplies: commands with no result, a single
 * integer scalar, and reads returned either as a DataTable or as a list of rows of raw column
 * values. Select builds on GetDataTable, and every method leaves opening and closing the
 * connection to the caller; failures reach the caller as exceptions rather than as a false return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using CofreWinForm.DownloadCenter;

namespace CofreWinForm.Data
{
    public class Acess
    {
        /// <summary>
        /// Returns true whenever the command runs; any failure is rethrown unchanged, so callers
        /// never see false.
        /// </summary>
        public static bool Query(string query, SQLiteConnection Conn)
        {
            try
            {
                new SQLiteCommand(query, Conn).ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public static int QueryScalar(string query, SQLiteConnection Conn)
        {
            try
            {
                // Convert.ToInt32 turns the first column of the first row into an int; a null
                // result, as when no row comes back, becomes 0.
                return Convert.ToInt32(new SQLiteCommand(query, Conn).ExecuteScalar());
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static bool Query(SQLiteCommand command, SQLiteConnection Conn)
        {
            try
            {
                int num = command.ExecuteNonQuery();
                // A row count other than one is only written to the console, and the method still
                // reports success.
                if (num != 1)
                {
                    Console.WriteLine(num);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        public static List<List<object>> Select(string query, SQLiteConnection conn)
        {
            var dataTable = GetDataTable(query, conn, null);
            var list = new List<List<object>>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                var list2 = new List<object>();
                foreach (var item in dataRow.ItemArray)
                {
                    list2.Add(item);
                }
                list.Add(list2);
            }
            return list;
        }

        public static DataTable GetDataTable(string sql, SQLiteConnection conn, IEnumerable<string> allowDBNullColumns = null)
        {
            var dataTable = new DataTable();
            // Columns named here are created before Load with AllowDBNull set, so null values in
            // them are accepted when the reader's rows are merged in.
            if (allowDBNullColumns != null)
            {
                foreach (var text in allowDBNullColumns)
                {
                    dataTable.Columns.Add(text);
                    dataTable.Columns[text].AllowDBNull = true;
                }
            }
            try
            {
                var sqliteCommand = new SQLiteCommand(conn)
                {
                    CommandText = sql
                };
                var sqliteDataReader = sqliteCommand.ExecuteReader();
                dataTable.Load(sqliteDataReader);
                sqliteDataReader.Close();
            }
            catch (Exception ex)
            {
                // Only the message text of the caught exception is kept, appended to the
                // MessageCenter prefix.
                throw new Exception(MessageCenter.MessageErroDataTable + ex.Message);
            }
            return dataTable;
        }
    }
}
