// Stand-in of the host (IDE core) type IParameterSection2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A section of a parameter set (parameters are grouped in sections, sections in sections).</summary>
    public interface IParameterSection2 : IParameterSection
    {
        /// <summary>The name of the section.</summary>
        string Name { get; }

        /// <summary>The sections inside this one, in order.</summary>
        IParameterSection2[] SubSections { get; }

        /// <summary>Adds a section inside this one at the position (-1: at the end).</summary>
        IParameterSection2 AddSubSection(IStringRef name, IStringRef description, int nIndex);
    }
}
