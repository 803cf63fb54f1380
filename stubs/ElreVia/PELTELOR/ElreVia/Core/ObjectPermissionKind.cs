// Stand-in of the host (IDE core) type ObjectPermissionKind: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The kind of access to an object that IEngine2.CheckObjectAccess checks. (Members are added as parts need them.)</summary>
    public enum ObjectPermissionKind
    {
        Read,
        OpenAccess,
    }
}
