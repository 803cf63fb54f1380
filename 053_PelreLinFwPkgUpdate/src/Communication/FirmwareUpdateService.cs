/*
 * Drives a firmware update on a controller through an online device connection and a series of PLC
 * shell commands. Initialize stores the package and target and obtains the online device, and
 * Connect opens a shared connection. GetAccessCode stores the code that StartFirmwareUpdate,
 * FinishFirmwareUpdate, WarmRestart and CheckFWVersionCompatible require; ResetAccessCode and
 * Disconnect release it and set it back to null. Every command goes through ExecutePlcShellCmd,
 * which checks that the device is present and connected and then uses a lazily created executor.
 * TransferFirmware extracts the package to a temporary folder and copies it to the package
 * destination on the controller.
 */
using System;
using System.IO;
using System.Reflection;
using PelreLin.FwPkg.Update.Exception;
using log4net;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PelreLin.FwPkg.Update.Contract;
using PelreLin.FwPkg.Update.PlcShellCommand;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using IDeviceIdentification = PELTELOR.ElreVia.Core.Device.IDeviceIdentification;

namespace PelreLin.FwPkg.Update.Communication
{
    /// <summary>
    /// 此類別實作Firmware 更新功能。
    /// </summary>
    public class FirmwareUpdateService : IFirmwareUpdateService
    {
        #region members variable

        /// <summary>
        /// Cached keeper; the AccessCodeKeeper property replaces it when it is null or disposed.
        /// </summary>
        private IAccessCodeKeeper _accessCodeKeeper;
        /// <summary>
        /// Used as the controller version when the controller rejects the version query as an
        /// unsupported command.
        /// </summary>
        private const string FW_DEFAULT_VERSION = "1.0.0.0";

        /// <summary>
        /// Providing OnlineManager in order to retrieve the online device instance.
        /// The instance of OnlineManager is passed by FirmwareUpdateCommand.
        /// </summary>
        protected IOnlineManager14 _onlineMgr;

        /// <summary>
        /// Firmware tools file download service
        /// </summary>
        protected IFileDownloadService _fileDownloadService;

        /// <summary>
        /// Progress tracking call back object for showing update firmware progress
        /// </summary>
        protected IProgressCallback2 _progressCallback;

        /// <summary>
        /// Update package instance
        /// </summary>
        protected IPackage _package;

        /// <summary>
        /// The gateway name of the target device.
        /// It's a passed parameter from FirmwareUpdateCommand.
        /// </summary>
        protected string _stGateway;

        /// <summary>
        /// The device address.
        /// It's a passed parameter from FirmwareUpdateCommand.
        /// </summary>
        protected IDeviceAddress _deviceAddress;

        /// <summary>
        /// The device identification
        /// It's a passed parameter from FirmwareUpdateCommand.
        /// </summary>
        protected IDeviceIdentification _deviceIdentification;

        /// <summary>
        /// The instance of the target device.
        /// </summary>
        protected IOnlineDevice22 _onlineDevice;

        /// <summary>
        /// The AccessCode and is used for FW update and is returned from controller.
        /// </summary>
        protected string _accessCode;

        /// <summary>
        /// This is used for executing PLC shell command
        /// </summary>
        protected IPlcShellCmdExecutor _plcShellCmdExecutor;

        protected static readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor of FirmwareUpdateService
        /// <param name="onlineMgr"> The instance of OnlineMgr </param>
        /// <param name="fileDownloadService">The service that provide the download all firmware tool files to controller</param>
        /// <param name="progressCallback">The callback of updating firmware progress</param>
        /// </summary>
        public FirmwareUpdateService(IOnlineManager14 onlineMgr, IFileDownloadService fileDownloadService, IProgressCallback2 progressCallback)
        {
            _onlineMgr = onlineMgr;
            _fileDownloadService = fileDownloadService;
            _progressCallback = progressCallback;
        }

        /// <summary>
        /// The constructor of FirmwareUpdateService
        /// <param name="onlineMgr"> The instance of OnlineMgr </param>
        /// <param name="deviceObjectGuid"> the current online device </param>
        /// </summary>
        public FirmwareUpdateService(IOnlineManager14 onlineMgr, Guid deviceObjectGuid)
        {
            _onlineMgr = onlineMgr;
            // This constructor sets no package, download service or progress callback; the
            // executor then gets a null callback and skips all progress reporting.
            _onlineDevice = _onlineMgr.GetOnlineDevice(deviceObjectGuid) as IOnlineDevice22;
        }
        #endregion

