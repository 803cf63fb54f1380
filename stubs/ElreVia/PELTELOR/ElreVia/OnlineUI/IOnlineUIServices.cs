// Stand-in of the host (IDE core) type IOnlineUIServices: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>The online services of the user interface (a system instance).</summary>
    public interface IOnlineUIServices
    {
        /// <summary>Editors opened until the matching End take this online state.</summary>
        void BeginPreselectOnlineState(OnlineState onlineState);

        void EndPreselectOnlineState();

        /// <summary>Asks for the online state (application and instance) to show an object in; false when none is chosen.</summary>
        bool SelectOnlineState(int nProjectHandle, System.Guid objectGuid, ref OnlineState onlineState);

        /// <summary>An application was logged in (the arguments name it).</summary>
        event System.EventHandler<OnlineUIServicesEventArgs> AfterLogin;

        /// <summary>An application was logged out.</summary>
        event System.EventHandler<OnlineUIServicesEventArgs> AfterLogout;
    }
}
