// Written for this build: the licence manager's access to the host services (its own class, not shipped).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    /// <summary>Static access to the host services; nothing is resolved until the first member is used.</summary>
    internal static class APEnvironment
    {
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        /// <summary>The licence providers of the program (this plug-in's workstation provider among them).</summary>
        public static IEnumerable<ILicenseProvider> CreateLicenseProviders() { return s_bag.Value.LicenseProvidersProvider.Create(); }

        /// <summary>The library manager (a plug-in of its own): null when it is not loaded.</summary>
        public static IManagedLibraryManager TryCreateManagedLibraryMgr() { return s_bag.Value.ManagedLibraryMgrProvider.Value; }

        /// <summary>The licence repository: null when no plug-in offers one.</summary>
        public static ILicenseRepositoryService TryCreateLicenseRepositoryService() { return null; }

        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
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
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }
        [InjectMultipleInstances]
        public IMultipleInstancesProvider<ILicenseProvider> LicenseProvidersProvider { get; private set; }
    }
}
