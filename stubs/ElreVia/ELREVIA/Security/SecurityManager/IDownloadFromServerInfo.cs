// Stand-in of the host (IDE core) type IDownloadFromServerInfo: a plain replacement so the parts compile and run; not the real host.

namespace ELREVIA.Security.SecurityManager
{
    /// <summary>An address to download something from. (Members are added as parts need them.)</summary>
    public interface IDownloadFromServerInfo
    {
    }
}
