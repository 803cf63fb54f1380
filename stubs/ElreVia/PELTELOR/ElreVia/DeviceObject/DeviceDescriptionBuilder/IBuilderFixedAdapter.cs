// Stand-in of the host (IDE core) type IBuilderFixedAdapter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>The adapter of a parent connector whose modules are always plugged.</summary>
    public interface IBuilderFixedAdapter
    {
    }
}
