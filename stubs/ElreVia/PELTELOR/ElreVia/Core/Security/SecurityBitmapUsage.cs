// Stand-in of the host (IDE core) type SecurityBitmapUsage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>The pictures of the security screens.</summary>
    public enum SecurityBitmapUsage
    {
        OpcServer,
        Complete,
        Incomplete,
    }
}
