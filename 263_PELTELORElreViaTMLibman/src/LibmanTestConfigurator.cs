/*
 * Returns the configuration page for a test action of the library test driver, chosen by the
 * action's command verb. If the activator check in APActivator fails, no pages are offered for any
 * verb. Otherwise each known verb maps to exactly one page, and an unknown verb raises
 * UnknownTestExecutorVerbException.
 */
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;

namespace PELTELOR.ElreVia.TMLibman
{
    /// <summary>
    /// Registered under this type GUID, and reports LibmanTestDriver.NAME so that it pairs with
    /// that driver.
    /// </summary>
    [TypeGuid("{523445C6-D9D4-4106-A144-1500FC78996A}")]
    public class LibmanTestConfigurator : ITestCaseConfigurator
    {
        #region ITestCaseConfigurator Members

        public string Name
        {
            get { return LibmanTestDriver.NAME; }
        }

        public string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Returns either an empty array or an array holding exactly one page.
        /// </summary>
        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            // This check runs before the verb is read, so without an active activator even an
            // unknown verb returns an empty array instead of throwing.
            if (!APActivator.Singleton.CheckForActiveActivator())
            {
                return new ITestCaseConfiguratorPage[0];
            }
            ITestCaseConfiguratorPage page = null;
            switch (action.Command.Verb)
            {
                case "InstallLibrary":
                    page = new Configurator.LibraryInstallerConfigurator(action);
                    break;
                case "UninstallLibrary":
                    page = new Configurator.LibraryUninstallerConfigurator(action);
                    break;
                case "AddLibrary":
                    page = new Configurator.LibraryAdderConfigurator(action);
                    break;
                // TryReload has no page of its own and shares the remover page with RemoveLibrary.
                case "TryReload":
                case "RemoveLibrary":
                    page = new Configurator.LibraryRemoverConfigurator(action);
                    break;
                // SetNamespace and CheckNamespace also share one page type.
                case "SetNamespace":
                case "CheckNamespace":
                    page = new Configurator.NamespaceSetterConfigurator(action);
                    break;
                case "SetPublishIecSymbols":
                    page = new Configurator.IecSymbolPublisherConfigurator(action);
                    break;
                case "SetHideReference":
                    page = new Configurator.HideReferenceRunnerConfigurator(action);
                    break;
                case "IsLibraryInstalled":
                    page = new Configurator.InstalledCheckerConfigurator(action);
                    break;
                case "IsLibraryUsed":
                    page = new Configurator.UsedCheckerConfigurator(action);
                    break;
                case "IsPublish":
                    page = new Configurator.IecSymbolPublishCheckerConfigurator(action);
                    break;
                case "IsHide":
                    page = new Configurator.HideReferenceCheckerConfigurator(action);
                    break;
                case "SetProjectInformation":
                    // The boolean tells the shared page whether it sets the information (true) or
                    // checks it (false).
                    page = new Configurator.ProjectInformationSetterConfigurator(action, true);
                    break;
                case "CheckProjectInformation":
                    page = new Configurator.ProjectInformationSetterConfigurator(action, false);
                    break;
                case "CheckResolution":
                    page = new Configurator.CheckResolutionConfigurator(action);
                    break;
                case "SetRedirect":
                    page = new Configurator.SetRedirectConfigurator(action);
                    break;
                default:
                    throw new UnknownTestExecutorVerbException(
                        Strings.UnknownVerbError,
                        action.Title,
                        action.Command.Verb,
                        LibmanTestDriver.NAME
                    );
            }

            return new ITestCaseConfiguratorPage[] { page };
        }
        #endregion
    }
}
