// Stand-in of the host (IDE core) type AfterMonitoringCycleFinishedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Handles the end of a monitoring cycle of an online application.</summary>
    public delegate void AfterMonitoringCycleFinishedEventHandler(object sender, OnlineEventArgs e);
}
