// Written for this build: the redundancy data objects' access to the host services (their own class, not shipped).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TaskConfigUtilities;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>Static access to the host services the redundancy objects use; resolved at first use.</summary>
    internal static class APEnvironment
    {
        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;
        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static ILanguageModelManager24 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;
        public static ILibraryLoader13 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;
        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;
        public static Core.Online.IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;
        public static DeviceObject.IDeviceManager10 DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

        /// <summary>The adorners that hide objects from the user (none when no plug-in brings one).</summary>
        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners => s_bag.Value.HiddenObjectAdornersProvider.Create();

        /// <summary>
        /// A new helper on the task configuration of an application: a host plug-in that the stand-in host does not
        /// have (it has no task configuration objects), so this says so.
        /// </summary>
        public static ITaskConfigUtilities3 CreateTaskConfigUtilities()
        {
            ITaskConfigUtilities3 utilities = System.Linq.Enumerable.FirstOrDefault(s_bag.Value.TaskConfigUtilitiesProvider.Create());
            if (utilities == null)
                throw new InvalidOperationException("No task configuration utilities are loaded: the task of the visualization redundancy cannot be added or removed.");
            return utilities;
        }

        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            public void InjectionComplete()
            {
            }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILanguageModelManager24> LanguageModelMgrProvider { get; private set; }
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
            [InjectSingleInstance(Shared = true, Optional = true)]
            public ISharedSingleInstanceProvider<ILibraryLoader13> LibraryLoaderProvider { get; private set; }
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<Core.Online.IOnlineManager> OnlineMgrProvider { get; private set; }
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<DeviceObject.IDeviceManager10> DeviceMgrProvider { get; private set; }
            [InjectMultipleInstances]
            public IMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
            [InjectMultipleInstances]
            public IMultipleInstancesProvider<ITaskConfigUtilities3> TaskConfigUtilitiesProvider { get; private set; }
        }
    }
}
