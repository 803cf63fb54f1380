// Stand-in of the host (IDE core) type IOnlineManager9: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager9 : IOnlineManager5
    {
        /// <summary>Raised when the download of an application is over (successful or not).</summary>
        event OnlineEventHandler AfterApplicationDownload2;
    }
}
