// Missing code of part 029 (written for this build, compiled into 029): names a localized string a class shows (a key of a resource class).
using System;
using System.Reflection;
using System.Resources;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Attributes
{
    /// <summary>A string of a resource class (its key and the class) that the marked class shows; <see cref="Value"/> reads it in the current UI culture.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class DLRPropertyAttribute : Attribute
    {
        public DLRPropertyAttribute(string propertyName, Type resourceType)
        {
            PropertyName = propertyName;
            ResourceType = resourceType;
        }

        /// <summary>The key of the string.</summary>
        public string PropertyName { get; }

        /// <summary>The resource class that holds it.</summary>
        public Type ResourceType { get; }

        /// <summary>The string, read through the resource class's resource manager; null when the class has none or no such key.</summary>
        public string Value
        {
            get
            {
                var manager = ResourceType?.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as ResourceManager;
                return manager?.GetString(PropertyName);
            }
        }
    }
}
