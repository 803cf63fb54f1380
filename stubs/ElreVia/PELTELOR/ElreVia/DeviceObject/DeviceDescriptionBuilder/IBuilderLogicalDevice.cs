// Stand-in of the host (IDE core) type IBuilderLogicalDevice: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A logical device entry of a description being built. (Members are added as callers need them.)</summary>
    public interface IBuilderLogicalDevice
    {
    }
}
