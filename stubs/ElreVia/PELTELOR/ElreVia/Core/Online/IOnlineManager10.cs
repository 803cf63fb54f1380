// Stand-in of the host (IDE core) type IOnlineManager10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A later version of the online manager. (Members are added as parts need them.)</summary>
    public interface IOnlineManager10 : IOnlineManager9
    {
    }
}
