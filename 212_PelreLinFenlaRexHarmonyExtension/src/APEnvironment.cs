/*
 * Resolves the shared engine lazily: the first read of Engine builds one DependencyBag, whose
 * constructor asks the component model to inject the engine provider, and later reads reuse that
 * bag.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch
{
    internal static class APEnvironment
    {
        public static void Initialize()
        {
        }
        /// <summary>
        /// Each read goes through the provider's Value rather than holding the engine itself.
        /// </summary>
        public static IEngine Engine => s_bag.Value.ElreViaEngineProvider.Value;
        private static readonly Lazy<DependencyBag> s_bag = new(() => new());
    }
    internal class DependencyBag : IDependencyInjectable
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        public void InjectionComplete()
        { }
    }
}
