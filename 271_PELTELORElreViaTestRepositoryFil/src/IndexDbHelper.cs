using System;
using System.Text;
using System.Data.SQLite;

using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using System.Data;
using System.Windows.Forms;
using System.Resources;


namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
    /// <summary>
    /// A class that contains various helper methods for a FileTestRepository index.
    /// </summary>
    abstract partial class IndexDbHelper
    {

        #region Field definitions

        // TestReport fields
        private const string TESTREPORT_FIELDS = @"report.id, report.name, date, report.title, tester, script.fullname, script.version,
						 num_testcases, num_succeeded, num_skipped, num_failed, 
						 execution_time_secs, report.cat_id ";

        #endregion

        #region Categories

        /// <summary>
        /// Gets the query for the details of a category.
        /// </summary>
        /// <param name="lCategoryId"></param>
        /// <returns></returns>
        internal static string GetQueryForCategory(long lCategoryId)
        {
            // The id is a number formatted straight into the SQL, so no escaping is needed here.
            return string.Format("SELECT categories.id, categories.name FROM categories WHERE id={0}", lCategoryId);
        }

        /// <summary>
        /// Gets the query for the ancestory of a category.
        /// </summary>
        /// <param name="lCategoryId"></param>
        /// <returns></returns>
        internal static string GetQueryForCategoryAncestory(long lCategoryId)
        {
            // Reads ancestors through the cat_ancestors table, which maps each category to all of
            // its ancestors; results are ordered by id.
            return
			string.Format(@"SELECT cat.id, cat.cat_id 
				  FROM categories AS cat, cat_ancestors AS anc 
				  WHERE anc.cat_id = {0} AND cat.id = anc.ancestor_id
				  ORDER BY cat.id;", lCategoryId);
        }

        /// <summary>
        /// Gets the query for the categories stored in a category with at least one testscript or testreport.
        /// </summary>
        /// <returns></returns>
        internal static string GetQueryForChildCategories(int nCategoryId, TestCategoryFilter filter)
        {
            string stCategoryQuery = "cat_id=" + nCategoryId.ToString();
            // Only the All filter is supported; every other value throws.
            if (filter == TestCategoryFilter.All)
            {
                return string.Format("SELECT categories.id, categories.name FROM categories WHERE {0};", stCategoryQuery);
            }

            // Not supported yet
            throw new NotImplementedException(Strings.Error_TheUsageOfCategoryFiltersIsNotImplementedYetPleaseUse);
        }

        /// <summary>
        /// Checks whether a category with a specified id exists in a database.
        /// </summary>
        /// <param name="nCategoryId"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        internal static bool CategoryExists(int nCategoryId, SQLiteConnection db)
        {
            string stQuery = IndexDbHelper.GetQueryForCategory(nCategoryId);
            return SqliteHelper.ExecuteQueryHasRows(db, stQuery);
        }

        /// <summary>
        /// Gets a category id of a category by a parent category id and name.
        /// </summary>
        /// <param name="nParentId"></param>
        /// <param name="category"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        internal static int GetCategoryId(int nParentId, string stName, SQLiteConnection db)
        {
            // Returns -1 when no row matches; the cast to int is safe only while ids stay within
            // the int range. LIKE makes the match case-insensitive for ASCII, and any % or _ in
            // the name still act as wildcards.
            return (int)ExecLongValueQuery(
                string.Format("SELECT id FROM categories WHERE name LIKE '{0}' AND cat_id = {1}",
                    SqlEscapeString(stName), nParentId), db);
        }
		
        /// <summary>
        /// Gets a category id of a category by fullname
        /// </summary>
        internal static long GetCategoryIdByFullName(string stName, SQLiteConnection db)
        {
            // Returns -1 when no category has this full name.
            return ExecLongValueQuery(
                "SELECT id FROM categories WHERE fullname LIKE '" + SqlEscapeString(stName) + "';", db);
        }

        /// <summary>
        /// Adds a category into the Categories table.
        /// </summary>
        /// <param name="parentCategory"></param>
        /// <param name="category"></param>
        /// <param name="db"></param>
        internal static int AddCategory(int nParentId, string stName, SQLiteConnection db)
        {
            // Adding is idempotent: an existing category with this parent and name is returned
            // unchanged.
            int nCategoryId = GetCategoryId(nParentId, stName, db);
            string stSqlName = SqlEscapeString(stName);

            // If category does not exist
            if (nCategoryId < 0)
            {
                string stFullnameQuery;

                // Is it a root category
                if (nParentId < 0)
                {
                    stFullnameQuery = "'" + stSqlName + "'";
                }
                else
                {
                    // The full name is built by the subquery from the parent's full name, for
                    // example parent "A.B" and name "C" give "A.B.C".
                    stFullnameQuery = "SELECT fullname || '." + stSqlName + "' FROM categories WHERE id=" + nParentId;
                }

                // The inserted row does not fill cat_ancestors, so the ancestor table must be kept
                // up to date elsewhere.
                string stQuery = string.Format("INSERT INTO categories (name, fullname, cat_id) values ('{0}', ({1}), {2});", stSqlName, stFullnameQuery, nParentId);
                SqliteHelper.ExecuteNonQuery(db, stQuery);
                // Reads the id back by parent and name rather than relying on the last inserted
                // row id.
                nCategoryId = GetCategoryId(nParentId, stName, db);
            }
            return nCategoryId;
        }

        /// <summary>
        /// Removes a category from categories table.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="db"></param>
        internal static void RemoveCategory(int nParentId, string stName, SQLiteConnection db)
        {
            RemoveCategory(GetCategoryId(nParentId, stName, db), db);
        }

        /// <summary>
        /// Removes a category from categories table.
        /// </summary>
        /// <param name="nCategoryId"></param>
        /// <param name="db"></param>
        internal static void RemoveCategory(int nCategoryId, SQLiteConnection db)
        {
            // Refuses to delete while any test script or test report sits in this category or one
            // of its descendants.
            if (IsCategoryUsed(nCategoryId, db))
            {
                throw new CannotDeleteCategoryException(Strings.Error_CategoryCannotBeDeletedSinceItIsInUseByAtLeastOneTestobject);
            }

            // The child rows are found through cat_ancestors, so that table must be deleted from
            // second; deleting it first would leave these categories in place.
            string stQuery =
                // Remove all child categories
                @"DELETE FROM categories WHERE id IN (SELECT cat_id FROM cat_ancestors WHERE ancestor_id = {0});";
            SqliteHelper.ExecuteNonQuery(db, string.Format(stQuery, nCategoryId));

            stQuery =
                // Invalidate the ancestor table
                @"DELETE FROM cat_ancestors WHERE cat_id IN (SELECT cat_id FROM cat_ancestors WHERE ancestor_id = {0});";
            SqliteHelper.ExecuteNonQuery(db, string.Format(stQuery, nCategoryId));
        }

        /// <summary>
        /// Checks weather there are testscripts or testreports in a category.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        internal static bool IsCategoryUsed(int nCategoryId, SQLiteConnection db)
        {
            // Counts scripts and reports in every category that has this one as an ancestor, so a
            // category only counts as itself if cat_ancestors lists it as its own ancestor.
            return 
            ExecLongValueQuery(
				string.Format(
				@"SELECT SUM(res) FROM (
                    SELECT COUNT(*) as res FROM cat_ancestors as anc, testscripts as obj WHERE anc.ancestor_id = {0} AND anc.cat_id = obj.cat_id
					UNION ALL
					SELECT COUNT(*) as res FROM cat_ancestors as anc, testreports as obj WHERE anc.ancestor_id = {0} AND anc.cat_id = obj.cat_id
					);", nCategoryId), db) > 0;
        }

        #endregion

        #region TestScripts

        /// <summary>
        /// Gets a query for list of testscripts.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        internal static string GetQueryForTestScriptsByName(string stFullName)
        {
            return string.Format(
                @"SELECT id, name, version, description, title, author, cat_id
				  FROM testscripts 
				  WHERE fullname LIKE '{0}';", SqlEscapeString(stFullName));
        }

        /// <summary>
        /// Gets a query for list of testscripts.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        internal static string GetQueryForTestScripts(ITestCategory category)
        {
            string stAdditionalWhereClause;
            string stFields = "";
            if (category == null)
            {
                // A null category selects uncategorised scripts, which are stored with cat_id -1.
                stAdditionalWhereClause = " WHERE script.cat_id = -1;";
            }
            else
            {
				// The categories table is joined in only when filtering by full name.
				stAdditionalWhereClause = string.Format(" WHERE script.cat_id = categories.id AND categories.fullname='{0}';", SqlEscapeString(category.FullName));
                stFields = ", categories";
            }
            return
                "SELECT script.id, script.name, script.version, script.description, script.title, script.author, script.cat_id" +
                " FROM testscripts as script" + stFields + stAdditionalWhereClause;
        }

        /// <summary>
        /// Gets a query for a TestScript.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        internal static string GetQueryForTestScript(string stFullName, Version version)
        {
            return string.Format(
                @"SELECT id, name, version, description, title, author, cat_id
				  FROM testscripts 
				  WHERE fullname LIKE '{0}' AND version = '{1}';", SqlEscapeString(stFullName), version);
        }

        /// <summary>
        /// Adds a testscript to the database.
        /// </summary>
        /// <param name="testScript"></param>
        /// <param name="db"></param>
        internal static void AddTestScript(ITestScript testScript, TestCategory effectiveCategory, SQLiteConnection db)
        {
			// -1 is stored for scripts without a category, matching the lookup in GetTestScriptId.
			string stCatId = (effectiveCategory == null) ? "-1" : effectiveCategory.Id.ToString();
			
			// Add script to database
			string stQuery = "INSERT INTO testscripts (name, fullname, version, description, title, author, cat_id)" +
				"values('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', {6});";
			ITestScriptInformation info = testScript.Information;
			stQuery = string.Format(stQuery,
			                        SqlEscapeString(info.Name), SqlEscapeString(info.FullName), info.Version,
			                        SqlEscapeString(info.Description), SqlEscapeString(info.Title),
			                        SqlEscapeString(info.Author), stCatId);
			SqliteHelper.ExecuteNonQuery(db, stQuery);
        }

        /// <summary>
        /// Removes testscript from the database.
        /// </summary>
        /// <param name="testScript"></param>
        /// <param name="db"></param>
        internal static void RemoveTestScript(ITestScript testScript, SQLiteConnection db)
        {
            long nTestScriptId = GetTestScriptId(testScript, db);
            if (nTestScriptId < 0)
                return;
            string stQuery = "DELETE FROM testscripts WHERE id=" + nTestScriptId + ";";
            // The query holds no placeholders, so this Format call leaves it unchanged.
            stQuery = string.Format(stQuery, testScript.Information.Name, testScript.Information.Version);
            SqliteHelper.ExecuteNonQuery(db, stQuery);

            // Remove references
            stQuery = "DELETE FROM tsrefs_by_ts WHERE ref_from_id=" + nTestScriptId + ";";
            SqliteHelper.ExecuteNonQuery(db, stQuery);
        }

        /// <summary>
        /// Gets the test script id in database.
        /// </summary>
        /// <param name="testScript"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        internal static long GetTestScriptId(ITestScript testScript, SQLiteConnection db)
        {
			string stQuery =
				@"SELECT id FROM testscripts 
					WHERE name LIKE '{0}' AND version='{1}' AND {2};";
			string stCatWhere;
			
			ITestScriptInformation info = testScript.Information;
			// Scripts are identified by name, version and category; -1 stands for no category.
			if (info.Category == null)
			{
				stCatWhere = "cat_id = -1";
			}
			else
			{
				// The cast fails if the category is not a TestCategory.
				stCatWhere = string.Format("cat_id={0}", ((TestCategory)info.Category).Id);
			}
            return ExecLongValueQuery(string.Format( 
            		stQuery, SqlEscapeString(info.Name), info.Version, stCatWhere), db);
        }

        /// <summary>
        /// Gets the testscript id in database by script name and version.
        /// </summary>
        internal static long GetTestScriptId(string stScriptFullname, Version version, SQLiteConnection db)
        {
            return ExecLongValueQuery(string.Format(
                        "SELECT id FROM testscripts WHERE fullname LIKE '{0}' AND version LIKE '{1}';", 
                            SqlEscapeString(stScriptFullname), SqlEscapeString(version.ToString())), db);
        }

        /// <summary>
        /// Gets the number of scripts in database.
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        internal static int GetTestScriptCount(SQLiteConnection db)
        {
            return (int)ExecLongValueQuery("SELECT Count(*) FROM testscripts;", db);
        }

        #endregion

        #region TestReports

        /// <summary>
        /// Gets the number of reports in database.
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        internal static int GetTestReportCount(SQLiteConnection db)
        {
            return (int)ExecLongValueQuery("SELECT Count(*) FROM testreports;", db);
        }

        /// <summary>
        /// Gets a query for a TestReports
        /// </summary>
        /// <param name="stFullName"></param>
        /// <returns></returns>
        internal static string GetQueryForTestReportsByName(string stFullName)
        {
            return string.Format(
                 @"SELECT " + TESTREPORT_FIELDS +
				@"  FROM testreports as report, testscripts as script
				  WHERE report.fullname LIKE '{0}' AND script.id = script_id;", SqlEscapeString(stFullName));
        }

        /// <summary>
        /// Gets a query for a TestReports
        /// </summary>
        /// <param name="stFullName"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        internal static string GetQueryForTestReportsByName(string stFullName, DateTime date)
        {
            return string.Format(
                 @"SELECT " + TESTREPORT_FIELDS +
				@"  FROM testreports as report, testscripts as script
				  WHERE report.fullname LIKE '{0}' 
					AND report.date = '{1}'
					AND script.id = script_id;", SqlEscapeString(stFullName), FormatSqlDate(date));
        }

        /// <summary>
        /// Gets a query for list of test reports.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        internal static string GetQueryForTestReports(ITestCategory category)
        {
            string stWhereCatId;
            string stFields = "";
            if (category == null)
            {
                stWhereCatId = " report.cat_id = -1 ";
            }
            else
            {
                stWhereCatId = string.Format(" report.cat_id = categories.id AND categories.fullname='{0}' ", SqlEscapeString(category.FullName));
                stFields = ", categories";
            }

            return @"SELECT " + TESTREPORT_FIELDS +
				@"  FROM testreports as report, testscripts as script" + stFields + @"
				  WHERE script.id = script_id AND " + stWhereCatId + ";";
        }

        /// <summary>
        /// Gets a query for list of test reports in which a script has been referenced.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        internal static string GetQueryForReferencingTestReports(string stScriptFullName, Version versionScript)
        {
            return string.Format(
                 @"SELECT " + TESTREPORT_FIELDS +
				@"  FROM testreports as report, testscripts as script, testscripts as refscript, tsrefs_by_tr 
				  WHERE script.id = report.script_id AND 
					refscript.fullname LIKE '{0}' AND refscript.version = '{1}' AND
					tsrefs_by_tr.ref_to_id = refscript.id AND 
					tsrefs_by_tr.ref_from_id = report.id;", SqlEscapeString(stScriptFullName), versionScript.ToString());
        }

        /// <summary>
        /// Adds a test report to the index.
        /// </summary>
        internal static void AddTestReport(ITestReport report, TestCategory effectiveCategory, SQLiteConnection db)
        {
			string stCatId = (effectiveCategory == null) ? "-1" : effectiveCategory.Id.ToString();
			
			// The referenced script must already be indexed, otherwise the report is rejected
			// before anything is written.
			long lScriptId = GetTestScriptId(report.Summary.ScriptName, report.Summary.ScriptVersion, db);
            if (lScriptId < 0)
            {
                throw new TestScriptNotInstalledException(Strings.Error_TestScriptReferencedByTestReportNotFound, report.Summary.ScriptName, report.Summary.ScriptVersion);
            }
			
			// References are collected before the insert, so a failure here leaves no half-written
			// report.
			TestScriptRefCollector refCollector = new TestScriptRefCollector();
			refCollector.CollectScriptReferences(report);

			// Add report to database
			string stQuery =
				@"INSERT INTO testreports 
				  (	name, fullname, date, script_id, title, tester, 
					num_testcases, num_succeeded, num_failed, num_skipped, 
					execution_time_secs, cat_id)
				VALUES
					('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', {6}, {7}, {8}, {9}, '{10}', {11});";
			
			ITestReportSummary info = report.Summary;
			stQuery = string.Format(
			        stQuery, 
			        SqlEscapeString(info.Name), SqlEscapeString(info.FullName), FormatSqlDate(info.Date),
			        lScriptId, SqlEscapeString(info.Title), SqlEscapeString(info.Tester),
			        info.Statistics.TotalTestCases,
			        info.Statistics.SucceededTestCases, info.Statistics.FailedTestCases, info.Statistics.SkippedTestCases,
			        (long)Math.Round(info.Statistics.TotalExecutionTime.TotalSeconds, 0), stCatId);
			SqliteHelper.ExecuteNonQuery(db, stQuery);

			// The name, date and category of a test report summary are guaranteed to be unique in the repository at file system level.
			long lReportId = IndexDbHelper.GetTestReportId(report, db);

			// Add references
			if (refCollector.References.Count > 0)
			{
				ITestReportCall[] calls = refCollector.References.ToArray();
                // References are inserted in batches of up to 100 OR terms, for example 250
                // references give three statements with 100, 100 and 50 terms.
                for (int nRefIndex = 0; nRefIndex < calls.Length; )
                {
                    StringBuilder sbOrCommands = new StringBuilder();
                    string stOr = "";
                    for(int nSubIndex = 0; nSubIndex < 100 && nRefIndex < calls.Length; nRefIndex++, nSubIndex++)
                    {
                        sbOrCommands.Append(stOr);
                        sbOrCommands.AppendFormat("(fullname='{0}' AND version='{1}')", 
                            SqlEscapeString(calls[nRefIndex].TestScriptName), calls[nRefIndex].TestScriptVersion);
                        stOr = " OR ";
                    }
                    // INSERT ... SELECT adds rows only for referenced scripts that exist in the
                    // index; unknown references are silently skipped.
                    stQuery = string.Format("INSERT INTO tsrefs_by_tr (ref_from_id, ref_to_id) SELECT {0}, id FROM testscripts WHERE {1}", lReportId, sbOrCommands);
				    SqliteHelper.ExecuteNonQuery(db, stQuery);
                }
			}
        }

        /// <summary>
        /// Removes a test report from the index.
        /// </summary>
        internal static void RemoveTestReport(ITestReport report, SQLiteConnection db)
        {
            // A missing report gives -1, so the deletes below then match no rows.
            long lTestReportId = GetTestReportId(report, db);
            string stQuery = string.Format("DELETE FROM testreports WHERE id={0};", lTestReportId);
            SqliteHelper.ExecuteNonQuery(db, stQuery);

            // Remove references
            stQuery = string.Format("DELETE FROM tsrefs_by_tr WHERE ref_from_id = {0};", lTestReportId);
            SqliteHelper.ExecuteNonQuery(db, stQuery);

        }


        /// <summary>
        /// Gets a test report id.
        /// </summary>
        internal static long GetTestReportId(ITestReport report, SQLiteConnection db)
        {
            string stQuery = @"SELECT id FROM testreports 
					WHERE name LIKE '{0}' AND date='{1}' AND cat_id='{2}';";
			
			ITestReportSummary info = report.Summary;
			// Must compute the category id the same way AddTestReport does, otherwise reports
			// cannot be found again.
			string stCatId = (info.Category == null) ? "-1" : ((TestCategory)info.Category).Id.ToString();
		
            return ExecLongValueQuery(string.Format(
            		stQuery, SqlEscapeString(info.Name), FormatSqlDate(info.Date), stCatId), db);
        }

        /// <summary>
        /// Gets the count of test reports that have been expanded a specified test script.
        /// </summary>
        /// <param name="stScriptFullName"></param>
        /// <param name="versionScript"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        internal static long GetCountOfReferencedTestReports(string stScriptFullName, Version versionScript, SQLiteConnection db)
        {
            string stQuery = string.Format(
                 @"SELECT COUNT(*)
				  FROM testreports as report, testscripts as script, testscripts as refscript, tsrefs_by_tr 
				  WHERE script.id = report.script_id AND 
					refscript.fullname LIKE '{0}' AND refscript.version = '{1}' AND
					tsrefs_by_tr.ref_to_id = refscript.id AND 
					tsrefs_by_tr.ref_from_id = report.id;", SqlEscapeString(stScriptFullName), SqlEscapeString(versionScript.ToString()));
            return ExecLongValueQuery(stQuery, db);
        }
        
        #endregion

        #region Local Helper Methods

        private static string SqlEscapeString(string st)
        {
            // Doubling single quotes is the only escaping applied; every string value in this
            // class must pass through here before it is placed inside quotes.
            return st.Replace("'", "''");
        }

        private static long ExecLongValueQuery(string stQuery, SQLiteConnection db)
        {
        	long? value = null;
        	SqliteHelper.ExecuteQueryFirstRow(db, stQuery, delegate(SQLiteDataReader reader)
 			{
 				value = reader.GetInt64(0);
        	});
        	// -1 signals no row or a NULL result, which callers test for as "not found"; a NULL
        	// value in the first column would throw in GetInt64 instead.
        	return (!value.HasValue) ? -1 : value.Value;
        }

       
        static string FormatSqlDate(DateTime date)
        {
            // Dates are stored in UTC with second precision, so lookups must format dates the same
            // way to match; fractional seconds are dropped.
            return date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss"); 
        }

        #endregion
    }
}
