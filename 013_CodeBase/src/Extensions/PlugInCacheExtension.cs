namespace CodeBase.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Contains the extensions of <see cref="PlugInCache"/>.
    /// </summary>
    public static class PlugInCacheExtension
    {
        /// <summary>
        /// Creates instances of the specified type.
        /// </summary>
        /// <typeparam name="T">
        /// Base type or interface to find.
        /// </typeparam>
        /// <param name="pluginCache">The plugin cache.</param>
        /// <returns>The instance collection.</returns>
        public static IEnumerable<T> CreateInstances<T>(this PlugInCache pluginCache)
        {
            // Each GUID from the newest-version lookup is turned into an instance; the anonymous
            // pair only carries the instance through. The query is lazy, so instances are created
            // on each enumeration.
            return pluginCache.GetTypesFast(typeof(T).FullName, new NewestVersionConstraint()).Select(guid => new { guid = guid, instance = ComponentManager.Singleton.CreateInstance<T>(guid) }).Select(a => a.instance);
        }
    }
}
