/*
 * Gives the test driver static access to ElreVia core services through one lazily built
 * DependencyBag. The first read of any APEnvironment member creates the bag, and the bag's
 * constructor asks the component model to fill every attributed provider property. Later reads
 * reuse that same bag. Shared services are exposed as properties that return the provider's Value.
 * Per-use objects, such as device catalogues, test data access and the select-object control, are
 * exposed as methods that call the provider's Create or CreateFirst.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Action;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Plugins;
using PELTELOR.ElreVia.Core.Register;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.View;
using PELTELOR.ElreVia.Core.Shell;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    /// <summary>
    /// This class should provide all the functionality to get interfaces from the ElreVia core.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Each property goes through s_bag and then the provider on every access; this class
        /// caches nothing except the bag itself.
        /// </summary>
        public static IEngine9 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        /// <summary>
        /// The provider is typed ILanguageModelManager18, but the property returns it as
        /// ILanguageModelManager, so callers see only the base interface's members.
        /// </summary>
        public static ILanguageModelManager LanguageModelManager { get { return s_bag.Value.LanguageModelManagerProvider.Value; } }
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static IOnlineManager10 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

        public static IDeviceRepository DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }
        /// <summary>
        /// Uses the same multiple-instances provider as CreateDeviceCatalogues below: this method
        /// takes CreateFirst, and the next one takes the full sequence from Create.
        /// </summary>
        public static IDeviceCatalogue CreateFirstDeviceCatalogue() { return s_bag.Value.DeviceCataloguesProvider.CreateFirst(); }
        public static IEnumerable<IDeviceCatalogue> CreateDeviceCatalogues() { return s_bag.Value.DeviceCataloguesProvider.Create(); }
        /// <summary>
        /// The provider is injected with Optional = true, so code reading this property should
        /// handle a null adapter.
        /// </summary>
        public static IDpiAdapter DpiAdapterOrNull { get { return s_bag.Value.DpiAdapterProvider.Value; } }

        /// <summary>
        /// Both factories have the same interface type and are told apart only by the identifier
        /// strings on their providers in DependencyBag.
        /// </summary>
        public static IObjectFactory DeviceObjectFactory { get { return s_bag.Value.DeviceObjectFactoryProvider.Value; } }
        public static IObjectFactory LogicalIODeviceFactory { get { return s_bag.Value.LogicalIODeviceFactoryProvider.Value; } }

        /// <summary>
        /// The test data access and select-object control providers are not marked Shared, which is
        /// why they are reached through Create methods rather than Value properties.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess() { return s_bag.Value.TestDataAccessProvider.Create(); }
        public static IArgumentsHelper ArgumentsHelper { get { return s_bag.Value.ArgumentsHelperProvider.Value; } }
        public static ITestExecutionHelper TestExecutionHelper { get { return s_bag.Value.TestExecutionHelperProvider.Value; } }

        public static ITestConfigurationHelper2 TestConfigurationHelper { get { return s_bag.Value.TestConfigurationHelperProvider.Value; } }
        public static ISelectObjectControl CreateSelectObjectControl() { return s_bag.Value.SelectObjectControlProvider.Create(); }

        public static ISecurityManager2 SecurityMgr { get { return s_bag.Value.SecurityMgrProvider.Value; } }

        /// <summary>
        /// Lazy uses its default thread-safe mode here, so concurrent first reads build only one
        /// bag; if the constructor throws, Lazy caches that exception and rethrows it on every
        /// later read.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }

    /// <summary>
    /// Holds one provider property per service, each with a private setter; the injection
    /// attributes on the properties tell the component model what to supply.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes the runtime type so the component model reads the injection attributes
            // declared on this concrete class.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; no extra setup is needed once the providers are
        /// filled.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager10> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager18> LanguageModelManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }
        /// <summary>
        /// A multiple-instances provider, not a single shared one, so several catalogues can be
        /// enumerated.
        /// </summary>
        [InjectMultipleInstances]
        public IMultipleInstancesProvider<IDeviceCatalogue> DeviceCataloguesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }

        /// <summary>
        /// InjectSpecificInstance picks the implementation registered under the given identifier;
        /// swapping the two identifiers here would swap DeviceObjectFactory and
        /// LogicalIODeviceFactory.
        /// </summary>
        [InjectSpecificInstance("{84d12aa5-3225-473b-9df6-18af40889bdf}", Shared = true)]
        public ISharedSingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSpecificInstance("{7E96B4F7-B1A1-4097-943D-86B81F4ABC23}", Shared = true)]
        public ISharedSingleInstanceProvider<IObjectFactory> LogicalIODeviceFactoryProvider { get; private set; }


        /// <summary>
        /// A plain ISingleInstanceProvider without Shared, unlike most providers in this bag.
        /// </summary>
        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }
        
        /// <summary>
        /// Shared service instance which provides access to the arguments helper
        /// </summary>
        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }

        /// <summary>
        /// Shared service instance which provides access to the test execution helper
        /// </summary>
        [InjectSpecificInstance("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestExecutionHelper> TestExecutionHelperProvider { get; private set; }

        /// <summary>
        /// Shared service instance which provides access to the test configuration helper
        /// </summary>
        [InjectSpecificInstance("{511672DD-6AA8-40A5-8A81-E642DB9D1523}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestConfigurationHelper2> TestConfigurationHelperProvider { get; private set; }

        [InjectSpecificInstance("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}")]
        public ISingleInstanceProvider<ISelectObjectControl> SelectObjectControlProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider { get; private set; }
    }
}
