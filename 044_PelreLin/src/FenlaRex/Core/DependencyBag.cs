namespace PelreLin.FenlaRex.Core
{
    using System;
    using PelreLin.FenlaRex.AXDeviceConfig.Itf;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
    using PelreLin.FenlaRex.Core.Interface.Message;
    using PelreLin.FenlaRex.Core.Interface.Services;
    using PelreLin.FenlaRex.Core.Services;
    using PelreLin.FenlaRex.Core.Utilities;
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.NavigatorControl;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.SoftMotion;
    using PELTELOR.ElreVia.GVLObject;

    /// <summary>
    /// Component Model 物件的持有容器
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyBag"/> class
        /// </summary>
        public DependencyBag()
        {
            // Injection runs inside the constructor, so every provider property is set before the
            // bag is handed out. GetType() passes the runtime type, so the attributes declared on
            // this class drive what gets injected. A failure here surfaces through the Lazy in
            // APEnvironment and stays cached there.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }
        #endregion

        #region Properties
        /// <summary>
        /// DIA-Studio+的裝置管理員工廠
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceMgrFactory> DeviceMgrFactoryProvider { get; private set; }

        /// <summary>
        /// LanguageModel 的出口
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager20> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// 檢查器工廠
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IValidatorFactory> ValidatorFactoryProvider { get; private set; }

        /// <summary>
        /// EditorPublisher 工廠
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEditorPublisherFactory> EditorPublisherFactoryProvider { get; private set; }

        /// <summary>
        /// Event Manager 工廠
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEventMgrFactory> EventMgrFactoryProvider { get; private set; }

        /// <summary>
        /// ElreVia OnlineManager 出口
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager3> OnlineManagerProvider { get; private set; }

        /// <summary>
        /// ElreVia DeviceController 出口
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceController2> DeviceControllerProvider { get; private set; }

        /// <summary>
        /// StationID 用以監聽站號 Property 的改變 Service
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<StationIdParamsSynchronizer> StationIdParamsSyncProvider { get; private set; }

        /// <summary>
        /// DIA Device的repository
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<DiaDeviceRepository> DiaDeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// MessageStorage, SDK的message窗口繫結的來源就是MessageStorage
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        /// <summary>
        /// DIA-Studio+主要Message類別
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> MessageCategoryProvider { get; private set; }

        /// <summary>
        /// DIAStudio+裝置類別的Message Category
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> DevicesMessageCategoryProvider { get; private set; }

        /// <summary>
        /// Message 工廠
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageFactory> MessageFactoryProvider { get; private set; }

        /// <summary>
        /// ElreVia Engine object, 與 ElreVia 核心交互的主要 interface
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine11> ElreViaEngineProvider { get; private set; }

        /// <summary>
        /// ElreVia Object Manage, 專案所有物件都可以由 ObjectManager所擁有.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// DIA-Studio+ 的設定檔操作介面
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// ElreVia提供的IDeviceRepository
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> ElreViaDevRepoProvider { get; private set; }

        /// <summary>
        /// DeviceManager, 平台提供的Service可以取得目錄樹中配置的所有Device物件
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// DevicePropertyFactory
        /// 使用APEnvironment.DiaDevicePropertyFactory進行存取
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDevicePropertyFactory> DiaDevicePropertyFactoryProvider { get; private set; }

        /// <summary>
        /// 各種Utility的工廠
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        /// <summary>
        /// 提供組態 ConfigData 工廠
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigDataFactory> ConfigDataFactoryProvider { get; private set; }

        /// <summary>
        /// fieldbus device helper
        /// 使用APEnvironment.FieldbusHelper進行存取
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IFieldbusHelper> FieldbusHelperProvider { get; private set; }
        
        /// <summary>
        /// 提供 IP Settings Helper Factory
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPLCIPSettingsHelperFactory> PLCIPSettingsHelperFactory { get; private set; }
        
        /// <summary>
        /// OEMCustomization的provider
        /// 使用APEnvironment.OEMCustomizationProviders取得provider
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IOEMCustomizationProvider> OEMCustomizationProvidersProvider { get; private set; }

        /// <summary>
        /// navigator平台提供的Extensions
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<INavigatorControlExtension> NavigatorControlExtensionsProvider { get; private set; }
        
        /// <summary>
        /// LogWrapperFactory
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        /// <summary>
        /// SelectDeviceService
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ISelectDeviceService3> SelectDeviceServiceProvider { get; private set; }

        /// <summary>
        /// Provider for implementation specific instance of ISelectDeviceServiceProvider.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomSelectDeviceServiceProvider> CustomSelectDeviceServiceProvidersProvider { get; private set; }

        /// <summary>
        /// ProjectInfoProvider
        /// 使用APEnvironment.ProjectInfoServices取得provider的實體
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectInfoServices> ProjectInfoProvider { get; private set; }

        /// <summary>
        /// ProjectIdProvider
        /// 使用APEnvironment.ProjectIdService取得ProjectIdProvider的物件
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectIdService> ProjectIdServiceProvider { get; private set; }

        /// <summary>
        /// 用來提供包裝 DDF 物件之工廠
        /// 使用 APEnvironment.DDFWrapperFactory 取得該工廠
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDDFWrapperFactory> DDFWrapperFactoryProvider { get; private set; }

        /// <summary>
        /// 用來提供包裝 ConfigurationManager 物件之工廠
        /// 使用 APEnvironment.ConfigurationManager 取得 所包Wrapper的物件
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigurationMgrFactory> ConigurationMgrFactoryProvider { get; private set; }

        /// <summary>
        /// 目前 profile 名稱
        /// 使用 APEnvironment.ProfileName 取得所包裝的值
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }
        
        /// <summary>
        /// CompilerVersionManager
        /// 使用APEnvironment.CompilerVersionMgr 取得
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// Device/Library Manager
        /// 使用 APEnvironment.LibraryLoader 取得
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader13> LibraryLoaderProvider { get; private set; }

        /// <summary>
        /// LibManObject Message Category
        /// 使用 APEnvironment.LibManObjectMessageCategory 取得
        /// </summary>
        [InjectSpecificInstance("{56A60174-4139-411b-86C7-DF0DA1CFC088}", Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> LibManObjectMessageCategoryProvider { get; private set; }

        /// <summary>
        /// Library Manager Placeholder Updater
        /// 使用 APEnvironment.UnresolvedUnboundPlaceholderUpdater 取得
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IUnresolvedUnboundPlaceholderUpdater> UnresolvedUnboundPlaceholderUpdaterProvider { get; private set; }

        /// <summary>
        /// Library Manager Unbound Placeholder Service
        /// 使用 APEnvironment.UnboundPlaceholderService 取得
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUnboundPlaceholderService> UnboundPlaceholderServiceProvider { get; private set; }

        /// <summary>
        /// ESIParser
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEsiParser> ESIParserProvider { get; private set; }

        /// <summary>
        /// ConfigDataSharer
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigDataSharer> ConfigDataSharer { get; private set; }

        /// <summary>
        /// 提供訊息服務，例如：允許與 POU Change Service 互動。請參考 RALLAVIK-EtherCAT 搭配 Device Editor 和 Generic Parameter.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Device Object Editor 所使用的 SoftMotion Profile manager Instance.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionProfileMgr> SoftMotionProfileMgrProvider { get; private set; }

        /// <summary>
        /// SoftMotionCheckerProvider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionChecker> SoftMotionCheckerProvider { get; private set; }
		
		/// <summary>
        /// IPersistentGVLService factory
        /// </summary>
        [InjectSpecificInstance("{2AD9A10D-931D-49D3-AF15-993186C788D9}")]
        public ISingleInstanceProvider<IPersistentGVLService> PersistentGVLServiceProvider { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// 當 instance 注入結束會被呼叫的函數
        /// </summary>
        public void InjectionComplete()
        {
            // do nothing
        }

        #endregion
    }
}
