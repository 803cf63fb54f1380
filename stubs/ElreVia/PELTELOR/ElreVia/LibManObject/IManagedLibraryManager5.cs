// Stand-in of the host (IDE core) type IManagedLibraryManager5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The installed libraries of all repositories, face 5: with the library profile.</summary>
    public interface IManagedLibraryManager5 : IManagedLibraryManager4
    {
        ILibraryProfileManager LibraryProfileMgr { get; }
    }
}
