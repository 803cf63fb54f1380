// Stand-in of the host (IDE core) type PlugInInformation: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// What the plug-in cache knows of one plug-in. In the stand-in a plug-in is one assembly of the
    /// program folder; its licence data comes from an
    /// [assembly: AssemblyMetadata("LicenseProtectionData", "scheme;field;...")] attribute, if any.
    /// </summary>
    public class PlugInInformation
    {
        public PlugInInformation(PlugInName name, string stTitle, string stDescription, string stCompany,
            string[] licenseProtectionData, string[] alternativeLicenseProtectionData)
        {
            Name = name;
            Title = stTitle;
            Description = stDescription;
            Company = stCompany;
            LicenseProtectionData = licenseProtectionData ?? new string[0];
            AlternativeLicenseProtectionData = alternativeLicenseProtectionData;
        }

        public PlugInName Name { get; }

        public string Title { get; }

        public string Description { get; }

        public string Company { get; }

        /// <summary>The plug-in's key: its guid and version.</summary>
        public string PlugInKey
        {
            get { return Name.ToString(); }
        }

        public string[] LicenseProtectionData { get; }

        /// <summary>
        /// The key flags granted by the plug-in's signed key. The stand-in host signs no plug-in
        /// keys, so no plug-in carries a key flag.
        /// </summary>
        public IEnumerable<string> PlugInKeyFlagsFast
        {
            get { return new string[0]; }
        }

        public string[] AlternativeLicenseProtectionData { get; }

        internal Assembly Assembly { get; set; }

        /// <summary>The component types ([TypeGuid] classes) of the plug-in, with the interfaces each implements.</summary>
        public IEnumerable<PlugInTypeInformation> TypeInfosFast
        {
            get
            {
                if (Assembly == null)
                    return new PlugInTypeInformation[0];
                return ComponentManager.Singleton.PlugInCache.AllTypes
                    .Where(t => t.Assembly == Assembly)
                    .Select(t => new PlugInTypeInformation(TypeGuidAttribute.FromType(t).Guid, t))
                    .ToArray();
            }
        }
    }
}
