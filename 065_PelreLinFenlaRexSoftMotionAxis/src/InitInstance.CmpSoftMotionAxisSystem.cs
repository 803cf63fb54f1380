/*
 * Gives the soft motion axis code one static entry point to host services. APEnvironment builds a
 * single DependencyBag on the first property read. The bag's constructor asks the component model
 * to fill its attributed provider properties, and each static property then reads the matching
 * provider. Shared providers are read through Value and the two non-shared input assistant
 * providers through Create. Several helpers are looked up from the utility allocator on every read
 * rather than stored.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.DeviceEditorSoftMotion;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    /// <summary>
    ///     system component for managing dependencies
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with its default thread-safety mode builds the bag once, even if the first reads
        /// happen at the same time. Injection therefore happens at the first property read, not
        /// when the type loads.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        /// <summary>
        /// Has no body, and the bag is still built on the first property access, so calling this is
        /// not needed before reading the properties.
        /// </summary>
        public static void Initialize()
        {
        }
        
        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
        public static IParameterSetMonitorFactory ParameterSetMonitorFactory => s_bag.Value.ParameterSetMonitorFactoryProvider.Value;
        public static IEngine11 Engine => s_bag.Value.ElreViaEngineProvider.Value;
        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static IUtilityAllocator UtilityAllocator => s_bag.Value.UtilityAllocator.Value;
        /// <summary>
        /// This and the other helper properties call GetUtility on every read instead of caching
        /// the result, going through UtilityAllocator and so through the bag.
        /// </summary>
        public static IProjectStructureHelper PSHelper => UtilityAllocator.GetUtility<IProjectStructureHelper>();
        public static IDeviceTypeHelper DeviceTypeHelper => UtilityAllocator.GetUtility<IDeviceTypeHelper>();
        public static IObjectHelper ObjectHelper => UtilityAllocator.GetUtility<IObjectHelper>();
        public static IValidationHelper ValidationHelper => UtilityAllocator.GetUtility<IValidationHelper>();
        public static IConfigUndoManagerFactory UndoMgrFactory => s_bag.Value.UndoMgrFactoryProvider.Value;
        public static IConfigHandlerFactory ConfigHandlerFactory => s_bag.Value.ConfigHandlerFactory.Value;
        /// <summary>
        /// Calls Create on the factory at every read and does not cache the result; keep the
        /// returned manager when the same one is needed again later.
        /// </summary>
        public static IEventManager EventMgr => s_bag.Value.EventManagerFactoryProvider.Value.Create();
        public static IConfigDataFactory ConfigDataFactory => s_bag.Value.ConfigDataFactoryProvider.Value;
        /// <summary>
        /// The input assistant service and category come from non-shared providers and are created
        /// through Create on every read.
        /// </summary>
        public static IInputAssistantService2 InputAssistantService => s_bag.Value.InputAssistantServiceProvider.Create();
        public static IVariablesInputAssistantCategory VariablesInputAssistantCategory => s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        /// <summary>
        /// Asks the factory for new device config data at every read, unlike ConfigDataFactory,
        /// which returns the factory itself.
        /// </summary>
        public static IConfigData ConfigData => s_bag.Value.ConfigDataFactoryProvider.Value.CreateDeviceConfigData();
        public static FenlaRex.Core.Interface.Message.IMessageFactory MessageFactory => s_bag.Value.MessageFactoryProvider.Value;
        public static IMessageStorage MsgStorage => s_bag.Value.MessageStorageProvider.Value;
        public static IMessageCategory DevicesMsgCategory => s_bag.Value.DevicesMessageCategoryProvider.Value;
        /// <summary>
        /// A log wrapper is created from its factory on each read.
        /// </summary>
        public static ILogWrapper LogWrapper => s_bag.Value.LogWrapperFactory.Value.Create();
        public static IDataElementHelper DataElementHelper => UtilityAllocator.GetUtility<IDataElementHelper>();
        public static IStaticSoftMotionEditor SoftMotionEditor => s_bag.Value.SoftMotionEditorProvider.Value;
        public static CoEParameterEditor.Itf.ICoEParametersModelFilterFactory CoEParametersModelFilterFactory => s_bag.Value.CoEParameterModelFilterFactoryProvider.Value;
        public static IDeviceObjectHelper DeviceObjectHelper => UtilityAllocator.GetUtility<IDeviceObjectHelper>();
        public static CoEParameterEditor.Itf.IODManagerFactory ODManagerFactory => s_bag.Value.ODManagerFactoryProvider.Value;
    }
    /// <summary>
    /// Holder whose properties the component model fills; APEnvironment keeps one instance and
    /// reads every service through it.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the properties are already set when the
            // Lazy hands out the bag. Passing the runtime type lets the injector find the
            // attributed properties on this class.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region Implement IDependencyInjectable
        /// <summary>
        /// Required by IDependencyInjectable; no further work follows injection.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Shared providers expose one instance through Value; this factory then builds event
        /// managers on demand.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<FenlaRex.Core.Interface.IEventMgrFactory> EventManagerFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IParameterSetMonitorFactory> ParameterSetMonitorFactoryProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine11> ElreViaEngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigUndoManagerFactory> UndoMgrFactoryProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigHandlerFactory> ConfigHandlerFactory { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigDataFactory> ConfigDataFactoryProvider { get; private set; }
        /// <summary>
        /// Without Shared, these are plain single instance providers, and APEnvironment calls
        /// Create on them instead of reading Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService2> InputAssistantServiceProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<FenlaRex.Core.Interface.Message.IMessageFactory> MessageFactoryProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> DevicesMessageCategoryProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<FenlaRex.Core.Interface.Services.ILogWrapperFactory> LogWrapperFactory { get; private set; }
        /// <summary>
        /// Bound by the given GUID to one specific implementation rather than resolved by interface
        /// type alone.
        /// </summary>
        [InjectSpecificInstance("{C3D82A8D-DB08-49bc-8EDB-B2381E391579}", Shared = true)]
        public ISharedSingleInstanceProvider<IStaticSoftMotionEditor> SoftMotionEditorProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<CoEParameterEditor.Itf.IODManagerFactory> ODManagerFactoryProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<CoEParameterEditor.Itf.ICoEParametersModelFilterFactory> CoEParameterModelFilterFactoryProvider { get; private set; }
        #endregion
    }
}
