using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{    
    /// <summary>
    /// Helper methods.
    /// </summary>
    internal static class Helpers
    {

        /// <summary>
        /// Create a <see cref="ITestDataAccess"/> which is suitable for the given action.
        /// </summary>
        /// <param name="action">The test action.</param>
        /// <returns></returns>
        public static ITestDataAccess CreateTestDataAccess(ITestAction action)
        {
            // A fresh data access object is created on each call and bound to the action before it
            // is returned; nothing is cached.
            var dataAccess = APEnvironment.CreateTestDataAccess();
            dataAccess.TestAction = action;
            return dataAccess;
        }        
	}
}
