/*
 * Turns off the servos of the checked EtherCAT target devices through PLC shell commands, then
 * confirms the result by polling the drives' status. Check is the entry action. It sends one
 * servo-off command per device and stops early on any message at Warning level or below. It then
 * reads the online EtherCAT device list from the step variable and polls a combined status string
 * until no target reports a problem or the retry limit runs out. Each shell reply is parsed with
 * the regular expressions held in the constants, and every outcome is returned as a list of
 * message variables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineExtension;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PelreLin.FenlaRex.ControlLib.Utility;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class SlaveDeviceServoOffStep : Step
    {
        /// <summary>
        /// Format arguments are the access code and then the device address.
        /// </summary>
        private const string SET_ECAT_SLAVE_SERVO_OFF = "SetECATSlaveServoOff {0} {1}";
        /// <summary>
        /// A reply starts with a numeric status code, optionally followed by a colon and the
        /// numeric servo-off result code that is parsed into SetServoOffResult.
        /// </summary>
        private const string SET_ECAT_SLAVE_SERVO_OFF_PATTERN = @"^(?<statusCode>\d+)((\\r\\n)|:(?<servoOffResult>\d{1,})(\\r\\n)*)*";
        private const string SET_SERVO_OFF_RESULT_GROUP = "servoOffResult";

        private const string GET_ECAT_SLAVE_SERVO_OFF_STATUS = "GetAllDrivesServoOffStatus {0}";
        /// <summary>
        /// After the status code and colon comes a digit string with one character per drive,
        /// indexed by each online device's No.
        /// </summary>
        private const string GET_ECAT_SLAVE_SERVO_OFF_STATUS_PATTERN = @"^(?<statusCode>\d+)(:(?<servoOffStatus>\d*)(\r\n))*";
        private const string ECAT_SLAVE_SERVO_OFF_STATUS_GROUP = "servoOffStatus";

        /// <summary>
        /// Only attempts that parse but still report a problem wait 100 ms before the next try;
        /// command or parse failures retry at once.
        /// </summary>
        private const int MAX_GET_STATUS_COUNT = 30;
        /// <summary>
        /// Status characters read from the servo-off status string; any other character counts as
        /// servo off.
        /// </summary>
        private const char SERVO_ON_CODE = '1';
        private const char WRONG_CONFIG_CODE = '2';


        public SlaveDeviceServoOffStep(
            IPlcShellCmdExecutor sCmdExecutor, 
            IList<ITargetDevice> targetDevices,
            IProgressCallback2 progressCallback,
            State toState,
            State finalState) : base(sCmdExecutor, targetDevices, progressCallback, toState, finalState)
        {
            Initialize();
        }

        protected override void Initialize()
        {
            DisplayName = Resources.SERVO_OFF_STEP_NAME;
            // Check is the action run on entry; no online device is passed because Check does not
            // use it.
            Entry = new BRStepEntryActivity(this, null, _sCmdExecutor, _targetDevices, _progressCallback) { Action = Check };

            base.Initialize();
        }

        protected virtual List<IVariable> Check(
            IOnlineDevice22 onlineDevice,
            IPlcShellCmdExecutor sCmdExecutor,
            IList<ITargetDevice> targetDevices,
            IProgressCallback2 progressCallback)
        {
            if (progressCallback != null)
            {
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS, 0);
                // Pumps the Windows message queue so the progress display repaints before the
                // shell commands block.
                Application.DoEvents();
            }

            try
            {
                string accessCode = GetAccessCode();

                var variables = SetSlavesServoOff(sCmdExecutor, accessCode, targetDevices);
                // Any message with severity at or below Warning counts as failure, and the status
                // polling is skipped.
                if (variables.Any(variable => (variable is IMessage) && ((IMessage)variable).Severity <= Severity.Warning))
                {
                    return variables;
                }

                StepVariable stepVariable = GetStepVariable();
                // The online device list is needed to map each target's address to its position in
                // the status string.
                if (stepVariable == null || stepVariable.EtherCATOnlineDevices == null || !stepVariable.EtherCATOnlineDevices.Any())
                {
                    AppendMessage(Resources.ERROR_NO_ONLINE_DEVICE, Severity.Error, ref variables);
                    return variables;
                }

                variables = GetSlavesServoOffStatus(sCmdExecutor, accessCode, stepVariable.EtherCATOnlineDevices, targetDevices);
                // Cancellation is only checked after polling ends, and the cancel message is added
                // to the polling results.
                if (CheckUserCancel(progressCallback))
                {
                    ActionType action = stepVariable.ActionType;
                    AppendUserCancelMessage(action, ref variables);
                }
                return variables;
            }
            finally
            {
                // Runs on every exit, including exceptions, so the progress bar always ends full.
                if (progressCallback != null)
                {
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS, ProgressTotalItems);
                    Application.DoEvents();
                }
            }
        }

        protected List<IVariable> SetSlavesServoOff(IPlcShellCmdExecutor sCmdExecutor, string accessCode, IList<ITargetDevice> targetDevices)
        {
            List<IVariable> variables = new List<IVariable>();

            foreach (var device in targetDevices)
            {
                // Only checked EtherCAT targets get a command; every other device is ignored.
                if (device.IsChecked && device is ECATTargetDevice)
                {
                    string result;
                    string cmd = string.Format(SET_ECAT_SLAVE_SERVO_OFF, accessCode, device.Address);
                    string cmdRet = sCmdExecutor.Execute(cmd, out result);
                    // A non-empty return from Execute is an executor error; it is recorded and the
                    // loop moves to the next device.
                    if (!string.IsNullOrEmpty(cmdRet))
                    {
                        AppendMessage(cmdRet, Severity.Error, ref variables);
                        continue;
                    }

                    string name = Utility.GetDeviceName(device);

                    Regex reg = new Regex(SET_ECAT_SLAVE_SERVO_OFF_PATTERN);
                    var regMatch = reg.Match(result);
                    if (!regMatch.Success || regMatch.Groups.Count < 1)
                    {
                        cmdRet = string.Format(Resources.ERROR_ECAT_SLAVE_SERVO_OFF_FAILED, device.Address);
                        HandleShellCmdResultMatchFailed(cmd, result, device.InstanceId, cmdRet, name, ref variables);
                        continue;
                    }

                    // The status group name comes from the executor, so the pattern's group name
                    // must match it for this lookup to succeed.
                    if (!regMatch.Groups[sCmdExecutor.StatusCodeGroup].Success)
                    {
                        cmdRet = string.Format(Resources.ERROR_ECAT_SLAVE_SERVO_OFF_FAILED, device.Address);
                        HandleShellCmdResultMatchFailed(cmd, result, device.InstanceId, cmdRet, name, ref variables);
                        continue;
                    }

                    if (!regMatch.Groups[sCmdExecutor.StatusCodeGroup].Value.Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase))
                    {
                        cmdRet = string.Format(Resources.ERROR_ECAT_SLAVE_SERVO_OFF_FAILED, device.Address);
                        HandleShellCmdResultStatusFailed(cmd, result, device.InstanceId, cmdRet, name, ref variables);
                        continue;
                    }

                    if (!regMatch.Groups[SET_SERVO_OFF_RESULT_GROUP].Success)
                    {
                        cmdRet = string.Format(Resources.ERROR_ECAT_SLAVE_SERVO_OFF_FAILED, device.Address);
                        HandleShellCmdResultMatchFailed(cmd, result, device.InstanceId, cmdRet, name, ref variables);
                        continue;
                    }

                    string servoOffResultStr = regMatch.Groups[SET_SERVO_OFF_RESULT_GROUP].Value;
                    // Enum.Parse accepts any numeric string even when no member has that value, so
                    // IsDefined is needed to reject such codes.
                    SetServoOffResult servoOffResult = (SetServoOffResult)Enum.Parse(typeof(SetServoOffResult), servoOffResultStr);
                    if (!Enum.IsDefined(typeof(SetServoOffResult), servoOffResult))
                    {
                        cmdRet = string.Format(Resources.ERROR_ECAT_SLAVE_SERVO_OFF_FAILED, device.Address);
                        HandleShellCmdResultStatusFailed(cmd, result, device.InstanceId, cmdRet, name, ref variables);
                        continue;
                    }

                    switch (servoOffResult)
                    {
                        case SetServoOffResult.Success:
                            break;
                        // Master-level failures are not tied to one device, so the overload
                        // without instance id and device name is used.
                        case SetServoOffResult.EtherCATMasterMissing:
                        case SetServoOffResult.EtherCATMasterInactive:
                            cmdRet = servoOffResult.GetEnumDescription();
                            HandleShellCmdResultStatusFailed(cmd, result, cmdRet, ref variables);
                            break;
                        default:
                            // Other result descriptions contain a placeholder that is filled with
                            // the device address.
                            cmdRet = string.Format(servoOffResult.GetEnumDescription(), device.Address);
                            HandleShellCmdResultStatusFailed(cmd, result, device.InstanceId, cmdRet, name, ref variables);
                            break;
                    }
                }
            }

            return variables;
        }

        protected List<IVariable> GetSlavesServoOffStatus(
            IPlcShellCmdExecutor sCmdExecutor,
            string accessCode,
            IList<EtherCATOnlineDevice> onlineDevices,
            IList<ITargetDevice> targetDevices)
        {
            List<IVariable> variables = new List<IVariable>();
            // One command reports all drives at once, so only the access code is formatted in.
            string cmd = string.Format(GET_ECAT_SLAVE_SERVO_OFF_STATUS, accessCode);
            int getCount = 0;
            string result = string.Empty;
            while (getCount < MAX_GET_STATUS_COUNT)
            {
                ++getCount;
                // Cleared on every attempt, so only the last attempt's messages are returned, even
                // after all 30 attempts fail.
                variables.Clear();
                string cmdRet = sCmdExecutor.Execute(cmd, out result);
                if (!string.IsNullOrEmpty(cmdRet))
                {
                    AppendMessage(cmdRet, Severity.Error, ref variables);
                    continue;
                }

                Regex reg = new Regex(GET_ECAT_SLAVE_SERVO_OFF_STATUS_PATTERN);
                var regMatch = reg.Match(result);
                if (!regMatch.Success || regMatch.Groups.Count < 1)
                {
                    HandleShellCmdResultMatchFailed(cmd, result, Resources.ERROR_GET_SERVO_OFF_STATUS_FAILED, ref variables);
                    continue;
                }

                if (!regMatch.Groups[sCmdExecutor.StatusCodeGroup].Success)
                {
                    HandleShellCmdResultMatchFailed(cmd, result, Resources.ERROR_GET_SERVO_OFF_STATUS_FAILED, ref variables);
                    continue;
                }

                if (!regMatch.Groups[sCmdExecutor.StatusCodeGroup].Value.Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase))
                {
                    HandleShellCmdResultStatusFailed(cmd, result, Resources.ERROR_GET_SERVO_OFF_STATUS_FAILED, ref variables);
                    continue;
                }

                if (!regMatch.Groups[ECAT_SLAVE_SERVO_OFF_STATUS_GROUP].Success)
                {
                    HandleShellCmdResultMatchFailed(cmd, result, Resources.ERROR_GET_SERVO_OFF_STATUS_FAILED, ref variables);
                    continue;
                }

                string servoOffStatus = regMatch.Groups[ECAT_SLAVE_SERVO_OFF_STATUS_GROUP].Value;

                variables = CheckSlaveServoOffStatus(servoOffStatus, onlineDevices, targetDevices);
                // Success means no message at or below Warning; the loop stops and returns the
                // list at once.
                if (!variables.Any(variable => (variable is IMessage) && ((IMessage)variable).Severity <= Severity.Warning))
                {
                    break;
                }

                Thread.Sleep(100);
            }

            return variables;
        }

        private List<IVariable> CheckSlaveServoOffStatus(
            string servoOffStatus,
            IList<EtherCATOnlineDevice> onlineDevices,
            IList<ITargetDevice> targetDevices)
        {
            List<IVariable> variables = new List<IVariable>();
            foreach (var device in targetDevices)
            {
                if (device.IsChecked && device is ECATTargetDevice)
                {
                    // Target addresses are parsed as decimal, and online addresses as hexadecimal.
                    // For example, target "16" matches online "10", because 0x10 is 16.
                    int deviceAddress = int.Parse(device.Address);
                    string name = Utility.GetDeviceName(device);

                    bool isOnLine = false;
                    foreach (var onlineDevice in onlineDevices)
                    {
                        int onlineDeviceAddress = Convert.ToInt32(onlineDevice.Address, 16);
                        if (deviceAddress == onlineDeviceAddress)
                        {
                            isOnLine = true;
                            // No is a 1-based position in the status string. For example, with No
                            // = 5 and a three-character string there is no entry, which counts as
                            // failure.
                            if (onlineDevice.No > servoOffStatus.Length)
                            {
                                string resultStr = string.Format(Resources.ERROR_ECAT_SLAVE_SERVO_OFF_FAILED, device.Address);
                                AppendMessage(device.InstanceId, resultStr, Severity.Error, name, ref variables);
                                break;
                            }

                            // For example, No = 3 with status "001" picks '1', the servo-on code,
                            // and adds an error.
                            char status = servoOffStatus[onlineDevice.No - 1];
                            if (SERVO_ON_CODE.Equals(status))
                            {
                                string resultStr = string.Format(Resources.ERROR_ECAT_SLAVE_SERVO_OFF_FAILED, device.Address);
                                AppendMessage(device.InstanceId, resultStr, Severity.Error, name, ref variables);
                                break;
                            }
                            else if (WRONG_CONFIG_CODE.Equals(status))
                            {
                                string resultStr = string.Format(Resources.ERROR_ECAT_SLAVE_SERVO_OFF_WRONG_CONFIG, device.Address);
                                AppendMessage(device.InstanceId, resultStr, Severity.Error, name, ref variables);
                                break;
                            }

                            // Only the first online device with a matching address is checked.
                            break;
                        }
                    }

                    // A target with no matching online device is reported as a failure.
                    if (!isOnLine)
                    {
                        string resultStr = string.Format(Resources.ERROR_ECAT_SLAVE_SERVO_OFF_FAILED, device.Address);
                        AppendMessage(device.InstanceId, resultStr, Severity.Error, name, ref variables);
                    }
                }
            }

            return variables;
        }
    }
}
