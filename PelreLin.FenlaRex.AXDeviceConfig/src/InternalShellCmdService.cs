// Written for this build: 034's PLC shell command service of one controller (not shipped; only the members its callers
// use): runs shell commands on the controller's online device through the family's PLC shell executor, reads the
// firmware version, and reads and writes the retain size mode (the project keeps it in the controller's parameter 55006).
using System;
using System.Globalization;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class InternalShellCmdService
    {
        /// <summary>The status of a command that ran and answered.</summary>
        internal const int RESULT_OK = 1;

        /// <summary>The status of a command that could not run (no device, not connected, no answer).</summary>
        internal const int RESULT_FAILED = 0;

        /// <summary>The controller parameter that holds the project's retain size mode.</summary>
        internal const long RETAIN_SIZE_PARAM_ID = 55006;

        internal const string CMD_GET_FW_VERSION = "PlcCmdGetFwVersion";
        internal const string CMD_GET_RETAIN_SIZE_MODE = "PlcCmdGetRetainSizeMode";
        internal const string CMD_SET_RETAIN_SIZE_MODE = "PlcCmdSetRetainSizeMode {0}";

        private IDeviceObject _device;
        private IDeviceEditorFrame _deviceEditorFrame;

        public InternalShellCmdService(IDeviceObject device)
        {
            _device = device;
        }

        /// <summary>The device editor the service belongs to: its device is the one the commands go to.</summary>
        public void SetDeviceEditorFrame(IDeviceEditorFrame deviceEditorFrame)
        {
            _deviceEditorFrame = deviceEditorFrame;
            var device = deviceEditorFrame?.GetDeviceObject(false);
            if (device != null)
            {
                _device = device;
            }
        }

        /// <summary>Runs the command on the controller; RESULT_OK with its reply, else the executor's error code (RESULT_FAILED without a device).</summary>
        public int ExecuteShellSynchronous(string command, out string result)
        {
            result = string.Empty;
            var onlineDevice = _device?.MetaObject == null ? null : APEnvironment.OnlineMgr.GetOnlineDevice(_device.MetaObject.ObjectGuid) as IOnlineDevice16;
            if (onlineDevice == null || APEnvironment.PlcShellCmdExecutorWrapper == null)
            {
                return RESULT_FAILED;
            }

            IPlcShellCmdExecutor executor = APEnvironment.PlcShellCmdExecutorWrapper.CreateExecutor();
            ErrorCode error = executor.Connect(onlineDevice);
            if (error != ErrorCode.Unknown)
            {
                return (int)error;
            }
            try
            {
                error = executor.Execute(command, out result);
                return error == ErrorCode.Unknown ? RESULT_OK : (int)error;
            }
            finally
            {
                executor.Disconnect();
            }
        }

        /// <summary>The controller's firmware version; 0.0 when it can't be read.</summary>
        public bool GetFWVersion(out Version version)
        {
            version = new Version(0, 0);
            if (ExecuteShellSynchronous(CMD_GET_FW_VERSION, out string result) != RESULT_OK)
            {
                return false;
            }
            if (!Version.TryParse((result ?? string.Empty).Trim(), out version))
            {
                version = new Version(0, 0);
                return false;
            }
            return true;
        }

        /// <summary>The retain size mode the controller reports; null when it can't be read.</summary>
        public RetainSizeMode? ReadRetainSizeModeFromController()
        {
            if (ExecuteShellSynchronous(CMD_GET_RETAIN_SIZE_MODE, out string result) != RESULT_OK)
            {
                return null;
            }
            if (int.TryParse((result ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int mode)
                && Enum.IsDefined(typeof(RetainSizeMode), mode))
            {
                return (RetainSizeMode)mode;
            }
            return null;
        }

        /// <summary>The retain size mode the project sets for the controller (parameter 55006); -1 when the controller has none.</summary>
        public int ReadRetainSizeValueFromProject(IDeviceObject device)
        {
            var parameter = device?.DeviceParameterSet?.GetParameter(RETAIN_SIZE_PARAM_ID);
            if (parameter == null)
            {
                return -1;
            }
            if (bool.TryParse(parameter.Value, out bool extended))
            {
                return extended ? (int)RetainSizeMode.ExtendedMode : (int)RetainSizeMode.DefaultMode;
            }
            return int.TryParse(parameter.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : -1;
        }

        /// <summary>Writes the project's retain size mode to the controller; with bShowResult the outcome is shown.</summary>
        public bool WriteRetainSizeModeToController(bool bShowResult)
        {
            int mode = ReadRetainSizeValueFromProject(_device);
            bool ok = mode >= 0
                && ExecuteShellSynchronous(string.Format(CultureInfo.InvariantCulture, CMD_SET_RETAIN_SIZE_MODE, mode), out _) == RESULT_OK;
            if (bShowResult && !ok)
            {
                APEnvironment.Engine.MessageService.Error(Resource.RETAIN_SIZE_MODE_ERROR_WRITE_FAILED);
            }
            return ok;
        }

        /// <summary>The page is left: nothing stays connected (each command connects and disconnects on its own).</summary>
        public void OnLeave(object sender, EventArgs e)
        {
        }
    }
}
