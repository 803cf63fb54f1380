// Stand-in of the host (IDE core) type IRequiredLibraryWithReferences: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A required library with the libraries it references. (Members are added as parts need them.)</summary>
    public interface IRequiredLibraryWithReferences
    {
    }
}
