// Written for this build: 100's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.BrowserCommands
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.OnlineUI;
    using PELTELOR.ElreVia.WatchList;

    /// <exclude/>
    static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IObjectManagerUtilities ObjectMgrUtilities
        {
            get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IOnlineUIServices OnlineUIMgr
        {
            get { return s_bag.Value.OnlineUIMgrProvider.Value; }
        }

        public static IBrowserCommandHelper BrowserCommandHelper
        {
            get { return s_bag.Value.BrowserCommandHelperProvider.Value; }
        }

        /// <summary>The watch list's monitoring objects; null where no loaded plug-in provides them.</summary>
        public static IInterfaceMonitoringHelper CreateInterfaceMonitoringHelper()
        {
            return s_bag.Value.InterfaceMonitoringHelperProvider.Create();
        }

        public static IInterfaceOnlineVarRef CreateInterfaceOnlineVarRef()
        {
            return s_bag.Value.InterfaceOnlineVarRefProvider.Create();
        }

        public static IDynamicInterfaceInstanceWatchVarDescription CreateDynamicInterfaceInstanceWatchVarDescription()
        {
            return s_bag.Value.DynamicInterfaceInstanceWatchVarDescriptionProvider.Create();
        }

        public static ITemporaryWatchVarOnlineVarRef CreateTemporaryWatchVarOnlineVarRef()
        {
            return s_bag.Value.TemporaryWatchVarOnlineVarRefProvider.Create();
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