        #region IFirmwareUpdateService

        /// <summary>
        /// Read by every command path; it stays null until a constructor or Initialize finds the
        /// device.
        /// </summary>
        public IOnlineDevice22 OnlineDevice => _onlineDevice;

        protected virtual int FwType
        {
            get
            {
                // Default firmware type sent with the start, finish and progress commands;
                // ECATSlaveFWUpdateService overrides it with 2.
                return 1;
            }
        }

        protected virtual bool OverwriteIfExist
        {
            get
            {
                // Reads the package, so it is only valid after Initialize has set _package.
                return this._package.OverwriteIfExist;
            }
        }

        /// <inheritdoc/>
        public virtual IOnlineDevice22 GetOnlineDevice(string stGateway,
                                                      IDeviceAddress deviceAddress,
                                                      IDeviceIdentification deviceIdentification)
        {
            // Returns null without contacting the online manager when any target value is missing
            // or empty; Connect then reports InvalidComPath.
            if (string.IsNullOrEmpty(stGateway) ||
                deviceAddress == null ||
                deviceIdentification == null)
            {
                return null;
            }

            if (_onlineMgr == null)
            {
                return null;
            }

            // Creates a new online device from the target; the cast yields null if the returned
            // object is not an IOnlineDevice22.
            return _onlineMgr.CreateOnlineDevice(stGateway, deviceAddress, deviceIdentification, true) as IOnlineDevice22;
        }

        /// <inheritdoc/>
        public virtual void Initialize(IPackage package, string stGateway,
                                IDeviceAddress deviceAddress,
                                IDeviceIdentification deviceIdentification)
        {
            _package = package;
            _stGateway = stGateway;
            _deviceAddress = deviceAddress;
            _deviceIdentification = deviceIdentification;

            try
            {
                // An exception here is logged and swallowed, leaving _onlineDevice as it was; a
                // null result simply replaces it.
                _onlineDevice = GetOnlineDevice(stGateway, deviceAddress, deviceIdentification);
            }
            catch (System.Exception e)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Failed to initialize OnlineDevice: {0}", e.Message);
            }
        }

        /// <inheritdoc/>
        public virtual StatusCode GetMode(out DeviceMode mode)
        {
            mode = DeviceMode.Unknown;
            DeviceMode innerMode = DeviceMode.Unknown;
            // The callback writes into a local, and mode is only copied out on Success, so callers
            // see Unknown on any failure.
            StatusCode status = ExecutePlcShellCmd(new GetProgStateCmd((DeviceMode curMode) =>
            {innerMode = curMode;}));
            if (status == StatusCode.Success)
            {
                mode = innerMode;
            }

            return status;
        }

        /// <inheritdoc/>
        public virtual StatusCode Connect()
        {
            // Starts as CommunicationError and is set to Success only after SharedConnect returns
            // without throwing.
            StatusCode status = StatusCode.CommunicationError;
            if (OnlineDevice == null)
            {
                return StatusCode.InvalidComPath;
            }

            // An existing connection returns Success without another SharedConnect call.
            if (OnlineDevice.IsConnected)
            {
                return StatusCode.Success;
            }
            try
            {
                // This service instance is passed as the connection owner, and Disconnect passes
                // the same instance to SharedDisconnect.
                OnlineDevice.SharedConnect(this);
                status = StatusCode.Success;
            }
            catch (System.Exception e)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Failed to connect to online device:{0}", e.Message);
            }


