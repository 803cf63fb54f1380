/*
 * Sets the stored version number to 2 and then refreshes the root-page data through the base
 * helpers, on one connection that is closed afterwards.
 */
using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    internal sealed class TblVersionUpdater: AlarmStorageUpdater, IAlarmStorageUpdater
    {
        internal TblVersionUpdater(string stAlarmStorageFileName)
            : base(stAlarmStorageFileName) {
        }

        public void PerformUpdate()
        {
            SQLiteConnection storageConn = null;
            try
            {
                storageConn = OpenConnection(_stAlarmStorageFileName);

                // With no WHERE clause, every row in TblVersion gets Version 2.
                string sqlCommand = String.Format("UPDATE TblVersion SET Version = {0}", 2);
                ExecuteCommand(storageConn, sqlCommand);

                UpdateTblRootPages(storageConn);
                storageConn = CloseConnection(storageConn);
            }
            finally
            {
                storageConn = CloseConnection(storageConn);
            }
        }
    }
}
