// Stand-in of the host (IDE core) type IManagedLibraryManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The installed libraries of all repositories (its implementation is the library manager plug-in, part 180's ManagedLibraryManager).</summary>
    public interface IManagedLibraryManager
    {
        /// <summary>The library of that display name and the repository holding it, or null.</summary>
        IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repos);

        IManagedLibraryRepository[] GetAllRepositories();

        IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository repos);

        /// <summary>The libraries of every repository; <paramref name="bIncludeAllVersions"/> also lists versions other than the newest.</summary>
        IManagedLibrary[] GetAllLibraries(bool bIncludeAllVersions);

        /// <summary>The library with the given display name in a repository, or null.</summary>
        IManagedLibrary GetLibrary(IManagedLibraryRepository repos, string stDisplayName);

        /// <summary>Installs the library file into a repository.</summary>
        IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stLibraryPath, bool bOverwrite);

        /// <summary>Removes a library from a repository.</summary>
        void UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary library);

        /// <summary>The library's file in its repository, or null.</summary>
        string GetFilePath(IManagedLibrary library);

        /// <summary>Adds a repository at the folder (created if missing) under the name, at the index.</summary>
        IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName);

        /// <summary>The repository at the index (0 is the system repository).</summary>
        IManagedLibraryRepository GetRepository(int nIndex);
    }
}
