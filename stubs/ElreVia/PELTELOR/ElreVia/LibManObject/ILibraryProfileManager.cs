// Stand-in of the host (IDE core) type ILibraryProfileManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The library profile: which library a placeholder resolves to by default (implemented by part 180's LibraryProfileManager).</summary>
    public interface ILibraryProfileManager
    {
        ILibraryProfileEntry[] GetEntries();

        /// <summary>The entry of the placeholder, or null.</summary>
        ILibraryProfileEntry Resolve(string stPlaceholderName);

        /// <summary>Writes the entries to the stream.</summary>
        void Export(Stream stream, ILibraryProfileEntry[] entries);

        /// <summary>Reads entries from the stream into the profile; for an entry that differs from an existing one the callback (existing, new) decides whether it replaces it.</summary>
        void Import(Stream stream, Func<ILibraryProfileEntry, ILibraryProfileEntry, bool> overwrite);
    }
}
