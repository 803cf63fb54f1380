/*
 * Gives the test actions access to shared framework services, each created through
 * ComponentManager.Singleton with a GUID from Guids. The two Create methods ask the component
 * manager on every call. The properties create their service on first access and then return the
 * cached object from a static field for the rest of the process. Actions read their parameters
 * through Configuration, as TestActionFindMessage does in Execute.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    static class Helpers
    {
        /// <summary>
        /// Binds the new data access component to the given action before returning it, so callers
        /// receive it already tied to that action.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess(ITestAction action)
        {
            var data = ComponentManager.Singleton.CreateInstance<ITestDataAccess>(Guids.TestDataAccess);
            data.TestAction = action;
            return data;
        }

        public static IMultipartDataAccess CreateMultiPartDataAccess()
        {
            return ComponentManager.Singleton.CreateInstance<IMultipartDataAccess>(Guids.MultiPartDataAccess);
        }

        /// <summary>
        /// Stays null until Arguments is first read; each property below uses the same caching.
        /// </summary>
        static IArgumentsHelper _argumentsHelper = null;
        public static IArgumentsHelper Arguments
        {
            get
            {
                // The lookup runs only while the field is null, so after one successful creation
                // all actions share that single instance and any state it holds.
                if (_argumentsHelper == null)
                {
                    _argumentsHelper = ComponentManager.Singleton.CreateInstance<IArgumentsHelper>(Guids.ArgumentsHelper);
                }
                return _argumentsHelper;
            }
        }

        static ITestConfigurationHelper _configHelper = null;
        public static ITestConfigurationHelper Configuration
        {
            get
            {
                if(_configHelper == null)
                {
                    _configHelper =  ComponentManager.Singleton.CreateInstance<ITestConfigurationHelper>(Guids.TestConfigurationHelper);
                }
                return _configHelper;
            }
        }

        static ITestExecutionHelper _executionHelper = null;
        public static ITestExecutionHelper Execution
        {
            get
            {
                if (_executionHelper == null)
                {
                    _executionHelper = ComponentManager.Singleton.CreateInstance<ITestExecutionHelper>(Guids.ExecutionHelper);
                }
                return _executionHelper;
            }
        }

        static ISaveGuiToConfigHelper _saveGuiHelper = null;
        public static ISaveGuiToConfigHelper SaveGuiHelper
        {
            get
            {
                if (_saveGuiHelper == null)
                {
                    _saveGuiHelper = ComponentManager.Singleton.CreateInstance<ISaveGuiToConfigHelper>(Guids.SaveGuiToConfigHelper);
                }
                return _saveGuiHelper;
            }
        }

        static ITestMessageHandlingFactory s_messageHandlingFactory = null;
        public static ITestMessageHandlingFactory MessageHandlingFactory
        {
            get
            {
                if (s_messageHandlingFactory == null)
                {
                    s_messageHandlingFactory = ComponentManager.Singleton.CreateInstance<ITestMessageHandlingFactory>(Guids.TestMessageHandlingFactory);
                }
                return s_messageHandlingFactory;
            }
        }

    }
}
