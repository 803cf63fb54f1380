// Stand-in of the host (IDE core) type IOnlineScout: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>Finds the controllers reachable through the gateways.</summary>
    public interface IOnlineScout
    {
    }
}
