/*
 * Lazily builds a dependency bag whose constructor has the component model fill its injected
 * properties, and exposes the shared Harmony patch helper through a static property so patch code
 * can reach it.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.ListViewInsertRangePatch
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; defers building and injecting the bag until HarmonyPatchHelper is first
        /// read.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static void Initialize()
        {
        }

        public static IHarmonyPatchHelper HarmonyPatchHelper => s_bag.Value.HarmonyPatchHelperProvider.Value;
    }

    public class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }
    }
}
