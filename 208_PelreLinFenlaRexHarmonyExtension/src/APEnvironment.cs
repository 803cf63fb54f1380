/*
 * Gives static code access to the shared IEngine10 instance: the first read of Engine creates a
 * DependencyBag, whose constructor has ComponentModel.Singleton fill its EngineProvider property,
 * and Engine returns that provider's Value.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using System.ComponentModel.Composition;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.PackageManagerPatch
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy holds off injection until Engine is first read; Initialize does not trigger it.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static void Initialize()
        {
        }

        public static IEngine10 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

    }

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
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }
    }
}
