/*
 * Validates a backup-to-SD-card run before it starts. It records the action type, runs only the
 * shared EtherCAT device checks from the base class with no per-device path checks, and then fills
 * the progress bar.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using ParamBackupRestore.Properties;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// 备份到SDCard的离线校验
    /// </summary>
    internal class BackupToSDCardOfflineCheckStep : OfflineCheckStepBase
    {
        #region 构造方法

        /// <summary>
        /// 备份到SDCard的离线校验
        /// </summary>
        /// <param name="targetDevices">当前选中的EtherCAT可备份设备列表</param>
        /// <param name="progressCallback">显示进度的ProgressWindow</param>
        /// <param name="toState">上一个步骤</param>
        /// <param name="finalState">最后一个步骤</param>
        public BackupToSDCardOfflineCheckStep(IList<ITargetDevice> targetDevices,
                                              IProgressCallback2 progressCallback,
                                              State toState, State finalState)
            : base(targetDevices, progressCallback, toState, finalState)
        {
        }

        #endregion 构造方法

        #region 保护方法

        /// <summary>
        /// 执行校验
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="sCmdExecutor"></param>
        /// <param name="targetDevices"></param>
        /// <param name="progressCallback"></param>
        /// <returns></returns>
        protected override List<IVariable> Check(IOnlineDevice22 onlineDevice,
                                                 IPlcShellCmdExecutor sCmdExecutor,
                                                 IList<ITargetDevice> targetDevices,
                                                 IProgressCallback2 progressCallback)
        {
            // The StepVariable is placed first and marks this run as a backup to SD card; the base
            // class's findings are added after it.
            List<IVariable> variables = new List<IVariable> { new StepVariable { ActionType = ActionType.BACKUP_TO_SD_CARD } };
            variables.AddRange(base.Check(onlineDevice, sCmdExecutor, targetDevices, progressCallback));

            // The base Check only starts the task at zero, so this override is what moves the bar
            // to full.
            if (progressCallback != null)
            {
                //设置当前进度条百分比
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems);
                Application.DoEvents();
            }

            return variables;
        }

        #endregion 保护方法
    }
}
