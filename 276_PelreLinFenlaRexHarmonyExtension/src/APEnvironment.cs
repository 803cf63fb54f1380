/*
 * Gives patch code access to the shared IHarmonyPatchHelper. The first read of HarmonyPatchHelper
 * builds a single DependencyBag, whose constructor has the component model inject the shared
 * provider. Each later read returns that provider's Value. Initialize does nothing.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PelreLin.FenlaRex.HarmonyExtension.TraceRefactorPatch
{
    ///<summary>
    ///Helper for APEnvironnement attribute + dependency injection (a bridge with the Harmony Patching Architecture)
    ///</summary>
    static class APEnvironment
    {
        public static void Initialize()
        {

        }

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IHarmonyPatchHelper HarmonyPatchHelper { get { return s_bag.Value.HarmonyPatchHelperProvider.Value; } }

    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so HarmonyPatchHelperProvider is set before
            // the Lazy hands out the bag.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {

        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider
        {
            get;
            private set;
        }
    }
}
