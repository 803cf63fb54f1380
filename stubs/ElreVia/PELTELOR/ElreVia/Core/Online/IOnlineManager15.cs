// Stand-in of the host (IDE core) type IOnlineManager15: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The online manager, version 15: the state changes of the logged-in applications.</summary>
    public interface IOnlineManager15 : IOnlineManager14
    {
        /// <summary>A logged-in application changed its state (run, stop, ...).</summary>
    }
}
