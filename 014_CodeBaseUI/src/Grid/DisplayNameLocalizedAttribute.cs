using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;
using CodeBase;

namespace CodeBaseUI.Grid
{
    /// <summary>
    /// An attribute that can be applied to properties of classes derived from IDeviceBinding.
    /// It allows definition of a resource file from which output strings can be taken.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DisplayNameLocalizedAttribute : Attribute
    {
        /// <summary>
        /// Resource lookup is deferred to DisplayName, so the text follows the UI culture at the
        /// time it is read.
        /// </summary>
        private Type _resourceProvider;
        private string _resourceKey;

        /// <summary>
        /// Creates a new instance of the DisplayLocalizedAttribute class.
        /// </summary>
        /// <param name="resourceProvider">The type of the object that is able to return the needed resources.</param>
        /// <param name="resourceKey">The key to the resources.</param>
        public DisplayNameLocalizedAttribute(Type resourceProvider, string resourceKey)
        {
            _resourceProvider = resourceProvider;
            _resourceKey = resourceKey;
        }

        /// <summary>
        /// The name to use in the undo redo stack. This will normally be used to retrieve the localized name.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", Justification = "TODO: Fix and remove this when possible.")]
        public string DisplayName
        {
            get
            {
                // Both static and instance, public and non-public properties are scanned; the
                // first one typed ResourceManager is used.
                foreach (PropertyInfo resourceProperty in _resourceProvider.GetProperties(
                    BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
                {
                    if (resourceProperty.PropertyType == typeof(ResourceManager))
                    {
                        // The null target means the property is read as a static member.
                        ResourceManager rm = (ResourceManager)resourceProperty.GetValue(null, null);
                        // GetString returns null when the key is not in the resources.
                        return rm.GetString(_resourceKey);
                    }
                }

                // If the provider has no ResourceManager property, the raw key is shown.
                return _resourceKey;
            }
        }
    }
}
