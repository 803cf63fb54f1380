/*
 * Declares the firmware update operations for a device, each returning a StatusCode. Initialize is
 * the only member that takes inputs: the package, the gateway and the device's address and
 * identity. The other calls take no arguments, and GetMode also returns the device's mode through
 * an out parameter.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FwPkg.Update.Contract;
using IDeviceIdentification = PELTELOR.ElreVia.Core.Device.IDeviceIdentification;

namespace PelreLin.FwPkg.Update.Communication
{
    /// <summary>
    /// Only Unknown has an explicit value, so the members count up from 0 in the order listed.
    /// Success, Aborted, FirmwareUpdateInProcess and ModuleFWPkgMissing have no counterpart in
    /// ErrorCode.
    /// </summary>
    public enum StatusCode
    {
        Unknown = 0,
        CommunicationError,
        InvalidComPath,
        NotConnected,
        AccessDenied,
        InvalidAccessCode,
        PlcIsStartMode,
        InvalidFWType,
        StartCmdNotIssued,
        FirmwareUpdateFailed,
        FirmwareUpdateInProcess,
        Success,
        Aborted,
        UnsupportedShellCmd,
        UnSupportedResonseCode,
        ModuleFWPkgMissing,
        UnSupportModuleFWUpdate,
        UnCompatibleVersion,
        SlaveDisconnected,
        MasterError,
        TopologyMismatched,
    }

    public enum DeviceMode
    {
        Unknown = 0,
        RunMode,
        StopMode
    }

    public interface IFirmwareUpdateService
    {
        IOnlineDevice22 OnlineDevice { get; }

        void Initialize(IPackage package, string stGateway, IDeviceAddress deviceAddress, IDeviceIdentification deviceIdentification);

        StatusCode Connect();

        StatusCode Disconnect();

        StatusCode StopProgram();

        StatusCode GetAccessCode();

        StatusCode ResetAccessCode();

        StatusCode StartFirmwareUpdate();

        StatusCode TransferFirmware();

        StatusCode FinishFirmwareUpdate();

        StatusCode InquireProgress();

        StatusCode WarmRestart();

        StatusCode GetMode(out DeviceMode mode);

        StatusCode CheckFWVersionCompatible();
    }

    /// <summary>
    /// Adds module-level update and firmware-version checks on top of the base service.
    /// </summary>
    public interface IModuleFirmwareUpdateService : IFirmwareUpdateService
    {
        StatusCode ModuleFirmwareUpdate();
        StatusCode CheckFirmwareVersion();
    }
}
