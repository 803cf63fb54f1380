// Stand-in of the host (IDE core) type ILogicalDevice: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A logical device (e.g. a safety device mapped onto a physical one).</summary>
    public interface ILogicalDevice
    {
    }
}
