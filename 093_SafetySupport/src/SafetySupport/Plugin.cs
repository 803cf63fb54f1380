/*
 * Exposes the system-wide IObjectsImportedManager through a static property. The property asks the
 * component manager's instance factory for the instance, and yields null when none is registered.
 */
namespace SafetySupport
{
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core.Components;

    public static class Plugin
    {
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "TODO: Fix and remove this when possible.")]
        public static class SystemInstances
        {
            #region Public Properties and Indexers
            /// <summary>
            /// Not cached: every read queries the factory again, so it tracks the current
            /// registration.
            /// </summary>
            public static IObjectsImportedManager ObjectsImported
            {
                get
                {
                    // Availability is checked before the lookup, so callers get null rather than
                    // whatever GetSystemInstance does without a registration.
                    if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IObjectsImportedManager>())
                    {
                        return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectsImportedManager>();
                    }

                    return null;
                }
            }
            #endregion
        }
    }
}
