using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    /// <summary>
    /// Provides access to shared objects that are provided from the engineering plug-ins for tests.
    /// </summary>
    internal static class SharedAPEnvironment
    {
        public static IAPTestDriverActivator APTestDriverActivatorOrNull
        {
            get
            {
                // The bag is built on first access, and the provider's Value may be null because
                // the injection is optional.
                return s_bag.Value.APTestDriverActivatorProvider.Value;
            }
        }

        /// <summary>
        /// This drops the cached bag, so the next access injects dependencies again and picks up a
        /// newly available activator.
        /// </summary>
        public static void Reset()
        {
            s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
        }

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }
}
