// Stand-in of the host (IDE core) type IHasOnlineMode3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>Third version of an online-capable view.</summary>
    public interface IHasOnlineMode3 : IHasOnlineMode2
    {
    }
}
