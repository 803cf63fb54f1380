/*
 * Gives static, shared access to engine and test-manager services through one DependencyBag held
 * in s_bag. Every member reads s_bag.Value, so the first access to any of them builds the bag, and
 * later accesses reuse that same instance. A Lazy<T> built from a factory delegate runs that
 * delegate only once, even when several threads make the first access at the same time. Properties
 * return a provider's Value, the Create methods call the provider's Create instead, and FrameForm
 * reads through a proxy. No member checks for null, so whatever a provider yields reaches the
 * caller as is.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.TestManager.CommandHelper;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Controls;

namespace PELTELOR.ElreVia.TestDriverDevices
{
    /// <summary>
    /// Broad access to all of environment's API. Could be a facade, if it weren't that simple. Relays API of many engine/plugin interfaces.
    /// This helper class eases much inter-API communication by offering the only-if-once-created objects directly as member rather than they must be created before use (by factory methods),..
    /// This way it is possible to recall already existing instances directly.
    /// </summary>
    /// <see cref="DependencyBag"/>
    internal static class APEnvironment
    {
        #region Public properties

        /// <summary>
        /// Reading any member, this one included, constructs the DependencyBag if it does not exist
        /// yet.
        /// </summary>
        public static IEngine9 Engine  
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager ObjectMgr   
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; } 
        }

        public static IMessageServiceWithKeys MessageService  
        {
            get { return s_bag.Value.MessageServiceProvider.Value; } 
        }

        public static IOnlineManager10 OnlineMgr  
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; } 
        }

        /// <summary>
        /// Unlike the other properties, this one reads FrameForm from FrameFormProxy rather than a
        /// provider's Value.
        /// </summary>
        public static IWinFormWrapper FrameForm  
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }
        
        public static ILanguageModelManager LanguageModelMgr  
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }
        
        /// <summary>
        /// This is a method rather than a property because it calls the provider's Create on every
        /// invocation instead of reading a Value.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess()
        {
            return s_bag.Value.TestDataAccessProvider.Create();
        }

        public static IMultipartDataAccess CreateMultipartDataAccess()
        {
            return s_bag.Value.MultipartDataAccessProvider.Create();
        }
        
        public static IArgumentsHelper ArgumentsHelper
        {
            get { return s_bag.Value.ArgumentsHelperProvider.Value; }
        }
        
        public static ITestExecutionHelper TestExecutionHelper
        {
            get { return s_bag.Value.TestExecutionHelperProvider.Value; }
        }
        
        public static ILoggerHelper LoggerHelper  
        {
            get { return s_bag.Value.LoggerHelperProvider.Value; }
        }
        
        public static ITestConfigurationHelper2 TestConfigurationHelper  
        {
            get { return s_bag.Value.TestConfigurationHelperProvider.Value; }
        }

        public static ITestConfigurationFactory TestConfigurationFactory 
        {
            get { return s_bag.Value.TestConfigurationFactoryProvider.Value; }
        }

        public static ITestManagerMessageFactory TestManagerMessageFactory
        {
            get { return s_bag.Value.TestManagerMessageFactoryProvider.Value; }
        }
        public static ISaveGuiToConfigHelper SaveGuiToConfigHelper  
        {
            get { return s_bag.Value.SaveGuiToConfigHelperProvider.Value; }
        }

        /// <summary>
        /// No null check is made here, so a null Value from the provider reaches the caller
        /// unchanged.
        /// </summary>
        public static IObjectFactory DeviceObjectFactoryOrNull 
        {
            get { return s_bag.Value.DeviceObjectFactoryProvider.Value; }
        }

        /// <summary>
        /// This reads a separate provider from DeviceObjectFactoryOrNull, although both return
        /// IObjectFactory.
        /// </summary>
        public static IObjectFactory LogicalIODeviceFactoryOrNull 
        {
            get { return s_bag.Value.LogicalIODeviceFactoryProvider.Value; }
        }

        public static ISelectObjectControl CreateSelectObjectControl()
        {
            return s_bag.Value.SelectObjectControlProvider.Create();
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }
        
        
        public static IDeviceController DeviceController
        {
            get { return s_bag.Value.DeviceControllerProvider.Value; }
        }
        
        /// <summary>
        /// This shares DeviceCataloguesProvider with CreateDeviceCatalogues. This method asks it
        /// for a single catalogue through CreateFirst, while the other asks for the whole sequence
        /// through Create.
        /// </summary>
        public static IDeviceCatalogue CreateFirstDeviceCatalogue()
        {
            return s_bag.Value.DeviceCataloguesProvider.CreateFirst();
        }

        public static System.Collections.Generic.IEnumerable<IDeviceCatalogue> CreateDeviceCatalogues()
        {
            return s_bag.Value.DeviceCataloguesProvider.Create();
        }

        public static ISecurityManager2 SecurityMgr  
        {
            get { return s_bag.Value.SecurityMgrProvider.Value; }
        }
        #endregion

        #region Private data

        // Singleton initialized on first use
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

        #endregion

    }
}
