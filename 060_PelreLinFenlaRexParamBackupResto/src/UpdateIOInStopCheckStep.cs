/*
 * A state-machine step that asks the controller whether updating I/O while in stop is enabled, and
 * reports an error when it is not. Initialize installs Check as the entry action. Check drives the
 * progress display and calls CheckUpdateIOInStop, which sends GetUpdateIOwhileInStopStatus with
 * the access code, matches the reply with a regular expression, and requires both a success status
 * code and an isChecked value of 1. If the user has cancelled, a cancel message for the current
 * action type is appended to the result.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class UpdateIOInStopCheckStep : Step
    {
        #region Constants
        private static readonly string GET_UPDATE_IO_IN_STOP = "GetUpdateIOwhileInStopStatus {0}";
        /// <summary>
        /// Captures the leading digits as statusCode, optionally followed by a colon and more
        /// digits captured as isChecked. Literal backslash-r-backslash-n text may act as a
        /// separator, so "0:1" yields statusCode "0" and isChecked "1".
        /// </summary>
        private static readonly string UPDAT_IO_IN_STOP_PATTERN = "^(?<statusCode>\\d+)((\\\\r\\\\n)|:(?<isChecked>\\d{1,})(\\\\r\\\\n)*)*";
        private static readonly string IS_CHECKED_GROUP = "isChecked";
        private static readonly string CHECKED_CODE = "1";
        #endregion

        public UpdateIOInStopCheckStep(IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback, State toState, State finalState)
            : base(sCmdExecutor, targetDevices, progressCallback, toState, finalState)
        {
            // Initialize is called from the constructor, so the entry activity is in place as soon
            // as the step exists.
            Initialize();
        }

        protected override void Initialize()
        {
            DisplayName = Resources.UPDATE_IO_INSTOP_CHECK_STEP_NAME;
            // Check is assigned as the activity's Action before base.Initialize runs.
            Entry = new BRStepEntryActivity(this, null, _sCmdExecutor, _targetDevices, _progressCallback) { Action = Check };
            base.Initialize();
        }

        protected virtual List<IVariable> Check(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback)
        {
            if (progressCallback != null)
            {
                // DoEvents pumps pending window messages so the progress display updates before
                // the blocking shell command runs.
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS, 0);
                Application.DoEvents();
            }
            try
            {
                // The cancel check runs after the shell query, so a cancel during the query still
                // returns the query result along with the cancel message.
                var accessCode = GetAccessCode();
                var variables = CheckUpdateIOInStop(sCmdExecutor, accessCode);
                if (CheckUserCancel(progressCallback))
                {
                    var stepState = GetStepVariable();
                    // BACKUP_TO_FILE is the fallback action type when no step variable is
                    // available.
                    var actionType = ActionType.BACKUP_TO_FILE;
                    if (stepState != null)
                    {
                        actionType = stepState.ActionType;
                    }
                    AppendUserCancelMessage(actionType, ref variables);
                }
                return variables;
            }
            finally
            {
                // Fills the progress bar to ProgressTotalItems even when the check fails or
                // throws.
                if (progressCallback != null)
                {
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS, ProgressTotalItems);
                    Application.DoEvents();
                }
            }
        }

        protected List<IVariable> CheckUpdateIOInStop(IPlcShellCmdExecutor sCmdExecutor, string accessCode)
        {
            var variables = new List<IVariable>();
            string statusCode;

            //1.Check device supported IO in stop or not?
            var requestToCheck = string.Format(GET_UPDATE_IO_IN_STOP, accessCode);
            // A non-empty error string means the command itself failed; otherwise the raw reply is
            // in statusCode.
            var error = sCmdExecutor.Execute(requestToCheck, out statusCode);
            if (!string.IsNullOrEmpty(error))
            {
                AppendMessage(error, Severity.Error, ref variables);
                return variables;
            }

            //2.Parse the response of checking
            var regex = new Regex(UPDAT_IO_IN_STOP_PATTERN);
            var match = regex.Match(statusCode);
            // A reply that does not begin with digits fails here.
            if (!match.Success || match.Groups.Count < 1)
            {
                HandleShellCmdResultMatchFailed(requestToCheck, statusCode, Resources.ERROR_UPDATE_IO_IN_STOP_NOT_ENABLED, ref variables);
                return variables;
            }

            //2.1 Check the status code.
            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Success)
            {
                HandleShellCmdResultMatchFailed(requestToCheck, statusCode, Resources.ERROR_UPDATE_IO_IN_STOP_NOT_ENABLED, ref variables);
                return variables;
            }
            // Parsing failures go to the match-failed handler and wrong status or flag values go
            // to the status-failed handler; both use the same not-enabled text.
            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Value.Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase))
            {
                HandleShellCmdResultStatusFailed(requestToCheck, statusCode, Resources.ERROR_UPDATE_IO_IN_STOP_NOT_ENABLED, ref variables);
                return variables;
            }

            //2.2 Check IsChecked
            if (!match.Groups[IS_CHECKED_GROUP].Success)
            {
                HandleShellCmdResultMatchFailed(requestToCheck, statusCode, Resources.ERROR_UPDATE_IO_IN_STOP_NOT_ENABLED, ref variables);
                return variables;
            }
            // Only "1" counts as enabled. "0", or any other digits such as "10", is reported as
            // not enabled.
            if (!match.Groups[IS_CHECKED_GROUP].Value.Equals(CHECKED_CODE, StringComparison.InvariantCultureIgnoreCase))
            {
                HandleShellCmdResultStatusFailed(requestToCheck, statusCode, Resources.ERROR_UPDATE_IO_IN_STOP_NOT_ENABLED, ref variables);
                return variables;
            }
            return variables;
        }
    }
}
