/*
 * Shared base for offline validation steps, which run without a connection to the controller. Its
 * entry activity is built with no command executor and calls the virtual Check with the stored
 * target devices. The base Check starts a progress task at zero and validates the checked EtherCAT
 * devices as a group. Derived steps call it inside their overrides, add their own checks, and set
 * the bar to full themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using ParamBackupRestore.Properties;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// 离线校验的基类(离线备份)
    /// </summary>
    internal class OfflineCheckStepBase : Step
    {
        #region 成员变量

        /// <summary>
        /// The validator receives all checked EtherCAT devices at once, so it can judge them
        /// together rather than one by one.
        /// </summary>
        private readonly IEtherCATDeviceValidator _etherCATDeviceValidator = new EtherCATDeviceValidator();

        #endregion 成员变量

        #region 构造方法

        /// <summary>
        /// 离线校验的基类(离线备份)
        /// </summary>
        /// <param name="targetDevices">当前选中的EtherCAT可备份设备列表</param>
        /// <param name="progressCallback">显示进度的ProgressWindow</param>
        /// <param name="toState">上一个步骤</param>
        /// <param name="finalState">最后一个步骤</param>
        public OfflineCheckStepBase(IList<ITargetDevice> targetDevices,
                                    IProgressCallback2 progressCallback,
                                    State toState, State finalState)
            : base(null, targetDevices, progressCallback, toState, finalState)
        {
            // Initialize runs in the constructor, so a derived override of Initialize or Check is
            // already in effect when Entry is built.
            Initialize();
        }

        #endregion 构造方法

        #region 公共方法

        protected override void Initialize()
        {
            DisplayName = Resources.OFFLINE_VALIDATION_STEP_NAME;
            // Action is bound to the virtual Check, so the entry activity calls the most derived
            // override, such as the backup-to-file or SD-card version.
            Entry = new BRStepEntryActivity(this
                                            , null
                                            , null
                                            , _targetDevices
                                            , _progressCallback)
            {
                Action = Check
            };
            // base.Initialize runs last, after DisplayName and Entry are set.
            base.Initialize();
        }

        #endregion 公共方法

        #region 保护方法

        /// <summary>
        /// 执行校验
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="sCmdExecutor"></param>
        /// <param name="targetDevices"></param>
        /// <param name="progressCallback"></param>
        /// <returns></returns>
        protected virtual List<IVariable> Check(IOnlineDevice22 onlineDevice,
                                                IPlcShellCmdExecutor sCmdExecutor,
                                                IList<ITargetDevice> targetDevices,
                                                IProgressCallback2 progressCallback)
        {
            // Starts a new progress task named after this step at zero; the callback is optional,
            // so all progress calls are guarded for null.
            if (progressCallback != null)
            {
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, 0);
                Application.DoEvents();
            }
            //返回结果集
            List<IVariable> variables = new List<IVariable>();

            // Devices that are not IECATTargetDevice, and unchecked ones, are dropped before
            // validation. An empty selection still goes to the validator.
            List<IECATTargetDevice> selectedItems = targetDevices.Select(device => device as IECATTargetDevice).Where(device => device != null && device.IsChecked).ToList();

            variables.AddRange(_etherCATDeviceValidator.Validate(selectedItems).Select(message =>message as IVariable));

            // Does not move the bar past zero; the derived overrides finish the progress.
            return variables;
        }

        #endregion 保护方法
    }
}
