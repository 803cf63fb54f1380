/*
 * Reads a library's publish-symbols-in-container attribute from a LibMan and fails the test when
 * it differs from the configured flag. CheckPublishIecSymbols takes name, company and version from
 * the action, opens the LibMan for reading, finds the library and compares the attribute with the
 * flag. The LibMan is only read, so no SetObject call follows, unlike the publisher that changes
 * the same attribute.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    /// <summary>
    /// Checks the "publish IEC symbols" flag of a configured library.
    /// </summary>
    internal sealed class IecSymbolPublishChecker : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access; every later access returns this same
        /// object.
        /// </summary>
        private static IecSymbolPublishChecker _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static IecSymbolPublishChecker Instance {
            get {
                if (_instance == null) {
                    _instance = new IecSymbolPublishChecker();
                }
                return _instance;
            }
        }

        private IecSymbolPublishChecker() {
            // Keep singleton pattern
        }

        internal void CheckPublishIecSymbols(ITestAction action) {
            // Filled by RetrieveLibraryName and handed to RetrieveCompany and RetrieveVersion so
            // both know whether the name denoted a placeholder.
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);

            string libManPath = RetrieveLibManPath(action);
            bool publishFlag = RetrieveFlag(action, LibmanTestDriver.CFG_PUBLISH_IEC_SYMBOLS);

            ILibManObject libManObject = GetLibManObjectToRead(libManPath);
            ILibManItem libItem = FindLibrary(libManObject, company, libName, version, Strings.LibraryRemoveNotFoundError, true);
            // Only items that implement IExtendedLibManItemAttributes expose the attribute; any
            // other item is reported as TestPreconditionsException.
            if (libItem is IExtendedLibManItemAttributes) {
                IExtendedLibManItemAttributes extAttrs = (IExtendedLibManItemAttributes)libItem;
                // Example: flag configured true while PublishSymbolsInContainer is false gives
                // PublishFlagNotSetError; configured false while it is true gives
                // PublishFlagSetError; equal values pass.
                if (publishFlag) {
                    if (!extAttrs.PublishSymbolsInContainer) {
                        throw new TestFailedException(String.Format(Strings.PublishFlagNotSetError, CreateDisplayName(company, libName, version)));
                    }    //  end if
                } else {
                    if (extAttrs.PublishSymbolsInContainer) {
                        throw new TestFailedException(String.Format(Strings.PublishFlagSetError, CreateDisplayName(company, libName, version)));
                    }
                }
            } else {
                throw new TestPreconditionsException(Strings.NoIExtendedLibManItemAttributesError);
            }
        }
    }
}
