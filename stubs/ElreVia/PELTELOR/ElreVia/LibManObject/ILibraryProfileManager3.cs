// Stand-in of the host (IDE core) type ILibraryProfileManager3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The library profile, face 3.</summary>
    public interface ILibraryProfileManager3 : ILibraryProfileManager2
    {
        /// <summary>The entry of the placeholder, or null; <paramref name="bWithoutDevice"/>: an entry that applies also where no device resolves the placeholder.</summary>
        ILibraryProfileEntry Resolve(string stPlaceholderName, bool bWithoutDevice);
    }
}
