// The host's half of the device object plug-in (compiled into 028): a section of a parameter set, holding its name and sub-sections.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    internal class ParameterSection : IParameterSection2
    {
        readonly List<ParameterSection> _subSections = new List<ParameterSection>();

        internal ParameterSection(IStringRef name, IStringRef description)
        {
            Name = name == null ? string.Empty : name.Default;
            Description = description == null ? string.Empty : description.Default;
        }

        public string Name { get; }

        internal string Description { get; }

        public IParameterSection2[] SubSections
        {
            get { return _subSections.ToArray(); }
        }

        public IParameterSection2 AddSubSection(IStringRef name, IStringRef description, int nIndex)
        {
            return Insert(_subSections, new ParameterSection(name, description), nIndex);
        }

        internal static ParameterSection Insert(List<ParameterSection> sections, ParameterSection section, int nIndex)
        {
            if (nIndex < 0 || nIndex > sections.Count)
                sections.Add(section);
            else
                sections.Insert(nIndex, section);
            return section;
        }
    }
}
