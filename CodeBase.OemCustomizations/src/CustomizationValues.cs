// Missing vendor code (CodeBase.OemCustomizations), written for this build from its callers (166's OEM customization
// provider); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace CodeBase.OemCustomizations
{
    /// <summary>
    /// The customization entries (<see cref="ICustomizationValue"/>) of the loaded plug-ins, created by the component
    /// model once; a setting (section, key) takes the value of the first entry that matches it and has a value.
    /// </summary>
    public class CustomizationValues
    {
        private readonly List<ICustomizationValue> values;

        public CustomizationValues()
            : this(ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICustomizationValue).FullName)
                .Select(guid => ComponentManager.Singleton.CreateInstance<ICustomizationValue>(guid)))
        {
        }

        public CustomizationValues(IEnumerable<ICustomizationValue> values)
        {
            this.values = (values ?? throw new ArgumentNullException(nameof(values))).Where(v => v != null).ToList();
        }

        public bool Contains(string section, string key)
        {
            return Find(section, key) != null;
        }

        public bool TryGetValue(string section, string key, out object value)
        {
            ICustomizationValue entry = Find(section, key);
            value = entry?.GetValue(section, key);
            return entry != null;
        }

        private ICustomizationValue Find(string section, string key)
        {
            return values.FirstOrDefault(v => v.Match(section, key) && v.HasValue(section, key));
        }
    }
}
