// Stand-in of the host (IDE core) type IOnlineHelpService: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    /// <summary>Shows online help topics. (Members are added as parts need them.)</summary>
    public interface IOnlineHelpService
    {
    }
}
