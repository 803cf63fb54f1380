/*
 * Keeps the property bindings registered for each device binding type, indexed by property name.
 * It answers which bound properties currently apply to a given device binding instance. A property
 * carrying an ignore attribute is dropped when the matching ignore providers vote to ignore it,
 * or, if none of them gives an answer, when the attribute's default says so. Unregistered types
 * behave as having no properties rather than failing. The type-based GetPropertyBindings returns
 * every registered binding. The instance-based lookups apply the ignore rules.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeBase.IgnoreProviders;
using NetExtensions;

namespace CodeBase.DeviceBinding.Properties
{
    internal class PropertyBindingRepository
    {
        /// <summary>
        /// This is a shared read-only empty map, returned for unregistered types so that callers
        /// can enumerate or look up without null checks.
        /// </summary>
        private readonly IDictionary<string, PropertyBinding> emptyPropertyBindingsByName;
        /// <summary>
        /// Each type maps to its bindings keyed by PropertyName.
        /// </summary>
        private readonly IDictionary<System.Type, Dictionary<string, PropertyBinding>> propertyBindingsByType;

        public PropertyBindingRepository()
        {
            this.emptyPropertyBindingsByName = new Dictionary<string, PropertyBinding>().ToReadOnlyDictionary();
            this.propertyBindingsByType = new Dictionary<System.Type, Dictionary<string, PropertyBinding>>();
        }

        public void AddPropertyBindings(
            System.Type deviceBindingType,
            IEnumerable<PropertyBinding> propertyBindings)
        {
            deviceBindingType.RequireArgNotNull("deviceBindingType");
            propertyBindings.RequireArgNotNull("propertyBindings");

            // ToDictionary throws ArgumentException if two bindings share a PropertyName.
            Dictionary<string, PropertyBinding> propertyBindingsByName =
                propertyBindings.ToDictionary(p => p.PropertyName);
            // Dictionary.Add throws if this type was already registered, so each type can be added
            // only once.
            this.propertyBindingsByType.Add(deviceBindingType, propertyBindingsByName);
        }

        public bool ContainsDeviceBinding(
            System.Type deviceBindingType)
        {
            return this.propertyBindingsByType.ContainsKey(deviceBindingType);
        }

        public IEnumerable<PropertyBinding> GetPropertyBindings(
            System.Type deviceBindingType)
        {
            deviceBindingType.RequireArgNotNull("deviceBindingType");

            IDictionary<string, PropertyBinding> propertyBindingsByName = GetPropertyBindingsByName(deviceBindingType);
            // No ignore filtering is applied here; every binding for the type is returned, or none
            // for an unknown type.
            return propertyBindingsByName.Values;
        }

        /// <summary>
        /// This is an iterator, so the null check and the ignore evaluation only run when the
        /// result is enumerated, and they run again on each enumeration.
        /// </summary>
        public IEnumerable<PropertyBinding> GetPropertyBindings(
            IDeviceBinding deviceBinding)
        {
            deviceBinding.RequireArgNotNull("deviceBinding");

            System.Type deviceBindingType = deviceBinding.GetType();
            var propertyBindingsByName = GetPropertyBindingsByName(deviceBindingType);

            foreach (PropertyBinding propertyBinding in propertyBindingsByName.Values)
            {
                bool isIgnoreProperty = IsIgnoreProperty(deviceBinding, propertyBinding);
                if (!isIgnoreProperty)
                {
                    yield return propertyBinding;
                }
            }
        }

        public PropertyBinding GetPropertyBinding(
            IDeviceBinding deviceBinding,
            string propertyName)
        {
            deviceBinding.RequireArgNotNull("deviceBinding");

            IDictionary<string, PropertyBinding> propertyBindingsByName = GetPropertyBindingsByName(deviceBinding);
            PropertyBinding propertyBinding;
            // An unknown property name, or an unregistered type, gives null.
            if (!propertyBindingsByName.TryGetValue(propertyName, out propertyBinding))
            {
                return null;
            }

            bool isIgnoreProperty = IsIgnoreProperty(deviceBinding, propertyBinding);
            // An ignored property is reported the same way as a missing one, as null.
            return isIgnoreProperty ? null : propertyBinding;
        }

        public bool IsIgnoreProperty(
            IDeviceBinding deviceBinding,
            string propertyName)
        {
            // This is true both for names with no binding and for bindings the ignore rules
            // exclude.
            return GetPropertyBinding(deviceBinding, propertyName) == null;
        }

        /// <summary>
        /// This keeps the entries from AP.CreateIgnorePropertyProviders whose runtime type is
        /// assignable to the type named by the attribute, so subclasses and interface
        /// implementations also match.
        /// </summary>
        private static IEnumerable<IIgnorePropertyProvider> GetProviders(
            System.Type ignoreProviderType)
        {
            IIgnorePropertyProvider[] ignorePropertyProviders = AP.CreateIgnorePropertyProviders();
            foreach (IIgnorePropertyProvider propertyProvider in ignorePropertyProviders)
            {
                if (ignoreProviderType.IsAssignableFrom(propertyProvider.GetType()))
                {
                    yield return propertyProvider;
                }
            }
        }

        private static bool IsIgnoreProperty(
            IDeviceBinding deviceBinding,
            PropertyBinding propertyBinding)
        {
            // Bindings without an ignore attribute are always kept.
            if (propertyBinding.IgnorePropertyAttribute == null)
            {
                return false;
            }

            // The attribute is read again from PropertyInfo, including inherited ones, and the
            // first one found supplies the provider type and default.
            var propertyInfoCustomAttributes = propertyBinding.PropertyInfo.GetCustomAttributes<IgnorePropertyAttribute>(true);
            IgnorePropertyAttribute providerAttribute = propertyInfoCustomAttributes.FirstOrDefault();
            if (providerAttribute == null)
            {
                return false;
            }

            System.Type ignoreProviderType = providerAttribute.IgnoreProviderType;
            IEnumerable<IIgnorePropertyProvider> ignorePropertyProviders = GetProviders(ignoreProviderType);
            bool somethingProvided = false;
            bool isIgnored = false;
            foreach (IIgnorePropertyProvider propertyProvider in ignorePropertyProviders)
            {
                // A null answer means the provider abstains. A true from any provider ignores the
                // property, even if others return false.
                bool? ignore = propertyProvider.IgnoreProperty(deviceBinding);
                if (ignore != null)
                {
                    somethingProvided = true;
                    isIgnored = isIgnored || ignore.Value;
                }
            }

            // For example, answers null and false give "not ignored". Answers false and true give
            // "ignored". Answers that are all null, or no matching providers, fall through to the
            // default.
            if (somethingProvided)
            {
                return isIgnored;
            }

            bool defaultIgnoreValue = providerAttribute.DefaultIgnoreValue;
            return defaultIgnoreValue;
        }

        private IDictionary<string, PropertyBinding> GetPropertyBindingsByName(
            IDeviceBinding deviceBinding)
        {
            System.Type deviceBindingType = deviceBinding.GetType();
            var propertyBindingsByName = GetPropertyBindingsByName(deviceBindingType);
            return propertyBindingsByName;
        }

        /// <summary>
        /// This always returns a map, the shared empty one for unregistered types, so callers never
        /// see null.
        /// </summary>
        private IDictionary<string, PropertyBinding> GetPropertyBindingsByName(
            System.Type deviceBindingType)
        {
            Dictionary<string, PropertyBinding> propertyBindingsByName;
            if (this.propertyBindingsByType.TryGetValue(deviceBindingType, out propertyBindingsByName))
            {
                return propertyBindingsByName;
            }

            var propertyBindingsByNameEmpty = this.emptyPropertyBindingsByName;
            return propertyBindingsByNameEmpty;
        }
    }
}
