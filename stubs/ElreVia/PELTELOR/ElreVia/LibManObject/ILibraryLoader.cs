// Stand-in of the host (IDE core) type ILibraryLoader: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The library loader service (its members are on the numbered interfaces the callers use).</summary>
    public interface ILibraryLoader
    {
    }
}
