/*
 * Holds the host service providers for APEnvironment. The host component model assigns them when
 * the constructor calls InjectDependencies, guided by the attribute on each property. Shared
 * single-instance attributes give providers that expose Value. Non-shared ones give providers
 * whose Create is called per use. The scanner factories come from a provider for multiple
 * instances.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ScanView;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Utilities;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // This passes the runtime type so the component model can find the attributed
            // properties. Every provider stays null until this call returns.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable members
        /// <summary>
        /// Nothing runs here; no follow-up setup is needed after the properties are assigned.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion

        #region Dependency properties

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager2> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// This provider is not shared. APEnvironment calls Create on it for each factory request.
        /// </summary>
        [InjectSingleInstance()]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        /// <summary>
        /// APEnvironment calls Create on this for each plug command. It also reads TypeGuid, which
        /// creates nothing.
        /// </summary>
        [InjectSingleInstance()]
        public ISingleInstanceProvider<IStandardCommand> PlugDeviceCmdProvider { get; private set; }

        /// <summary>
        /// Despite its name, this holds the provider. The allocator itself is its Value, and
        /// APEnvironment resolves the helper utilities through it.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        /// <summary>
        /// Unlike the others, this setter is internal, so code in this assembly can replace the
        /// provider after injection.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEtherCATServices2> ECATServiceProvider { get; internal set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager13> OnlineManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IFieldbusHelper> FieldbusHelperProvider { get; private set; }

        /// <summary>
        /// This is marked Optional, and APEnvironment returns the enumerable from Create as is.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDeviceScannerFactory> DeviceScannerFactoriesProvider { get; private set; }

        /// <summary>
        /// This supplies a factory rather than a wrapper. APEnvironment creates a new wrapper from
        /// it on each read.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }


        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader13> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IETCServices> ETCServicesProvider { get; private set; }

        /// <summary>
        /// This selects the provider by the given identifier string instead of by interface type
        /// alone.
        /// </summary>
        [InjectSpecificInstance("{FEC2E986-97AB-4644-8C4B-84D6D12D7CF6}", Shared = true)]
        public ISharedSingleInstanceProvider<IPlcShellCmdExecutorWrapper2> PlcShellCmdExecutorWrapperProvider { get; private set; }
        #endregion
    }
}
