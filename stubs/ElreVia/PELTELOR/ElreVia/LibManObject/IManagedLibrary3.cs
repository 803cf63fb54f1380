// Stand-in of the host (IDE core) type IManagedLibrary3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed in a repository, face 3. (Members are added as parts need them.)</summary>
    public interface IManagedLibrary3 : IManagedLibrary2
    {
    }
}
