// Stand-in of the host (IDE core) type IParameter20: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter20 : IParameter10
    {
    }
}
