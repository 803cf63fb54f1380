/*
 * Checks the controller's DDF version through a shell command, using the access code from
 * GetAccessCode. Check is set as the entry action before base.Initialize runs. It reports progress
 * from zero to ProgressTotalItems and returns the version check's messages. If the user cancelled,
 * it adds a cancel message.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PelreLin.FenlaRex.CommonUtilities.StateMachine;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

#endregion

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class EtherCATMasterVersionCheckStep : Step
    {
        #region Field

        private readonly ControllerDDFVersionShellCmd _controllerDDFVersionShellCmd = new ControllerDDFVersionShellCmd();

        #endregion

        #region Constructor

        public EtherCATMasterVersionCheckStep(IPlcShellCmdExecutor sCmdExecutor,
                                              IList<ITargetDevice> targetDevices,
                                              IProgressCallback2 progressCallback,
                                              State toState,
                                              State finalState)
            : base(sCmdExecutor, targetDevices, progressCallback, toState, finalState)
        {
            Initialize();
        }

        #endregion

        #region Private Methods

        protected override void Initialize()
        {
            DisplayName = Resources.CTRL_DDF_VER_CHECK_STEP_NAME;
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
            // Starts the step's progress task at zero; DoEvents lets the progress display repaint.
            if (progressCallback != null)
            {
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, 0);
                Application.DoEvents();
            }

            try
            {
                string accessCode = GetAccessCode();

                // 檢查 PLC Controller DDF 版本
                List<IVariable> variables = _controllerDDFVersionShellCmd.CheckControllerDDFVersion(sCmdExecutor, accessCode);

                // There is no early return on errors here, so a cancel message can be added next
                // to version-check errors.
                if (CheckUserCancel(progressCallback))
                {
                    StepVariable stepVariable = GetStepVariable();
                    // Used when no StepVariable exists.
                    ActionType actionType = ActionType.BACKUP_TO_FILE;

                    if (stepVariable != null)
                        actionType = stepVariable.ActionType;

                    AppendUserCancelMessage(actionType, ref variables);
                }

                return variables;
            }
            finally
            {
                // The finally block moves the bar to ProgressTotalItems on every exit, including
                // exceptions, whenever a callback was given.
                if (progressCallback != null)
                {
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems);

                    Application.DoEvents();
                }
            }
        }

        #endregion
    }
}
