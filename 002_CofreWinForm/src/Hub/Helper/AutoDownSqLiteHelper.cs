/*
 * Keeps a local SQLite queue of files to be downloaded automatically, one row per S3Path, in a
 * database file under the user's roaming application data folder. CreateAutoDownTable creates the
 * file, table and index; CreateDbFile is called only from it. Rows are written through
 * InsertUpdateAutoDownFile and marked done by UpdateSuccessAutoDownFile. ListingAutoDownFile reads
 * back rows still pending. CleanAndShrink removes old downloaded rows, and DeleteAllRecords
 * empties the table. Each method opens and closes its own connection built from ConnStr, except
 * GetAutomaticDownloadFile, which runs on an already open connection passed in by its caller.
 */
using CofreWinForm.Data;
using CofreWinForm.Hub.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace CofreWinForm.Hub.Helper
{
	public class AutoDownSqLiteHelper
	{


		#region Locations
		internal static string DbBasePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre";
		private static string TableName = "AutomaticDownloadFiles";
		private static string DbFileName = "automaticdownload.db";
		/// <summary>
		/// The {0} placeholder is filled with FileFullDbPath by every method that opens a
		/// connection.
		/// </summary>
		public static string ConnStr = "Data Source={0};";
		private static string DataPath = Path.Combine(DbBasePath, "Data");
		private static string FileFullDbPath = Path.Combine(DataPath, DbFileName);

		#endregion

		#region Db

		/// <summary>
		/// The file is created only when missing, so an existing database and its rows are kept.
		/// </summary>
		private static void CreateDbFile()
		{
			if (File.Exists(FileFullDbPath) == false)
			{
				SQLiteConnection.CreateFile(FileFullDbPath);
			}
		}

		internal static bool CreateAutoDownTable()
		{
			CreateDbFile();
			using (var connect = new SQLiteConnection(string.Format(ConnStr, FileFullDbPath)))
			{

				connect.Open();
				// S3Path as primary key allows only one row per path; the OR REPLACE and OR IGNORE
				// choice in InsertUpdateAutoDownFile depends on this.
				var SqlCreate = $@"S3Path               varchar(255)    PRIMARY KEY, 
                                   XmlKey               varchar(64)     NOT NULL,
                                   DtAddOn              DATETIME        NOT NULL,
                                   DtDownloadedOn       DATETIME        NULL,
                                   Downloaded           BOOLEAN         NOT NULL,
                                   Tries                INT             NOT NULL,
                                   SavedPath1           varchar(255)    NULL,
                                   SavedPath2           varchar(255)    NULL,
                                   Comment              varchar(255)    NULL";
				Acess.Query($"CREATE TABLE if not exists {TableName} ({SqlCreate})", connect);
				// The index is on Downloaded, the column that ListingAutoDownFile and
				// CleanAndShrink filter on.
				Acess.Query($"CREATE INDEX if not exists downloaded_index ON {TableName} (Downloaded)", connect);
				connect.Close();
				connect.Dispose();
			}

			return true;
		}

		internal static bool CleanAndShrink()
		{
			var r = true;
			using (var connect = new SQLiteConnection(string.Format(ConnStr, FileFullDbPath)))
			{
				connect.Open();
				// The cutoff is the day 60 days before now, written as yyyy-MM-dd and compared
				// with DtAddOn; only rows already downloaded are deleted.
				var SqlDel = $"{string.Format("{0:yyyy-MM-dd}", DateTime.Now.AddDays(-60))}";
				r = Acess.Query($"DELETE From {TableName} WHERE DtAddOn < '{SqlDel}' AND Downloaded = 1", connect);
				// r is overwritten here, so the returned value reflects only the VACUUM, which
				// rebuilds the file to give back space freed by the delete.
				r = Acess.Query("VACUUM", connect);
				connect.Close();
			}
			return r;
		}

		internal static bool DeleteAllRecords()
		{
			// Calling this first means the table exists before the delete runs.
			CreateAutoDownTable();
			var r = true;
			using (var connect = new SQLiteConnection(string.Format(ConnStr, FileFullDbPath)))
			{
				connect.Open();
				r = Acess.Query($"DELETE From {TableName}", connect);
				r = Acess.Query("VACUUM", connect);
				connect.Close();
			}
			return r;
		}


		/// <summary>
		/// Passes update true so the stored row for this S3Path is replaced with the changed
		/// values; no read-back is requested, and the result is discarded.
		/// </summary>
		internal static void UpdateSuccessAutoDownFile(AutomaticDownloadFile autoDownFile,string comment)
		{
			autoDownFile.Downloaded = true;
			autoDownFile.DtDownloadedOn = DateTime.Now;
			autoDownFile.Comment = comment;
			InsertUpdateAutoDownFile(autoDownFile, true, false);
		}

		internal static bool InsertUpdateAutoDownFile(AutomaticDownloadFile autoDownFile, bool update, bool checkIfSuccess)
		{
			var asSuccess = true;
			using (var connect = new SQLiteConnection(string.Format(ConnStr, FileFullDbPath)))
			{

 			  connect.Open();
 			  // With OR REPLACE an existing row with the same S3Path is overwritten; with OR
 			  // IGNORE the existing row stays and the new values are dropped without error.
 			  var actionSql = update ? "OR REPLACE" : "OR IGNORE";
			  // The ? placeholders are positional, so the parameters below must be added in the
			  // same order as this column list.
			  var command = new SQLiteCommand($"INSERT {actionSql} INTO {TableName} (S3Path, XmlKey, DtAddOn, DtDownloadedOn, Downloaded, Tries, SavedPath1, SavedPath2, Comment) values (?,?,?,?,?,?,?,?,?)", connect);
				
				command.Parameters.Add(new SQLiteParameter { ParameterName = "S3Path", Value = autoDownFile.S3Path });
				command.Parameters.Add(new SQLiteParameter { ParameterName = "XmlKey", Value = autoDownFile.XmlKey });
				command.Parameters.Add(new SQLiteParameter { ParameterName = "DtAddOn", Value = autoDownFile.DtAddOn });
				command.Parameters.Add(new SQLiteParameter { ParameterName = "DtDownloadedOn", Value = autoDownFile.DtDownloadedOn });
				command.Parameters.Add(new SQLiteParameter { ParameterName = "Downloaded", Value = autoDownFile.Downloaded });
				command.Parameters.Add(new SQLiteParameter { ParameterName = "Tries", Value = autoDownFile.Tries });
				command.Parameters.Add(new SQLiteParameter { ParameterName = "SavedPath1", Value = autoDownFile.SavedPath1 });
				command.Parameters.Add(new SQLiteParameter { ParameterName = "SavedPath2", Value = autoDownFile.SavedPath2 });
				command.Parameters.Add(new SQLiteParameter { ParameterName = "Comment", Value = autoDownFile.Comment });

				Acess.Query(command, connect);

				if (checkIfSuccess)
				{
					// The read-back is true whenever a row with this S3Path exists, which also
					// holds when OR IGNORE kept an older row.
					asSuccess = GetAutomaticDownloadFile(connect, autoDownFile.S3Path);
				}

				connect.Close();
				connect.Dispose();
			}

			return asSuccess;
		}


		/// <summary>
		/// The connection must already be open; it is left open for the caller.
		/// </summary>
		internal static bool GetAutomaticDownloadFile(SQLiteConnection connect, string s3Path)
		{
			var sql = $"SELECT S3Path FROM {TableName} Where S3Path = :s3Path";
			var command = new SQLiteCommand(sql, connect);
			command.Parameters.Add("s3Path", DbType.String).Value = s3Path;
			var adapter = new SQLiteDataAdapter(command);
			var ds = new DataSet();
			adapter.Fill(ds);
			if (ds.Tables[0]?.Rows.Count > 0)
			{
				return true;
			}
			return false;
		}


		internal static List<AutomaticDownloadFile> ListingAutoDownFile(int limit)
		{
			try
			{
				var listAutoDownFile = new List<AutomaticDownloadFile>();
				using (var connect = new SQLiteConnection(string.Format(ConnStr, FileFullDbPath)))
				{
					connect.Open();
				  // Only rows not yet downloaded are read, at most limit of them.
				  var command = new SQLiteCommand($"SELECT S3Path, XmlKey, DtAddOn, DtDownloadedOn, Downloaded, Tries, SavedPath1, SavedPath2, Comment FROM {TableName} " + $"Where Downloaded = 0 LIMIT {limit}", connect);
					var adapter = new SQLiteDataAdapter(command);
					var ds = new DataSet();
					adapter.Fill(ds);
					// Columns are read by position, so this mapping must follow the SELECT column
					// order; an empty DtDownloadedOn becomes null.
					listAutoDownFile = ds.Tables[0].Rows.Cast<DataRow>().Select(data => new AutomaticDownloadFile
					{
						S3Path = data.ItemArray[0].ToString(),
						XmlKey = data.ItemArray[1].ToString(),
						DtAddOn = Convert.ToDateTime
					  (data.ItemArray[2].ToString()),
						DtDownloadedOn = String.IsNullOrEmpty(data.ItemArray[3].ToString()) ? (DateTime?)null : Convert.ToDateTime(data.ItemArray[3].ToString()),
						Downloaded = Convert.ToBoolean(data.ItemArray[4].ToString()),
						Tries = Convert.ToInt32(data.ItemArray[5].ToString()),
						SavedPath1 = data.ItemArray[6].ToString(),
						SavedPath2 = data.ItemArray[7].ToString(),
						Comment = data.ItemArray[8].ToString()
					}).ToList();

					connect.Close();
					connect.Dispose();
				}
				return listAutoDownFile;
			}
			catch (Exception)
			{
				// Any failure, such as a missing table or a value that will not convert, gives an
				// empty list instead of an exception.
				return new List<AutomaticDownloadFile>();
			}
		}
		#endregion
	}
}
