/*
 * Widens TblAlarm in the SQLite alarm storage to the configured maximum number of latch-value
 * columns. PerformUpdate counts the existing columns whose names start with "LValue" and rebuilds
 * the table only when that count is below the maximum. A rebuild adds the version and root-page
 * tables, holds the rows in a copy, recreates and refills TblAlarm, then refreshes the root pages.
 */
using System;
using System.Text;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    internal sealed class TblAlarmEnlarger : AlarmStorageUpdater, IAlarmStorageUpdater
    {
        private int _iCountLatchVariablesCurr;
        private int _iCountLatchVariablesMax;

        internal TblAlarmEnlarger(string stAlarmStorageFileName, int iCountLatchVariablesCurr, int iCountLatchVariablesMax)
            : base(stAlarmStorageFileName) {
            _iCountLatchVariablesCurr = iCountLatchVariablesCurr;
            _iCountLatchVariablesMax = iCountLatchVariablesMax;
        }

        /// <summary>
        /// Creates TblVersion (seeded with 2), TblRootPages and its rootpage index. If any
        /// statement throws, for example because TblVersion already exists, the remaining
        /// statements are skipped and the error is ignored.
        /// </summary>
        private void TryToCreateNewTablesSince3_5_8_0(SQLiteConnection con)
        {
            try
            {
                string sqlCommand = "CREATE TABLE TblVersion (Version INTEGER)";
                ExecuteCommand(con, sqlCommand);
                sqlCommand = "CREATE TABLE TblRootPages (type TEXT, name TEXT, tbl_name TEXT, rootpage INTEGER)";
                ExecuteCommand(con, sqlCommand);

                sqlCommand = "CREATE INDEX IdxRootpage ON TblRootPages (rootpage ASC)";
                ExecuteCommand(con, sqlCommand);

                sqlCommand = String.Format("INSERT INTO TblVersion VALUES ({0})", 2);
                ExecuteCommand(con, sqlCommand);
            }
            catch { }
        }

        public void PerformUpdate()
        {
            SQLiteConnection storageConn = null;
            try
            {
                storageConn = OpenConnection(_stAlarmStorageFileName);

                SQLiteCommand cmdCheckNumbOfL = new SQLiteCommand("pragma table_info(TblAlarm)", storageConn);
                SQLiteDataReader readerColumnsTblAlarm = cmdCheckNumbOfL.ExecuteReader();

                _iCountLatchVariablesCurr = 0;
                if (readerColumnsTblAlarm.HasRows)
                {
                    while (readerColumnsTblAlarm.Read())
                    {
                        string pragmaColmName = readerColumnsTblAlarm.GetString(readerColumnsTblAlarm.GetOrdinal("name"));
                        if (pragmaColmName.StartsWith("LValue"))
                        {
                            _iCountLatchVariablesCurr++;
                        }
                    }
                }
                readerColumnsTblAlarm.Dispose();
                cmdCheckNumbOfL.Dispose();
                
                // Example: columns LValue1 to LValue3 with a maximum of 5 gives 3 < 5, so the
                // table is rebuilt. At 5 or more, nothing changes.
                if (_iCountLatchVariablesCurr < _iCountLatchVariablesMax)
                {
                    TryToCreateNewTablesSince3_5_8_0(storageConn);  

                    // The copy holds the rows while TblAlarm is dropped and recreated, so it must
                    // still exist when InsertIntoTblAlarm runs with the old column count.
                    string sqlCommand = "CREATE TABLE TblAlarmCopy AS SELECT * FROM TblAlarm";
                    ExecuteCommand(storageConn, sqlCommand);
                    sqlCommand = "DROP TABLE TblAlarm";
                    ExecuteCommand(storageConn, sqlCommand);
                    
                    CreateTblAlarm(storageConn, _iCountLatchVariablesMax);
                    
                    InsertIntoTblAlarm(storageConn, _iCountLatchVariablesCurr);
                    
                    sqlCommand = "DROP TABLE TblAlarmCopy";
                    ExecuteCommand(storageConn, sqlCommand);
                    
                    // Runs last, after every table has been created and dropped.
                    UpdateTblRootPages(storageConn);
                }
                storageConn = CloseConnection(storageConn);
            }
            finally
            {
                storageConn = CloseConnection(storageConn);
            }
        }
    }
}
