using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;
using System;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    /// <summary>
    /// Holds the lazily built bag. Reset swaps in a new Lazy, so the next access runs injection
    /// again.
    /// </summary>
    internal static class SharedAPEnvironment
    {
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IAPTestDriverActivator APTestDriverActivatorOrNull
        {
            // Each read goes through the current bag, so after Reset it reflects the freshly
            // injected provider.
            get
            {
                // In a test driver disabled ap,: this reference is null
                return s_bag.Value.APTestDriverActivatorProvider.Value;
            }
        }

        /// <summary>
        /// Clears cache of dependency bag, i.e. recreate all SharedAPEnvironment variables
        /// </summary>
        public static void Reset()
        {
            // This builds nothing itself; the new bag is created on the next property access.
            s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        }
    }

    /// <summary>
    /// Stores Opt-In dependencies of/for the current ap instance (i.e. if the test driver is installed to the
    /// current AP) on creation
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection fills the attributed properties here in the constructor, so the bag is
            // complete before the Lazy hands it out.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// A provider that allows to create instances of the IAPTestDriverActivator interface if
        /// the test driver is installed as optional and activated in the settings dialog
        /// </summary>
        [InjectSpecificInstance("{695AE2BB-85F5-4E72-91B3-05DC067C4139}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IAPTestDriverActivator> APTestDriverActivatorProvider { get; private set; }

        public void InjectionComplete()
        {
        }
    }
}
