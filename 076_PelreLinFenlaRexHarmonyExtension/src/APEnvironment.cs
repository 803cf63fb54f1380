/*
 * Gives the patch code static access to host services. A lazily created DependencyBag is filled by
 * the component model with shared single-instance providers, and each static property reads its
 * provider's Value when it is accessed. UtilityAllocator comes from the bag, while PSHelper and
 * DeviceObjectHelper are requested from that allocator again on every access. Initialize does
 * nothing, so the first property access is what builds the bag.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatSDOSelectPatch
{
    internal static class APEnvironment
    {
        /// <summary>
        /// The default Lazy&lt;T&gt; is thread-safe, so the bag and its injection run at most once
        /// even when first accessed from several threads.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static void Initialize()
        {
        }

        public static IUtilityAllocator UtilityAllocator => s_bag.Value.UtilityAllocator.Value;

        public static IProjectStructureHelper PSHelper => UtilityAllocator.GetUtility<IProjectStructureHelper>();

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ICoEParametersModelFilterFactory CoEParametersModelFilterFactory => s_bag.Value.CoEParameterModelFilterFactoryProvider.Value;

        public static IDeviceObjectHelper DeviceObjectHelper => UtilityAllocator.GetUtility<IDeviceObjectHelper>();

        public static IHarmonyPatchHelper HarmonyPatchHelper => s_bag.Value.HarmonyPatchHelperProvider.Value;
        
    }

    public class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection happens inside the constructor, so every provider property is filled
            // before the Lazy hands the bag out.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }


        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICoEParametersModelFilterFactory> CoEParameterModelFilterFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }

        public void InjectionComplete()
        {
        }
    }
}
