/*
 * Reloads one library referenced in a LibMan. ReloadLibrary reads the library identity and LibMan
 * path, opens the LibMan for reading, finds the item and calls Load on it when it implements
 * ILibManItem2. Items without that interface are a precondition problem, and errors from Load
 * become failed tests.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    /// <summary>
    /// Performs a reload of a library, if it is a <see cref="ILibManItem2"/>.
    /// </summary>
    internal sealed class LibraryReloader : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access and shared by all later callers.
        /// </summary>
        private static LibraryReloader _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static LibraryReloader Instance {
            get {
                if (_instance == null) {
                    _instance = new LibraryReloader();
                }
                return _instance;
            }
        }

        private LibraryReloader() {
            // Keep singleton pattern
        }

        internal void ReloadLibrary(ITestAction action) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);
            string libManPath = RetrieveLibManPath(action);

            // Opened for reading only; no meta object is handed back afterwards, unlike the
            // runners that modify a LibMan.
            ILibManObject libManObject = GetLibManObjectToRead(libManPath);
            ILibManItem libItem = FindLibrary(libManObject, company, libName, version, Strings.LibraryReloadNotFoundError, true);

            if (libItem is ILibManItem2) {
                ILibManItem2 libMemb = (ILibManItem2)libItem;
                try {
                    libMemb.Load();
                } catch (Exception e) {
                    // Only exceptions from Load are wrapped with ReloadLibraryError; errors from
                    // the lookup above propagate as FindLibrary raised them.
                    throw new TestFailedException(Strings.ReloadLibraryError + e.Message, e);
                }    // end try-catch
            } else {
                throw new TestPreconditionsException(Strings.NoILibManItem2Error);
            }    // end if-else
        }
    }
}
