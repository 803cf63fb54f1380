/*
 * Holds dependencies that the component model injects into its properties during construction;
 * here that is one optional, shared provider of the test driver activator, selected by a fixed
 * GUID.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// No work is needed after injection, since the provider is only read through its property.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSpecificInstance("{695AE2BB-85F5-4E72-91B3-05DC067C4139}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IAPTestDriverActivator> APTestDriverActivatorProvider { get; private set; }
    }
}
