// Stand-in of the host (IDE core) type IFullInstancePathProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.WatchList
{
    public interface IFullInstancePathProvider
    {
    }
}
