// Stand-in of the host (IDE core) type IOnlineUIServices3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>A later version of the online services of the user interface. (Members are added as parts need them.)</summary>
    public interface IOnlineUIServices3 : IOnlineUIServices2
    {
    }
}
