// Missing vendor code (CodeBaseUI.Grid), written for this build from its callers (014's device data grid and its enum
// descriptions; the enums of 071's and 166's bindings); not the vendor's own file. Compiled into 014_CodeBaseUI.
using System;
using System.Reflection;
using System.Resources;

namespace CodeBaseUI.Grid
{
    /// <summary>
    /// The text shown for an enum member: the string <c>resourceKey</c> of the resource class <c>resourceProvider</c>
    /// (its ResourceManager property), else the key itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DescriptionLocalizedAttribute : Attribute
    {
        private readonly Type resourceProvider;
        private readonly string resourceKey;

        public DescriptionLocalizedAttribute(Type resourceProvider, string resourceKey)
        {
            this.resourceProvider = resourceProvider;
            this.resourceKey = resourceKey;
        }

        public string Description
        {
            get
            {
                if (resourceProvider != null)
                {
                    foreach (PropertyInfo property in resourceProvider.GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                    {
                        if (property.PropertyType == typeof(ResourceManager))
                        {
                            var resources = (ResourceManager)property.GetValue(null, null);
                            return resources.GetString(resourceKey) ?? resourceKey;
                        }
                    }
                }

                return resourceKey;
            }
        }

        /// <summary>The description of the enum value (its member's attribute), else the value's name.</summary>
        public static string GetDescription(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            FieldInfo field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttribute<DescriptionLocalizedAttribute>(false);
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
