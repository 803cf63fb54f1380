/*
 * Supplies the patch's services through static accessors on APEnvironment, all backed by one
 * DependencyBag built on first access. Building the bag asks the component model to inject its
 * attributed provider properties, so every accessor depends on that injection having run.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.OnlineExpressionInterpreterPatch
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the bag only once, even when first accessed
        /// from several threads.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());


        public static void Initialize()
        {

        }

        public static ILanguageModelManager22 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// Goes through the provider's Create rather than Value; the patch uses only the returned
        /// object's runtime type.
        /// </summary>
        public static IOnlineExpressionInterpreter3 CreateOnlineExpressionInterpreter()
        {
            return s_bag.Value.OnlineExpressionInterpreterProvider.Create();
        }

        public static IHarmonyPatchHelper HarmonyPatchHelper
        {
            get { return s_bag.Value.HarmonyPatchHelperProvider.Value; }
        }

        public static IHarmonyService HarmonyService
        {
            get { return s_bag.Value.HarmonyServiceProvider.Value; }
        }

    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills the properties marked InjectSingleInstance; those with Shared = true receive
            // shared singleton providers.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IOnlineExpressionInterpreter3> OnlineExpressionInterpreterProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyService> HarmonyServiceProvider { get; private set; }
    }

}
