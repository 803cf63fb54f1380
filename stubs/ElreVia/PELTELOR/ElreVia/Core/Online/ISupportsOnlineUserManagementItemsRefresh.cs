// Stand-in of the host (IDE core) type ISupportsOnlineUserManagementItemsRefresh: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online device that tells its views when its users or groups changed.</summary>
    public interface ISupportsOnlineUserManagementItemsRefresh
    {
        void TriggerOnlineUserManagementItemsChanged(object sender);
    }
}
