using PelreLin.FwPkg.Update.Communication;

namespace PelreLin.FwPkg.Update.State
{
    /// <summary>
    /// Values are explicit, so reordering members keeps their numbers; Unknown, 0, is the default.
    /// </summary>
    public enum DeviceState
    {
        Unknown = 0,
        Disconnected = 1,
        Connected = 2,
        Running = 3,
        Stopped = 4,
        AccessGranted = 5,
        FirmwareRuntimeVersion = 6,
        ReadyForTranfer = 7,
        ControllerVersion = 8,
        ModuleUpdate = 9,
        ModuleUpdated = 10,
        Transfer = 11,
        UpdateInProcess = 12,
        ReadyForReboot = 13,
        Error = 14,
        // Named by FirmwareUpdateVM (the master ready after a module update or a reboot); added for this build, next value.
        MasterReady = 15,
    }
}
