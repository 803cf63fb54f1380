/*
 * Sets a library's publish-symbols-in-container attribute inside a LibMan to the configured flag.
 * PublishIecSymbols reads the library identity and the flag from the action, opens the LibMan for
 * writing, finds the item and assigns the attribute. The finally block hands the meta object back
 * to the object manager even when the lookup or the type check throws.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {
    /// <summary>
    /// Performs the action "PublishIecSymbols" on the LibMan whose path is configured in the configuration
    /// map with the key <see cref="InstallLibrariesModel.CFG_LIBRARY_PATH"/>.
    /// </summary>
    internal sealed class IecSymbolPublisher : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access and shared by all later callers.
        /// </summary>
        private static IecSymbolPublisher _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static IecSymbolPublisher Instance {
            get {
                if (_instance == null) {
                    _instance = new IecSymbolPublisher();
                }
                return _instance;
            }
        }

        private IecSymbolPublisher() {
            // Keep singleton pattern
        }

        internal void PublishIecSymbols(ITestAction action) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);

            string libManPath = RetrieveLibManPath(action);
            bool publishFlag = RetrieveFlag(action, LibmanTestDriver.CFG_PUBLISH_IEC_SYMBOLS);

            // Obtained outside the try block; if opening for write throws, the finally block is
            // never entered.
            ILibManObject libManObject = GetLibManObjectToWrite(libManPath);
            try {
                ILibManItem libItem = FindLibrary(libManObject, company, libName, version, Strings.LibraryRemoveNotFoundError, true);
                // Items without IExtendedLibManItemAttributes raise TestPreconditionsException,
                // after which the finally block still runs.
                if (libItem is IExtendedLibManItemAttributes) {
                    ((IExtendedLibManItemAttributes)libItem).PublishSymbolsInContainer = publishFlag;
                } else {
                    throw new TestPreconditionsException(Strings.NoIExtendedLibManItemAttributesError);
                }    // end if-else
            } finally {
                // Writes back only a meta object that exists and was opened for modification,
                // always with the dirty argument true.
                if (libManObject != null && libManObject.MetaObject != null && libManObject.MetaObject.IsToModify) {
                    APEnvironment.ObjectMgr.SetObject(libManObject.MetaObject, true, null);
                }   // end if
            }    // end try-finally
        }
    }
}
