using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Core.Interface.Message;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Services;
using PelreLin.FenlaRex.Core.Services.Undo;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.SoftMotion;
using PELTELOR.ElreVia.GVLObject;

namespace PelreLin.FenlaRex.Core
{
    /// <summary>
    /// APEnvironment用來承接 exe/Elrevia Component Model 的DLL, DIA-Studio Plus會引用
    /// 在此, BL及UI層都可以共用同一個Component Model
    /// </summary>
    static class APEnvironment
    {
        #region Fields
        /// <summary>
        /// static 物件的包裝
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        #endregion

        #region Public Methods

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Initialize()
        {
            // do nothing
        }

        /// <summary>
        /// LanguageModel管理者
        /// </summary>
        public static ILanguageModelManager20 LanguageModelMgr
        {
            // This is the first use of s_bag.Value, so reading any of these properties creates the
            // DependencyBag and runs the component-model injection. Initialize does nothing, so
            // the injection happens at whatever moment the first property is read. Lazy<T> built
            // from a factory alone uses ExecutionAndPublication mode. Concurrent first readers
            // therefore get one bag, and an exception thrown while building it is cached and
            // rethrown on every later access.
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// DIA-Studio+ DeviceManager
        /// </summary>
        public static IDiaDeviceManager3 DeviceMgr
        {
            // A new manager is requested from the factory on every read, so repeated reads may
            // return different objects. The "as" cast gives null when the created object does not
            // implement IDiaDeviceManager3.
            get { return DeviceMgrFactory.Create() as IDiaDeviceManager3; }
        }

        /// <summary>
        /// ElreVia 提供的 DeviceManager
        /// </summary>
        public static IDeviceManager10 ElreViaDeviceMgr
        {
            // This is the platform's own device manager, which is separate from DeviceMgr above.
            // Keep the two apart when changing callers.
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        /// <summary>
        /// 描述 PT Undo 功能的介面
        /// </summary>
        public static IProjectTreeUndoManager2 UndoMgr
        {
            // The undo manager comes from a static factory rather than the injected bag, so it
            // works without touching s_bag. The "as" cast gives null if the instance is not an
            // IProjectTreeUndoManager2.
            get { return ProjectTreeUndoManagerFactory.GetUndoMgrInstance() as IProjectTreeUndoManager2; }
        }

        /// <summary>
        /// DeviceManager 工廠類別
        /// </summary>
        public static IDiaDeviceMgrFactory DeviceMgrFactory
        {
            // DeviceMgr reads this factory every time, so the DeviceMgr property forces the bag to
            // be built.
            get { return s_bag.Value.DeviceMgrFactoryProvider.Value; }
        }

        /// <summary>
        /// 提供驗證功能的工廠類別
        /// </summary>
        public static IValidatorFactory ValidatorFactory
        {
            get { return s_bag.Value.ValidatorFactoryProvider.Value; }
        }

        /// <summary>
        /// DIA-Studio+ NorvaVoPublisher 工廠類別
        /// </summary>
        public static IEditorPublisherFactory EditorPublisherFactory
        {
            get { return s_bag.Value.EditorPublisherFactoryProvider.Value; }
        }

        /// <summary>
        /// EventManager Factory
        /// </summary>
        public static IEventMgrFactory EventMgrFactory
        {
            get { return s_bag.Value.EventMgrFactoryProvider.Value; }
        }

        /// <summary>
        /// Event Manager
        /// </summary>
        public static IEventManager EventMgr
        {
            // Create is called on every read, so each use of EventMgr may get a new manager. Keep
            // a local reference when the same instance is needed across several calls.
            get { return EventMgrFactory.Create(); }
        }

        /// <summary>
        /// ElreVia Online Manager
        /// </summary>
        public static IOnlineManager3 OnlineMgr
        {
            get { return s_bag.Value.OnlineManagerProvider.Value; }
        }

        /// <summary>
        /// ElreVia Device Controller
        /// </summary>
        public static IDeviceController2 DeviceController
        {
            get { return s_bag.Value.DeviceControllerProvider.Value; }
        }

        /// <summary>
        /// 用來同步 StationID 及 User Parameters 的 Service
        /// </summary>
        public static StationIdParamsSynchronizer StationIdParamsSync
        {
            get { return s_bag.Value.StationIdParamsSyncProvider.Value; }
        }

        /// <summary>
        /// Dia Device的repository
        /// </summary>
        public static DiaDeviceRepository DiaDeviceRepo
        {
            get { return s_bag.Value.DiaDeviceRepositoryProvider.Value; }
        }

        /// <summary>
        /// MessageStorage, SDK的message窗口繫結的來源就是MessageStorage
        /// </summary>
        public static IMessageStorage MsgStorage
        {
            // This is the storage the SDK message window binds to. Messages must go here to show
            // up in that window.
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <summary>
        /// DIA-Studio+主要Message類別
        /// </summary>
        public static IMessageCategory MsgCategory
        {
            get { return s_bag.Value.MessageCategoryProvider.Value; }
        }

        /// <summary>
        /// DIAStudio+裝置類別的Message Category
        /// </summary>
        public static IMessageCategory DevicesMsgCategory
        {
            get { return s_bag.Value.DevicesMessageCategoryProvider.Value; }
        }

        /// <summary>
        /// Message 工廠類別
        /// </summary>
        public static IMessageFactory MessageFactory
        {
            get { return s_bag.Value.MessageFactoryProvider.Value; }
        }

        /// <summary>
        /// ElreVia Engine, 與 ElreVia 核心交互的主要 interface
        /// </summary>
        public static PELTELOR.ElreVia.Core.IEngine11 Engine
        {
            get { return s_bag.Value.ElreViaEngineProvider.Value; }
        }

        /// <summary>
        /// Object Manager, 專案所有物件都可以由 ObjectManager所擁有.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Objects.IObjectManager20 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        ///  DIA-Studio+ 的設定檔操作介面
        /// </summary>
        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        /// <summary>
        ///  ElreVia提供的IDeviceRepository
        /// </summary>
        public static IDeviceRepository7 ElreViaDevRepo
        {
            get { return s_bag.Value.ElreViaDevRepoProvider.Value; }
        }

        /// <summary>
        /// 產生 DiaDeviceProperty的Provider
        /// </summary>
        public static IDiaDevicePropertyFactory DiaDevicePropertyFactory
        {
            get { return s_bag.Value.DiaDevicePropertyFactoryProvider.Value; }
        }

        /// <summary>
        /// Device Type
        /// </summary>
        public static IDeviceTypeHelper DeviceTypeHelper
        {
            // This is resolved through UtilityAllocator on every read rather than cached in the
            // bag. The same holds for the other GetUtility-based properties.
            get { return UtilityAllocator.GetUtility<IDeviceTypeHelper>(); }
        }

        /// <summary>
        /// Utility的工廠
        /// </summary>
        public static IUtilityAllocator UtilityAllocator
        {
            // Every GetUtility-based property depends on this provider, so it must be registered
            // for those lookups to work.
            get { return s_bag.Value.UtilityAllocator.Value; }
        }

        /// <summary>
        /// 專案驗證用的Utility
        /// </summary>
        public static IValidationHelper ValidationHelper
        {
            get { return UtilityAllocator.GetUtility<IValidationHelper>(); }
        }

        /// <summary>
        /// Config Data, UI 與 XML 溝通的媒介
        /// </summary>
        public static IConfigData ConfigData
        {
            // Each read builds fresh config data from the factory. Edits made to one returned
            // object are not seen through a later read of ConfigData.
            get { return s_bag.Value.ConfigDataFactoryProvider.Value.CreateDeviceConfigData(); }
        }

        /// <summary>
        /// 取得 fieldbus device 的物件
        /// </summary>
        public static IFieldbusHelper FieldbusHelper
        {
            get { return s_bag.Value.FieldbusHelperProvider.Value; }
        }

        /// <summary>
        /// 取得 IpSettingsHelper
        /// </summary>
        public static IPLCIPSettingsHelperFactory PLCIPSettingsHelperFactory
        {
            get { return s_bag.Value.PLCIPSettingsHelperFactory.Value; }
        }

        /// <summary>
        /// DataElement Status helper
        /// </summary>
        public static IDataElementHelper DataElementHelper
        {
            get { return UtilityAllocator.GetUtility<IDataElementHelper>(); }
        }

        /// <summary>
        /// 回傳IObjectHelper
        /// </summary>
        public static IObjectHelper ObjectHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IObjectHelper>(); }
        }

        /// <summary>
        /// 回傳IOEMCustomizationProvider
        /// </summary>
        public static IEnumerable<PELTELOR.ElreVia.Core.IOEMCustomizationProvider> OEMCustomizationProviders
        {
            // The provider is injected as Optional, so this sequence may have no entries when no
            // OEM customization is registered.
            get { return s_bag.Value.OEMCustomizationProvidersProvider.Value; }
        }

        /// <summary>
        /// navigator平台提供的Extensions
        /// </summary>
        public static IEnumerable<PELTELOR.ElreVia.NavigatorControl.INavigatorControlExtension> NavigatorControlExtensions
        {
            // The provider is injected as Optional, so callers must cope with no extensions being
            // present.
            get { return s_bag.Value.NavigatorControlExtensionsProvider.Value; }
        }

        /// <summary>
        ///  PSHelper
        /// </summary>
        public static IProjectStructureHelper PSHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IProjectStructureHelper>(); }
        }

