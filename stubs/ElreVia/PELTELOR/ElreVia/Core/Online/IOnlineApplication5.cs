// Stand-in of the host (IDE core) type IOnlineApplication5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online application that can be reset.</summary>
    public interface IOnlineApplication5 : IOnlineApplication
    {
        void Reset(ResetOption option);
    }
}
