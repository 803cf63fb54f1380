/*
 * Checks whether the controller's online EtherCAT configuration meets the project's conditions,
 * and stores the controller's online devices on the shared StepVariable. Initialize sets Check as
 * the entry action and then calls base.Initialize. Check reports progress from zero up to
 * ProgressTotalItems. It runs the check with the access code from GetAccessCode and returns its
 * messages, adding a cancel message when the user cancelled.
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
    internal class EtherCATMasterConditionCheckStep : Step
    {
        #region Field

        private readonly OnlineTopologyShellCmd _onlineTopologyShellCmd = new OnlineTopologyShellCmd();

        #endregion

        #region Constructor

        public EtherCATMasterConditionCheckStep(IPlcShellCmdExecutor sCmdExecutor,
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
            DisplayName = Resources.ECAT_CONDITION_CHECK_STEP_NAME;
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
                // Opens this step's progress task at zero. DoEvents processes pending window
                // messages so the progress display can repaint while this thread keeps working.
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, 0);
                Application.DoEvents();
            }

            try
            {
                string accessCode = GetAccessCode();

                // 檢查目前專案配置與 Controller 線上配置條件
                IList<EtherCATOnlineDevice> onlineDevices;
                // The device list comes back through the out parameter but is stored only when no
                // error, fatal error or warning is returned.
                List<IVariable> variables = _onlineTopologyShellCmd.CheckEtherCATCondition(sCmdExecutor, accessCode, out onlineDevices);

                if (variables.Any(variable => variable is IMessage { Severity: Severity.Error or Severity.FatalError or Severity.Warning }))
                {
                    return variables;
                }

                // Without a StepVariable the devices are not stored, and the cancel message falls
                // back to BACKUP_TO_FILE.
                StepVariable stepVariable = GetStepVariable();
                // 儲存 Controller 線上配置與專案配置差異 to StepMeta
                if (stepVariable != null)
                {
                    stepVariable.EtherCATOnlineDevices = onlineDevices;
                }

                if (CheckUserCancel(progressCallback))
                {
                    ActionType actionType = stepVariable != null ? stepVariable.ActionType : ActionType.BACKUP_TO_FILE;
                    AppendUserCancelMessage(actionType, ref variables);
                }

                return variables;
            }
            finally
            {
                // Runs on every exit, including the early return and exceptions, so a given
                // callback always ends at ProgressTotalItems.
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
