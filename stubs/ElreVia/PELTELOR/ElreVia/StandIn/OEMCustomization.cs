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

        public string GetStringValue(string stCategory, string stKey)
        {
            return Convert.ToString(GetValue(stCategory, stKey), CultureInfo.InvariantCulture);
        }

        public object GetValue(string stCategory, string stKey)
        {
            IOEMCustomizationProvider provider = Provider(stCategory, stKey);
            if (provider == null)
                throw new ArgumentException(string.Format("No customization value {0}/{1}.", stCategory, stKey));
            return provider.GetValue(stCategory, stKey);
        }

        /// <summary>The first loaded provider that has the value, or null.</summary>
        public bool GetBoolValue(string stCategory, string stKey)
        {
            return Convert.ToBoolean(GetValue(stCategory, stKey), CultureInfo.InvariantCulture);
        }

        /// <summary>The stand-in host's product folder name.</summary>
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
