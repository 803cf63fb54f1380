/*
 * Exposes the library-manager test actions to the test manager as one test runner. Execute first
 * checks that the activator is active, then sends the action's verb to a matching runner in the
 * Testrunner namespace. Each runner gets the action, and the install, add, check-resolution and
 * set-redirect runners also get the test case input arguments. The CFG_ keys name the
 * configuration entries those runners read from each action. The VERB_ constants serve as the
 * switch labels and as the list reported through Verbs. When the activator is inactive, Verbs
 * reports no verbs and Execute refuses to run.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TMLibman.Testrunner;

namespace PELTELOR.ElreVia.TMLibman
{
    [TypeGuid("{D9AAB20E-EC52-4a7a-BA7F-FE2767CE2A8A}")]
    public class LibmanTestDriver : ITestRunner
    {
        /// <summary>
        /// Driver name reported by Name. It is also passed into the missing-entry and unknown-verb
        /// exceptions, so error messages identify this driver.
        /// </summary>
        internal static readonly String NAME = "ElreVia.Libraries";
        /// <summary>
        /// Verbs advertised to the test manager. Each entry has a matching case in Execute, so a
        /// verb added here also needs a case there, or running it ends in
        /// UnknownTestExecutorVerbException. The constructor sorts this array in place.
        /// </summary>
        private static readonly String[] VERBS = new String[] {
            VERB_INSTALL_LIBRARY, 
            VERB_UNINSTALL_LIBRARY, 
            VERB_ADD_LIBRARY, 
            VERB_REMOVE_LIBRARY,
            VERB_SET_NAMESPACE, 
            VERB_PUBLISH_IEC_SYMBOLS, 
            VERB_HIDE_REFERENCE, 
            VERB_TRY_RELOAD, 
            VERB_IS_LIBRARY_INSTALLED, 
            VERB_IS_LIBRARY_USED, 
            VERB_IS_PUBLISH, 
            VERB_IS_HIDE,
            VERB_CHECK_RESOLUTION, 
            VERB_CHECK_NAMESPACE, 
            VERB_SET_PROJECT_INFORMATION, 
            VERB_CHECK_PROJECT_INFORMATION,
            VERB_SET_REDIRECT
        };

        #region CFG_

        /// <summary>
        /// Keys looked up by name in each action's Configuration by the runners; renaming one
        /// changes which stored entry is read.
        /// </summary>
        internal static readonly string CFG_LIBRARY_PATH = "PathToLibrary";
        internal static readonly string CFG_REPOSITORY_NAME = "Repository";
        internal static readonly string CFG_LIBRARY_NAME = "LibraryName";
        internal static readonly string CFG_VERSION = "Version";
        internal static readonly string CFG_COMPANY = "Company";
        internal static readonly string CFG_DEFAULT_RESOLUTION = "DefaultResolution";
        internal static readonly string CFG_LIBMAN_PATH = "LibManPath";
        internal static readonly string CFG_NAMESPACE = "Namespace";
        internal static readonly string CFG_PUBLISH_IEC_SYMBOLS = "Publish";
        internal static readonly string CFG_HIDE_REFERENCE = "Hide";
        internal static readonly string CFG_FLAG_INSTALLED = "Installed";
        internal static readonly string CFG_FLAG_USED = "Used";
        internal static readonly string CFG_PROPERTY = "Property";
        internal static readonly string CFG_VALUE = "Value";
        internal static readonly string CFG_PROJECT_INFO_TITLE = "ProjectInfo";
        internal static readonly string CFG_FORCE_OPERATION = "ForceOperation";
        internal static readonly string CFG_FLAG_EXPECT_RESOLUTION_ERROR = "ExpectResolutionError";
        internal static readonly string CFG_STR_PLACEHOLDER = "PlaceholderString";
        internal static readonly string CFG_FLAG_RESET_TO_DEFAULT = "ResetToDefault";
        #endregion

        #region Verbs
        /// <summary>
        /// Matched exactly and case-sensitively against action.Command.Verb by the switch in
        /// Execute; they must stay const to be usable as case labels.
        /// </summary>
        internal const String VERB_INSTALL_LIBRARY = "InstallLibrary";
        internal const String VERB_UNINSTALL_LIBRARY = "UninstallLibrary";
        internal const String VERB_ADD_LIBRARY = "AddLibrary";
        internal const String VERB_REMOVE_LIBRARY = "RemoveLibrary";
        internal const String VERB_SET_NAMESPACE = "SetNamespace";
        internal const String VERB_PUBLISH_IEC_SYMBOLS = "SetPublishIecSymbols";
        internal const String VERB_HIDE_REFERENCE = "SetHideReference";
        internal const String VERB_TRY_RELOAD = "TryReload";
        internal const String VERB_IS_LIBRARY_INSTALLED = "IsLibraryInstalled";
        internal const String VERB_IS_LIBRARY_USED = "IsLibraryUsed";
        internal const String VERB_IS_PUBLISH = "IsPublish";
        internal const String VERB_IS_HIDE = "IsHide";
        internal const String VERB_CHECK_NAMESPACE = "CheckNamespace";
        internal const String VERB_SET_PROJECT_INFORMATION = "SetProjectInformation";
        internal const String VERB_CHECK_PROJECT_INFORMATION = "CheckProjectInformation";
        internal const String VERB_CHECK_RESOLUTION = "CheckResolution";
        internal const String VERB_SET_REDIRECT = "SetRedirect";
        #endregion Verbs
        
        /// <summary>
        /// Sorts the shared static VERBS array in place on every construction. Sorting an already
        /// sorted array leaves it unchanged, so creating more instances does not alter the order
        /// again.
        /// </summary>
        public LibmanTestDriver()
        {
            Array.Sort(VERBS);
        }

        #region ITestRunner

        /// <summary>
        /// Runs one test action by its verb. The activator check comes first, so with no active
        /// activator nothing is dispatched and a TestPreconditionsException is thrown instead. Most
        /// runners are reached through their Instance singletons, while CheckResolution and
        /// SetRedirect get a fresh runner per call. Exceptions from the runners propagate unchanged
        /// to the test manager.
        /// </summary>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            if (APActivator.Singleton.CheckForActiveActivator())
            {
                switch (action.Command.Verb)
                {
                    case VERB_INSTALL_LIBRARY:
                        LibraryInstaller.Instance.InstallLibrary(action,inputArgs);
                        break;

                    case VERB_UNINSTALL_LIBRARY:
                        LibraryUninstaller.Instance.UninstallLibrary(action);
                        break;
                    
                    case VERB_ADD_LIBRARY:
                        LibraryAdder.Instance.AddLibrary(action, inputArgs);
                        break;
                    
                    case VERB_REMOVE_LIBRARY:
                        LibraryRemover.Instance.RemoveLibrary(action);
                        break;

                    case VERB_SET_NAMESPACE:
                        NamespaceSetter.Instance.SetNamespace(action);
                        break;

                    case VERB_PUBLISH_IEC_SYMBOLS:
                        IecSymbolPublisher.Instance.PublishIecSymbols(action);
                        break;

                    case VERB_HIDE_REFERENCE:
                        HideReferenceRunner.Instance.HideReference(action);
                        break;

                    case VERB_TRY_RELOAD:
                        LibraryReloader.Instance.ReloadLibrary(action);
                        break;

                    case VERB_IS_LIBRARY_INSTALLED:
                        InstalledChecker.Instance.CheckInstalled(action);
                        break;

                    case VERB_IS_LIBRARY_USED:
                        UsedChecker.Instance.CheckUsed(action);
                        break;

                    case VERB_IS_PUBLISH:
                        IecSymbolPublishChecker.Instance.CheckPublishIecSymbols(action);
                        break;

                    case VERB_IS_HIDE:
                        HideReferenceChecker.Instance.CheckHideReference(action);
                        break;

                    case VERB_CHECK_NAMESPACE:
                        NamespaceChecker.Instance.CheckNamespace(action);
                        break;

                    case VERB_SET_PROJECT_INFORMATION:
                        ProjectInformationSetter.Instance.SetProperty(action);
                        break;

                    case VERB_CHECK_PROJECT_INFORMATION:
                        ProjectInformationChecker.Instance.CheckProperty(action);
                        break;

                    case VERB_CHECK_RESOLUTION:
                        new CheckResolutionTestRunner().CheckResolution(action, inputArgs);
                        break;

                    case VERB_SET_REDIRECT:
                        new SetRedirectTestRunner().SetRedirect(action, inputArgs);
                        break;

                    default:
                        // Reached for any verb not listed above, such as a misspelled verb or one
                        // that differs only in case, e.g. "installlibrary".
                        throw new UnknownTestExecutorVerbException(Strings.UnknownVerbError, action.Title, action.Command.Verb, this.Name);
                }
            }
            else
            {
				throw new TestPreconditionsException("TestDriver is not enabled.");
            }
        }

        public String Name { get { return NAME; } }
        public String Description { get { return ""; } }
        /// <summary>
        /// Returns the sorted static VERBS array itself while the activator is active, or an empty
        /// array otherwise. The test manager therefore sees no verbs from an inactive driver.
        /// </summary>
        public String[] Verbs
        {
            get
            {
                if (APActivator.Singleton.CheckForActiveActivator())
                {
                    return VERBS;
                }
                else
                {
                    return new String[0];
                }
            }
        }
        /// <summary>
        /// Returns no configuration descriptions for any verb. The entries each runner needs are
        /// enforced only at run time, through RetrieveConfigurationValue.
        /// </summary>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            return new ITestConfigurationEntryDescription[0];
        }
        #endregion ITestRunner
    }
}
