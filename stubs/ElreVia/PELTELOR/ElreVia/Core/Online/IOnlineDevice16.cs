// Stand-in of the host (IDE core) type IOnlineDevice16: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online device as the PLC shell executors of the PelreLin family take it.</summary>
    public interface IOnlineDevice16 : IOnlineDevice12
    {
        /// <summary>A handler that sends PLC shell commands to this device.</summary>
        IPLCShellServiceHandler CreatePLCShellServiceHandler();
    }
}
