// Stand-in of the host (IDE core) type IManagedLibrary: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed in a repository.</summary>
    public interface IManagedLibrary
    {
    }
}
