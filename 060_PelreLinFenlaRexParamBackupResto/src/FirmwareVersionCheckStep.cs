/*
 * Connects the shell command executor to the device, obtains the controller's access code and
 * checks the firmware version. It stores the access code on the shared StepVariable. Check runs
 * these steps in that order. It stops at the first connection or access-code result that holds an
 * error, fatal error or warning. Progress goes from zero to half once the access code is known,
 * and to full in the finally block.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PelreLin.FenlaRex.CommonUtilities.StateMachine;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

#endregion

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class FirmwareVersionCheckStep : Step
    {
        #region Field

        /// <summary>
        /// Device given to the constructor; Connect uses this one, not the onlineDevice argument of
        /// Check.
        /// </summary>
        private readonly IOnlineDevice22 _onlineDevice;

        private readonly AccessCodeShellCmd _accessCodeShellCmd = new AccessCodeShellCmd();
        private readonly FirmwareVersionShellCmd _firmwareVersionShellCmd = new FirmwareVersionShellCmd();

        #endregion

        #region Constructor

        public FirmwareVersionCheckStep(IPlcShellCmdExecutor sCmdExecutor,
                                        IOnlineDevice22 onlineDevice,
                                        IList<ITargetDevice> targetDevices,
                                        IProgressCallback2 progressCallback,
                                        State toState,
                                        State finalState)
            : base(sCmdExecutor, targetDevices, progressCallback, toState, finalState)
        {
            _onlineDevice = onlineDevice;

            Initialize();
        }
        #endregion

        #region Private Methods

        protected override void Initialize()
        {
            DisplayName = Resources.FIRMWARE_VER_CHECK_STEP_NAME;
            Entry = new BRStepEntryActivity(this, null, _sCmdExecutor, _targetDevices, _progressCallback)
            {
                Action = new Func<IOnlineDevice22, IPlcShellCmdExecutor, IList<ITargetDevice>, IProgressCallback2, List<IVariable>>(Check)
            };

            base.Initialize();
        }

        protected virtual List<IVariable> Check(IOnlineDevice22 onlineDevice,
                                                IPlcShellCmdExecutor sCmdExecutor,
                                                IList<ITargetDevice> targetDevices,
                                                IProgressCallback2 progressCallback)
        {
            if (progressCallback != null)
            {
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, 0);
                Application.DoEvents();
            }

            try
            {
                // The connection is made before any shell command is sent, and a connection error
                // ends the check there.
                List<IVariable> variables = Connect();
                if (variables.Any(variable => variable is IMessage { Severity: Severity.Error or Severity.FatalError or Severity.Warning }))
                {
                    return variables;
                }

                string accessCode;
                // Replaces the connection list, which is empty at this point because Connect only
                // adds error messages.
                variables = _accessCodeShellCmd.GetAccessCode(sCmdExecutor, out accessCode);
                if (variables.Any(variable => variable is IMessage { Severity: Severity.Error or Severity.FatalError or Severity.Warning }))
                {
                    return variables;
                }

                //Check Firmware version
                if (progressCallback != null)
                {
                    // Integer division: with ProgressTotalItems 7, the bar moves to 3.
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems / 2);
                    Application.DoEvents();
                }

                // Store Access Code to StepMeta
                StepVariable stepVariable = GetStepVariable();
                if (stepVariable != null)
                {
                    // Stored before the firmware check runs, so the code is kept even if that
                    // check reports errors.
                    stepVariable.AccessCode = accessCode;
                }

                // Firmware messages are appended after any access-code messages without an early
                // return, so the cancel check still runs.
                variables.AddRange(_firmwareVersionShellCmd.CheckFirmwareVersion(sCmdExecutor, accessCode));

                if (CheckUserCancel(progressCallback))
                {
                    ActionType actionType = stepVariable != null ? stepVariable.ActionType : ActionType.BACKUP_TO_FILE;
                    AppendUserCancelMessage(actionType, ref variables);
                }

                return variables;
            }
            finally
            {
                if (progressCallback != null)
                {
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems);

                    Application.DoEvents();
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns an empty list on success, or one error message holding the executor's
        /// description.
        /// </summary>
        protected List<IVariable> Connect()
        {
            List<IVariable> variables = new List<IVariable>();

            string errDescription = _sCmdExecutor.Connect(_onlineDevice);
            if (!string.IsNullOrEmpty(errDescription))
            {
                AppendMessage(errDescription, Severity.Error, ref variables);
            }

            return variables;
        }

        #endregion
    }
}
