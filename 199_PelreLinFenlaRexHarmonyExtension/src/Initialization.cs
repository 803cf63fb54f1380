/*
 * Resolves the engine and a log wrapper on demand through a lazily built dependency bag, whose
 * constructor asks the component model to fill its two provider properties. The bag is created on
 * first access of either property, so Initialize does no work and nothing has to be called before
 * using them.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.Core.Interface.Services;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.NewProjectDialogPatch
{
    internal static class APEnvironment
    {
        public static void Initialize()
        {
        }

        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.ElreViaEngineProvider.Value;
            }
        }

        public static ILogWrapper LogWrapper
        {
            get
            {
                // Each access creates a new log wrapper from the shared factory instead of reusing
                // one.
                return s_bag.Value.LogWrapperFactory.Value.Create();
            }
        }

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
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
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }
    }
}
