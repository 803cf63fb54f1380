// Stand-in of the host (IDE core) type IOnlineApplication15: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online application, version 15.</summary>
    public interface IOnlineApplication15 : IOnlineApplication
    {
        /// <summary>Raised after each monitoring cycle of the logged-in application (056's online monitor refreshes then).</summary>
        event AfterMonitoringCycleFinishedEventHandler AfterMonitoringCycleFinished;
    }
}
