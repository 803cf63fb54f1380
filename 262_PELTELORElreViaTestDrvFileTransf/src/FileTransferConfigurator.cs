/*
 * Supplies the configuration pages for file transfer test actions. CreateConfigPages chooses a
 * page by the action's command verb. File upload and download share one page. Creating or deleting
 * a folder and deleting a file share AddRemoveItemPage, told apart only by the label they get.
 * Reading a directory and transferring a directory each have their own page. If no activator is
 * active, or the verb is unknown, it returns an empty array.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.AccessRights;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security.Certificate;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>
    /// Class of the file transfer configurator.
    /// </summary>
    [TypeGuid("{158C7116-F783-49db-9032-F7FDB14479C2}")]
	internal class FileTransferConfigurator : ITestCaseConfigurator
	{
        /// <summary>
        /// Returns the name of the configurator.
        /// </summary>
        public string Name
        {
            get
            {
                // Same text as Helper.TESTDRIVER_NAME.
                return "ElreVia.FileTransfer";
            }
        }

        /// <summary>
        /// Returns the description of the configurator.
        /// </summary>
        public string Description
        {
            get
            {
                return "Provides verbs for file transfer";
            }
        }

        #region ITestCaseConfigurator Members
        /// <summary>
        /// Creates the configurator pages.
        /// </summary>
        /// <param name="testAction">The test action to configure.</param>
        /// <returns>The created page.</returns>
        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction testAction)
        {
            // This is checked before the verb, so without an active activator no verb gets a page.
            if (TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator())
            {
                switch (testAction.Command.Verb)
                {
                    case Helper.VERB_DOWNLOADFILE:
                    case Helper.VERB_UPLOADFILE:
                        return new ITestCaseConfiguratorPage[] { new FileTransferConfigPage(testAction) };

                    case Helper.VERB_CREATEFOLDER:
                    case Helper.VERB_REMOVEFOLDER:
                        // Both directory verbs share the page with the Directory label; the file
                        // delete below reuses it with the File label.
                        return new ITestCaseConfiguratorPage[] { new AddRemoveItemPage(testAction, Strings.Directory) };

                    case Helper.VERB_REMOVEFILE:
                        return new ITestCaseConfiguratorPage[] { new AddRemoveItemPage(testAction, Strings.File) };

                    case Helper.VERB_READDIRECTORY:
                        return new ITestCaseConfiguratorPage[] { new ReadDirectoryPage(testAction) };

                    case Helper.VERB_DOWNLOADDIR:
                    case Helper.VERB_UPLOADDIR:
                        return new ITestCaseConfiguratorPage[] { new DirectoryTransferConfigPage(testAction) };

                    default:
                        // An unknown verb gets an empty array rather than null, so callers receive
                        // no pages.
                        return new ITestCaseConfiguratorPage[0];
                }
            }
            else
            {
                return new ITestCaseConfiguratorPage[0];
            }
        }
        #endregion
    }
}
