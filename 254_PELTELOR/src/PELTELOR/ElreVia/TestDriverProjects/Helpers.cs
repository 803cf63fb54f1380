/*
 * Gives the test actions access to helper components that it creates through
 * ComponentManager.Singleton, each looked up by its entry in Guids. It follows two patterns. The
 * Create methods build a fresh instance on every call, and CreateTestDataAccess also binds that
 * instance to the given test action. The properties create their component on first read and keep
 * it in a static field, and nothing here ever resets those fields. Callers never construct these
 * components themselves; they always go through this class.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    static class Helpers
    {
        /// <summary>
        /// Backing fields for the lazy properties below; each stays null until its property is
        /// first read and then keeps that single instance.
        /// </summary>
        static IArgumentsHelper _argumentsHelper;
        static ITestConfigurationHelper _configHelper;
        static ITestExecutionHelper _executionHelper;
        static ISaveGuiToConfigHelper _saveGuiHelper;
        static ITestManagerMessageFactory s_messageFactory;
        static ITestMessageHandlingFactory s_messageHandlingFactory;

        /// <summary>
        /// Returns a new accessor on every call, so two actions never share one; the Exists,
        /// ReadString and ReadBool calls made by the caller then work against the action given
        /// here.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess(ITestAction action)
        {
            ITestDataAccess testdataAccess = ComponentManager.Singleton.CreateInstance<ITestDataAccess>(Guids.TestDataAccess);
            // The action is set before the accessor is returned, so callers get an object that is
            // already tied to its test step.
            testdataAccess.TestAction = action;
            return testdataAccess;
        }

        /// <summary>
        /// No caching here, unlike the properties: each call yields a separate instance.
        /// </summary>
        public static IMultipartDataAccess CreateMultiPartDataAccess()
        {
            IMultipartDataAccess multipartDataAccess = ComponentManager.Singleton.CreateInstance<IMultipartDataAccess>(Guids.MultiPartDataAccess);
            return multipartDataAccess;
        }

        public static IArgumentsHelper Arguments
        {
            get
            {
                if (_argumentsHelper == null)
                {
                    _argumentsHelper = ComponentManager.Singleton.CreateInstance<IArgumentsHelper>(Guids.ArgumentsHelper);
                }
                return _argumentsHelper;
            }
        }

        /// <summary>
        /// TestActionSetProjectInformation.ValidateConfiguration casts this instance to
        /// ITestConfigurationHelper2 with as, so that method depends on the component also
        /// implementing that interface.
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

        /// <summary>
        /// Same lazy create-and-cache pattern as the properties above, using
        /// Guids.TestManagerMessageFactory.
        /// </summary>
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
