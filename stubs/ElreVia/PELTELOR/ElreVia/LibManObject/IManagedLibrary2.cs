// Stand-in of the host (IDE core) type IManagedLibrary2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed in a repository, face 2. (Members are added as parts need them.)</summary>
    public interface IManagedLibrary2 : IManagedLibrary
    {
    }
}
