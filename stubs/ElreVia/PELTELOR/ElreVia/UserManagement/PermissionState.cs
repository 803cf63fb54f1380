// Stand-in of the host (IDE core) type PermissionState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>The state of a permission for a user group: taken from the parent group, granted or denied.</summary>
    public enum PermissionState
    {
        Inherited,
        Granted,
        Denied,
    }
}
