using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// Dependency bag for Firmware Update plugin
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DependencyBag()
        {
            // Fills the attributed properties below; they stay null until this call finishes.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Initialize molule after dependencies are set
        /// </summary>
        public void InjectionComplete() { }

        #region Brower Utilities

        /// <summary>
        /// Provides the CustomizedOnlineServiceBrowser Provider.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ICustomizedOnlineService> CustomizedOnlineServiceBrowser { get; private set; }
        #endregion

        /// <summary>
        /// Provides IOnlineManager14 Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }
        /// <summary>
        /// Provides IMessageServiceWithKeys Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        /// <summary>
        /// Provides Form Wrapper Proxy
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
        /// <summary>
        /// Provides IEngine3 Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        /// <summary>
        /// Provides IOptionStorage Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Provides the utility allocator.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }
        /// <summary>
        /// Provides IOnlineHelpService2 Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineHelpService2> OnlineHelpService { get; private set; }
        /// <summary>
        /// Provides IDiaDeviceRepository2 Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }
        /// <summary>
        /// Provides IValidatorFactory Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IValidatorFactory> ValidatorFactoryProvider { get; private set; }
        /// <summary>
        /// Provides IAccessCodeKeeper Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAccessCodeKeeper> AccessCodeKeeperProvider { get; private set; }
        /// <summary>
        /// Provides IObjectManager20 Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }
        /// <summary>
        /// Provides IDeviceRepository7 Provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> ElreViaDevRepoProvider { get; private set; }

        /// <summary>
        /// Provides IPlcShellCmdExecutorWrapper2 Provider
        /// </summary>
        [InjectSpecificInstance("{FEC2E986-97AB-4644-8C4B-84D6D12D7CF6}", Shared = true)]
        public ISharedSingleInstanceProvider<IPlcShellCmdExecutorWrapper2> PlcShellCmdExecutorWrapperProvider { get; private set; }
    }
}
