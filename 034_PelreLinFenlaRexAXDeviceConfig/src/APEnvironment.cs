using System;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Core.Interface.Message;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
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

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Static service locator for the plugin. Members that read .Value share one lazily resolved
    /// instance, members that call Create or factory methods return a new object on each access,
    /// and GetUtility helpers are looked up on each access. Pick the right kind of member before
    /// caching a result.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Intentionally empty. Calling it loads the class but does not build the dependency bag,
        /// because s_bag is only evaluated when a service member is first read.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        /// Attention: in new ElreVia this provider is obsolete: will be removed
        /// </summary>
        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        //--------------- DIA objects ------------------------
        /// <summary>
        /// Gets the dia device manager factory.
        /// </summary>
        /// <value>
        /// The dia device manager factory.
        /// </value>
        public static IDiaDeviceMgrFactory DeviceMgrFactory
            => s_bag.Value.DeviceMgrFactoryProvider.Value;

        /// <summary>
        /// The factory itself is resolved once and shared. Publishers created from it are not
        /// cached here.
        /// </summary>
        public static IEditorPublisherFactory EditorPublisherFactory
            => s_bag.Value.EditorPublisherFactoryProvider.Value;

        /// <summary>
        /// Receives the repository of devices.
        /// </summary>
        public static IDeviceRepository7 DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

        /// <summary>
        /// Gets the engine.
        /// </summary>
        public static IEngine Engine => s_bag.Value.ElreViaEngineProvider.Value;

        /// <summary>
        /// Gets the object manager.
        /// </summary>
        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// Gets the utility allocator.
        /// </summary>
        /// <value>
        /// The utility allocator.
        /// </value>
        public static IUtilityAllocator UtilityAllocator => s_bag.Value.UtilityAllocator.Value;

        /// <summary>
        /// Gets the PS helper.
        /// </summary>
        public static IProjectStructureHelper PSHelper
            => UtilityAllocator.GetUtility<IProjectStructureHelper>();

        /// <summary>
        /// Gets the device type helper.
        /// </summary>
        public static IDeviceTypeHelper DeviceTypeHelper
            => UtilityAllocator.GetUtility<IDeviceTypeHelper>();

        /// <summary>
        /// Gets the object helper.
        /// </summary>
        public static IObjectHelper ObjectHelper
            => UtilityAllocator.GetUtility<IObjectHelper>();

        /// <summary>
        /// Gets the validation helper.
        /// </summary>
        public static IValidationHelper2 ValidationHelper
            => UtilityAllocator.GetUtility<IValidationHelper2>();

        /// <summary>
        /// Gets the data element helper.
        /// </summary>
        public static IDataElementHelper DataElementHelper
            => UtilityAllocator.GetUtility<IDataElementHelper>();

        /// <summary>
        /// Gets the device object helper.
        /// </summary>
        public static IDeviceObjectHelper DeviceObjectHelper
            => UtilityAllocator.GetUtility<IDeviceObjectHelper>();

        /// <summary>
        /// Gets the ax device configuration helper.
        /// </summary>
        public static IAxDeviceConfigHelper AxDeviceConfigHelper
            => UtilityAllocator.GetUtility<IAxDeviceConfigHelper>();

        /// <summary>
        /// Gets the undo manager.
        /// </summary>
        public static IProjectTreeUndoManager2 UndoMgr
            => UndoMgrFactory.CreateUndoManager()  as IProjectTreeUndoManager2;

        /// <summary>
        /// Gets the UndoMgrFactory.
        /// </summary>
        public static IConfigUndoManagerFactory UndoMgrFactory
            => s_bag.Value.UndoMgrFactoryProvider.Value;

        /// <summary>
        /// Gets the 3S.ElreVia.DeviceObject.IDeviceRepository7.
        /// </summary>
        public static IDeviceRepository7 ElreViaDevRepo => s_bag.Value.ElreViaDevRepoProvider.Value;

        /// <summary>
        /// Gets the option storage.
        /// </summary>
        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        /// <summary>
        /// Gets the dia device repository.
        /// </summary>
        public static IDiaDeviceRepository2 DiaDeviceRepo => s_bag.Value.DiaDeviceRepositoryProvider.Value;

        /// <summary>
        /// Gets the device manager.
        /// </summary>
        public static IDeviceManager10 DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

        /// <summary>
        /// Gets the device name configuration helper.
        /// </summary>
        public static IDeviceNameHelper DeviceNameHelper
            => UtilityAllocator.GetUtility<IDeviceNameHelper>();

        /// <summary>
        /// Like the other helpers fetched through UtilityAllocator, this looks the utility up again
        /// on every get instead of caching it in this class.
        /// </summary>
        public static IDeviceUnifiedNameHelper DeviceUnifiedNameHelper
            => UtilityAllocator.GetUtility<IDeviceUnifiedNameHelper>();

        /// <summary>
        /// Gets the event manager.
        /// </summary>
        public static IEventManager EventMgr => s_bag.Value.EventManagerFactoryProvider.Value.Create();

        /// <summary>
        /// The handler factory is cached once, but GetHideSubCommandHandler runs on every property
        /// read. Whether that returns the same handler each time depends on the factory.
        /// </summary>
        public static IHideSubCommandHandler HideSubCommandHandler
            => s_bag.Value.HideSubCommandHandlerFactoryProvider.Value.GetHideSubCommandHandler();

        /// <summary>
        /// Resolved once through the bag, so every caller shares the same synchronizer instance.
        /// </summary>
        public static IStationIdParamsSynchronizer StationIdParamsSync
            => s_bag.Value.StationIdParamsSyncProvider.Value;

        /// <summary>
        /// Gets the device editor helper.
        /// </summary>
        public static IEditorHelper DeviceEditorHelper
            => UtilityAllocator.GetUtility<IEditorHelper>();

        /// <summary>
        /// Resolved once through the bag and then shared for the lifetime of the process.
        /// </summary>
        public static IOnlineHelpService2 OnlineHelpService
            => s_bag.Value.OnlineHelpService.Value;

        /// <summary>
        /// Gets the IEC configuration helper.
        /// </summary>
        /// <value>The IEC configuration helper.</value>
        public static IIECHelper IECHelper
            => UtilityAllocator.GetUtility<IIECHelper>();

        /// <summary>
        /// Resolved once through the bag and then shared by all callers.
        /// </summary>
        public static IPrecompileCrossReferenceService2 PrecompileCrossReferenceService
            => s_bag.Value.PrecompileCrossReferenceServiceProvider.Value;

        /// <summary>
        /// Creates LogWrapper on every Get.
        /// </summary>
        public static ILogWrapper LogWrapper
            => s_bag.Value.LogWrapperFactory.Value.Create();

        /// <summary>
        /// Gets the dia device manager.
        /// </summary>
        public static IDiaDeviceManager2 DiaDeviceMgr =>
            DeviceMgrFactory.Create() as IDiaDeviceManager2;

        /// <summary>
        /// Unlike the members that read .Value, this calls Create on every get, so each access may
        /// yield a different instance. Store it locally when several calls must share one service.
        /// </summary>
        public static ICustomizedOnlineService CustomizedOnlineService => s_bag.Value.CustomizedOnlineServiceProvider.Create();

        /// <summary>
        /// Gets the message storage.
        /// </summary>
        /// <value>
        /// The message storage.
        /// </value>
        public static IMessageStorage MsgStorage
            => s_bag.Value.MessageStorageProvider.Value;

        /// <summary>
        /// Gets the message factory.
        /// </summary>
        /// <value>
        /// The message factory.
        /// </value>
        public static IMessageFactory MessageFactory
            => s_bag.Value.MessageFactoryProvider.Value;

        /// <summary>
        /// Gets the devices message category.
        /// </summary>
        /// <value>
        /// The devices message category.
        /// </value>
        public static IMessageCategory DevicesMsgCategory
            => s_bag.Value.DevicesMessageCategoryProvider.Value;

        /// <summary>
        /// Gets the online manager.
        /// </summary>
        /// <value>
        /// The online manager.
        /// </value>
        public static IOnlineManager14 OnlineMgr
            => s_bag.Value.OnlineMgrProvider.Value;

        /// <summary>
        /// Gets the PLC shell command executor.
        /// </summary>
        /// <value>
        /// The PLC shell command executor.
        /// </value>
        public static IPlcShellCmdExecutorWrapper2 PlcShellCmdExecutorWrapper
            => s_bag.Value.PlcShellCmdExecutorWrapperProvider.Value;

        /// <summary>
        /// Gets the AccessCodeShellCmd.
        /// </summary>
        /// <value>
        /// The AccessCodeShellCmd.
        /// </value>
        public static IAccessCodeShellCmd AccessCodeShellCmd => s_bag.Value.AccessCodeShellCmdProvider.Value;

        /// <summary>
        /// Returns the NWLTypeProvider which work with old implementation of tooltip in Text-Editor.
        /// ElreVia version 3.3.4.0 K39-K43 (not in 634.0 K14 and later)
        /// After updating the code_intellisence feature we have two implementation of tooltip in Text-Editor, 
        /// the new code_intellisence implementation does not work with the old NWLTypeProvider.
        /// Redundant as soon as the NWLTypeProvider moved to the ST-Editor library.
        /// </summary>
        public static INWLTypeProvider OriginalNWLTypeProvider
            => s_bag.Value.OriginalNWLTypeProvider.Create();

        /// <summary>
        /// Returns the ToolTipService which work with old implementation of tooltip in Text-Editor.
        /// ElreVia version 3.3.4.0 K39-K43 (not in 634.0 K14 and later).
        /// After updating the code_intellisence feature we have two implementation of tooltip in Text-Editor, 
        /// the new code_intellisence implementation does not work with the old ToolTipService.
        /// Redundant as soon as the ToolTipService moved to the ST-Editor library.
        /// </summary>
        public static IToolTipService OriginalToolTipService
            => s_bag.Value.OriginalToolTipServiceProvider.Create();

        /// <summary>
        /// Gets the standard-types input assistant category.
        /// </summary>
        /// <value>
        /// The standard-types input assistant category
        /// </value>
        public static IStandardTypesInputAssistantCategory StandardTypesInputAssistantCategory
            => s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();

        /// <summary>
        /// Provides the message service used in ELREVIA with key e.g. "kCompileMessage"
        /// </summary>
        /// <value>
        /// The message service.
        /// </value>
        public static IMessageServiceWithKeys MessageService
            => s_bag.Value.MessageServiceProvider.Value;

        /// <summary>
        /// You can use this value to create DDFWrapper.
        /// </summary>
        public static IDDFWrapperFactory DDFWrapperFactory
            => s_bag.Value.DDFWrapperFactoryProvider.Value;

        /// <summary>
        /// Gets the managed library manager.
        /// </summary>
        /// <value>
        /// The managed library manager.
        /// </value>
        public static IManagedLibraryManager ManagedLibraryMgr
            => s_bag.Value.ManagedLibraryMgrProvider.Value;

        /// <summary>
        /// Gets the SoftMotionProfileMgr.
        /// </summary>
        /// <value>
        /// The <see cref="ISoftMotionProfileMgr"/>.
        /// </value>
        public static ISoftMotionProfileMgr SoftMotionProfileMgr
            => s_bag.Value.SoftMotionProfileMgrProvider.Value;

        /// <summary>
        /// the instance of ILanguageModelUtilities.
        /// </summary>
        public static ILanguageModelUtilities LanguageModelUtilities
            => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        /// <summary>
        /// Creates a new IDiaUserControlFactory for the provided type
        /// information. The type information is used to identify which
        /// factory must be created. This method searches for a
        /// IDiaUserControlFactory instance reference for the provided type.
        /// </summary>
        public static IDiaUserControlFactory CreateDiaUserControlFactory(Guid typeGuid)
        {
            // Only a missing type is caught here, turning it into a logged error and a null
            // result. Any other exception from the provider still propagates to the caller.
            try
            {
                // Each call asks the provider for a fresh factory matching typeGuid, so callers
                // should keep the result rather than call this repeatedly.
                return s_bag.Value.DiaUserControlFactoryProvider.Create(typeGuid);
            }
            catch (PELTELOR.ElreVia.Core.Components.TypeNotFoundException ex)
            {
                // LogWrapper creates a new log wrapper on each get, so logging here costs one
                // extra creation on the failure path only.
                LogWrapper.Error(nameof(APEnvironment), ex.Message, null);
                // Callers must check for null: an unknown typeGuid is not an exceptional case for
                // them.
                return null;
            }
        }

        /// <summary>
        /// Returns the instance of ITargetSettingsManager.
        /// </summary>
        /// <value>
        /// The TargetSettingsMgr.
        /// </value>
        public static ITargetSettingsManager TargetSettingsMgr
            => s_bag.Value.TargetSettingsMgrProvider.Value;

        /// <summary>
        /// Returns the instance of ITargetSettingsProvider.
        /// </summary>
        /// <value>
        /// The TargetSettingsProvider.
        /// </value>
        public static ITargetSettingsProvider TargetSettingsProvider
            => s_bag.Value.TargetSettingsProviderProvider.Value;

        /// <summary>
        /// Returns the VersionSelectionControlProvider.
        /// </summary>
        public static IVersionSelectionControlProvider LibManVersionSelectionControlProvider
            => s_bag.Value.LibManVersionSelectionControlProviderProvider.Create();

        /// <summary>
        /// Returns the CommentService. 
        /// </summary>
        public static ICommentService CommentService => s_bag.Value.CommentServiceProvider.Value;

        /// <summary>
        /// IECCommentUtility is used to create the declaration comment for each structured data.
        /// </summary>
        public static IIECCommentUtility IECCommentUtility => s_bag.Value.IECCommentUtilityProvider.Value;

        /// <summary>
        /// Creates a new ISelectDeviceService. ISelectDeviceService is used within
        /// dialog boxes to ask the user to select a device.
        /// </summary>
        /// <returns>A new instance of ISelectDeviceService.</returns>
        public static ISelectDeviceService CreateSelectDeviceService()
        {
            // A new service is created per call, so each dialog gets its own instance and no
            // selection state carries over between dialogs.
            return s_bag.Value.SelectDeviceServiceProvider.Create();
        }

        /// <summary>
        /// Gets the instance of IConnectorEditorFactory.
        /// </summary>
        public static IConnectorEditorFactory CreateConnectorParameterEditorFactory()
            => s_bag.Value.ConnectorParameterEditorFactoryProvider.Value;

        /// <summary>
        /// Gets the standard-types input assistant category.
        /// </summary>
        /// <returns>
        /// The standard-types input assistant category.
        /// </returns>
        public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
        {
            // Same provider as the StandardTypesInputAssistantCategory property, which also calls
            // Create. Both return a new instance on each use, so results from the two are not the
            // same object.
            return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Gets the structured-types input assistant category.
        /// </summary>
        /// <returns>
        /// The structured-types input assistant category.
        /// </returns>
        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
            => s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();

        /// <summary>
        /// Gets the WatchListView.
        /// </summary>
        public static IWatchListView GetWatchListView()
            => s_bag.Value.WatchListViewProvider.Value;

        /// <summary>
        /// Create runs on every call, so the returned sequence can differ between calls. Enumerate
        /// it once per use.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<IFullInstancePathProvider> CreateFullInstancePathProviders()
            => s_bag.Value.FullInstancePathProvidersProvider.Create();

        /// <summary>
        /// Between devices we need different IValidator.
        /// </summary>
        public static IValidatorFactory ValidatorFactory
            => s_bag.Value.ValidatorFactoryProvider.Value;

        /// <summary>
        /// Gets the device controller.
        /// </summary>
        public static IDeviceController DeviceController =>
            s_bag.Value.DeviceControllerProvider.Value;

        /// <summary>
        /// Returns a new IObjectFactory for device objects.
        /// </summary>
        public static IObjectFactory CreateDeviceObjectFactory()
            => s_bag.Value.DeviceObjectFactoryProvider.Create();

        /// <summary>
        /// Fetched again through UtilityAllocator on each get. If the utility is not registered,
        /// the result depends on how the allocator handles that.
        /// </summary>
        public static IEtherCATDeviceHelper EtherCATDeviceHelper
            => UtilityAllocator.GetUtility<IEtherCATDeviceHelper>();

        /// <summary>
        /// Gets the ECATServiceProvider.
        /// </summary>
        /// <value>
        /// The ECATServiceProvider.
        /// </value>
        public static IEtherCATServices2 ECATService
            => s_bag.Value.ECATServiceProvider.Value;

        /// <summary>
        /// Gets the LMServiceProvider.
        /// </summary>
        /// <value>
        /// The LMServiceProvider.
        /// </value>
        public static ILMServiceProvider LMService
            => s_bag.Value.LMServiceProvider.Value;

        /// <summary>
        /// the Instance of ISoftMotionChecker.
        /// </summary>
        public static ISoftMotionChecker SoftMotionChecker
            => s_bag.Value.SoftMotionCheckerProvider.Value;

        /// <summary>
        /// Resolved once through the bag and shared by all callers.
        /// </summary>
        public static IBrowserCommandHelper3 BrowserCommandHelper =>
            s_bag.Value.BrowserCommandHelperProvider.Value;

        /// <summary>
        /// All services are reached through this one bag, built on first access to any member and
        /// never rebuilt. Lazy&lt;T&gt; with the default constructor is thread-safe, so concurrent
        /// first calls still create a single DependencyBag. If its constructor throws, Lazy caches
        /// the exception and every later member access rethrows it.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
