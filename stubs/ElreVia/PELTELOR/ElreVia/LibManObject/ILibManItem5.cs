// Stand-in of the host (IDE core) type ILibManItem5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Face 5 of a library reference (implemented by part 180's AbstractLibManItem).</summary>
    public interface ILibManItem5 : ILibManItem4
    {
        /// <summary>The references of the library, resolved within the context.</summary>
        ILibManItem[] GetDependencies(ILibraryResolutionContext ctx);

        /// <summary>A copy of the reference, its library resolved within the context.</summary>
        object Clone(ILibraryResolutionContext ctx);
    }
}
