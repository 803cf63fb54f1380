// Written for this build: a submodule a GSDML module takes (element SubmoduleItemRef of UseableSubmodules), as the PROFINET IO plug-in's GSDML reader gives it.
using System.Xml;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    internal class UseableSubmodulesTSubmoduleItemRef
    {
        public string SubmoduleItemTarget;

        /// <summary>Value lists of subslots (null when the description leaves the attribute out).</summary>
        public string AllowedInSubslots;
        public string UsedInSubslots;
        public string FixedInSubslots;

        internal static UseableSubmodulesTSubmoduleItemRef Read(XmlElement element)
        {
            return new UseableSubmodulesTSubmoduleItemRef
            {
                SubmoduleItemTarget = ISO15745Profile.Attribute(element, "SubmoduleItemTarget"),
                AllowedInSubslots = ISO15745Profile.Attribute(element, "AllowedInSubslots"),
                UsedInSubslots = ISO15745Profile.Attribute(element, "UsedInSubslots"),
                FixedInSubslots = ISO15745Profile.Attribute(element, "FixedInSubslots")
            };
        }
    }
}
