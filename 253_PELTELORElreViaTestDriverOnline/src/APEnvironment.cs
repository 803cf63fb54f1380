using System;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    /// <summary>
    /// Static class holds all defined application environment informations.
    /// </summary>
#if ONLINEDRIVER
    internal static class APEnvironment
#else
	static class APEnvironment
#endif
    {
        /// <summary>
        /// Provides access to the ELREVIA engine.
        /// </summary>
        public static IEngine9 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static IOnlineManager10 OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        public static IObjectManager ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IOnlineUIServices3 OnlineUIServices
        {
            get 
            {
                return s_bag.Value.OnlineUIServicesProvider.Value;
            }
        }

        public static IBPManager BPManagerOrNull
        {
            get
            {
                return s_bag.Value.BPManagerProvider.Value;
            }
        }

        #region "Helpers"

        /// <summary>
        /// Factory-Method for a SelectObjectControl
        /// </summary>
        /// <returns></returns>
        public static ISelectObjectControl CreateSelectObjectControl()
        {
            return s_bag.Value.SelectObjectControlProvider.Create();
        }

        /// <summary>
        /// Factory-Method for an ITestDataAccess
        /// </summary>
        /// <returns></returns>
        public static ITestDataAccess CreateTestDataAccess()
        {
            return s_bag.Value.TestDataAccessProvider.Create();
        }

        public static IMultipartDataAccess CreateMultipartDataAccess()
        {
            return s_bag.Value.MultipartDataAccessProvider.Create();
        }

        /// <summary>
        /// Provides access to the arguments helper
        /// </summary>
        public static IArgumentsHelper ArgumentsHelper
        {
            get
            {
                return s_bag.Value.ArgumentsHelperProvider.Value;
            }
        }

        /// <summary>
        /// Provides access to the <see cref="ITestConfigurationHelper"/>
        /// </summary>
        public static ITestConfigurationHelper2 TestConfigurationHelper
        {
            get
            {
                return s_bag.Value.TestConfigurationHelperProvider.Value;
            }
        }

        /// <summary>
        /// Provides access to the <see cref="ITestExecutionHelper"/>
        /// </summary>
        public static ITestExecutionHelper TestExecutionHelper
        {
            get
            {
                return s_bag.Value.TestExecutionHelperProvider.Value;
            }
        }

        /// <summary>
        /// SaveGuiToConfigHelper
        /// </summary>
        public static ISaveGuiToConfigHelper SaveGuiToConfigHelper
        {
            get
            {
                return s_bag.Value.SaveGuiToConfigHelperProvider.Value;
            }
        }

        /// <summary>
        /// Provides access to the <see cref="ITestMessageHandlingFactory"/>
        /// </summary>
        public static ITestMessageHandlingFactory TestMessageHandlingFactory
        {
            get
            {
                return s_bag.Value.TestMessageHandlingFactoryProvider.Value;
            }
        }

        /// <summary>
        /// Provides access to the <see cref="ITestConfigurationFactory"/>
        /// </summary>
        public static ITestConfigurationFactory TestConfigurationFactory
        {
            get
            {
                return s_bag.Value.TestConfigurationFactoryProvider.Value;
            }
        }

        public static ITestManagerMessageFactory TestManagerMessageFactory
        {
            get
            {
                return s_bag.Value.TestManagerMessageFactoryProvider.Value;
            }
        }

        #endregion

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            return new DependencyBag();
        });        
    }

#if ONLINEDRIVER
    internal class DependencyBag : IDependencyInjectable
#else
	class DependencyBag : IDependencyInjectable
#endif
    {
        public DependencyBag()
        {
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
            //nothing special to do
        }

        #region Core-Dependencies
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager10> OnlineMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices3> OnlineUIServicesProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IBPManager> BPManagerProvider
        {
            get;
            private set;
        }
        #endregion

        #region TestDriver Dependencies

        [InjectSpecificInstance("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}")]
        public ISingleInstanceProvider<ISelectObjectControl> SelectObjectControlProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Dependency for multipart access
        /// </summary>
        [InjectSingleInstance(Shared = false, Optional = false)]
        public ISingleInstanceProvider<IMultipartDataAccess> MultipartDataAccessProvider
        {
            get;
            private set;
        }


        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}",
            Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{511672DD-6AA8-40A5-8A81-E642DB9D1523}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestConfigurationHelper2> TestConfigurationHelperProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestExecutionHelper> TestExecutionHelperProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{2122751C-C0CE-4DE1-ADC6-D70B165E8193}", Shared = true)]
        public ISharedSingleInstanceProvider<ISaveGuiToConfigHelper> SaveGuiToConfigHelperProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{AD5026D1-1B61-4541-B3DC-A2BB0F333325}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestMessageHandlingFactory> TestMessageHandlingFactoryProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{C6E6A304-40D8-468C-B0B9-0EE39AA5C9BB}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestConfigurationFactory> TestConfigurationFactoryProvider
        {
            get;
            private set;
        }


       [InjectSpecificInstance("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestManagerMessageFactory> TestManagerMessageFactoryProvider
        {
            get;
            private set;
        }
        #endregion
    }
}
