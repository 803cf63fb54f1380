// Stand-in of the host (IDE core) type ILibraryLoader13: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Thirteenth face of the library loader. (Members are added as parts need them.)</summary>
    public interface ILibraryLoader13 : ILibraryLoader
    {
        /// <summary>The libraries of an application were added or removed (035 subscribes here).</summary>
        event EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged;

        /// <summary>The type guid of the host's default placeholder resolver.</summary>
        Guid DefaultPlaceholderResolverTypeGuid { get; }

        /// <summary>Splits a library display name "Title, Version (Company)"; false when it is not one.</summary>
        bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany);

        /// <summary>
        /// The display names of the libraries the application references (null title/company: all;
        /// <paramref name="bRecursive"/>: also those referenced by libraries; <paramref name="bDoResolution"/>:
        /// placeholders resolved).
        /// </summary>
        string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution);

        /// <summary>A context in which library references are resolved (one for a series of resolutions).</summary>
        ILibraryResolutionContext CreateResolutionContext();

        /// <summary>Loads the library from a temporary copy of its file; gives the id under which it is loaded.</summary>
        string LoadTemporaryLibrary(IManagedLibrary library, string stPath, out PELTELOR.ElreVia.Core.External.IFileReference fileReference);

        void UnloadTemporaryLibrary(string stTemporaryLibraryId);

        /// <summary>Adds a reference to the library (by display name) to the application's library manager and loads it.</summary>
        void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary);

        /// <summary>Adds a placeholder reference to the application's library manager and loads its resolution.</summary>
        string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary);

        /// <summary>Proposes a resolution for a placeholder that is not bound; false when it is not taken.</summary>
        bool ProposeUnboundPlaceholderResolution(int nProjectHandle, Guid applicationObjectGuid, string stPlaceholderName, string stProposedResolution);

        /// <summary>Raised after all libraries of a project are loaded.</summary>
        event LoadLibrariesEventHandler AfterLoadingAllLibraries;
    }
}
