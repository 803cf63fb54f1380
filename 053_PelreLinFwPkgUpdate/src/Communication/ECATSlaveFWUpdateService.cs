/*
 * Specializes the firmware update service for a module addressed by ECATSlaveAddress. It reports
 * firmware type 2 and always overwrites files on transfer. It finds the online device from the
 * root controller of the selected project node, not from the gateway. ModuleFirmwareUpdate and
 * CheckFirmwareVersion both need the access code that the base class's GetAccessCode stores. Both
 * also run through the base ExecutePlcShellCmd, so the device must be connected first.
 */
using System;
using log4net;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FwPkg.Update.Contract;
using PelreLin.FwPkg.Update.PlcShellCommand;
using System.Linq;
using IDeviceIdentification = PELTELOR.ElreVia.Core.Device.IDeviceIdentification;

namespace PelreLin.FwPkg.Update.Communication
{
    /// <summary>
    /// 此類別實作Firmware 更新功能。
    /// </summary>
    public class ECATSlaveFWUpdateService : FirmwareUpdateService, IModuleFirmwareUpdateService
    {
        /// <summary>
        /// 目前固件檔整組複製到控制器時是否強制覆蓋，如果false，則可以用來偵測
        /// 之前是否已複製過相同檔案到控制器(例如: 上次非正常關閉此功能)。
        /// </summary>
        protected override bool OverwriteIfExist
        {
            // Fixed to true, so TransferFirmware ignores the package's own setting and replaces
            // files already on the controller.
            get { return true; }
        }

        #region members variable
        private readonly int DENOMINATOR_TWO = 2;
        #endregion

        private string ECATSlaveAddress { get; }

        public ECATSlaveFWUpdateService(IOnlineManager14 onlineMgr, IFileDownloadService fileDownloadService, IProgressCallback2 progressCallback, string address) : base(onlineMgr, fileDownloadService, progressCallback)
        {
            ECATSlaveAddress = address;
        }

        protected override int FwType
        {
            get
            {
                // The base default is 1; this value is passed to the start, finish and progress
                // commands.
                return this.DENOMINATOR_TWO;
            }
        }

        #region IFirmwareUpdateService

        /// <inheritdoc/>
        public override void Initialize(IPackage package, string  stGateway, IDeviceAddress deviceAddress, IDeviceIdentification deviceIdentification)
        {
            _package = package;
            _stGateway = stGateway;
            _deviceAddress = deviceAddress;
            _deviceIdentification = deviceIdentification;
            try
            {
                // Unlike the base Initialize, the gateway, address and identification are stored
                // but not used to find the device; the GUID comes from the selected node's root
                // controller. If any of these calls throws, the error is logged and _onlineDevice
                // keeps its previous value.
                var objectGuid = APEnvironment.PSHelper.GetSelectedNode().ObjectGuid;
                var projectHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();
                var deviceObjectGuid = APEnvironment.PSHelper.GetRootControllerGuid(objectGuid, projectHandle);
                _onlineDevice = _onlineMgr.GetOnlineDevice(deviceObjectGuid) as IOnlineDevice22;
            }
            catch (System.Exception e)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Failed to initialize OnlineDevice: {0}", e.Message);
            }
        }

        public StatusCode ModuleFirmwareUpdate()
        {
            if (_package.GetContentList() == null || !_package.GetContentList().Any())
            {
                return StatusCode.ModuleFWPkgMissing;
            }
            var contents = _package.GetContentList().ToList();
            // Takes the first content entry's destination and removes the package destination and
            // every slash: with package "/fw" and entry "/fw/mod1/" this yields "mod1".
            var fwDestination = contents[0].Destination.Replace(_package.Destination, "").Replace("/", "");

            var setFwCmd = new SetFwParametersCmd(_accessCode, ECATSlaveAddress, fwDestination, 1, 2);
            // The command is built first but only sent when an access code exists; otherwise
            // InvalidAccessCode is returned.
            if (!string.IsNullOrEmpty(this._accessCode))
            {
                return ExecutePlcShellCmd(setFwCmd);
            }

            return StatusCode.InvalidAccessCode;
        }

        /// <inheritdoc/>
        public StatusCode CheckFirmwareVersion()
        {
            if (string.IsNullOrEmpty(_accessCode))
            {
                return StatusCode.InvalidAccessCode;
            }

            var getControllerCmd = new GetControllerVersionCmd(_accessCode);
            var status = ExecutePlcShellCmd(getControllerCmd);
            if (!status.Equals(StatusCode.Success))
            {
                return status;
            }

            string cvStr = getControllerCmd.ControllerVersion;
            // A successful reply with blank version text is treated as unsupported.
            if (string.IsNullOrWhiteSpace(cvStr))
            {
                return StatusCode.UnSupportModuleFWUpdate;
            }
            //檢查device類型，不是DIALogic類型是不會支援模組更新
            var rootCon = APEnvironment.PSHelper.GetRootController(APEnvironment.PSHelper.GetSelectedNode().ObjectGuid, APEnvironment.PSHelper.GetCurrentProjectHandle());
            var devObj = rootCon as IDeviceObject5;
            IDeviceIdentification idd = devObj.DeviceIdentificationNoSimulation;
            // Module update is allowed only when ConfigData matches the root controller's type and
            // id with the reported controller version; the status is then Success.
            if (!ConfigData.Instance.IsModuleUpdateMatchedDevice(idd.Type, idd.Id, cvStr))
            {
                return StatusCode.UnSupportModuleFWUpdate;
            }
            return status;
        }
        #endregion
    }
}
