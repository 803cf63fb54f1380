/*
 * Uninstalls a library from a managed library repository. UninstallLibrary refuses placeholder
 * names, reads company, version and repository name, resolves the repository and the library, and
 * asks the managed library manager to uninstall it. A library that cannot be found is a
 * precondition failure; an error during the uninstall is a test failure.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {
    internal sealed class LibraryUninstaller : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access and shared by all later callers.
        /// </summary>
        private static LibraryUninstaller _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static LibraryUninstaller Instance {
            get {
                if (_instance == null) {
                    _instance = new LibraryUninstaller();
                }
                return _instance;
            }
        }

        private LibraryUninstaller() {
            // Keep singleton pattern
        }

        internal void UninstallLibrary(ITestAction action) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);

            // Placeholders are rejected before any other configuration is read, which is why the
            // retrieval calls below pass false where other runners pass the placeholder flag.
            if (placeholder) {
                throw new TestPreconditionsException(String.Format("Placeholders are not allowed in library uninstall: '{0}'", libName));
            }    //  end if

            string company = RetrieveCompany(action, false /*optional*/);
            string version = RetrieveVersion(action, true /*mandatory*/, false /*optional*/);
            string repoName = RetrieveRepositoryName(action, false /*optional*/);

            IManagedLibraryManager managedLibraryManager = APEnvironment.ManagedLibraryManager;
            IManagedLibraryRepository repository = FindRepository(managedLibraryManager, repoName);
            IManagedLibrary libItem = FindManagedLibrary(managedLibraryManager, repository, company, libName, version, Strings.LibraryUninstallNotFoundError);

            // A null result becomes TestPreconditionsException naming the display name and the
            // repository's Name.
            if (libItem == null) {
                throw new TestPreconditionsException(String.Format("Library '{0}' was not found in library repository '{1}'", CreateDisplayName(company, libName, version), repository.Name));
            }    // end if

            try {
                managedLibraryManager.UninstallLibrary(repository, libItem);
            } catch (Exception e) {
                // Only errors raised by UninstallLibrary itself are wrapped with
                // UninstallLibraryError.
                throw new TestFailedException(Strings.UninstallLibraryError + e.Message, e);
            }    // end try-catch
        }
    }
}
