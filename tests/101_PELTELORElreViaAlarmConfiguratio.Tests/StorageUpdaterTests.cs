using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Tests
{
    /// <summary>A fact that runs where the served SQLite package has a native library for Mono (x64; none for Arm).</summary>
    public sealed class SQLiteFactAttribute : FactAttribute
    {
        public SQLiteFactAttribute()
        {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
                Skip = "System.Data.SQLite.Core has no native library for this processor";
        }
    }

    public class StorageUpdaterTests : IDisposable
    {
        readonly string _stFile = Path.Combine(Path.GetTempPath(), "101test_" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            File.Delete(_stFile);
        }

        static void PerformUpdate(string stClass, params object[] args)
        {
            Type type = Assembly.Load("101_PELTELORElreViaAlarmConfiguratio").GetType("PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater." + stClass);
            object updater = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, args, null);
            type.GetMethod("PerformUpdate").Invoke(updater, null);
        }

        SQLiteConnection Open()
        {
            var con = new SQLiteConnection("Data Source=" + _stFile);
            con.Open();
            return con;
        }

        /// <summary>Runs the SQL with the values bound to @p0, @p1, ...</summary>
        static void Execute(SQLiteConnection con, string sql, params object[] values)
        {
            using (var cmd = new SQLiteCommand(sql, con))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>The rows, each as its values joined by "|" (so integers of either width compare alike).</summary>
        static List<string> Rows(SQLiteConnection con, string sql)
        {
            var rows = new List<string>();
            using (var cmd = new SQLiteCommand(sql, con))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(string.Join("|", row));
                }
            }
            return rows;
        }

        [SQLiteFact]
        public void TblAlarmEnlarger_WidensTheAlarmTableKeepingItsRows_AndAddsTheVersionTables()
        {
            using (SQLiteConnection con = Open())
            {
                Execute(con, "CREATE TABLE TblAlarm (AlarmGroupId INTEGER, AlarmId INTEGER, State INTEGER, Timestamp INTEGER, LValue1 TEXT, LValue2 TEXT)");
                Execute(con, "INSERT INTO TblAlarm VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", 1, 7, 2, 1000, "a", "b");
            }

            PerformUpdate("TblAlarmEnlarger", _stFile, 0, 4);

            using (SQLiteConnection con = Open())
            {
                Assert.Equal("1|7|2|1000|a|b||", Rows(con, "SELECT AlarmGroupId, AlarmId, State, Timestamp, LValue1, LValue2, LValue3, LValue4 FROM TblAlarm")[0]);
                Assert.Equal("2", Rows(con, "SELECT Version FROM TblVersion")[0]);
                Assert.Equal(Rows(con, "SELECT type, name, tbl_name, rootpage FROM sqlite_master ORDER BY name"), Rows(con, "SELECT type, name, tbl_name, rootpage FROM TblRootPages ORDER BY name"));
            }
        }

        [SQLiteFact]
        public void TblVersionUpdater_SetsVersion2AndRefreshesTheRootPages()
        {
            using (SQLiteConnection con = Open())
            {
                Execute(con, "CREATE TABLE TblAlarm (AlarmGroupId INTEGER, AlarmId INTEGER, State INTEGER, Timestamp INTEGER, LValue1 TEXT)");
                Execute(con, "CREATE TABLE TblVersion (Version INTEGER)");
                Execute(con, "INSERT INTO TblVersion VALUES (@p0)", 1);
                Execute(con, "CREATE TABLE TblRootPages (type TEXT, name TEXT, tbl_name TEXT, rootpage INTEGER)");
                Execute(con, "INSERT INTO TblRootPages VALUES (@p0, @p1, @p2, @p3)", "table", "TblOld", "TblOld", 99);
            }

            PerformUpdate("TblVersionUpdater", _stFile);

            using (SQLiteConnection con = Open())
            {
                Assert.Equal("2", Rows(con, "SELECT Version FROM TblVersion")[0]);
                Assert.Equal(Rows(con, "SELECT type, name, tbl_name, rootpage FROM sqlite_master ORDER BY name"), Rows(con, "SELECT type, name, tbl_name, rootpage FROM TblRootPages ORDER BY name"));
            }
        }
    }
}
