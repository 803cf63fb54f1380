/*
 * Adds a reference to a library, either a regular managed library or a named placeholder, into a
 * LibMan object. AddLibrary first reads the library identity, LibMan path, optional repository and
 * default resolution from the action, then, unless forced, confirms that the library exists in the
 * managed library manager. Only after that check does it open the LibMan for writing, create the
 * matching item type and add it. The finally block hands the meta object back to the object
 * manager, marking it dirty only when the add went through.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    internal sealed class LibraryAdder : AbstractLibraryTestRunner {
        /// <summary>
        /// Created lazily on the first Instance access and shared by all later callers.
        /// </summary>
        private static LibraryAdder _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static LibraryAdder Instance {
            get {
                if (_instance == null) {
                    _instance = new LibraryAdder();
                }
                return _instance;
            }
        }

        private LibraryAdder() {
            // Keep singleton pattern
        }

        /// <summary>
        /// Adds a library. Need to pass the action to support variable replacement
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="inputArgs">The input args.</param>
        internal void AddLibrary(ITestAction action, ITestCaseInputArguments inputArgs) {
            bool placeholder;

            string libName = RetrieveLibraryName(action, out placeholder);
            string company = RetrieveCompany(action, placeholder);
            string version = RetrieveVersion(action, true /*mandatory*/, placeholder);
            string libManPath = RetrieveLibManPath(action);
            string repoName = RetrieveRepositoryName(action, false /*optional*/);
            string resolutionValue = RetrieveDefaultResolution(action, inputArgs, placeholder);

            // The force flag counts only when its configuration key is present; a missing key
            // means false without calling RetrieveFlag, while true skips the existence check
            // below.
            bool force = action.Configuration.Contains(LibmanTestDriver.CFG_FORCE_OPERATION) && RetrieveFlag(action, LibmanTestDriver.CFG_FORCE_OPERATION);

            // For a placeholder the resolution value becomes the key and is used only in the
            // existence check; for a regular library the display name built from company, name and
            // version is both checked and passed to CreateManagedLibManItem.
            string libraryKey = placeholder ? resolutionValue : CreateDisplayName(company, libName, version);

            if (!force) {
                IManagedLibraryManager managedLibraryManager = APEnvironment.ManagedLibraryManager;
                IManagedLibraryRepository repo;
                // Without a repository name the library is searched across the manager through
                // FindLibrary; with one, the named repository is resolved first and only it is
                // queried. Either miss raises TestPreconditionsException before the LibMan is
                // opened.
                if (String.IsNullOrWhiteSpace(repoName)) {
                    if (managedLibraryManager.FindLibrary(libraryKey, out repo) == null) {
                        throw new TestPreconditionsException(String.Format(Strings.LibraryNotFoundError, libraryKey));
                    }   // end if
                } else {
                    repo = FindRepository(managedLibraryManager, repoName);
                    if (managedLibraryManager.GetLibrary(repo, libraryKey) == null) {
                        throw new TestPreconditionsException(String.Format("Library '{0}' not found in repository '{1}'", libraryKey, repoName));
                    }   // end if
                }   // end if-else
            }   // end if


            ILibManObject libManObject = null;

            // named placeholder library?
            if (placeholder) {
                // A placeholder name is expected to begin with '#'; for example '#Util' is stored
                // as 'Util', and that shortened name goes to CreatePlaceholderLibManItem.
                Debug.Assert(libName.StartsWith("#"));

                // cut off placeholder prefix symbol
                libName = libName.Substring(1);
            }     // end if


            // change dirty flag only if library has been added successfully
            bool dirtyFlag = false;
            try {
                // Opened inside the try block so that the finally block can hand it back even when
                // one of the type checks below throws.
                libManObject = GetLibManObjectToWrite(libManPath);

                // Managed items need ILibManObject2, placeholder items additionally
                // ILibManObject3; both checks throw before anything is added, and they lie outside
                // the inner catch, so they keep their precondition type.
                if (!(libManObject is ILibManObject2)) {
                    throw new TestPreconditionsException(Strings.NoILibManObject2Error);
                }    // end if

                if (placeholder && !(libManObject is ILibManObject3)) {
                    throw new TestPreconditionsException("Library manager is not an ILibManObject3 instance.");
                }

                try {
                    ILibManItem libItem;
                    
                    if (placeholder) {
                        libItem = ((ILibManObject3)libManObject).CreatePlaceholderLibManItem(libName, resolutionValue, -1);                        
                    } else {                      
                        libItem = ((ILibManObject2)libManObject).CreateManagedLibManItem(libraryKey, -1);
                    }  // end if

                    libManObject.Add(libItem);
                    dirtyFlag = true;
                } catch (Exception e) {
                    // Every exception from creating or adding the item, whatever its type, becomes
                    // a TestFailedException prefixed with AddLibraryError.
                    throw new TestFailedException(Strings.AddLibraryError + e.Message, e);
                }    // end try-catch
            } finally {
                // libManObject is still null when GetLibManObjectToWrite threw, so nothing is
                // handed back in that case.
                if (libManObject != null && libManObject.MetaObject != null && libManObject.MetaObject.IsToModify) {
                    APEnvironment.ObjectMgr.SetObject(libManObject.MetaObject, dirtyFlag, null);
                }   // end if
            }    // end try-finally
        }
    }
}
