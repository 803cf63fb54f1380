/*
 * Holds the dependencies that the component model injects, here a shared provider of the Harmony
 * patch helper.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.HarmonyExtension.ReadMemoryPatch
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Asks the component model to fill this object's injectable properties during
            // construction, before APEnvironment reads the provider.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }
        public void InjectionComplete()
        {
        }


        [InjectSingleInstanceAttribute(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }
    }
}
