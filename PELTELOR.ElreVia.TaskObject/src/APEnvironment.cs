// Written for this build: 148's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.TaskObject
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.ProjectLanguageModel;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ObjectManagerUtilities;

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

        public static IProjectLanguageModel ProjectLanguageModel
        {
            get { return s_bag.Value.ProjectLanguageModelProvider.Value; }
        }

        /// <summary>The device manager, or null where no device plug-in is loaded.</summary>
        public static IDeviceManager DeviceMgrOrNull
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
