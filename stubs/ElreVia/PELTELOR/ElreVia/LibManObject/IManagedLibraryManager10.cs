// Stand-in of the host (IDE core) type IManagedLibraryManager10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The installed libraries of all repositories, face 10 (implemented by part 180's ManagedLibraryManager).</summary>
    public interface IManagedLibraryManager10 : IManagedLibraryManager9
    {
        /// <summary>The library of that display name (its version may be "*", the newest) and the repository holding it, looked up within the context; or null.</summary>
        IManagedLibrary FindLibrary(ILibraryResolutionContext context, string stDisplayName, out IManagedLibraryRepository repos);

        /// <summary>Installs the library file; when it is installed already, the callback decides whether it is overwritten.</summary>
        IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, QueryOverwriteDelegate queryOverwriteCallback);

        /// <summary>Starts a compound operation on the repository: its index and events wait until the operation ends.</summary>
        void BeginCompoundOperation(IManagedLibraryRepository repos);

        void EndCompoundOperation(IManagedLibraryRepository repos);

        bool IsInCompoundOperation(IManagedLibraryRepository repos);

        ILibraryDocumentationProvider DocumentationProvider { get; }
    }
}
