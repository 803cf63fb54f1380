// Stand-in of the host (IDE core) type IOnlineDevice15: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A controller connection that tells how often it monitors the controller.</summary>
    public interface IOnlineDevice15 : IOnlineDevice12
    {
        long MonitoringIntervalTicks { get; }
    }
}
