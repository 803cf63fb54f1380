/*
 * Keeps one process-wide list of section/key values. Callers add values through the singleton,
 * then test for or read them by section and key.
 */
using System.Collections.Generic;
using System.Linq;

namespace ALDARIO.Combivis.Base.Customizing
{
    public class CustomizationValueCollection
    {
        private readonly List<CustomizationValue> _values = new List<CustomizationValue>();

        private CustomizationValueCollection()
        {
        }

        public static CustomizationValueCollection SINGLETON { get; } = new CustomizationValueCollection();

        public void Add(string section, string key, object value)
        {
            Add(new CustomizationValue(section, key, value));
        }

        private void Add(CustomizationValue customizationValue)
        {
            // Adding never replaces an entry: a repeated section and key adds another one.
            _values.Add(customizationValue);
        }

        public bool HasValue(string section, string key)
        {
            return _values.Any(v => v.Section == section && v.Key == key);
        }

        public object GetValue(string section, string key)
        {
            // With duplicates the first entry added wins. A missing pair returns null, just like a
            // stored null value; HasValue tells the two apart.
            var result = _values.FirstOrDefault(v => v.Section == section && v.Key == key);
            return result?.Value;
        }
    }
}
