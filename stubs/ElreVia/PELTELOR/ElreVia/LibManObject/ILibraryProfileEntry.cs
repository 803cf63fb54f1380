// Stand-in of the host (IDE core) type ILibraryProfileEntry: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>An entry of the library profile: a placeholder and the library it resolves to.</summary>
    public interface ILibraryProfileEntry
    {
        string PlaceholderName { get; }
        
        /// <summary>The display name of the library.</summary>
        string Resolution { get; }
    }
}
