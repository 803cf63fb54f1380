// Stand-in of the host (IDE core) type ILibraryProfileManager2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The library profile with the libraries that must not be installed.</summary>
    public interface ILibraryProfileManager2 : ILibraryProfileManager
    {
        ILibraryBlacklist Blacklist { get; }
    }
}
