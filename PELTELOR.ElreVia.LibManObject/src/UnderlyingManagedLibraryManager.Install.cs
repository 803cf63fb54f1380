// Missing code of part 180 (not shipped): the install member of the library manager that the newer half (part 146) calls, written for this build.
namespace PELTELOR.ElreVia.LibManObject
{
    internal partial class UnderlyingManagedLibraryManager
    {
        /// <summary>Installs the library file; when it is installed already, the callback decides whether it is overwritten.</summary>
        public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, QueryOverwriteDelegate queryOverwriteCallback)
        {
            return InstallLibrary(repos, stPath, new System.Func<bool>(() => queryOverwriteCallback == null || queryOverwriteCallback()));
        }
    }
}
