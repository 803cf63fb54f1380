// Stand-in of the host (IDE core) type ILibraryPlaceholderResolution2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Placeholder resolution, face 2. (Members are added as parts need them.)</summary>
    public interface ILibraryPlaceholderResolution2 : ILibraryPlaceholderResolution
    {
    }
}
