/*
 * Gives static access to the engine and its command manager; the first access builds a
 * DependencyBag, whose constructor has the component model inject the shared engine provider.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace ALDARIO.Combivis.AddOns.Studio
{
    internal static class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        /// <summary>
        /// Yields null when the engine's command manager does not implement ICommandManager2.
        /// </summary>
        public static ICommandManager2 CommandManager => Engine.CommandManager as ICommandManager2;
    }


    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        public void InjectionComplete()
        {
        }
    }
}
