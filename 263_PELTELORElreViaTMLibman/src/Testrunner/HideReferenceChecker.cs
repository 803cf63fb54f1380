/*
 * Reads a library's hide-when-referenced-as-dependency attribute from a LibMan and fails the test
 * when it differs from the configured expectation. CheckHideReference takes name, company and
 * version from the action, opens the LibMan for reading, finds the library and compares its
 * attribute with the configured flag. The LibMan is only read, so no SetObject call follows,
 * unlike the runner that changes the same attribute.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    /// <summary>
    /// Checks the "hide reference" flag of a configured library.
    /// </summary>
    internal sealed class HideReferenceChecker : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access; every later access returns this same
        /// object.
        /// </summary>
        private static HideReferenceChecker _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static HideReferenceChecker Instance {
            get {
                if (_instance == null) {
                    _instance = new HideReferenceChecker();
                }
                return _instance;
            }
        }

        private HideReferenceChecker() {
            // Keep singleton pattern
        }

        internal void CheckHideReference(ITestAction action) {
            // Set by RetrieveLibraryName and passed on to RetrieveCompany and RetrieveVersion, so
            // both lookups know whether the name denoted a placeholder.
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);

            string libManPath = RetrieveLibManPath(action);
            bool hideFlag = RetrieveFlag(action, LibmanTestDriver.CFG_HIDE_REFERENCE);

            ILibManObject libManObject = GetLibManObjectToRead(libManPath);
            ILibManItem libItem = FindLibrary(libManObject, company, libName, version, Strings.LibraryRemoveNotFoundError, true);
            // Only items that implement IExtendedLibManItemAttributes carry the flag; any other
            // item ends in TestPreconditionsException, not in a failed test.
            if (libItem is IExtendedLibManItemAttributes) {
                IExtendedLibManItemAttributes extAttrs = (IExtendedLibManItemAttributes)libItem;
                // Example: flag configured true while the library reports false gives
                // HideFlagNotSetError; configured false while it reports true gives
                // HideFlagSetError; matching values return without error.
                if (hideFlag) {
                    if (!extAttrs.HideWhenReferencedAsDependency) {
                        throw new TestFailedException(String.Format(Strings.HideFlagNotSetError, CreateDisplayName(company, libName, version)));
                    }    //  end if
                } else {
                    if (extAttrs.HideWhenReferencedAsDependency) {
                        throw new TestFailedException(String.Format(Strings.HideFlagSetError, CreateDisplayName(company, libName, version)));
                    }
                }
            } else {
                throw new TestPreconditionsException(Strings.NoIExtendedLibManItemAttributesError);
            }
        }
    }
}
