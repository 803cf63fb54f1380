/*
 * Obtains data-access objects from APEnvironment; the test variant is bound to the supplied action
 * before it is handed back.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
	internal static class Helpers
	{
        public static ITestDataAccess CreateTestDataAccess(ITestAction action)
        {
            ITestDataAccess tda = APEnvironment.CreateTestDataAccess();
            // Assigned here so callers receive an object already tied to this action.
            tda.TestAction = action;
            return tda;
        }

        public static IMultipartDataAccess CreateMultiPartDataAccess()
        {
            return APEnvironment.CreateMultipartDataAccess();
        }
	}
}
