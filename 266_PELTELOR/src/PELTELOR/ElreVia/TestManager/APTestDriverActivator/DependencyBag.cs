/*
 * Holds the shared provider of the test-driver activator, which is optionally injected.
 * Constructing the bag asks the component model to fill the annotated property, and
 * SharedAPEnvironment reads it through a Lazy instance.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    /// <summary>
    /// Provides dependencies from <see cref="APTestDriverActivator"/> using <see cref="ComponentModel"/>.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the property is filled in by the time the
            // Lazy instance hands the bag out.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSpecificInstance("{695AE2BB-85F5-4E72-91B3-05DC067C4139}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IAPTestDriverActivator> APTestDriverActivatorProvider
        {
            get;
            private set;
        }
    }
}
