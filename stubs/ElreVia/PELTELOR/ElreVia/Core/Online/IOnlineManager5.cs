// Stand-in of the host (IDE core) type IOnlineManager5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Fifth version of the online manager.</summary>
    public interface IOnlineManager5 : IOnlineManager3
    {
    }
}
