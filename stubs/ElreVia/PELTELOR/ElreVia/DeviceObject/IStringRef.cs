// Stand-in of the host (IDE core) type IStringRef: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A reference into a string table: namespace, identifier and the default text.</summary>
    public interface IStringRef
    {
        string Namespace { get; }

        string Identifier { get; }

        string Default { get; }
    }
}
