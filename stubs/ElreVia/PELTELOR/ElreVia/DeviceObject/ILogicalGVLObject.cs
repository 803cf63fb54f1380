// Stand-in of the host (IDE core) type ILogicalGVLObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The global variable list of a logical exchange of a device. (Members are added as parts need them.)</summary>
    public interface ILogicalGVLObject
    {
    }
}
