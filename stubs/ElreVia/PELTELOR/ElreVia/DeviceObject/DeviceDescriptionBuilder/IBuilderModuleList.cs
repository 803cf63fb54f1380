// Stand-in of the host (IDE core) type IBuilderModuleList: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A list of module references of a description being built (for a slot or a fixed adapter).</summary>
    public interface IBuilderModuleList
    {
    }
}
