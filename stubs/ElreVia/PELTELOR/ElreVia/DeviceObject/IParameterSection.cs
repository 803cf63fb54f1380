// Stand-in of the host (IDE core) type IParameterSection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A section of a parameter set, by its name (the base of <see cref="IParameterSection2"/>).</summary>
    public interface IParameterSection
    {
        /// <summary>The name of the section.</summary>
        string Name { get; }
    }
}
