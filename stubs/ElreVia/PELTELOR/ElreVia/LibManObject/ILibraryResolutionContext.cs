// Stand-in of the host (IDE core) type ILibraryResolutionContext: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Caches library and placeholder resolutions while libraries are loaded (implemented by part 180's LibraryResolutionContext). (Members are added as parts need them.)</summary>
    public interface ILibraryResolutionContext
    {
    }
}
