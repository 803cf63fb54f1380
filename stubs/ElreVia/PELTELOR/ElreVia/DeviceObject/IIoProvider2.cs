// Stand-in of the host (IDE core) type IIoProvider2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IIoProvider2 : IIoProvider
    {
    }
}
