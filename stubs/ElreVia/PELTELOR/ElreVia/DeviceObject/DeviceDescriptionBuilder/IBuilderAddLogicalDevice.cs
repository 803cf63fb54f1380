// Stand-in of the host (IDE core) type IBuilderAddLogicalDevice: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A builder node that takes logical devices. (Members are added as callers need them.)</summary>
    public interface IBuilderAddLogicalDevice
    {
    }
}
