// Stand-in of the host (IDE core) type ILibraryBrowserNode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>An object of a library in a library browser.</summary>
    public interface ILibraryBrowserNode
    {
        string Name { get; }

        /// <summary>The objects below it.</summary>
        ILibraryBrowserNode[] Children { get; }
    }
}