        /// <summary>
        /// SelectDeviceServise
        /// </summary>
        public static ISelectDeviceService3 SelectDeviceService
        {
            // This provider is not Shared, and Create runs on every read. Each access may
            // therefore produce a separate service instance.
            get { return s_bag.Value.SelectDeviceServiceProvider.Create(); }
        }

        /// <summary>
        /// The custom providers are injected as Optional and are not Shared. Check the result
        /// before use, since a custom implementation may not exist.
        /// </summary>
        public static ICustomSelectDeviceServiceProvider TryCreateFirstCustomSelectDeviceServiceProvider()
        {
            return s_bag.Value.CustomSelectDeviceServiceProvidersProvider.CreateFirst();
        }

        /// <summary>
        /// 產生合適的log service物件
        /// </summary>
        public static ILogWrapper LogWrapper
        {
            // A log wrapper is created on every read. Hold on to the result if several log calls
            // should go through the same wrapper.
            get { return s_bag.Value.LogWrapperFactory.Value.Create(); }
        }

        /// <summary>
        /// ProjectInfo
        /// </summary>
        public static IProjectInfoServices ProjectInfoServices
        {
            get { return s_bag.Value.ProjectInfoProvider.Value; }
        }

        /// <summary>
        /// ProjectId的Service可以取回專案ID
        /// </summary>
        public static IProjectIdService ProjectIdService
        {
            // A service object is created on every read, although the underlying provider is
            // shared.
            get { return s_bag.Value.ProjectIdServiceProvider.Value.Create(); }
        }

