// Written for this build: the family's utility allocator (not shipped): hands out 044's helpers by their interface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>
    /// Finds, for an interface, the helper class of this assembly that implements it and <see cref="IUtility"/>,
    /// and hands out one instance of it: the class's static Instance when it has one, else a new instance
    /// (created once and kept).
    /// </summary>
    [TypeGuid("{FEA6739E-776F-4F8F-981C-6317F23B217A}")]
    public class UtilityAllocator : IUtilityAllocator
    {
        private readonly Dictionary<Type, object> _utilities = new Dictionary<Type, object>();

        public T GetUtility<T>() where T : class
        {
            lock (_utilities)
            {
                object utility;
                if (!_utilities.TryGetValue(typeof(T), out utility))
                {
                    utility = Allocate(typeof(T));
                    _utilities.Add(typeof(T), utility);
                }
                return (T)utility;
            }
        }

        private static object Allocate(Type itf)
        {
            // The helpers are internal classes of this assembly; the first one by name wins when two implement
            // the same interface.
            Type type = LoadableTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                    && typeof(IUtility).IsAssignableFrom(t) && itf.IsAssignableFrom(t))
                .OrderBy(t => t.FullName, StringComparer.Ordinal)
                .FirstOrDefault();
            if (type == null)
            {
                return null;
            }
            PropertyInfo instance = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (instance != null && instance.GetIndexParameters().Length == 0)
            {
                object value = instance.GetValue(null, null);
                if (itf.IsInstanceOfType(value))
                {
                    return value;
                }
            }
            return Activator.CreateInstance(type, true);
        }

        /// <summary>The types of this assembly that load (where a framework library is missing, such as WPF under Mono, the types that need it are passed over).</summary>
        private static IEnumerable<Type> LoadableTypes()
        {
            try
            {
                return typeof(UtilityAllocator).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
