/*
 * Runs the offline checks before a restore from SD card. The result starts with a StepVariable
 * tagging the action as RESTORE_FROM_SD_CARD and is followed only by the base class checks, with
 * no per-device path or file checks. Progress is then set to full.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class RestoreFromSDCardOfflineCheckStep : OfflineCheckStepBase
    {
        #region 构造函数

        public RestoreFromSDCardOfflineCheckStep(IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback,
                                                 State toState, State finalState)
            : base(targetDevices, progressCallback, toState, finalState)
        {
        }

        #endregion

        #region 父类方法重写 Check

        protected override List<IVariable> Check(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback)
        {
            List<IVariable> msgList = new List<IVariable>
            {
                new StepVariable {ActionType = ActionType.RESTORE_FROM_SD_CARD}
            };
            // No online device is handed to the base checks, and their messages are appended after
            // the action tag so the tag stays first in the list.
            msgList.AddRange(base.Check(null, sCmdExecutor, targetDevices, progressCallback));

            if (progressCallback != null)
            {
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems);
                Application.DoEvents();
            }

            return msgList;
        }

        #endregion
    }
}
