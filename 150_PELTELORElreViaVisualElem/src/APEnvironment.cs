// The part's access point to the host services (not shipped with this fragment), written for this build with the
// one service its classes use.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Provides access to various system services.
    /// </summary>
    internal static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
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
    }
}
