// Written for this build: a module of a GSDML device description (element ModuleItem), as the PROFINET IO plug-in's GSDML reader gives it.
using System.Collections.Generic;
using System.Xml;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    internal class ModuleItemT
    {
        public string ID;

        /// <summary>The module's subslots as a value list ("1..3"); null when the description names none.</summary>
        public string PhysicalSubslots;

        /// <summary>The submodules the module takes; null when it has none.</summary>
        public UseableSubmodulesTSubmoduleItemRef[] UseableSubmodules;

        internal static ModuleItemT Read(XmlElement element)
        {
            ModuleItemT item = new ModuleItemT
            {
                ID = ISO15745Profile.Attribute(element, "ID"),
                PhysicalSubslots = ISO15745Profile.Attribute(element, "PhysicalSubslots")
            };
            List<UseableSubmodulesTSubmoduleItemRef> refs = null;
            foreach (XmlElement useable in ISO15745Profile.Descendants(element, "UseableSubmodules"))
            {
                refs = refs ?? new List<UseableSubmodulesTSubmoduleItemRef>();
                foreach (XmlElement itemRef in ISO15745Profile.Descendants(useable, "SubmoduleItemRef"))
                    refs.Add(UseableSubmodulesTSubmoduleItemRef.Read(itemRef));
            }
            item.UseableSubmodules = refs == null ? null : refs.ToArray();
            return item;
        }
    }
}
