/*
 * Routes dependency injection for an object either to a delegate installed through
 * SetInjectDependencies or, when none is installed, to the ElreVia component model singleton,
 * which injects by the object's runtime type.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using System;

namespace CodeDependency
{
    internal static class DependencyInjector
    {
        private static Action<IDependencyInjectable> injectDependencies;

        internal static void InjectDependencies(IDependencyInjectable injectable)
        {
            NetExtensions.Contracts.RequireArgNotNull(injectable, nameof(injectable));

            (injectDependencies ?? new Action<IDependencyInjectable>(InjectDependenciesByElrevia))(injectable);
        }

        internal static void SetInjectDependencies(Action<IDependencyInjectable> inject)
        {
            NetExtensions.Contracts.RequireArgNotNull(inject, nameof(inject));

            // Only the first delegate is kept; later calls are silently ignored, so the injection
            // routine cannot be replaced once set.
            if (injectDependencies == null)
            {
                injectDependencies = inject;
            }
        }

        private static void InjectDependenciesByElrevia(IDependencyInjectable injectable)
        {
            ComponentModel.Singleton.InjectDependencies(injectable, injectable.GetType());
        }
    }
}