        /// <summary>
        /// 提供 DDF 物件的工廠
        /// </summary>
        public static IDDFWrapperFactory DDFWrapperFactory
        {
            get { return s_bag.Value.DDFWrapperFactoryProvider.Value; }
        }

        /// <summary>
        /// 取得包裝 ConfigurationManager 的物件
        /// </summary>
        public static IConfigurationManager2 ConfigurationManager
        {
            // A wrapper is created per read. The "as" cast gives null if the created object is not
            // an IConfigurationManager2.
            get { return s_bag.Value.ConigurationMgrFactoryProvider.Value.Create() as IConfigurationManager2; }
        }

        /// <summary>
        /// DIA-Studio+目前的Profile名稱
        /// </summary>
        public static string ProfileName
        {
            // ProfileInformation is injected directly as the active profile, not through a
            // provider. The name is read from it each time.
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }
        
        public static IFileHelper FileHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IFileHelper>(); }
        }

        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get { return UtilityAllocator.GetUtility<IDeviceObjectHelper>(); }
        }

        /// <summary>
        /// 編譯器版本的管理物件
        /// </summary>
        public static ICompilerVersionManager CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        /// <summary>
        /// 函式庫讀取物件
        /// </summary>
        public static ILibraryLoader13 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        /// <summary>
        /// LibManObjecd的Message category
        /// </summary>
        public static IMessageCategory LibManObjectMessageCategory
        {
            get { return s_bag.Value.LibManObjectMessageCategoryProvider.Value; }
        }

        /// <summary>
        /// PlaceholderUpdater
        /// </summary>
        public static IUnresolvedUnboundPlaceholderUpdater UnresolvedUnboundPlaceholderUpdater
        {
            // The updater is injected as Optional, so it may be absent when no library manager
            // implementation supplies it. Guard uses accordingly.
            get { return s_bag.Value.UnresolvedUnboundPlaceholderUpdaterProvider.Value; }
        }

        /// <summary>
        /// unbound service
        /// </summary>
        public static IUnboundPlaceholderService UnboundPlaceholderService
        {
            get { return s_bag.Value.UnboundPlaceholderServiceProvider.Value; }
        }

        /// <summary>
        /// ESI parser
        /// </summary>
        public static IEsiParser ESIParser
        {
            get { return s_bag.Value.ESIParserProvider.Value; }
        }

        /// <summary>
        /// 主框架表單
        /// </summary>
        public static System.Windows.Forms.Form FrameForm => SystemInstances.FrameForm;

        /// <summary>
        /// 用於在 DIA-Studio+ 中共享 DIA COE 參數檔案路徑
        /// </summary>
        public static IConfigDataSharer ConfigDataSharer => s_bag.Value.ConfigDataSharer.Value;

        /// <summary>
        /// 提供訊息服務，例如：允許與 POU Change Service 互動。請參考 RALLAVIK-EtherCAT 搭配 Device Editor 和 Generic Parameter.
        /// </summary>
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        /// <summary>
        /// 提供驗證 SoftMotion 類型的服務。
        /// </summary>
        public static ISoftMotionChecker SoftMotionChecker => s_bag.Value.SoftMotionCheckerProvider.Value;

        /// <summary>
        /// Device Object Editor 所使用的 SoftMotion Profile manager Instance.
        /// </summary>
        public static ISoftMotionProfileMgr SoftMotionProfileMgr => s_bag.Value.SoftMotionProfileMgrProvider.Value;

        /// <summary>
        /// 建立一個新的 Persistent GVL Service.
        /// </summary>
        /// <returns>一個新的 Persistent GVL Service.</returns>
        public static IPersistentGVLService CreatePersistentGVLService()
        {
            // The service comes from a specific, non-shared instance. Each call creates a new one,
            // as the method name states, and the caller owns the result.
            return s_bag.Value.PersistentGVLServiceProvider.Create();
        }
        #endregion
    }
}
