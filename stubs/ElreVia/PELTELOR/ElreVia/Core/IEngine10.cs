// Stand-in of the host (IDE core) type IEngine10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine10 : IEngine9
    {
    }
}
