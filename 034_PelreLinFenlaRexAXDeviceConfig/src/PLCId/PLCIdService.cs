/*
 * Runs PLC ID operations against a connected controller. Each operation wraps the online device
 * and any IDs in ActionParameters, attaches a shell-command executor, runs the process built for
 * its function type, and maps the returned enum to a return code, a result value or a
 * PLCIdException. Before application login, the root controller is resolved and its online device
 * is found or created from its communication settings. The project's stored cipher text is then
 * verified against that controller, while unsupported, simulated or unreachable targets skip the
 * check. Environment access sits behind protected virtual members, so subclasses can substitute
 * them.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    using PelreLin.FenlaRex.Core.Interface.ShellCmds;
    using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ConfigData;
    using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;
    using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process;
    using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Service;
    using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions;
    using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Devices.Interface;
    using PelreLin.FenlaRex.ControlLib;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using System.Security;
    using System;
    using PelreLin.FenlaRex.AXDeviceConfig.Resources;

    /// <summary>
    /// PLC ID service.
    /// </summary>
    public class PLCIdService :BaseIdService, IPLCIdService
    {
        /// <summary>
        /// Backing field for Instance. It is created on first access and then reused, so Instance
        /// and Create always hand out the same object.
        /// </summary>
        private static PLCIdService instance_;

        /// <summary>
        /// In order to avoid transferring its create interface and AXDeviceConfigPluginExtension, use singleton.
        /// PLC ID service instance that can be changed to other implementation in UT.
        /// </summary>
        internal static IPLCIdService Instance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new PLCIdService();
                }

                return instance_;
            }
        }

        /// <summary>
        /// Asks the component manager for a factory on every access instead of keeping one. Only
        /// GetDiaDeviceId reads it.
        /// </summary>
        private IDiaDeviceIdentificationFactory DiaIdFactory
        {
            get { return ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(TypeGuidConstants.GUID_DEVICE_ID_FACTORY_TYPEGUID); }
        }

        /// <summary>
        /// Virtual, so a subclass can supply a different online manager.
        /// GetOnlineDevice(IDeviceObject) reads it once and passes that same manager to both the
        /// address lookup and the device lookup or creation.
        /// </summary>
        protected virtual IOnlineManager14 OnlineMgr
        {
            get { return APEnvironment.OnlineMgr; }
        }

        /// <summary>
        /// Returns the shared instance, not a new object.
        /// </summary>
        public IPLCIdService Create()
        {
            return Instance;
        }

        /// <summary>
        /// Retrieves the AX device GUID which is associated to the current project.
        /// </summary>
        /// <returns>The device GUID.</returns>
        protected virtual Guid OnlineDeviceGuid
        {
            // Resolves the active application of the primary project and reads the device GUID the
            // application is bound to. With no primary project it yields Guid.Empty, which
            // GetCurrentOnlineDevice treats as no current device.
            get
            {
                if (null == APEnvironment.Engine.Projects.PrimaryProject)
                {
                    return Guid.Empty;
                }

                Guid activeApp = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                var appObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, activeApp).Object;
                IOnlineApplicationObject appObj = appObject as IOnlineApplicationObject;
                Guid dev = appObj.DeviceGuid;

                return dev;
            }
        }

        /// <summary>
        /// To get current online device.
        /// </summary>
        /// <param name="onlineMgr">Online manager.</param>
        /// <param name="stGateway">Gateway name.</param>
        /// <param name="deviceAddress">The address of the online device.</param>
        /// <param name="deviceIdentification">The device identification of the online device.</param>
        /// <returns>The current online device object. if failed,return null.</returns>
        public IOnlineDevice22 GetOnlineDevice(IOnlineManager14 onlineMgr, string stGateway, IDeviceAddress deviceAddress, IDeviceIdentification deviceIdentification)
        {
            // A missing gateway name, address or identification ends the search with null before
            // the online manager is used.
            if (string.IsNullOrEmpty(stGateway) || null == deviceAddress || null == deviceIdentification)
            {
                return null;
            }

            if (null == onlineMgr)
            {
                return null;
            }

            // Prefers the project's existing online device when it uses the same address, so an
            // open connection is reused. Only otherwise is a new online device created from the
            // gateway, address and identification.
            IOnlineDevice22 onlineDevice = GetCurrentOnlineDevice(onlineMgr, deviceAddress);
            if (null == onlineDevice)
            {
                onlineDevice = onlineMgr.CreateOnlineDevice(stGateway, deviceAddress, deviceIdentification, true) as IOnlineDevice22;
            }

            return onlineDevice;
        }

        private IOnlineDevice22 GetCurrentOnlineDevice(IOnlineManager onlineMgr, IDeviceAddress deviceAddress)
        {
            // Returns a device only when three conditions hold: the project has a bound device
            // GUID, the online manager has a device for it, and that device's address in use
            // equals the requested address. Any other case yields null, so the caller creates a
            // device instead.
            var guid = OnlineDeviceGuid;
            IOnlineDevice22 currentOnlineDevice;
            if (guid != Guid.Empty)
            {
                currentOnlineDevice = onlineMgr.GetOnlineDevice(guid) as IOnlineDevice22;
                if (null != currentOnlineDevice)
                {
                    IDeviceAddress currentDeviceAddress = (IDeviceAddress)currentOnlineDevice.GetDeviceAddressInUse();
                    if (deviceAddress.Equals(currentDeviceAddress))
                    {
                        return currentOnlineDevice;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Is the plcId exist.
        /// </summary>
        /// <param name="onlineDevice">Online device.</param>
        /// <param name="existence">Return the result of query, the valid values: false- cleared;tre-already set.</param>
        /// <returns>0-success, otherwise return error code.</returns>
        /// <exception>ArgumentNullException if onlineDevice is null.</exception>
        /// <exception>PLCIdException if an error occurs in accessing shell commands.</exception>
        public int IsExist(IOnlineDevice onlineDevice, out bool existence)
        {
            // existence starts false, so every non-throwing path that does not set it reports no
            // PLC ID.
            existence = false;
            if (null == onlineDevice)
            {
                throw new System.ArgumentNullException("onlineDevice");
            }

            ActionParameters actionParameters = new ActionParameters(onlineDevice);

            IPlcShellCmdExecutor shellCmdExecutor = GetPlcShellCmdExecutor();
            actionParameters.CmdExecutor = shellCmdExecutor;
            // The exist query reports its answer through the returned enum, not through a flag, so
            // the branches below translate that enum into existence and a return code.
            Enum res = CreatePLCIdProcess(PlcIDFunType.PLCIdExist, actionParameters).Execute();
            // Both exist and not-exist are successful answers: the method returns 0 and existence
            // carries the result.
            if (res.Equals(ErrorCode.PlcIdExist) || res.Equals(ErrorCode.PlcIdNotExist))
            {
                existence = res.Equals(ErrorCode.PlcIdExist);
                return 0;
            }
            else if (res.Equals(ErrorCode.SHELL_PLC_ID_NOTSET))
            {
                // A controller that reports its PLC ID as not set gives existence false and the
                // distinct return code 16, with no exception.
                existence = false;
                return 16;
            }
            else if (res.Equals(ErrorCode.Unknown))
            {
                // An Unknown result also counts as success, with existence left false.
                return 0;
            }
            else if (res is ErrorCode)
            {
                // Any other ErrorCode becomes a PLCIdException carrying the code and the executor
                // used. Enum.ToObject converts the boxed result to ErrorCode.
                throw new PLCIdException((ErrorCode)ErrorCode.ToObject(typeof(ErrorCode), res), shellCmdExecutor);
            }
            else
            {
                // A result of any other enum type is returned as its integer value.
                return System.Convert.ToInt32(res);
            }
        }

        /// <summary>
        /// Set the online device plcId.
        /// </summary>
        /// <param name="onlineDevice">online device.</param>
        /// <param name="plcId">new plcId.</param>
        /// <param name="currentId">current plcId.</param>
        /// <returns>0 - success, otherwise return error code.</returns>
        /// <exception>ArgumentNullException if onlineDevice is null.</exception>
        /// <exception>PLCIdException if an error occurs in accessing shell commands.</exception>
        public int SetPLCId(IOnlineDevice onlineDevice, string plcId, string currentId)
        {
            if (null == onlineDevice)
            {
                throw new System.ArgumentNullException("onlineDevice");
            }

           // Both the new and the current ID are copied into SecureString instances before they go
           // into the action parameters.
           SecureString setValue =  StringToSecureString(plcId);
           SecureString currentValue = StringToSecureString(currentId);
           ActionParameters actionParameters = new ActionParameters(onlineDevice, setValue, currentValue);

            IPlcShellCmdExecutor shellCmdExecutor = GetPlcShellCmdExecutor();
            actionParameters.CmdExecutor = shellCmdExecutor;
            Enum res = CreatePLCIdProcess(PlcIDFunType.SetPLCId, actionParameters).Execute();
            // Only SucceedType.Set counts as success. An ErrorCode result throws, and any other
            // enum is returned as its integer value. ClearPLCId applies the same mapping with
            // SucceedType.Cleard.
            if (res.Equals(SucceedType.Set))
            {
                return 0;
            }
            else if (res is ErrorCode)
            {
                throw new PLCIdException((ErrorCode)ErrorCode.ToObject(typeof(ErrorCode), res), shellCmdExecutor);
            }
            else
            {
                return System.Convert.ToInt32(res);
            }
        }

        private SecureString StringToSecureString(string str)
        {
            // Copies the string one character at a time; an empty string gives an empty
            // SecureString.
            SecureString secureStr = new SecureString();
            foreach (char ch in str)
            {
                secureStr.AppendChar(ch);
            }
            return secureStr;
        }

        /// <summary>
        /// Verify the given PLC id with the online device.
        /// </summary>
        /// <param name="onlineDevice">The online device.</param>
        /// <param name="cipherTextProjectId">The PLC id.</param>
        /// <returns>The type of failure.</returns>
        /// <exception>ArgumentNullException if onlineDevice is null.</exception>
        /// <exception>PLCIdException if an error occurs in accessing shell commands.</exception>
        protected FailedType VerifyPLCId(IOnlineDevice onlineDevice, string cipherTextProjectId)
        {
            if (null == onlineDevice)
            {
                throw new System.ArgumentNullException("onlineDevice");
            }

            // Unlike set and clear, verification passes the project cipher text as a plain string.
            ActionParameters actionParameters = new ActionParameters(onlineDevice, cipherTextProjectId);
           
            IPlcShellCmdExecutor shellCmdExecutor = GetPlcShellCmdExecutor();
            actionParameters.CmdExecutor = shellCmdExecutor;           
            Enum res = CreatePLCIdProcess(PlcIDFunType.VerifyPLCId, actionParameters).Execute();
            // FailedType.None means the controller accepts the cipher text. An ErrorCode result
            // throws PLCIdException, and any other result is returned as a FailedType, so callers
            // can tell which kind of failure occurred.
            if (res.Equals(FailedType.None))
            {
                return FailedType.None;
            }
            else if (res is ErrorCode)
            {
                throw new PLCIdException((ErrorCode)ErrorCode.ToObject(typeof(ErrorCode), res), shellCmdExecutor);
            }
            else
            {
                return (FailedType)res;
            }
        }
              

        /// <summary>
        /// Handles the event called before application login.
        /// </summary>
        /// <param name="objectGuid">The GUID of controller instance.</param>
        /// <exception>PLCIdLoginException if cannot be login..</exception>
        public void HandleBeforeApplicationLogin(Guid objectGuid)
        {
            // Declared outside the try so the catch block can see whether the project holds a
            // cipher text. It stays empty when the failure happens before the cipher text is read.
            string cipherText = string.Empty;
            try
            {
                // A missing root controller, or one without IDeviceObject5, is not a supported
                // target, so login proceeds.
                IDeviceObject5 info = GetRootControllerDeviceObject(objectGuid) as IDeviceObject5;
                if (null == info)
                {
                    return; //If it is not a supported target, no check, login directly.
                }

                // Simulated controllers are not checked, so login proceeds.
                if (info.SimulationMode)
                {
                    return;
                }

                {
                    // Matches the identification that ignores simulation against the configuration
                    // data.
                    if (!CanFindDevice(info.DeviceIdentificationNoSimulation))
                    {
                        return; //If it is not a supported target, no check, login directly.
                    }
                }

                // Any failure to build or reach the online device, thrown exceptions included,
                // comes back as null, so login then goes ahead unchecked.
                IOnlineDevice onlineDevice = GetOnlineDevice(info);
                if (null == onlineDevice)
                {
                    return; //If it is not a supported target, no check, login directly.
                }

                cipherText = GetProjectIdCipherText(info);
                // Only FailedType.None lets login continue. Every other verification result
                // rejects the login with the mismatch message.
                if (VerifyPLCId(onlineDevice, cipherText).Equals(FailedType.None))
                {
                    return; //The PLC id of current project enjoys the same right with target device, login directly.
                }

                throw new PLCIdLoginException(Resource.PLC_ID_MISMATCH_LOGIN_FAILED);
            }
            catch (PLCIdException ex)
            {
                // When the controller has no PLC ID set, login is allowed only if the project has
                // no cipher text either. Example: controller unset and cipherText empty, so the
                // exception is swallowed and the method returns normally. With a non-empty
                // cipherText, login is rejected as a mismatch.
                if (ex.Error.Equals(ErrorCode.SHELL_PLC_ID_NOTSET))
                {
                    if (!string.IsNullOrWhiteSpace(cipherText))
                    {
                        throw new PLCIdLoginException(Resource.PLC_ID_MISMATCH_LOGIN_FAILED);
                    }
                }
                else
                {
                    // Other shell errors keep their own message. Only an exception with an empty
                    // message is replaced by the generic login failure.
                    if (string.IsNullOrWhiteSpace(ex.Message))
                    {
                        throw new PLCIdLoginException(Resource.PLC_ID_LOGIN_FAILED);
                    }
                    else
                    {
                        throw; //Because its message already provided.
                    }
                }
            }
        }

        /// <summary>
        /// Clear the PLC ID of the online device.
        /// </summary>
        /// <param name="onlineDevice">The online device.</param>
        /// <param name="currentId">The current PLC ID.</param>
        /// <returns>0-success, otherwise exception details.</returns>
        /// <exception>PLCIdException if an error occurs in accessing shell commands.</exception>
        public int ClearPLCId(IOnlineDevice onlineDevice, string currentId)
        {
            if (null == onlineDevice)
            {
                throw new System.ArgumentNullException("onlineDevice");
            }

            // Clearing passes null as the new value and the current ID in the current-value slot,
            // the same argument order SetPLCId uses.
            SecureString value = StringToSecureString(currentId);
            ActionParameters actionParameters = new ActionParameters(onlineDevice, null, value);
            IPlcShellCmdExecutor shellCmdExecutor = GetPlcShellCmdExecutor();            
            actionParameters.CmdExecutor = shellCmdExecutor;
            Enum res = CreatePLCIdProcess(PlcIDFunType.ClearPLCId, actionParameters).Execute();
            if (res.Equals(SucceedType.Cleard))
            {
                return 0;
            }
            else if (res is ErrorCode)
            {
                throw new PLCIdException((ErrorCode)ErrorCode.ToObject(typeof(ErrorCode), res), shellCmdExecutor);
            }
            else
            {
                return System.Convert.ToInt32(res);
            }
        }

        /// <summary>
        /// Is supported.
        /// </summary>
        /// <param name="type">device's type.</param>
        /// <param name="id">device's id.</param>
        /// <param name="version">device's version.</param>
        /// <returns>true - supported, false - not supported.</returns>
        public bool IsSupported(int type, string id, string version)
        {
            // Checks raw type, ID and version against the same matcher that CanFindDevice uses for
            // a device identification.
            return ConfigDataMatcher.Instance.CanFindDevice(type, id, version);
        }

        /// <summary>
        /// Try to get device address with specified online device path.
        /// </summary>
        /// <param name="devicePath">online device path.</param>
        /// <param name="address">device address.</param>
        /// <returns>true if successfully get device address. Otherwise, child gateway name is wrong.</returns>
        public bool TryGetDeviceAddress(IOnlineDevicePath devicePath, IOnlineManager14 onlineMgr, out IDeviceAddress address)
        {
            // address stays null on every false return.
            address = null;
            if (null == devicePath || null == onlineMgr)
            {
                return false;
            }

            // Returns true whenever both inputs are present. The gateway is looked up from the
            // path's gateway value, and its driver parses the path's address string into a device
            // address.
            IGateway gateway = onlineMgr.GetGateway(devicePath.Gateway);
            address = (IDeviceAddress)gateway.Driver.CreateDeviceAddress(devicePath.Address);

            return true;
        }

        /// <summary>
        /// Try to get device ID with specified online device path.
        /// </summary>
        /// <param name="devicePath">online device path.</param>
        /// <param name="deviceId">device ID.</param>
        /// <returns>true if successfully get device identification. Otherwise, child gateway name is wrong.</returns>
        public bool TryGetDeviceId(IOnlineDevicePath devicePath, out IDiaDeviceIdentification deviceId)
        {
            deviceId = null;
            if (null == devicePath)
            {
                return false;
            }

            int intType = 0;
            // The path stores the type as text. A non-numeric type makes the method return false,
            // while for example "4096" becomes 4096 and goes to the factory together with the ID
            // and version.
            bool success = Int32.TryParse(devicePath.Type, out intType);
            if (!success)
            {
                return false;
            }

            deviceId = GetDiaDeviceId(intType, devicePath.Id, devicePath.Version);

            return true;
        }

        /// <summary>
        /// Virtual seam over the process factory, used by every shell operation in this class.
        /// </summary>
        protected virtual PLCIdProcess CreatePLCIdProcess(PlcIDFunType plcIDFunType, ActionParameters actionParameters)
        {
            return PLCIdProcessFactory.Create(plcIDFunType, actionParameters);
        }

        protected virtual IDeviceObject GetRootControllerDeviceObject(Guid objecgGuid)
        {
            return APEnvironment.PSHelper.GetRootController(objecgGuid);
        }

        /// <summary>
        /// Ignores the success flag from the project service. The cipher text comes back empty when
        /// none is stored, and HandleBeforeApplicationLogin relies on that when the controller has
        /// no PLC ID.
        /// </summary>
        protected virtual string GetProjectIdCipherText(IDeviceObject deviceObj)
        {
            string cipherText;
            ProjectIdService.Instance.GetProjectIdCipherText(deviceObj, out cipherText);

            return cipherText;
        }

        protected virtual IDiaDeviceIdentification GetDiaDeviceId(int type,string id, string version)
        {
            // Only type, ID and version are known here, so the product type is Unknown and the
            // remaining fields are empty strings.
            return DiaIdFactory.Create(type, id, version, ProductType.Unknown, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Every operation asks for its own executor, and that executor is handed to any
        /// PLCIdException the operation throws.
        /// </summary>
        protected virtual IPlcShellCmdExecutor GetPlcShellCmdExecutor()
        {
            return APEnvironment.PlcShellCmdExecutorWrapper.CreateExecutor();
        }

        private IOnlineDevicePath GetDefaultOnlineDevice(IDeviceObject controllerObject)
        {
            // Builds the online path from the controller's stored communication settings. The
            // gateway, the scan information and the address must all be present; otherwise null
            // means no device can be addressed.
            IGateway gateway = GetGateway(controllerObject.CommunicationSettings.Gateway);
            if (null == gateway)
            {
                return null;
            }

            IScanInformation scanInfo = ((ICommunicationSettings5)(ICommunicationSettings6)controllerObject.CommunicationSettings)
                .ScanInformation;
            if (null == scanInfo)
            {
                return null;
            }

            if (null == controllerObject.CommunicationSettings)
            {
                return null;
            }

            if (null == controllerObject.CommunicationSettings.Address)
            {
                return null;
            }

            // The target ID is upper-cased before it goes into the path. TryGetDeviceId later
            // reads it together with the type and version taken from the scan information.
            return new OnlineDeviceInfo(scanInfo.DeviceName, gateway.Name, controllerObject.CommunicationSettings.Address.ToString(),
            scanInfo.TargetID.ToUpper(), scanInfo.TargetType, scanInfo.TargetVersion);
        }

        private IOnlineDevice GetOnlineDevice(IDeviceObject deviceObj)
        {
            try
            {
                // Each step returns null on failure, and any exception is also turned into null,
                // so the caller treats every problem as no reachable device.
                IOnlineDevicePath onlineDevice = GetDefaultOnlineDevice(deviceObj);
                if (null == onlineDevice)
                {
                    return null;
                }

                IDiaDeviceIdentification deviceId;
                if (!TryGetDeviceId(onlineDevice, out deviceId))
                {
                    return null;
                }

                IOnlineManager14 onlineMgr = OnlineMgr;
                IDeviceAddress deviceAddress;
                if (!TryGetDeviceAddress(onlineDevice, onlineMgr, out deviceAddress))
                {
                    return null;
                }

                return GetOnlineDevice(onlineMgr, onlineDevice.Gateway, deviceAddress, deviceId);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace the gateway lookup used by GetDefaultOnlineDevice.
        /// </summary>
        protected virtual IGateway GetGateway(Guid guid)
        {
            return APEnvironment.OnlineMgr.GetGateway(guid);
        }
    }
}
