using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.SoftMotion;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.WatchList;

using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface.Message;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Core.Interface.Helper;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Dependency bag.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        #region Constructor(s)/Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyBag"/> class.
        /// </summary>
        public DependencyBag()
        {
            // Injection happens here in the constructor, so every attributed provider property is
            // populated by the time the constructor returns, before any caller can read it.
            // Properties marked Shared resolve to the host's single shared instance, while the
            // plain InjectSingleInstance ones are resolved per provider. The optional ones (the
            // version selection control provider and the full instance path providers) may stay
            // unresolved, so callers must check them before use. InjectSpecificInstance pins a
            // property to the implementation registered under that exact type GUID, so changing
            // the GUID string silently binds a different component or none.
            // DeviceRepositoryProvider and ElreViaDevRepoProvider request the same interface with
            // the same sharing, so both resolve to the same shared repository instance.
            // FullInstancePathProvidersProvider keeps a public setter, unlike the others, so it
            // can also be replaced after injection.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        #endregion

        #region IDependencyInjectable Members
        /// <summary>
        /// Signals to the component that dependency injection is complete.
        /// Use for components that need to perform additional function
        /// after all required dependencies have been injected.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the <see cref="IValidatorFactory"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IValidatorFactory> ValidatorFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the LanguageModelManager
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IDiaDeviceMgrFactory"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceMgrFactory> DeviceMgrFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IEditorPublisherFactory"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEditorPublisherFactory> EditorPublisherFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the DeviceRepository
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> DeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// Gets the Engine
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        /// <summary>
        /// Gets the ObjectManager
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IUtilityAllocator"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        /// <summary>
        /// Gets the <see cref="IConfigUndoManagerFactory"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigUndoManagerFactory> UndoMgrFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the DeviceRepository
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> ElreViaDevRepoProvider { get; private set; }

        /// <summary>
        /// Gets the ElreVia OptionStorage
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Gets the DiaDeviceRepository
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// Gets the DeviceMgr
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IEventMgrFactory"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEventMgrFactory> EventManagerFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IHideSubCommandHandlerFactory"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHideSubCommandHandlerFactory> HideSubCommandHandlerFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IStationIdParamsSynchronizer"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IStationIdParamsSynchronizer> StationIdParamsSyncProvider { get; private set; }

        /// <summary>
        /// Gets the OnlineHelpService
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineHelpService2> OnlineHelpService { get; private set; }

        /// <summary>
        /// Gets the PrecompileService
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPrecompileCrossReferenceService2> PrecompileCrossReferenceServiceProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="ILogWrapperFactory"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        /// <summary>
        /// Gets the CustomizedOnlineService
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ICustomizedOnlineService> CustomizedOnlineServiceProvider { get; private set; }

        /// <summary>
        /// Gets the ElreVia MessageStorage
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IMessageFactory"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageFactory> MessageFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the OnlineManager
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IPlcShellCmdExecutorWrapper2"/>
        /// </summary>
        [InjectSpecificInstance("{FEC2E986-97AB-4644-8C4B-84D6D12D7CF6}", Shared = true)]
        public ISharedSingleInstanceProvider<IPlcShellCmdExecutorWrapper2> PlcShellCmdExecutorWrapperProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IAccessCodeShellCmd"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAccessCodeShellCmd> AccessCodeShellCmdProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="INWLTypeProvider"/>
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<INWLTypeProvider> OriginalNWLTypeProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IToolTipService"/>
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IToolTipService> OriginalToolTipServiceProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IStandardTypesInputAssistantCategory"/>
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IMessageServiceWithKeys"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IDDFWrapperFactory"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDDFWrapperFactory> DDFWrapperFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the ManagedLibraryManager
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="ISoftMotionProfileMgr"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionProfileMgr> SoftMotionProfileMgrProvider { get; private set; }

        /// <summary>
        /// Gets all <see cref="IDiaUserControlFactory"/> provider
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IDiaUserControlFactory> DiaUserControlFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the LanguageModelUtilities
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="ITargetSettingsManager"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="ITargetSettingsProvider"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IVersionSelectionControlProvider"/>
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IVersionSelectionControlProvider> LibManVersionSelectionControlProviderProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="ICommentService"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICommentService> CommentServiceProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IIECCommentUtility"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IIECCommentUtility> IECCommentUtilityProvider { get; private set; }

        /// <summary>
        /// Gets the IMessageCategory of devicesCategory 
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> DevicesMessageCategoryProvider { get; private set; }

        /// <summary>
        /// Gets the select device service
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ISelectDeviceService> SelectDeviceServiceProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IConnectorEditorFactory"/>
        /// </summary>
        [InjectSpecificInstance("{a3038281-adaa-4e84-ab41-76b98e75f28d}", Shared = true)]
        public ISharedSingleInstanceProvider<IConnectorEditorFactory> ConnectorParameterEditorFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the StructuredTypesInputAssistantCategory
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

        /// <summary>
        /// Gets the WatchList's <see cref="IWatchListView"/>
        /// </summary>
        [InjectSpecificInstance("{267A06F9-7C19-41af-9801-40D857E7E446}", Shared = true)]
        public ISharedSingleInstanceProvider<IWatchListView> WatchListViewProvider { get; private set; }

        /// <summary>
        /// Gets multiple <see cref="IFullInstancePathProvider"/>
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IFullInstancePathProvider> FullInstancePathProvidersProvider { get; set; }

        /// <summary>
        /// Gets the ObjectFactory
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        /// <summary>
        /// Gets the EtherCATServices
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEtherCATServices2> ECATServiceProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="ILMServiceProvider"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="ISoftMotionChecker"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionChecker> SoftMotionCheckerProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IBrowserCommandHelper3"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBrowserCommandHelper3> BrowserCommandHelperProvider { get; private set; }

        /// <summary>
        /// Gets the <see cref="IDeviceController"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceController> DeviceControllerProvider { get; private set; }
        #endregion
    }
}
