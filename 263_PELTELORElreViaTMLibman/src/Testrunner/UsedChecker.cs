/*
 * Checks whether a library is referenced in a LibMan, matching the configured used flag. CheckUsed
 * opens the LibMan for reading, looks the library up without requiring it to exist and compares
 * its presence with the flag.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    /// <summary>
    /// Checks if a certain library is used in a LibMan.
    /// </summary>
    internal sealed class UsedChecker : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access and shared by all later callers.
        /// </summary>
        private static UsedChecker _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static UsedChecker Instance {
            get {
                if (_instance == null) {
                    _instance = new UsedChecker();
                }
                return _instance;
            }
        }

        private UsedChecker() {
            // Keep singleton pattern
        }

        internal void CheckUsed(ITestAction action) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);

            string libManPath = RetrieveLibManPath(action);
            bool usedFlag = RetrieveFlag(action, LibmanTestDriver.CFG_FLAG_USED);

            ILibManObject libManObject = GetLibManObjectToRead(libManPath);
            // The final argument is false here, unlike in the other runners, and the result is
            // tested for null below, so a missing library is a normal outcome to compare.
            ILibManItem libItem = FindLibrary(libManObject, company, libName, version, Strings.CheckLibraryError, false);
            // Expected used but missing fails with LibraryNotFoundError; present but expected
            // unused fails with LibraryFoundError; the other two combinations pass.
            if (libItem == null) {
                if (usedFlag) {
                    throw new TestFailedException(String.Format(Strings.LibraryNotFoundError, CreateDisplayName(company, libName, version)));
                }   // end if
            } else {
                if (!usedFlag) {
                    throw new TestFailedException(String.Format(Strings.LibraryFoundError, CreateDisplayName(company, libName, version)));
                }    // end if
            }    // end if-else
        }
    }
}
