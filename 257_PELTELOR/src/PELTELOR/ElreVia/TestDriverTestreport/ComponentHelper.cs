/*
 * Resolves framework components from the shared ComponentManager, each keyed by a fixed GUID held
 * in Guids. The two Create methods call CreateInstance on every call. The Helpers and Factories
 * properties call it once and keep the result in a static field, so later reads return that same
 * object. The test data access is the only component that is set up after creation: it is bound to
 * the caller's action before being returned.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestDriverTestreport
{
    /// <summary>
    /// Type keys passed to ComponentManager.Singleton.CreateInstance. Changing a value changes
    /// which registered component a helper resolves to.
    /// </summary>
    internal static class Guids
    {
        public static readonly Guid ArgumentsHelper = new Guid("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}");
        public static readonly Guid ManagedLibraryManager = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        public static readonly Guid TestDataAccess = new Guid("{1FD4471B-ADB6-4d84-8785-9D787115F666}");
        public static readonly Guid TestConfigurationFactory = new Guid("{C6E6A304-40D8-468C-B0B9-0EE39AA5C9BB}");
        public static readonly Guid MultiPartDataAccess = new Guid("{DCB53965-815D-4750-89D9-4A9D47C12B9F}");
        public static readonly Guid SelectObjectControl = new Guid("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}");
        public static readonly Guid TestConfigurationHelper = new Guid("{511672DD-6AA8-40A5-8A81-E642DB9D1523}");
        public static readonly Guid TestManagerMessageFactory = new Guid("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}");
        public static readonly Guid ExecutionHelper = new Guid("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}");
        public static readonly Guid SaveGuiToConfigHelper = new Guid("{2122751C-C0CE-4DE1-ADC6-D70B165E8193}");
    }

    internal static class Helpers
    {
        /// <summary>
        /// Requests a data access component on each call and assigns the given action to it before
        /// returning. Callers therefore receive an object already tied to that action.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess(ITestAction action)
        {
            var da = ComponentManager.Singleton.CreateInstance<ITestDataAccess>(Guids.TestDataAccess);
            da.TestAction = action;
            return da;
        }

        /// <summary>
        /// Unlike CreateTestDataAccess, no action is assigned here, and CreateInstance is called
        /// again on every call.
        /// </summary>
        public static IMultipartDataAccess CreateMultiPartDataAccess()
        {
            return ComponentManager.Singleton.CreateInstance<IMultipartDataAccess>(Guids.MultiPartDataAccess);
        }

        /// <summary>
        /// Cache for Arguments. It stays null until the first read.
        /// </summary>
        private static IArgumentsHelper _argumentsHelper;
        public static IArgumentsHelper Arguments
        {
            get
            {
                // Only a read that finds the field null calls CreateInstance. If that call ever
                // yielded null, the next read would simply try again.
                if (_argumentsHelper == null)
                {
                    _argumentsHelper = ComponentManager.Singleton.CreateInstance<IArgumentsHelper>(Guids.ArgumentsHelper);
                }
                return _argumentsHelper;
            }
        }
        private static ITestConfigurationHelper _configHelper;
        /// <summary>
        /// Uses the same lazy pattern as Arguments: one resolved helper is kept and shared by every
        /// caller in the process.
        /// </summary>
        public static ITestConfigurationHelper Configuration
        {
            get
            {
                if (_configHelper == null)
                {
                    _configHelper = ComponentManager.Singleton.CreateInstance<ITestConfigurationHelper>(Guids.TestConfigurationHelper);
                }
                return _configHelper;
            }
        }

        private static ITestExecutionHelper _executionHelper;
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

        private static ISaveGuiToConfigHelper _saveGuiHelper;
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
    }

    /// <summary>
    /// Caches the configuration entry factory and the message factory with the same
    /// null-check-then-create pattern as Helpers.
    /// </summary>
    internal static class Factories
    {
        private static ITestConfigurationFactory s_configEntryFactory;
        public static ITestConfigurationFactory ConfigEntry
        {
            get
            {
                if (s_configEntryFactory == null)
                {
                    s_configEntryFactory = ComponentManager.Singleton.CreateInstance<ITestConfigurationFactory>(Guids.TestConfigurationFactory);
                }
                return s_configEntryFactory;
            }
        }
        private static ITestManagerMessageFactory s_messageFactory;
        public static ITestManagerMessageFactory MessageFactory
        {
            get
            {
                if (s_messageFactory == null)
                {
                    s_messageFactory = ComponentManager.Singleton.CreateInstance<ITestManagerMessageFactory>(Guids.TestManagerMessageFactory);
                }
                return s_messageFactory;
            }
        }
    }
}
