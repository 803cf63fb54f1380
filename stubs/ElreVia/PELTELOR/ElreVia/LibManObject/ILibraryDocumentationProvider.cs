// Stand-in of the host (IDE core) type ILibraryDocumentationProvider: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Creates and finds the documentation of libraries (implemented by part 146's DocumentationProvider). (Members are added as parts need them.)</summary>
    public interface ILibraryDocumentationProvider
    {
        /// <summary>Raised when the documentation of a library was created.</summary>
        event System.EventHandler<LibraryDocumentationEventArgs> DocumentationCreated;

        /// <summary>The documentation (its start page) of the library, created when asked or missing.</summary>
        System.Uri GetLibraryDocumentation(string stDisplayName, System.Guid objectGuid, bool bForceCreate, PELTELOR.ElreVia.Core.IProgressCallback progressCallback);

        /// <summary>The documentation of the library when it exists (null else), whether a manifest was found and its version.</summary>
        System.Uri TryGetLibraryDocumentation(string stDisplayName, System.Guid objectGuid, out bool bManifestFound, out System.Version version);
    }
}