            return status;
        }

        /// <inheritdoc/>
        public virtual StatusCode Disconnect()
        {
            StatusCode status = StatusCode.CommunicationError;
            if (OnlineDevice == null)
            {
                return StatusCode.InvalidComPath;
            }

            // Even without a connection the access code is released and cleared, so a later
            // command must fetch a new one.
            if (!OnlineDevice.IsConnected)
            {
                ReleaseAccessCode();
                _accessCode = null;
                return StatusCode.Success;
            }
            try
            {
                OnlineDevice.SharedDisconnect(this);
                status = StatusCode.Success;
            }
            catch (System.Exception e)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Failed to Disconnect from online device:{0}", e.Message);
            }
            finally
            {
                // Runs whether SharedDisconnect succeeded or threw, so the code is cleared even
                // when CommunicationError is returned.
                ReleaseAccessCode();
                _accessCode = null;
            }

            return status;
        }

        /// <inheritdoc/>
        public virtual StatusCode GetAccessCode()
        {
            // The command's callback stores the code directly in _accessCode; the keeper is told
            // about it only when the reply status is Success.
            StatusCode status = ExecutePlcShellCmd(new GetAccessCodeCmd(accCode =>
                                                                        {
                                                                            _accessCode = accCode;
                                                                        }));
            if (status.Equals(StatusCode.Success))
            {
                AccessCodeKeeper?.GotAccessCode(_accessCode);
            }

            return status;
        }

        /// <inheritdoc/>
        public virtual StatusCode ResetAccessCode()
        {
            StatusCode status = StatusCode.Success;
            // With no stored code nothing is sent and Success is returned; otherwise the code is
            // released and cleared even if the reset command fails.
            if (!string.IsNullOrEmpty(_accessCode))
            {
                status = ExecutePlcShellCmd(new ResetAccessCodeCmd(_accessCode));
                ReleaseAccessCode();
                _accessCode = null;
            }

            return status;
        }

        /// <inheritdoc/>
        public virtual StatusCode StartFirmwareUpdate()
        {
            // Start, finish and warm restart return InvalidAccessCode without contacting the
            // device when no code is stored.
            if (string.IsNullOrEmpty(_accessCode))
            {
                return StatusCode.InvalidAccessCode;
            }
            return ExecutePlcShellCmd(new StartFwUpdateCmd(_accessCode, FwType));
        }

        /// <inheritdoc/>
        public virtual StatusCode TransferFirmware()
        {
            if (_package == null)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Package file is not initialized properly");
                throw new InvalidOperationException("Package file is not initialized properly");
            }
            string strDirName = Utility.GetTemporaryDirectory(true);

            // A failed extraction throws FailedOpenPackageException rather than returning a status
            // code.
            if (!_package.Extract(strDirName))
            {
                throw new FailedOpenPackageException();
            }

            StatusCode status = StatusCode.CommunicationError;

            if (OnlineDevice == null)
            {
                log.Error("OnlineDevice object is null");
                return StatusCode.InvalidComPath;
            }

            if (!OnlineDevice.IsConnected)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Online device is disconnected");
                return StatusCode.NotConnected;
            }

            log.Debug("Start transfering FW files to controller");
            // The extracted package root folder is copied to the package destination with its
            // leading slashes removed; for example "/fw/" becomes "fw/".
            string srcPath = Path.Combine(strDirName, GlobalConstants.PACKAGE_ROOT_NAME);
            string dstPath = _package.Destination.TrimStart('/');

            //fileDownloadService.Download service will download the directory in PACKAG_ROOT_FOLDER 
            if (_fileDownloadService.DownloadDirectoriesRecursively(OnlineDevice, srcPath, dstPath, OverwriteIfExist))
            {
                // Status stays CommunicationError when the recursive download reports false.
                status = StatusCode.Success;
            }

            // Cleanup failures are only logged at debug level and do not change the returned
            // status.
            try
            {
               if(Directory.Exists(strDirName))
                    Directory.Delete(strDirName, recursive: true);
            }
            catch(System.Exception e)
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Fail to remove temp folder: {0}", e.Message);
            }

            return status;
        }

        public StatusCode CheckFWVersionCompatible()
        {
            if (string.IsNullOrEmpty(_accessCode))
            {
                return StatusCode.InvalidAccessCode;
            }

            var getControllerCmd = new GetControllerVersionCmd(_accessCode);
            var status = ExecutePlcShellCmd(getControllerCmd);
            // A controller that does not support the version query is compared as if it reported
            // FW_DEFAULT_VERSION; other failures are returned as they are.
            if (!status.Equals(StatusCode.Success) &&
                !status.Equals(StatusCode.UnsupportedShellCmd))
            {
                return status;
            }

            string targetVer;
            //無支援 PLCShell GetCtrlVer命令 
            if (status.Equals(StatusCode.UnsupportedShellCmd))
            {
                targetVer = FW_DEFAULT_VERSION;
            }
            else
            {
                targetVer = getControllerCmd.ControllerVersion;
            }

            // The package's DeviceId is cast to the contract identification type; its Version is
            // the package side of the comparison.
            string pkgVer = (_package.DeviceId as Contract.IDeviceIdentification).Version;

            //取得控制器與韌體包Service Pack版號的Mapping相容性(0.X.X.X)
            string tarServXVer = FWServicePackInfoConfig.Instance.GetCompatibleVersionRange((_package.DeviceId as Contract.IDeviceIdentification).Type,
                                                (_package.DeviceId as Contract.IDeviceIdentification).Id, targetVer);

            // Both versions are mapped to a service pack range using the package's device type and
            // id.
            string pkgServXVer = FWServicePackInfoConfig.Instance.GetCompatibleVersionRange((_package.DeviceId as Contract.IDeviceIdentification).Type,
                                                (_package.DeviceId as Contract.IDeviceIdentification).Id, pkgVer);
            //兩邊的Service Pack版號都要在FWServicePackInfo.xml檔列出來且一致才可以
            if (string.IsNullOrEmpty(tarServXVer) || string.IsNullOrEmpty(pkgServXVer) ||
                !tarServXVer.Equals(pkgServXVer, StringComparison.OrdinalIgnoreCase))
                return StatusCode.UnCompatibleVersion;

            // Reached only when both ranges are non-empty and equal ignoring case; any other
            // combination returns UnCompatibleVersion.
            return StatusCode.Success;
        }

        /// <inheritdoc/>
        public virtual StatusCode FinishFirmwareUpdate()
        {
            if (string.IsNullOrEmpty(_accessCode))
            {
                return StatusCode.InvalidAccessCode;
            }
            return ExecutePlcShellCmd(new FinishFwUpdateCmd(_accessCode, FwType));
        }

        /// <inheritdoc/>
        public virtual StatusCode InquireProgress()
        {
            // Unlike start and finish, the progress inquiry sends no access code.
            return ExecutePlcShellCmd(new InquireProgress(FwType));
        }

        /// <inheritdoc/>
        public virtual StatusCode WarmRestart()
        {
            if (string.IsNullOrEmpty(_accessCode))
            {
                return StatusCode.InvalidAccessCode;
            }
            return ExecutePlcShellCmd(new WarmRestartCmd(_accessCode));
        }

        public virtual StatusCode StopProgram()
        {
            // Also sent without an access code.
            return ExecutePlcShellCmd(new StopProgramCmd());
        }
        #endregion

        #region Helper Methods

        protected virtual IPlcShellCmdExecutor PlcShellCmdExecutor
        {
            get
            {
                // Created on first use with the device and callback current at that time; later
                // changes to _onlineDevice are not picked up by this executor.
                if (_plcShellCmdExecutor == null)
                {
                    _plcShellCmdExecutor = new PlcShellCmdExecutor(this.OnlineDevice, this._progressCallback);
                }

                return _plcShellCmdExecutor;
            }
        }

        protected virtual IAccessCodeKeeper AccessCodeKeeper
        {
            get
            {
                // A disposed keeper is replaced by the current environment keeper on each access.
                if (_accessCodeKeeper == null || _accessCodeKeeper.Disposed)
                {
                    _accessCodeKeeper = APEnvironment.AccessCodeKeeper;
                }

                return _accessCodeKeeper;
            }
        }

        protected StatusCode ExecutePlcShellCmd(IPlcShellCmd cmd)
        {
            // These checks repeat the executor's own PreCheck so the common cases return a status
            // without an exception.
            if(OnlineDevice == null)
            {
                log.Error("OnlineDevice object is null");
                return StatusCode.InvalidComPath;
            }

            if (!OnlineDevice.IsConnected)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Online device is disconnected");
                return StatusCode.NotConnected;
            }

            try
            {
                log.DebugFormat(CultureInfo.CurrentCulture, "Executing PLCShellCommand: {0}", cmd.ToString());
                var results = PlcShellCmdExecutor.Execute(cmd);
                // The command parses its own reply; an empty result from a failed execution maps
                // to CommunicationError.
                return cmd.GetStatusCode(results);
            }
            catch (InvalidOnlineConfigException)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "ExecutePlcShellCmd: this.OnlineDevice is not initialized");
                return StatusCode.InvalidComPath;
            }
            catch (DeviceNotConnectedException)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "ExecutePlcShellCmd: this.OnlineDevice is not connected");
                return StatusCode.NotConnected;
            }
            catch (System.Exception e)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Failed to execute Plc Shell Command {0}: {1}", cmd.Command, e.Message);
            }

            // Reached only after an unexpected exception was logged.
            return StatusCode.CommunicationError;
        }

        protected void ReleaseAccessCode()
        {
            // Passes the current code, which may be null, to the keeper; callers clear _accessCode
            // after this.
            AccessCodeKeeper?.ReleaseAccessCode(_accessCode);
        }
        #endregion Helper Methods
    }
}
