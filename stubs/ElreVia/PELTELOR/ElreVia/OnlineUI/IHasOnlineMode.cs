// Stand-in of the host (IDE core) type IHasOnlineMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>A view that shows an object online (for an application and instance).</summary>
    public interface IHasOnlineMode
    {
        /// <summary>Asks the user for the online state (application and instance) to show; false when cancelled.</summary>
        bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState);

        OnlineState OnlineState { get; set; }
    }
}
