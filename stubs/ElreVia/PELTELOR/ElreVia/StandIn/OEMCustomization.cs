// Stand-in of the host (IDE core) type OEMCustomization: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The customization values of the stand-in host: those of the loaded plug-ins that implement
    /// IOEMCustomizationProvider (the first that has a value answers). Without such a plug-in it
    /// holds no values.
    /// </summary>
    internal class OEMCustomization : IOEMCustomization
    {
        IOEMCustomizationProvider[] _providers;

        public bool HasValue(string stCategory, string stKey)
        {
            return Provider(stCategory, stKey) != null;
        }

        /// <summary>The value as text; null when no provider has it.</summary>
        public string GetStringValue(string stCategory, string stKey)
        {
            object value = GetValue(stCategory, stKey);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public object GetValue(string stCategory, string stKey)
        {
            // No provider has the value: none (null), as the callers read an absent value (e.g. 161's FDT folder and limits).
            IOEMCustomizationProvider provider = Provider(stCategory, stKey);
            return provider == null ? null : provider.GetValue(stCategory, stKey);
        }

        /// <summary>The first loaded provider that has the value, or null.</summary>
        public bool GetBoolValue(string stCategory, string stKey)
        {
            return Convert.ToBoolean(GetValue(stCategory, stKey), CultureInfo.InvariantCulture);
        }

        /// <summary>The stand-in host's product folder name.</summary>
        public string ProductName
        {
            get { return HasValue("Product", "Name") ? GetStringValue("Product", "Name") : "ElreVia"; }
        }

        public string ProductPathComponent
        {
            get { return "ElreVia"; }
        }

        IOEMCustomizationProvider Provider(string stCategory, string stKey)
        {
            if (_providers == null)
            {
                ComponentManager.Singleton.EnsurePlugInCache();
                PlugInCache cache = ComponentManager.Singleton.PlugInCache;
                _providers = cache.GetTypes(typeof(IOEMCustomizationProvider).FullName)
                    .Select(guid => ComponentManager.Singleton.TryCreateInstance<IOEMCustomizationProvider>(guid))
                    .Where(p => p != null)
                    .ToArray();
            }
            return _providers.FirstOrDefault(p => p.HasValue(stCategory, stKey));
        }
    }
}
