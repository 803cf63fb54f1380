// Stand-in of the host (IDE core) type OnlineVarRefEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Handles a change of a monitored variable reference.</summary>
    public delegate void OnlineVarRefEventHandler(IOnlineVarRef onlineVarRef);
}
