// Stand-in of the host (IDE core) type IPermissionCheckerFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>A plug-in (found by its type guid) that gives the user management a permission checker.</summary>
    public interface IPermissionCheckerFactory
    {
        IPermissionChecker Create();

        string Name { get; }
    }
}
