// Missing vendor code (CodeBase.DeviceBinding), written for this build from its callers (013's device adapter, type helper and
// verifiers; 014's grid (ignored properties) and form loader); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using CodeBase.DeviceBinding.Properties;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// What the device description says of the parameter a property is bound to: type, range, default, name, unit,
    /// enumeration values. A <see cref="PropertyDescriptionAttribute"/> on the property may name another base type.
    /// </summary>
    public class PropertyDescription
    {
        internal PropertyDescription(string propertyName, IDataElement dataElement, PropertyBinding propertyBinding, PropertyDescriptionAttribute attribute)
        {
            PropertyName = propertyName;
            DataElement = dataElement;
            PropertyBinding = propertyBinding;
            Attribute = attribute;
        }

        public string PropertyName { get; }

        /// <summary>The data element of the parameter (of the list's first entry for an indexed binding).</summary>
        public IDataElement DataElement { get; }

        internal PropertyBinding PropertyBinding { get; }

        private PropertyDescriptionAttribute Attribute { get; }

        public PropertyInfo PropInfo => PropertyBinding?.PropertyInfo;

        /// <summary>The id of the bound parameter when it is a fixed one (071's outstation asks it); null for a list entry or no bind.</summary>
        public long? ParameterId => (PropertyBinding?.ParameterBind as ParameterBinding.ParameterBind)?.Id;

        /// <summary>The IEC base type: the attribute's when it names one, else the data element's.</summary>
        public string BaseType => !string.IsNullOrEmpty(Attribute?.BaseType) ? Attribute.BaseType : (DataElement.BaseType ?? string.Empty);

        public bool IsRangeType => DataElement.IsRangeType;

        public string MinValue => DataElement.MinValue;

        public string MaxValue => DataElement.MaxValue;

        public string DefaultValue => DataElement.DefaultValue;

        public string VisibleName => DataElement.VisibleName;

        public string Unit => (DataElement as IParameter12)?.Unit ?? string.Empty;

        public bool IsEnumerationType => DataElement.IsEnumeration || DataElement is IEnumerationDataElement;

        public IEnumerable EnumerationValues => (DataElement as IEnumerationDataElement)?.EnumerationValues;

        /// <summary>
        /// Whether the property is ignored on the device (its <see cref="IgnorePropertyAttribute"/>): asked of the ignore
        /// providers of the attribute's kind for a binding of the device; one yes ignores it; with no answer, the
        /// attribute's default.
        /// </summary>
        public bool IsIgnoreProperty(IMetaObject metaObject)
        {
            IgnorePropertyAttribute attribute = PropertyBinding?.IgnorePropertyAttribute;
            if (attribute == null)
            {
                return false;
            }

            var binding = (IDeviceBinding)Activator.CreateInstance(PropInfo.ReflectedType);
            binding.SetDeviceBinding(metaObject);
            bool? answer = null;
            foreach (IIgnorePropertyProvider provider in AP.CreateIgnorePropertyProviders().Where(p => attribute.IgnoreProviderType.IsInstanceOfType(p)))
            {
                bool? ignore = provider.IgnoreProperty(binding);
                if (ignore != null)
                {
                    answer = (answer ?? false) || ignore.Value;
                }
            }

            return answer ?? attribute.DefaultIgnoreValue;
        }

        public override string ToString()
        {
            return PropertyName;
        }
    }
}
