/*
 * Resolves the optional test-driver activator through the component model. The first read of
 * APTestDriverActivatorOrNull builds a DependencyBag, whose constructor has the injector fill its
 * provider property, and later reads reuse that bag. Reset swaps in a fresh Lazy, so the next read
 * builds a new bag and injects again.
 */
namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    using System;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;

    internal static class SharedAPEnvironment
    {
        public static IAPTestDriverActivator APTestDriverActivatorOrNull => s_bag.Value.APTestDriverActivatorProvider.Value;

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static void Reset()
        {
            s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        }
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public void InjectionComplete()
        {
        }

        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSpecificInstance("{695AE2BB-85F5-4E72-91B3-05DC067C4139}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IAPTestDriverActivator> APTestDriverActivatorProvider { get; private set; }
    }
}
