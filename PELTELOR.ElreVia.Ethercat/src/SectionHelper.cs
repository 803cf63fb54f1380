// Written for this build: the EtherCAT plug-in's access to the parameter sections of a connector (a section is found by its
// name, and made when it is missing).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    internal static class SectionHelper
    {
        /// <summary>
        /// The section of the name: among the sub-sections of <paramref name="parent"/>, or the top-level sections of the set
        /// when it is null; added at the end when there is none. Null when the set is null.
        /// </summary>
        public static IParameterSection2 GetOrCreateSection(IParameterSet2 paramSet, IParameterSection2 parent, string stName)
        {
            if (paramSet == null)
                return null;
            IParameterSection2[] sections = parent != null ? parent.SubSections : paramSet.GetTopLevelSections();
            if (sections != null)
            {
                foreach (IParameterSection2 section in sections)
                {
                    if (section.Name == stName)
                        return section;
                }
            }
            IStringRef name = paramSet.StringTable.CreateStringRef(string.Empty, stName, stName);
            IStringRef description = paramSet.StringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
            return parent != null ? parent.AddSubSection(name, description, -1) : paramSet.AddParameterSection(name, description, -1);
        }
    }
}
