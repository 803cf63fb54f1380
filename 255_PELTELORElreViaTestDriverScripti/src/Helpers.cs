/*
 * Gives access to test-manager components built by the component manager from the Guids constants.
 * The four helper properties create their component on first read, store it in a static field and
 * return that same instance afterwards. The two Create methods instead build a new instance on
 * every call.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverScripting {
    internal static class Helpers {

        #region methods

        /// <summary>
        /// Returns a fresh data-access object on each call, already bound to the given action, so
        /// callers never share one between actions.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess(ITestAction action) {
            ITestDataAccess tdataacc = ComponentManager.Singleton.CreateInstance<ITestDataAccess>(Guids.TestDataAccess);
            tdataacc.TestAction = action;
            return tdataacc;
        }

        /// <summary>
        /// Not cached, unlike the helper properties below; each caller gets its own instance.
        /// </summary>
        public static IMultipartDataAccess CreateMultiPartDataAccess() {
            IMultipartDataAccess mpDataAcc = ComponentManager.Singleton.CreateInstance<IMultipartDataAccess>(Guids.MultiPartDataAccess);
            return mpDataAcc;
        }

        #endregion methods

        #region members

        /// <summary>
        /// These fields stay null until the matching property is first read, and are never reset
        /// afterwards.
        /// </summary>
        private static IArgumentsHelper _argumentsHelper;
        private static ITestConfigurationHelper _configHelper;
        private static ITestExecutionHelper _executionHelper;
        private static ISaveGuiToConfigHelper _saveGuiHelper;

        #endregion members

        #region properties
        public static IArgumentsHelper Arguments {
            get {
                // A null result from CreateInstance is not cached, so the next read tries to
                // create the component again; the other three properties below work the same way.
                if (_argumentsHelper == null)
                    _argumentsHelper = ComponentManager.Singleton.CreateInstance<IArgumentsHelper>(Guids.ArgumentsHelper);

                return _argumentsHelper;
            }
        }

        public static ITestConfigurationHelper Configuration {
            get {
                if (_configHelper == null)
                    _configHelper = ComponentManager.Singleton.CreateInstance<ITestConfigurationHelper>(Guids.TestConfigurationHelper);

                return _configHelper;
            }
        }

        public static ITestExecutionHelper Execution {
            get {
                if (_executionHelper == null)
                    _executionHelper = ComponentManager.Singleton.CreateInstance<ITestExecutionHelper>(Guids.ExecutionHelper);

                return _executionHelper;
            }
        }

        public static ISaveGuiToConfigHelper SaveGuiHelper {
            get {
                if (_saveGuiHelper == null)
                    _saveGuiHelper = ComponentManager.Singleton.CreateInstance<ISaveGuiToConfigHelper>(Guids.SaveGuiToConfigHelper);

                return _saveGuiHelper;
            }
        }

        #endregion properties

    }
}
