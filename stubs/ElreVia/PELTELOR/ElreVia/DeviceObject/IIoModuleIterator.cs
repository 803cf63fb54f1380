// Stand-in of the host (IDE core) type IIoModuleIterator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Walks the I/O modules below a connector.</summary>
    public interface IIoModuleIterator
    {
    }
}
