// Written for this build: the object driver's access to the test manager's helper components (not shipped with 252),
// created by type guid through the component model on first use, as the other drivers' Helpers do.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    static class Helpers
    {
        static IArgumentsHelper s_arguments;

        /// <summary>A new data access bound to the step (not cached).</summary>
        public static ITestDataAccess CreateTestDataAccess(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
        {
            ITestDataAccess dataAccess = ComponentManager.Singleton.CreateInstance<ITestDataAccess>(Guids.TestDataAccess);
            dataAccess.TestAction = action;
            return dataAccess;
        }

        static ITestConfigurationHelper s_configuration;
        static ITestExecutionHelper s_execution;

        public static IArgumentsHelper Arguments
        {
            get { return s_arguments ?? (s_arguments = ComponentManager.Singleton.CreateInstance<IArgumentsHelper>(Guids.ArgumentsHelper)); }
        }

        public static ITestConfigurationHelper Configuration
        {
            get { return s_configuration ?? (s_configuration = ComponentManager.Singleton.CreateInstance<ITestConfigurationHelper>(Guids.TestConfigurationHelper)); }
        }

        public static ITestExecutionHelper Execution
        {
            get { return s_execution ?? (s_execution = ComponentManager.Singleton.CreateInstance<ITestExecutionHelper>(Guids.ExecutionHelper)); }
        }
    }
}
