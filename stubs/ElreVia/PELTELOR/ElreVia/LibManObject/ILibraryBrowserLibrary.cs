// Stand-in of the host (IDE core) type ILibraryBrowserLibrary: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library in a library browser.</summary>
    public interface ILibraryBrowserLibrary
    {
        /// <summary>The library's display name.</summary>
        string Name { get; }

        /// <summary>Its top-level objects.</summary>
        ILibraryBrowserNode[] Nodes { get; }
    }
}
