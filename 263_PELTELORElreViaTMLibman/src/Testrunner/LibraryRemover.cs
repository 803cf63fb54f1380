/*
 * Removes a library reference from a LibMan. RemoveLibrary reads the library identity and LibMan
 * path, opens the LibMan for writing, finds the item and removes it, handing the meta object back
 * in the finally block whenever it was obtained. Exceptions of the test framework keep their type;
 * all others are reported as a removal failure.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    internal sealed class LibraryRemover : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access; every later access returns this same
        /// object.
        /// </summary>
        private static LibraryRemover _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static LibraryRemover Instance {
            get {
                if (_instance == null) {
                    _instance = new LibraryRemover();
                }
                return _instance;
            }
        }

        private LibraryRemover() {
            // Keep singleton pattern
        }

        /// <summary>
        /// Removes the specified library. Need to pass the run-time environment to support variable replacement.
        /// </summary>
        /// <param name="action">The action.</param>
        internal void RemoveLibrary(ITestAction action) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);
            string libManPath = RetrieveLibManPath(action);

            // Declared null outside the try block so the finally block can tell whether
            // GetLibManObjectToWrite succeeded.
            ILibManObject libManObject = null;
            try {
                libManObject = GetLibManObjectToWrite(libManPath);
                ILibManItem libItem = FindLibrary(libManObject, company, libName, version, Strings.LibraryRemoveNotFoundError, true);
                libManObject.Remove(libItem);
            } catch (Exception e) {
                // TestManagerException instances are rethrown with a bare throw, keeping their
                // stack trace; anything else, such as an error from Remove, is wrapped with
                // RemoveLibraryError.
                if (e is TestManagerException) {
                    throw;
                }
                throw new TestFailedException(Strings.RemoveLibraryError + e.Message, e);
            } finally {
                // Runs even when the lookup or removal threw, and always passes true as the dirty
                // argument.
                if (libManObject != null && libManObject.MetaObject != null && libManObject.MetaObject.IsToModify) {
                    APEnvironment.ObjectMgr.SetObject(libManObject.MetaObject, true, null);
                }   // end if
            }    // end try-finally
        }
    }
}
