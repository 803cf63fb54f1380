// Written for this build: the report driver's data access of an action (not shipped with 269), as its pages and executors call it.
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvTestReport
{
    internal static class TestReportHelper
    {
        /// <summary>A new data access of the test manager, bound to the action.</summary>
        internal static ITestDataAccess CreateDataWrapper(ITestAction action)
        {
            ITestDataAccess data = APEnvironment.CreateTestDataAccess();
            data.TestAction = action;
            return data;
        }
    }
}
