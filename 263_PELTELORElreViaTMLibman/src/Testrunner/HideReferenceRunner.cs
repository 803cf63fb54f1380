/*
 * Sets a library's hide-when-referenced-as-dependency attribute inside a LibMan to the configured
 * flag value. HideReference reads the library identity and the flag from the action, opens the
 * LibMan for writing, finds the item and assigns the attribute. The finally block hands the meta
 * object back to the object manager whether or not the assignment succeeded.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    /// <summary>
    /// Performs the action "HideReference" on the LibMan whose path is configured in the configuration
    /// map with the key <see cref="InstallLibrariesModel.CFG_LIBRARY_PATH"/>.
    /// </summary>
    internal sealed class HideReferenceRunner : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access and shared by all later callers.
        /// </summary>
        private static HideReferenceRunner _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static HideReferenceRunner Instance {
            get {
                if (_instance == null) {
                    _instance = new HideReferenceRunner();
                }
                return _instance;
            }
        }

        private HideReferenceRunner() {
            // Keep singleton pattern
        }

        internal void HideReference(ITestAction action) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);

            string libManPath = RetrieveLibManPath(action);
            bool hideFlag = RetrieveFlag(action, LibmanTestDriver.CFG_HIDE_REFERENCE);

            // Obtained before the try block, so if opening for write throws there is nothing to
            // hand back and the finally block is not entered.
            ILibManObject libManObject = GetLibManObjectToWrite(libManPath);
            try {
                ILibManItem libItem = FindLibrary(libManObject, company, libName, version, Strings.LibraryRemoveNotFoundError, true);
                // An item without IExtendedLibManItemAttributes raises TestPreconditionsException;
                // the finally block still runs afterwards.
                if (libItem is IExtendedLibManItemAttributes) {
                    ((IExtendedLibManItemAttributes)libItem).HideWhenReferencedAsDependency = hideFlag;
                } else {
                    throw new TestPreconditionsException(Strings.NoIExtendedLibManItemAttributesError);
                }    // end if-else
            } finally {
                // Skips a missing meta object and writes back only objects opened for
                // modification; the dirty argument is true here even when the lookup or the type
                // check threw.
                if (libManObject != null && libManObject.MetaObject != null && libManObject.MetaObject.IsToModify) {
                    APEnvironment.ObjectMgr.SetObject(libManObject.MetaObject, true, null);
                }   // end if
            }    // end try-finally
        }
    }
}
