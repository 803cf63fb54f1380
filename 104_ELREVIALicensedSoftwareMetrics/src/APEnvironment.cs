using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>
    /// Static access to the host services and to the plug-in's supervisor. Nothing is resolved until
    /// the first member is used, which builds the shared bag once.
    /// </summary>
    internal static class APEnvironment
    {
        public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static IDeviceManager DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }
        public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
        public static ILMServiceProvider LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }
        /// <summary>The library manager is a plug-in of its own, injected as optional: null when it is not loaded.</summary>
        public static IManagedLibraryManager ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }
        public static IEnumerable<ILicenseProvider> CreateLicenseProviders() { return s_bag.Value.LicenseProvidersProvider.Create(); }
        public static IEnumerable<ILicensedCodeExclusionFilter> CreateLicensedCodeExclusionFilter() { return s_bag.Value.LicensedCodeExclusionFiltersProvider.Create(); }
        public static IEnumerable<ILicensedSoftwareMetricProvider> CreateLicensedSoftwareMetricProviders() { return s_bag.Value.LicensedSoftwareMetricProvidersProvider.Create(); }

        /// <summary>The one supervisor of the plug-in, created (and its observers subscribed) at first use.</summary>
        public static LicensedSoftwareMetricsSupervisor LicensedSoftwareMetricsSupervisor { get { return s_supervisor.Value; } }

        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        private static readonly Lazy<LicensedSoftwareMetricsSupervisor> s_supervisor = new Lazy<LicensedSoftwareMetricsSupervisor>(() => new LicensedSoftwareMetricsSupervisor());
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }
        [InjectMultipleInstances]
        public IMultipleInstancesProvider<ILicenseProvider> LicenseProvidersProvider { get; private set; }
        [InjectMultipleInstances]
        public IMultipleInstancesProvider<ILicensedCodeExclusionFilter> LicensedCodeExclusionFiltersProvider { get; private set; }
        [InjectMultipleInstances]
        public IMultipleInstancesProvider<ILicensedSoftwareMetricProvider> LicensedSoftwareMetricProvidersProvider { get; private set; }
    }
}
