/*
 * Assigns a configured namespace to a library reference in a LibMan. SetNamespace opens the LibMan
 * for writing, finds the item, sets its Namespace and, in the finally block, hands the meta object
 * back to the object manager.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {
    /// <summary>
    /// Sets the namespace of a configured library.
    /// </summary>
    internal sealed class NamespaceSetter : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access and shared by all later callers.
        /// </summary>
        private static NamespaceSetter _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static NamespaceSetter Instance {
            get {
                if (_instance == null) {
                    _instance = new NamespaceSetter();
                }
                return _instance;
            }
        }

        private NamespaceSetter() {
            // Keep singleton pattern
        }

        internal void SetNamespace(ITestAction action) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);
            string libManPath = RetrieveLibManPath(action);
            string newNamespace = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_NAMESPACE, false);

            // Obtained outside the try block; if it throws there is nothing to hand back and the
            // finally block is not entered.
            ILibManObject libManObject = GetLibManObjectToWrite(libManPath);
            try {
                ILibManItem libItem = FindLibrary(libManObject, company, libName, version, Strings.LibraryNotFoundError, true);
                libItem.Namespace = newNamespace;
            } finally {
                // Also runs when FindLibrary or the assignment threw, always passing true as the
                // dirty argument.
                if (libManObject != null && libManObject.MetaObject != null && libManObject.MetaObject.IsToModify) {
                    APEnvironment.ObjectMgr.SetObject(libManObject.MetaObject, true, null);
                }    // end if
            }    // end try-finally
        }
    }
}
