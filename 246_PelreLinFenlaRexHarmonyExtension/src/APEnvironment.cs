/*
 * Gives the patch classes static access to the engine, the Harmony service and the language model
 * manager. The first read of any property builds a single DependencyBag, whose constructor has the
 * component model fill its three provider properties; each property then returns its provider's
 * Value.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;

using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch
{
    internal static class APEnvironment
    {
        /// <summary>
        /// The body is empty, so calling it does not build the bag; that happens only on the first
        /// property read.
        /// </summary>
        public static void Initialize()
        {
        }

        public static IEngine Engine { get { return s_bag.Value.ElreViaEngineProvider.Value; } }

        public static IHarmonyService HarmonyService { get { return s_bag.Value.HarmonyServiceProvider.Value; } }

        public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        /// <summary>
        /// Lazy defers construction, so injection runs once, on first use.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete() { }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyService> HarmonyServiceProvider { get; private set; }
    }
}
