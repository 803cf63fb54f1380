/*
 * Finds a parameter section by name, either among a parameter set's top-level sections or among a
 * parent section's subsections, and adds it when missing. GetOrCreateSection uses the same
 * null-or-not parent test to choose both the list FindSection scans and where the new section is
 * added.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public static class SectionHelper
    {
        /// <summary>
        /// The first exact, case-sensitive name match wins; null when none matches.
        /// </summary>
        private static IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 section in sections)
                if (section.Name == stName)
                    return section;
            return null;
        }

        public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName, string stDescription)
        {
            IParameterSection2 section = FindSection(
                subsection == null ? param.GetTopLevelSections() : subsection.SubSections,
                stName);
            // Without a string table nothing is created, so the caller can still get null.
            if (section == null && param.StringTable != null)
            {
                IStringTable stringtable = param.StringTable;
                if (subsection == null) //on stack base level
                    section = param.AddParameterSection(
                        stringtable.CreateStringRef("", "", stName),
                        stringtable.CreateStringRef("", "", stDescription),
                        -1);
                else
                    section = subsection.AddSubSection(
                        stringtable.CreateStringRef("", "", stName),
                        stringtable.CreateStringRef("", "", stDescription),
                        -1);
            }
            return section;
        }
    }
}
