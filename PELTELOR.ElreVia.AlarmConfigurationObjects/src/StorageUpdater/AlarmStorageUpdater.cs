// Written for this build: part of 101's own code that was not shipped (the updaters' base: connection, commands and
// the layout of the alarm table).
using System;
using System.Linq;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    /// <summary>
    /// Base of the alarm storage updaters. The alarm table TblAlarm holds the fixed columns of
    /// <see cref="FIXED_COLUMNS"/> followed by one column per latch variable (LValue1, LValue2, ...);
    /// TblRootPages mirrors the schema table (sqlite_master) of the file.
    /// </summary>
    internal abstract class AlarmStorageUpdater
    {
        private static readonly string[] FIXED_COLUMNS = new string[] { "AlarmGroupId", "AlarmId", "State", "Timestamp" };

        protected string _stAlarmStorageFileName;

        protected AlarmStorageUpdater(string stAlarmStorageFileName)
        {
            if (string.IsNullOrEmpty(stAlarmStorageFileName))
                throw new ArgumentNullException("stAlarmStorageFileName");
            _stAlarmStorageFileName = stAlarmStorageFileName;
        }

        /// <summary>Opens the existing file; a missing file is an error, not a new database.</summary>
        protected static SQLiteConnection OpenConnection(string stFileName)
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = stFileName;
            builder.FailIfMissing = true;
            SQLiteConnection con = new SQLiteConnection(builder.ConnectionString);
            con.Open();
            return con;
        }

        /// <summary>Closes the connection (if any) and returns null, so the caller's variable is cleared.</summary>
        protected static SQLiteConnection CloseConnection(SQLiteConnection con)
        {
            if (con != null)
                con.Dispose();
            return null;
        }

        protected static void ExecuteCommand(SQLiteConnection con, string stSqlCommand)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(stSqlCommand, con))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Creates TblAlarm with the fixed columns and <paramref name="iCountLatchVariables"/> latch variable columns.</summary>
        protected static void CreateTblAlarm(SQLiteConnection con, int iCountLatchVariables)
        {
            string stColumns = string.Join(", ", FIXED_COLUMNS.Select(c => c + " INTEGER").Concat(LatchColumns(iCountLatchVariables).Select(c => c + " TEXT")));
            ExecuteCommand(con, "CREATE TABLE TblAlarm (" + stColumns + ")");
        }

        /// <summary>Copies the rows of TblAlarmCopy into TblAlarm: the fixed columns and the first <paramref name="iCountLatchVariables"/> latch variables.</summary>
        protected static void InsertIntoTblAlarm(SQLiteConnection con, int iCountLatchVariables)
        {
            string stColumns = string.Join(", ", FIXED_COLUMNS.Concat(LatchColumns(iCountLatchVariables)));
            ExecuteCommand(con, "INSERT INTO TblAlarm (" + stColumns + ") SELECT " + stColumns + " FROM TblAlarmCopy");
        }

        /// <summary>Refills TblRootPages from the schema table, so it names the root page of every table and index as it is now.</summary>
        protected static void UpdateTblRootPages(SQLiteConnection con)
        {
            using (SQLiteTransaction transaction = con.BeginTransaction())
            {
                ExecuteCommand(con, "DELETE FROM TblRootPages");
                ExecuteCommand(con, "INSERT INTO TblRootPages (type, name, tbl_name, rootpage) SELECT type, name, tbl_name, rootpage FROM sqlite_master");
                transaction.Commit();
            }
        }

        private static string[] LatchColumns(int iCount)
        {
            return Enumerable.Range(1, iCount).Select(i => "LValue" + i).ToArray();
        }
    }
}
