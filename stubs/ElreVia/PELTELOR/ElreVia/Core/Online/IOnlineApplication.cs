// Stand-in of the host (IDE core) type IOnlineApplication: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An application as the online layer knows it.</summary>
    public interface IOnlineApplication
    {
        bool IsLoggedIn { get; }

        ApplicationState ApplicationState { get; }
    }
}
