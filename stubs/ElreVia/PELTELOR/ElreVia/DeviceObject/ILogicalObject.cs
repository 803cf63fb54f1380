// Stand-in of the host (IDE core) type ILogicalObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A logical object of the device tree (its devices are created by the logical I/O device factory).</summary>
    public interface ILogicalObject
    {
    }
}
