/*
 * Forwards dependency injection to ComponentModel.Singleton through a static delegate built once
 * at type initialization, passing the object's runtime type rather than its declared interface.
 */
using System;

using PELTELOR.ElreVia.Core.ComponentModel;

namespace CodeBase.Helper
{
    public static class ComponentModelHelper
    {
        [Obsolete("Old API. Use CodeDependency.DepedencyManager.Create().")]
        public static void InjectDependencies(IDependencyInjectable dependencyInjectable) => InjectDependenciesCallback(dependencyInjectable);

        private static Action<IDependencyInjectable> CreateDefaultInjectDependenciesCallback()
        {
            return dependencyInjectable =>
            {
                ComponentModel.Singleton.InjectDependencies(dependencyInjectable, dependencyInjectable.GetType());
            };
        }

        /// <summary>
        /// Assigned only by this initializer, so every call uses the default callback.
        /// </summary>
        private static readonly Action<IDependencyInjectable> InjectDependenciesCallback = CreateDefaultInjectDependenciesCallback();
    }
}
