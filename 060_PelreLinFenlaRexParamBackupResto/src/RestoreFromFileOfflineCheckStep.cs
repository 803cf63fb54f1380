/*
 * Runs the offline checks before restoring parameters from files and returns the messages found.
 * The list starts with a StepVariable tagging the action as RESTORE_FROM_FILE, followed by the
 * base class checks and then per-device results. Each checked device has its file path validated.
 * For EtherCAT devices whose path passed, the .par file's EtherCAT vendor and product code must be
 * readable and match the device. Progress is reported for each checked device and set to full at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class RestoreFromFileOfflineCheckStep : OfflineCheckStepBase
    {
        private readonly string EtherCATSection = "EtherCAT";
        private readonly string VendorIdKey = "Vendor";
        private readonly string ProductCodeKey = "ProductCode";

        private readonly IPathValidator _pathValidator = new PathValidator();

        #region 构造函数

        public RestoreFromFileOfflineCheckStep(IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback,
                                               State toState, State finalState)
            : base(targetDevices, progressCallback, toState, finalState)
        {
        }

        #endregion

        #region 父类方法重写 Check

        protected override List<IVariable> Check(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback)
        {
            List<IVariable> msgList = new List<IVariable>();
            msgList.Add(new StepVariable {ActionType = ActionType.RESTORE_FROM_FILE});
            msgList.AddRange(base.Check(null, sCmdExecutor, targetDevices, progressCallback));

            var count = targetDevices.Count();
            for (int index = 0; index < count; index++)
            {
                // Cancellation is tested before each device; on cancel the messages gathered so
                // far are returned with a cancel message appended.
                if (CheckUserCancel(progressCallback))
                {
                    AppendUserCancelMessage(ActionType.RESTORE_FROM_FILE, ref msgList);
                    return msgList;
                }

                if (targetDevices[index].IsChecked)
                {
                    string deviceName = Utility.GetDeviceName(targetDevices[index]);
                    IList<IMessage> validateResult = _pathValidator.Validate(targetDevices[index].Path, targetDevices[index].InstanceId, deviceName);
                    msgList.AddRange(validateResult.Select(message => message as IVariable));
                    // Any message from path validation, whatever its severity, skips the .par
                    // comparison for that device.
                    if (!validateResult.Any() && targetDevices[index] is IECATTargetDevice catTargetDevice)
                    {
                        // .par文件存在
                        if(!ParseEtherCATInfo(catTargetDevice.Path, out string parVendorId, out string parProductCode))
                        {
                            var msg = string.Format(Resources.INVALID_PAR_FILE, FileHelper.GetFileName(catTargetDevice.Path));
                            Message message = new Message(targetDevices[index].InstanceId, Severity.Error, msg, deviceName);
                            msgList.Add(message);
                        }
                        // VendorId、ProductCode与设备不匹配
                        else if (!parVendorId.Equals(catTargetDevice.VendorId, StringComparison.OrdinalIgnoreCase) ||
                            !parProductCode.Equals(catTargetDevice.ProductCode, StringComparison.OrdinalIgnoreCase))
                        {
                            var msg = string.Format(Resources.NOT_MATCH_PAR_FILE, parVendorId, parProductCode, catTargetDevice.Address, catTargetDevice.VendorId, catTargetDevice.ProductCode);
                            Message message = new Message(targetDevices[index].InstanceId, Severity.Error, msg, deviceName);
                            msgList.Add(message);
                        }
                    }

                    if (progressCallback != null)
                    {
                        // Progress scales the device index with integer division; with 4 devices
                        // and a total of 100, the device at index 2 reports 100 * 2 / 4 = 50.
                        // Unchecked devices report nothing.
                        progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems * index / count);
                        Application.DoEvents();
                    }
                }
            }

            // With no devices the loop body never runs, so nothing divides by the zero count and
            // progress goes straight to full.
            if (progressCallback != null)
            {
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems);
                Application.DoEvents();
            }
            return msgList;
        }

        #endregion

        #region private methods
        private bool ParseEtherCATInfo(string path, out string vendorId, out string productCode)
        {
            // Leading zeros are stripped from the file's vendor value before the case-insensitive
            // comparison with the device, so a file Vendor of 00AB matches a device VendorId of
            // ab; a value made only of zeros trims to empty, and the file is then reported as
            // invalid, as when either key is missing.
            vendorId = Utility.ReadDotParFile(path, EtherCATSection, VendorIdKey).TrimStart('0');
            productCode = Utility.ReadDotParFile(path, EtherCATSection, ProductCodeKey);
            return !string.IsNullOrEmpty(vendorId) && !string.IsNullOrEmpty(productCode);
        }
        #endregion
    }
}
