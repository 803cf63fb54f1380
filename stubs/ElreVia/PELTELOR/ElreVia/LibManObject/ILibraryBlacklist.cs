// Stand-in of the host (IDE core) type ILibraryBlacklist: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The libraries of the library profile that must not be installed.</summary>
    public interface ILibraryBlacklist
    {
        /// <summary>Whether the library with the display name must not be installed.</summary>
        bool Contains(string stDisplayName);
        
        /// <summary>The display names (patterns) of the libraries.</summary>
        string[] GetEntries();
    }
}
