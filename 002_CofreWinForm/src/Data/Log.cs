/*
 * Writes event rows to a SQLite file, one per day, named logN.db under Data\Log\<year>\<month>
 * next to the executable. CreateLogTable creates the file and its Log table, and InsertLog relies
 * on that table, adding the current time, the event text and the device id. Both methods rethrow
 * any exception.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;

namespace CofreWinForm.Data
{
    class Log
    {
        /// <summary>
        /// Static fields are set once, when the type is first used, so a process that runs past
        /// midnight keeps writing to the first day's file.
        /// </summary>
        private static string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + @"Data\" + @"Log" + @"\" + DateTime.Now.Year.ToString(), DateTime.Now.Month.ToString());
        private static string fileName = @"log" + DateTime.Now.Day.ToString() + ".db";
        private string tableName = "Log";
        /// <summary>
        /// Each instance computes this from the two static fields, so every instance points to the
        /// same file.
        /// </summary>
        private string fileFullName = Path.Combine(path, fileName);

        private DateTime date;
        private string eventOccur;
        private int deviceID;

        private int DeviceID
        {
            get
            {
                return this.deviceID;
            }
        }

        #region Metodos

        internal bool CreateLogTable()
        {
            try
            {
                SQLiteConnection.CreateFile(fileFullName);
                SQLiteConnection cnn = new SQLiteConnection("Data Source=" + fileFullName + ";");

                String query = "CREATE TABLE " + tableName + " (date DATETIME, eventOccur varchar(255), deviceID int)";

                Acess.Query(query, cnn);

                return true;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        internal bool InsertLog(string eventOccur)
        {
            try
            {
                SQLiteConnection cnn = new SQLiteConnection("Data Source=" + fileFullName + ";");
                // Only the table name is formatted into the SQL; the event text and other values
                // go in as parameters.
                String insert = String.Format("INSERT INTO {0} (date , eventOccur, deviceID) values (@date, @eventOccur, @deviceID)", tableName);
                using (SQLiteCommand command = new SQLiteCommand(insert, cnn))
                {
                    command.Parameters.AddWithValue("@date", DateTime.Now);
                    command.Parameters.AddWithValue("@eventOccur", eventOccur);
                    command.Parameters.AddWithValue("@deviceID", DeviceID);

                    cnn.Open();
                    command.ExecuteNonQuery();
                    cnn.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion

    }
}
