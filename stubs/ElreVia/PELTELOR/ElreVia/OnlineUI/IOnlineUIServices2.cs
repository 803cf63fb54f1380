// Stand-in of the host (IDE core) type IOnlineUIServices2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>The online UI services, second version.</summary>
    public interface IOnlineUIServices2 : IOnlineUIServices
    {
    }
}
