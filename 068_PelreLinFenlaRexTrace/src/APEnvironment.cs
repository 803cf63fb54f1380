/*
 * Gives the trace code static access to host services. A lazily built DependencyBag asks the
 * component model to inject shared single-instance providers into its attributed properties. Each
 * APEnvironment property then reads the matching provider's Value on demand, so nothing is
 * resolved until a property is first read. The Lazy wrapper, in its default thread-safe mode,
 * builds the bag once even when several threads reach it together. LogWrapper and EventMgr go
 * through factories, so every read returns a new result from Create. PSHelper is looked up through
 * the utility allocator on each access.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Message;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;
using System;

namespace PelreLin.FenlaRex.Trace
{
    internal static class APEnvironment
    {
        /// <summary>
        /// The bag is deferred so that injection runs on first use rather than at type load; the
        /// delegate runs once, and the same bag serves every later read.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

        /// <summary>
        /// This resolves nothing, because the bag is built by the first property read, not here.
        /// </summary>
        public static void Initialize()
        {
        }

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ILogWrapper LogWrapper
        {
            get
            {
                // Each get calls Create on the shared factory, so two reads give two separate
                // results.
                return s_bag.Value.LogWrapperFactory.Value.Create();
            }
        }

        public static IEngine Engine => s_bag.Value.ElreViaEngineProvider.Value;

        public static IMessageStorage MsgStorage => s_bag.Value.MessageStorageProvider.Value;

        public static IMessageFactory MessageFactory => s_bag.Value.MessageFactoryProvider.Value;

        public static IMessageCategory DevicesMsgCategory => s_bag.Value.DevicesMessageCategoryProvider.Value;

        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IOnlineManager14 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        /// <summary>
        /// This is resolved through UtilityAllocator on every access rather than being held in the
        /// bag.
        /// </summary>
        public static IProjectStructureHelper PSHelper => UtilityAllocator.GetUtility<IProjectStructureHelper>();

        public static IUtilityAllocator UtilityAllocator => s_bag.Value.UtilityAllocator.Value;

        public static ITypeHelper TypeHelper => s_bag.Value.TypeHelperProvider.Value;

        public static IEditorPublisherFactory EditorPublisherFactory => s_bag.Value.EditorPublisherFactoryProvider.Value;

        public static IEventMgrFactory EventMgrFactory => s_bag.Value.EventMgrFactoryProvider.Value;

        /// <summary>
        /// Each read calls the factory's Create, so the result is not cached here.
        /// </summary>
        public static IEventManager EventMgr => EventMgrFactory.Create();
    }

    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection fills the InjectSingleInstance properties through their private setters; they
        /// are null until this call returns.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete() { }

        /// <summary>
        /// Every provider here is requested with Shared = true. APEnvironment reads each provider's
        /// Value on every property access, not during injection.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageFactory> MessageFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> DevicesMessageCategoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITypeHelper> TypeHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEditorPublisherFactory> EditorPublisherFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEventMgrFactory> EventMgrFactoryProvider { get; private set; }
    }
}
