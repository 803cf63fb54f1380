// Stand-in of the host (IDE core) type IOnlineManager8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The online manager's download event with its own handler type (an older face; see IOnlineManager9).</summary>
    public interface IOnlineManager8
    {
        /// <summary>Raised after an application was downloaded.</summary>
        event AfterApplicationDownload2EventHandler AfterApplicationDownload2;
    }
}
