// Stand-in of the host (IDE core) type IDeviceObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A device of the project's device tree.</summary>
    public interface IDeviceObject
    {
    }
}
