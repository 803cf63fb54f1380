// Stand-in of the host (IDE core) type ITypeRange: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A range type of a description: the least and the greatest value, as text.</summary>
    public interface ITypeRange : ITypeDefinition
    {
        string Min { get; }

        string Max { get; }
    }
}
