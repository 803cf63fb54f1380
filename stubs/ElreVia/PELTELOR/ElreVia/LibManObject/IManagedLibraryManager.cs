// Stand-in of the host (IDE core) type IManagedLibraryManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The installed libraries of all repositories (its implementation is the library manager plug-in, part 180).</summary>
    public interface IManagedLibraryManager
    {
        /// <summary>The library of that display name and the repository holding it, or null.</summary>
        IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repos);
    }
}
