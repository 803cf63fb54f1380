using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.PackageManagement;
using System;
namespace PELTELOR.ElreVia.TestReport
{
    /// <summary>
    /// The bag is built on the first PackageEngine access. This class has no Reset, so the same
    /// provider is kept for the process lifetime.
    /// </summary>
    internal class SharedAPEnvironment
    {
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IPackageEngine9 PackageEngine => s_bag.Value.PackageEngineProvider.Value;
    }

    /// <summary>
    /// Stores largely static dependencies of the current application, since they have to be
    /// initialized only once on first access
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Properties are injected during construction, before the Lazy returns the bag.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }



        /// <summary>
        /// A provider that allows to request the package engine of the current ELREVIA AP
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPackageEngine9> PackageEngineProvider { get; internal set; }

        public void InjectionComplete()
        {
        }
    }


}
