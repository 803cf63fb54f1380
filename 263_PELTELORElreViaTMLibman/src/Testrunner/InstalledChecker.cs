/*
 * Verifies whether a library is installed in the managed library repositories, matching the
 * configured installed flag. CheckInstalled reads the library identity, an optional repository
 * name and the flag, asks the managed library manager for the library and compares its presence
 * with the flag. Exceptions other than the two test-outcome types are turned into failed tests.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    /// <summary>
    /// Checks if a certain library is installed.
    /// </summary>
    internal sealed class InstalledChecker : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access; every later access returns this same
        /// object.
        /// </summary>
        private static InstalledChecker _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static InstalledChecker Instance {
            get {
                if (_instance == null) {
                    _instance = new InstalledChecker();
                }
                return _instance;
            }
        }

        private InstalledChecker() {
            // Keep singleton pattern
        }

        internal void CheckInstalled(ITestAction action) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);
            string repoName = RetrieveRepositoryName(action, true /*optional*/);
            bool installedFlag = RetrieveFlag(action, LibmanTestDriver.CFG_FLAG_INSTALLED);

            IManagedLibraryManager managedLibraryManager = APEnvironment.ManagedLibraryManager;
            // An empty or null repository name leaves repository null, so FindManagedLibrary
            // receives no repository; a non-empty name goes through FindRepository, which runs
            // before the try block, so its exceptions are not wrapped.
            IManagedLibraryRepository repository = String.IsNullOrEmpty(repoName) ? null : FindRepository(managedLibraryManager, repoName);
            try {
                IManagedLibrary libItem = FindManagedLibrary(managedLibraryManager, repository, company, libName, version, Strings.ExceptionX0FindingLibraryX1);

                // Presence is compared with the flag: missing but expected installed fails with
                // LibraryNotFoundError, present but expected absent fails with LibraryFoundError,
                // and the other two combinations pass.
                if (libItem == null) {
                    if (installedFlag) {
                        throw new TestFailedException(String.Format(Strings.LibraryNotFoundError, CreateDisplayName(company, libName, version)));
                    }   // end if
                } else {
                    if (!installedFlag) {
                        throw new TestFailedException(String.Format(Strings.LibraryFoundError, CreateDisplayName(company, libName, version)));
                    }    // end if
                }    // end if-else
            } catch (TestPreconditionsException pce) {
                // Both test-outcome exception types are rethrown here so that the general handler
                // below does not rewrap them with CheckLibraryError.
                throw pce;
            } catch(TestFailedException tfe) {
                throw tfe;
            } catch (Exception e) {
                // Any other exception, for example from FindManagedLibrary, becomes a
                // TestFailedException whose message is CheckLibraryError followed by the original
                // message.
                throw new TestFailedException(Strings.CheckLibraryError + e.Message, e);
            }    // end try-catch
        }
    }
}
