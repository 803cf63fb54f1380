// Stand-in of the host (IDE core) type IOnlineHelpService2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    /// <summary>The online help of the host.</summary>
    public interface IOnlineHelpService2
    {
    }
}
