// Stand-in of the host (IDE core) type ILibraryPlaceholderResolutionEx3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Mapping resolution, face 3. (Members are added as parts need them.)</summary>
    public interface ILibraryPlaceholderResolutionEx3 : ILibraryPlaceholderResolutionEx2
    {
    }
}
