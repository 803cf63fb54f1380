/*
 * Compares the namespace of a library reference in a LibMan with an expected value from the
 * configuration. CheckNamespace opens the LibMan for reading, finds the item and fails the test,
 * reporting both the actual and the expected namespace, when they differ.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    /// <summary>
    /// Checks the namespace of a configured library.
    /// </summary>
    internal sealed class NamespaceChecker : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access; every later access returns this same
        /// object.
        /// </summary>
        private static NamespaceChecker _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static NamespaceChecker Instance {
            get {
                if (_instance == null) {
                    _instance = new NamespaceChecker();
                }
                return _instance;
            }
        }

        private NamespaceChecker() {
            // Keep singleton pattern
        }

        internal void CheckNamespace(ITestAction action) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);

            string libManPath = RetrieveLibManPath(action);
            string expectedNamespace = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_NAMESPACE, false);

            ILibManObject libManObject = GetLibManObjectToRead(libManPath);
            ILibManItem libItem = FindLibrary(libManObject, company, libName, version, Strings.LibraryRemoveNotFoundError, true);
            // The comparison is ordinal and case-sensitive: expected 'Util' against actual 'util'
            // fails, and a null actual namespace never matches.
            if (!expectedNamespace.Equals(libItem.Namespace)) {
                throw new TestFailedException(String.Format(Strings.CheckNamespaceError, CreateDisplayName(company, libName, version), libItem.Namespace, expectedNamespace));
            }    // end if
        }
    }
}
