// Stand-in of the host (IDE core) type ILibraryBrowser: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The installed libraries with their objects, for browsing (implemented by part 180's library browsers).</summary>
    public interface ILibraryBrowser
    {
        /// <summary>The libraries; null when the browser could not be completed.</summary>
        ILibraryBrowserLibrary[] Libraries { get; }
    }
}
