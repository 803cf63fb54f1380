// Stand-in of the host (IDE core) type IDriverInfo14: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo14 : IDriverInfo8
    {
    }
}
