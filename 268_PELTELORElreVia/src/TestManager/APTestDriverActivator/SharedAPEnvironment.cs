/*
 * Resolves the optional test driver activator through dependency injection when it is first asked
 * for. Reset discards that resolution so that the next access injects again.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;
using System;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    internal static class SharedAPEnvironment
    {
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// The provider is marked Optional, so Value can be null when no such component is
        /// registered. Callers must check for null.
        /// </summary>
        public static IAPTestDriverActivator APTestDriverActivatorOrNull => s_bag.Value.APTestDriverActivatorProvider.Value;

        /// <summary>
        /// Reset swaps in a fresh Lazy, so the next property access builds a new DependencyBag and
        /// runs injection again.
        /// </summary>
        public static void Reset() { s_bag = new Lazy<DependencyBag>(() => new DependencyBag()); }
    }


    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            var cm = ComponentModel.Singleton;
            cm.InjectDependencies(this, GetType());
        }

        public void InjectionComplete() {}


        /// <summary>
        /// The activator is injected by GUID as optional and shared. If no component is registered,
        /// injection does not fail, and the provider supplies no activator.
        /// </summary>
        [InjectSpecificInstance("{695AE2BB-85F5-4E72-91B3-05DC067C4139}", Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IAPTestDriverActivator> APTestDriverActivatorProvider { get; private set; }
    }
}
