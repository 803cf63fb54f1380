/*
 * Extension methods that run SQL text on an open SQLite connection, each creating a fresh command
 * and disposing it in a finally block even when execution throws. ExecuteBatch builds on
 * ExecuteNonQuery to wrap a statement string in an explicit transaction, rolling back and
 * rethrowing on failure.
 */
using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
	internal static class SqliteHelper
	{
		internal static bool ExecuteQueryHasRows(this SQLiteConnection conn, string stQuery)
		{
			SQLiteCommand cmd = null;
			try
			{
				cmd = new SQLiteCommand(stQuery, conn);
				using (SQLiteDataReader reader = cmd.ExecuteReader())
				{
					// Reports whether the result set has any row without reading one; the reader
					// is closed before the command is disposed.
					return reader.HasRows;
				}
			}
			finally
			{
				cmd?.Dispose();
			}
		}

		internal static void ExecuteQueryAllRows(this SQLiteConnection conn, string stQuery, Action<SQLiteDataReader> rowAction)
		{
			SQLiteCommand cmd = null;
			try
			{
				cmd = new SQLiteCommand(stQuery, conn);
				using (SQLiteDataReader reader = cmd.ExecuteReader())
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							rowAction.Invoke(reader);
						}
					}
				}
			}
			finally
			{
				cmd?.Dispose();
			}
		}

		internal static void ExecuteQueryFirstRow(this SQLiteConnection conn, string stQuery, Action<SQLiteDataReader> rowAction)
		{
			SQLiteCommand cmd = null;
			try
			{
				cmd = new SQLiteCommand(stQuery, conn);
				using (SQLiteDataReader reader = cmd.ExecuteReader())
				{
					// Only the first row is handed to rowAction; any further rows are ignored, and
					// nothing is invoked on an empty result.
					if (reader.HasRows && reader.Read())
					{
						rowAction.Invoke(reader);
					}
				}
			}
			finally
			{
				cmd?.Dispose();
			}
		}

		internal static int ExecuteNonQuery(this SQLiteConnection conn, string stQuery)
		{
			SQLiteCommand cmd = null;
			try
			{
				cmd = new SQLiteCommand(stQuery, conn);
				return cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd?.Dispose();
			}
		}

		internal static void ExecuteBatch(this SQLiteConnection conn, string stQuery)
		{
			// Null or empty text returns without opening a transaction.
			if (string.IsNullOrEmpty(stQuery))
			{
				return;
			}
			bool bRollBack = true;
			conn.ExecuteNonQuery("BEGIN TRANSACTION;");
			try
			{
				conn.ExecuteNonQuery(stQuery);
				conn.ExecuteNonQuery("END TRANSACTION;");
				// Cleared after END so that a failing commit is rolled back too.
				bRollBack = false;
			}
			catch
			{
				if (bRollBack)
				{
					conn.ExecuteNonQuery("ROLLBACK TRANSACTION;");
				}
				throw;
			}
		}

	}
}
