using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    /// <summary>
    /// The run of Login (this half of the partial class was not shipped with the part; written for this build from
    /// what the other half holds: its configuration entries, the download command's batch arguments and its checks,
    /// the credentials context and the start and stop helpers).
    /// </summary>
    partial class TestActionLogin
    {
        /// <summary>Batch arguments of the download command that keep it from asking and leave the application logged in.</summary>
        internal static readonly string[] ARGS_UNATTENDED_LOGIN = { "stay-logged-in", "throw-if-aborted", "omit-result-dialog" };
        internal static readonly string ARG_DELETE_OLD_APPS = "delete-old-apps";
        internal static readonly string ARG_INIT_PERSISTENT_VARS = "init-persistent-vars";

        /// <summary>
        /// Logs in to the active application of the primary project through the download command (downloading or
        /// changing it online as configured), with the configured user if one is given, then leaves the application
        /// started, stopped or as it is.
        /// </summary>
        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            var helper = APEnvironment.TestConfigurationHelper;
            string stOnlineChange = helper.GetStringParameterValue(action, CFG_ONLINE_CHANGE, true, inputArgs);
            string stApplicationState = helper.GetStringParameterValue(action, CFG_APPLICATION_STATE, true, inputArgs);
            bool bDeleteUnknownApps = helper.GetBoolParameterValue(action, CFG_DELETE_UNKNOWN_APPS, inputArgs);
            bool bAllowReinitPersVars = helper.GetOptionalBoolParameterValue(action, CFG_ALLOW_REINIT_PERS_VARS, inputArgs);
            string stUsername = action.Configuration.Contains(CFG_LOGIN_USERNAME) ? helper.GetStringParameterValue(action, CFG_LOGIN_USERNAME, true, inputArgs) : null;
            string stPassword = stUsername != null ? helper.GetStringParameterValue(action, CFG_LOGIN_PASSWORD, false, inputArgs) : null;

            string stOnlineChangeArgument;
            switch (stOnlineChange)
            {
                case ONLINECHANGE_NO: stOnlineChangeArgument = ARG_ONLINE_CHANGE_NEVER; break;
                case ONLINECHANGE_TRY: stOnlineChangeArgument = ARG_ONLINE_CHANGE_TRY; break;
                case ONLINECHANGE_ALWAYS: stOnlineChangeArgument = ARG_ONLINE_CHANGE_FORCE; break;
                case ONLINECHANGE_KEEP:
                    CheckMultipleDownloadCommandSupportsOLCKeep();
                    stOnlineChangeArgument = ARG_ONLINE_CHANGE_KEEP;
                    break;
                default:
                    throw new TestActionConfigurationEntryException(Strings.Description_CFG_ONLINE_CHANGE, CFG_ONLINE_CHANGE);
            }
            if (stApplicationState != APPSTATE_START && stApplicationState != APPSTATE_STOP && stApplicationState != APPSTATE_KEEP)
                throw new TestActionConfigurationEntryException(Strings.Error_InvalidValueApplicationState + stApplicationState, CFG_APPLICATION_STATE);

            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            Guid activeApplication = primaryProject.ActiveApplication;
            if (activeApplication == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(primaryProject.Handle, activeApplication))
                throw new TestPreconditionsException(Strings.Error_NoActiveApplication);

            string stApplicationName = GetDevicePrefixedApplicationName(activeApplication);
            var arguments = new List<string> { stApplicationName, stOnlineChangeArgument };
            arguments.AddRange(ARGS_UNATTENDED_LOGIN);
            if (bDeleteUnknownApps)
                arguments.Add(ARG_DELETE_OLD_APPS);
            if (bAllowReinitPersVars)
                arguments.Add(ARG_INIT_PERSISTENT_VARS);

            try
            {
                using (stUsername != null ? Helpers.SetTemporaryLoginCredentialsContext(stUsername, stPassword) : null)
                    CommandWrapper.ExecuteCommand(Guids.MultipleDownloadCommand, arguments.ToArray());

                IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(activeApplication);
                if (onlineApp == null || !onlineApp.IsLoggedIn)
                    throw new TestFailedException(Strings.Error_NoLoginToApplication0, stApplicationName);

                if (stApplicationState == APPSTATE_START)
                    start(onlineApp);
                else if (stApplicationState == APPSTATE_STOP)
                    stop(onlineApp);
            }
            catch (TestFailedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TestFailedException(ex.Message, ex);
            }
        }
    }
}
