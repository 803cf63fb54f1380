// Missing code of part 271 (the file-system test repository; not shipped with it), written for this build with only
// the members its callers use.
namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
    abstract partial class IndexDbHelper
    {
        /// <summary>
        /// Column indexes of a row read with TESTREPORT_FIELDS. Each name is the factory parameter the column feeds:
        /// CreateTestReportSummary(stName, category, stUser = title, stMachine = script name, stProduct = script version,
        /// stDate, stAdditionalInfo = tester) and CreateTestReportStatistics(nPassed = test cases, nFailed = succeeded,
        /// nInconclusive = skipped, nInfo = failed, nSeconds).
        /// </summary>
        internal enum TestReportFields
        {
            nID = 0,            // report.id
            stName = 1,         // report.name
            stDate = 2,         // date
            stUser = 3,         // report.title
            stAdditionalInfo = 4, // tester
            stMachine = 5,      // script.fullname
            stProduct = 6,      // script.version
            nPassed = 7,        // num_testcases
            nFailed = 8,        // num_succeeded
            nInconclusive = 9,  // num_skipped
            nInfo = 10,         // num_failed
            nSeconds = 11,      // execution_time_secs
            nCategoryID = 12,   // report.cat_id
        }
    }
}
