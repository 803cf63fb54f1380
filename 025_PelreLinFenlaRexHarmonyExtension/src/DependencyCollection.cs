/*
 * Gives the patches one static access point to host services. On first use of any property,
 * APEnvironment lazily creates a single DependencyBag. The bag's constructor has the component
 * model inject a shared single-instance provider into each attributed property, and the
 * APEnvironment properties read the current instance through that provider's Value. PSHelper and
 * DeviceObjectHelper are not injected; they are looked up through the utility allocator on each
 * read. No call order is required, and Initialize does nothing.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PelreLin.FenlaRex.PVEditor.Itf;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; built from a factory alone is thread-safe, so the bag and its injection
        /// run only once even if several patches reach APEnvironment at the same moment. If
        /// injection throws, that same exception is rethrown on every later access.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Empty; calling it does not create the bag, because only the properties touch s_bag.
        /// </summary>
        public static void Initialize()
        {
        }

        public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IEngine Engine => s_bag.Value.ElreViaEngineProvider.Value;

        public static IUtilityAllocator UtilityAllocator => s_bag.Value.UtilityAllocator.Value;

        /// <summary>
        /// Resolved through the allocator on every read and not cached here, as is
        /// DeviceObjectHelper below.
        /// </summary>
        public static IProjectStructureHelper PSHelper => UtilityAllocator.GetUtility<IProjectStructureHelper>();

        public static IDeviceObjectHelper DeviceObjectHelper => UtilityAllocator.GetUtility<IDeviceObjectHelper>();

        public static IPVEditorHelper PersistentVarEditorHelper => s_bag.Value.PVEditorFactoryProvider.Value;

        public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

        public static IHarmonyPatchHelper HarmonyPatchHelper => s_bag.Value.HarmonyPatchHelperProvider.Value;

        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        public static ILanguageModelManager22 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IHarmonyService HarmonyService => s_bag.Value.HarmonyServiceProvider.Value;
    }

    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so every provider property is filled before Lazy
        /// hands the bag out. InjectionComplete, required by IDependencyInjectable, is left empty.
        /// </summary>
        public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared = true on each property asks the injector for the shared single instance. The
        /// private setters keep code outside this class from replacing a provider.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPVEditorHelper> PVEditorFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyService> HarmonyServiceProvider { get; private set; }
    }
}
