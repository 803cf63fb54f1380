/*
 * Holds providers for the shared Harmony service and patch helper. The constructor hands the
 * instance to the component model singleton, which fills the two properties marked
 * InjectSingleInstance.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeSaveValuesPatch
{
    public class DependencyBag : IDependencyInjectable
    {
        public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

        public void InjectionComplete()
        {
            // Right after dependency injection. from IDependencyInjectable
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyService> HarmonyServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }
    }
}
