// Stand-in of the host (IDE core) type IOutdatedDevdescHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Device
{
    public interface IOutdatedDevdescHandler
    {
    }
}
