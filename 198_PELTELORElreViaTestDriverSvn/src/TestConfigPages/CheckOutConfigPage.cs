/*
 * Connects a check-out test action to a configuration page that shows a Subversion check-out
 * control and copies its settings to and from the action's stored test data. Reload fills the
 * control from the stored keys and Save writes them back under the same keys, so the key names in
 * both methods must stay in step. The control is created on first use of CheckoutControl, which
 * Control, Save and Reload all reach.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.ExecutionControllerLogic;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSvn.TestConfigPages
{
    public class CheckoutConfigPage : ITestCaseConfiguratorPage2, ITestCaseConfiguratorPage
    {
        internal readonly ITestAction Action;
        internal readonly ITestDataAccess DataAccess;

        public const string AssociatedOnlineHelpTopic = "elrevia_svn.chm::/_svn_cmd_tm_svn_checkout.htm";
        /// <summary>
        /// Lazy keeps the control from being built until the page is shown, saved or reloaded; the
        /// static factory runs at most once per page instance.
        /// </summary>
        internal readonly Lazy<ISvnCheckOutControl2> CheckoutControlLazy = new Lazy<ISvnCheckOutControl2>(CreateCheckoutControl);

        public CheckoutConfigPage(ITestAction action)
        {
            Action = action;
            DataAccess = Common.CreateTestDataAccess(action);
        }

        static ISvnCheckOutControl2 CreateCheckoutControl()
        {
            var result = Common.CreateCheckoutControl();
            // The help topic is attached once, when the control is built, no matter which member
            // first touches it.
            result.SetAssociatedOnlineHelpTopic(AssociatedOnlineHelpTopic, (string)null);
            return result;
        }

        #region ITestCaseConfiguratorPage Members

        public bool CanSave { get { return true; } }

        internal ISvnCheckOutControl2 CheckoutControl
        { get { return CheckoutControlLazy.Value; } }

        public void Save()
        {
            DataAccess.UpdateString("RepositoryUrl", CheckoutControl.RepositoryUrlControl.RawUrlText);
            // The revision is stored in the command-parameter form that Reload parses back with
            // RevisionFromCommandParameterRepresentation; a null revision is stored as an empty
            // string.
            DataAccess.UpdateString("Revision", Common.ToStringOrEmtpy(CheckoutControl.Revision));
            DataAccess.UpdateString("LocalProjectName", CheckoutControl.LocalProjectName ?? "");
            DataAccess.UpdateString("LocalProjectPath", CheckoutControl.LocalProjectFilePath ?? "");
            DataAccess.UpdateBool("OmitExternals", CheckoutControl.OmitExternals);

            if (CheckoutControl.AutodetectProjectType)
            {
                // AsLibrary holds either the string "autodetect" or a bool. Reload tells the two
                // apart by comparing with that string first.
                DataAccess.UpdateString("AsLibrary", "autodetect");
            }
            else
            {
                // an autodetect event afterwards will set this value, because changing it
                // to false would change the visibility of the autodetect check box
                DataAccess.UpdateBool("AsLibrary", CheckoutControl.AsLibrary);
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid) { return false; }

        public Control Control { get { return CheckoutControl.Control; } }

        public void ExecuteStandardCommand(Guid commandGuid) { }

        public string PageName { get { return null; } }

        public void Reload()
        {
            // The URL and revision reads swallow every exception, so a stored value that fails to
            // load leaves that field at its current content while the rest of Reload still runs.
            try
            {
                string repositoryUrl = DataAccess.ReadString("RepositoryUrl", "");
                CheckoutControl.RepositoryUrlControl.RawUrlText = repositoryUrl;
            }
            catch
            {
            }

            try
            {
                string toParse = DataAccess.ReadString("Revision", "");

                // An empty stored revision leaves the control's revision unchanged instead of
                // clearing it.
                if (!String.IsNullOrEmpty(toParse))
                {
                    var svnRevision = Common.CommandHelper.RevisionFromCommandParameterRepresentation(toParse);
                    CheckoutControl.Revision = svnRevision;
                }
            }
            catch
            {
            }

            CheckoutControl.LocalProjectFilePath = DataAccess.ReadString("LocalProjectPath", "");
            CheckoutControl.LocalProjectName = DataAccess.ReadString("LocalProjectName", "");
            CheckoutControl.OmitExternals = DataAccess.ReadBool("OmitExternals", false);

            // handle autodetect of project settings here
            if (DataAccess.ReadString("AsLibrary", "") == "autodetect")
            {
                CheckoutControl.AutodetectProjectType = true;
            }
            else
            {
                CheckoutControl.AsLibrary = DataAccess.ReadBool("AsLibrary", false);
            }
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // No checks are made: the page saves and always reports success with no message or
            // failed control.
            Save();
            stMessage = null;
            failedControl = null;
            return true;
        }

        #endregion
    }
}
