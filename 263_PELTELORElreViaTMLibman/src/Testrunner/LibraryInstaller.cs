/*
 * Installs a library archive file into a managed library repository. InstallLibrary builds an
 * InstallLibrariesModel from the input arguments and the action's data, validates that the archive
 * path is set and can be opened, resolves the target repository and calls the manager's
 * InstallLibrary. Problems with the path are reported as preconditions, while failures during the
 * install itself become failed tests.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    internal sealed class LibraryInstaller : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access; every later access returns this same
        /// object.
        /// </summary>
        private static LibraryInstaller _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static LibraryInstaller Instance {
            get {
                if (_instance == null) {
                    _instance = new LibraryInstaller();
                }
                return _instance;
            }
        }

        private LibraryInstaller() {
            // Keep singleton pattern
        }

        /// <summary>
        /// Rejects an empty path through ThrowMissingTestCaseConfigurationEntryException, then
        /// probes the file by opening and at once disposing a StreamReader. The catch order
        /// matters: FileNotFoundException and DirectoryNotFoundException derive from IOException
        /// and must come first; any other IOException is reported with InvalidCharactersError.
        /// Exceptions that are not IOException, such as UnauthorizedAccessException, propagate
        /// unchanged.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Automation Platform", "AP0035:Use constructors from PELTELOR.ElreVia.Utilities.AuthFileStream when accessing a file.", Justification = "<Pending>")]
        private void CheckMandatoryParameters(ITestAction action, InstallLibrariesModel model) {
            if (String.IsNullOrEmpty(model.LibraryPath)) {
                ThrowMissingTestCaseConfigurationEntryException(action, Strings.ConfigurationEntryEmtpyError, InstallLibrariesModel.CFG_LIBRARY_PATH);
            }
            
            // check if the file exists
            try {
                using (new System.IO.StreamReader(model.LibraryPath)) {
                }
            } catch (System.IO.FileNotFoundException fnfe) {
                throw new TestPreconditionsException(String.Format(Strings.LibraryNotFoundError, model.LibraryPath), fnfe);
            } catch (System.IO.DirectoryNotFoundException dnfe) {
                throw new TestPreconditionsException(Strings.DirectoryNotFoundError + model.LibraryPath, dnfe);
            } catch (System.IO.IOException ioe) {
                throw new TestPreconditionsException(Strings.InvalidCharactersError + model.LibraryPath, ioe);
            }    // end try-catch
        }

        /// <summary>
        /// Installs the library from a library archive
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="inputArgs">The input args.</param>
        internal void InstallLibrary(ITestAction action, ITestCaseInputArguments inputArgs) {
            // The model must be loaded before CheckMandatoryParameters reads LibraryPath from it.
            InstallLibrariesModel model = new InstallLibrariesModel(inputArgs);
            model.Load(Helper.CreateDataWrapper(action));

            CheckMandatoryParameters(action, model);

            IManagedLibraryManager managedLibraryManager = APEnvironment.ManagedLibraryManager;
            // Resolved outside the try block, so an error for an unknown repository name is not
            // wrapped as an install failure.
            IManagedLibraryRepository repository = FindRepository(managedLibraryManager, model.RepositoryName);

            try {
                managedLibraryManager.InstallLibrary(repository, model.LibraryPath, true);
            } catch(Exception e) {
                throw new TestFailedException(Strings.InstallLibraryError + e.Message, e);
            }    // end try-catch
        }
    }
}
