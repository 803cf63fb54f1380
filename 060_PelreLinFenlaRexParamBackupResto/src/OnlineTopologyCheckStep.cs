/*
 * Checks that each checked EtherCAT device in the project matches a device actually found online.
 * It reads the scanned online devices from the step variable and reports a single error if there
 * are none. Otherwise it compares every checked device with the online list by address, then
 * connector state, then vendor ID and product code. It reports an error for each device that is
 * missing or does not match. The progress task always ends at full, even on an early return or an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using ParamBackupRestore.Properties;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// 在线拓扑校验
    /// </summary>
    internal class OnlineTopologyCheckStep : Step
    {
        #region 构造方法

        /// <summary>
        /// 在线拓扑校验
        /// </summary>
        /// <param name="sCmdExecutor">ShellCmd执行器</param>
        /// <param name="targetDevices">当前选中的EtherCAT可备份设备列表</param>
        /// <param name="progressCallback">显示进度的ProgressWindow</param>
        /// <param name="toState">上一个步骤</param>
        /// <param name="finalState">最后一个步骤</param>
        public OnlineTopologyCheckStep(IPlcShellCmdExecutor sCmdExecutor,
                                       IList<ITargetDevice> targetDevices,
                                       IProgressCallback2 progressCallback,
                                       State toState, State finalState)
            : base(sCmdExecutor, targetDevices, progressCallback, toState, finalState)
        {
            // Initialize runs in the constructor, so Entry is ready as soon as the step exists.
            Initialize();
        }

        #endregion 构造方法

        #region 公共方法

        protected override void Initialize()
        {
            DisplayName = Resources.ONLINE_TOPOLOGY_CHECK_STEP_NAME;
            // This step gets both the command executor and the target devices, unlike the offline
            // steps, which pass no executor.
            Entry = new BRStepEntryActivity(this
                                            , null
                                            , _sCmdExecutor
                                            , _targetDevices
                                            , _progressCallback)
            {
                Action = Check
            };
            base.Initialize();
        }

        #endregion 公共方法

        #region 保护方法

        /// <summary>
        /// 执行在线校验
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
            if (progressCallback != null)
            {
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, 0);
                Application.DoEvents();
            }
            try
            {
                // The online device list comes from the step variable and is not scanned here.
                var stepVariable = GetStepVariable();
                //返回结果集
                List<IVariable> variables = new List<IVariable>();
                //如果没有从PLC获取到EtherCAT在线设备
                if (stepVariable == null || stepVariable.EtherCATOnlineDevices == null || !stepVariable.EtherCATOnlineDevices.Any())
                {
                    // A missing step variable, a missing list and an empty list all give the same
                    // single error, and no device is checked.
                    AppendMessage(Resources.ERROR_NO_ONLINE_DEVICE, Severity.Error, ref variables);
                    return variables;
                }
                return OnlineTopologyCheck(stepVariable.EtherCATOnlineDevices, targetDevices, progressCallback);
            }
            finally
            {
                // The finally block sets the bar to full on every exit path, including the early
                // return and any exception from the comparison.
                if (progressCallback != null)
                {
                    //设置当前进度条百分比
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems);
                    Application.DoEvents();
                }
            }
        }
        protected List<IVariable> OnlineTopologyCheck(IList<EtherCATOnlineDevice> onlineDevices, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback)
        {
            List<IVariable> variables = new List<IVariable>();
            var stepVariable = GetStepVariable();
            // BACKUP_TO_FILE is used only when there is no step variable. The action type only
            // selects the wording of the cancel message.
            ActionType actionType = ActionType.BACKUP_TO_FILE;
            if (stepVariable != null)
            {
                actionType = stepVariable.ActionType;
            }
            // count starts at 1 and is bumped before the division, so the first device reports
            // ProgressTotalItems / totalCount and the last device reports the full value.
            int count = 1;
            int totalCount = targetDevices.Count();
            foreach (var targetDevice in targetDevices)
            {
                // Progress and cancellation are both handled inside this null check, so without a
                // callback the loop cannot be cancelled.
                if (progressCallback != null)
                {
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, (ProgressTotalItems * count++) / totalCount);
                    Application.DoEvents();
                    // A cancel returns at once with the findings gathered so far and a cancel
                    // message.
                    if (CheckUserCancel(progressCallback))
                    {
                        AppendUserCancelMessage(actionType, ref variables);
                        return variables;
                    }
                }
                if (targetDevice.IsChecked)
                {
                    // Only ECATTargetDevice instances are compared; other checked device types are
                    // skipped without a message.
                    var ecatDevice = targetDevice as ECATTargetDevice;
                    if (ecatDevice == null)
                    {
                        continue;
                    }
                    bool isMatchId = false;
                    // The project address is parsed as a decimal and the online address as
                    // hexadecimal. For example, a project address "4097" matches an online address
                    // "1001", because 0x1001 is 4097.
                    int address = int.Parse(ecatDevice.Address);
                    foreach (EtherCATOnlineDevice onlineDevice in onlineDevices)
                    {
                        int buffer = Convert.ToInt32(onlineDevice.Address, 16);
                        if (address == buffer)
                        {
                            isMatchId = true;
                            //找到地址匹配的设备，校验设备状态
                            if (onlineDevice.ConnectorState != 1)
                            {
                                string errorMessage = string.Format(Resources.ERROR_ONLINE_DEVICE_STATE_INVALID, ecatDevice.Address);
                                string deviceName = Utility.GetDeviceName(ecatDevice);
                                AppendMessage(ecatDevice.InstanceId, errorMessage, Severity.Error, deviceName, ref variables);
                                break;
                            }
                            //校验厂商ID和产品代码
                            int targetDeviceVendorId = int.Parse(ecatDevice.VendorId, System.Globalization.NumberStyles.HexNumber);
                            int targetDeviceProductCode = int.Parse(ecatDevice.ProductCode, System.Globalization.NumberStyles.HexNumber);
                            int onlineDeviceVendorId = int.Parse(onlineDevice.VendorId, System.Globalization.NumberStyles.HexNumber);
                            int onlineDeviceProductCode = int.Parse(onlineDevice.ProductCode, System.Globalization.NumberStyles.HexNumber);
                            if (targetDeviceVendorId != onlineDeviceVendorId || targetDeviceProductCode != onlineDeviceProductCode)
                            {
                                string errorMessage = string.Format(Resources.ERROR_NOT_FOUND_MATCH_DEVICE, onlineDevice.VendorId, onlineDevice.ProductCode, ecatDevice.Address, ecatDevice.VendorId, ecatDevice.ProductCode);
                                string deviceName = Utility.GetDeviceName(ecatDevice);
                                AppendMessage(ecatDevice.InstanceId, errorMessage, Severity.Error, deviceName, ref variables);
                            }
                            // The search stops at the first address match whether or not the IDs
                            // agree, so later online devices with the same address are never
                            // examined.
                            break;
                        }
                    }
                    //如果没有扫描到设备
                    if (!isMatchId)
                    {
                        // Reached only when no online device had this address.
                        string errorMessage = string.Format(Resources.ERROR_NOT_FOUND_ADDRESS_DEVICE, ecatDevice.Address);
                        string deviceName = Utility.GetDeviceName(ecatDevice);
                        AppendMessage(ecatDevice.InstanceId, errorMessage, Severity.Error, deviceName, ref variables);
                    }
                }
            }
            return variables;
        }
        #endregion 保护方法
    }
}
