using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>
    /// Since the Series column has been added to deviceRepo.xml to manage devices in ElreVia.
    /// To verify the device type or type name, it is suggested to use the function IsSameDevice in this class.
    /// And the function name is the same as the function in DeviceObjectHelper. 
    /// However, an important issue need to be notice that the returned DeviceIdentification in DeviceObjectHelper is for ElreVia, 
    /// so the function will return DA, DX, DC, DE ....etc. But if use the DeviceIdentification in here, it will return DIAAREAPRO, DIASERVO...., etc.
    /// The other issue is that there are two different rules in IsSameDevice. 
    /// On the one side, IsSameDevice function check the series, 
    /// on the other side, IsCompatibleDevice function just check the type and id.
    /// So it is more suggested that if you would like to check whether the device type correct or not,
    /// you can use the function IsSameDevice in here. 
    /// </summary>
    public class DeviceTypeHelper : IDeviceTypeHelper, IUtility
    {
        /// <summary>
        /// Single shared instance; the private constructor keeps all callers on Instance.
        /// </summary>
        private static readonly DeviceTypeHelper instance = new DeviceTypeHelper();
        private DeviceTypeHelper() { }
        public static DeviceTypeHelper Instance
        {
            get { return instance; }
        }

        public IDeviceIdentification GetDeviceIdentification(IDeviceObject deviceObject, bool bNoSimulation)
        {
            if (deviceObject == null) 
                return null;
            if (bNoSimulation)
            {
                // Returns null when the object does not implement IDeviceObject5, so callers that
                // read members of the result need that interface on the object.
                return (deviceObject as IDeviceObject5)?.DeviceIdentificationNoSimulation;
            }
            return deviceObject.DeviceIdentification;
        }
        #region Verify device type or name
        /// <summary>
        /// Compare the type of device. e.g., DIASPPROG, DIAAXIS and DIAENCODER...etc.
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsSameDeviceType(IDeviceObject deviceObject, int type)
        {
            return IsSameDeviceType(deviceObject, type, true);
        }
        public bool IsSameDeviceType(IDeviceObject deviceObject, int type, bool bNoSimulation)
        {
            if (deviceObject == null) return false;
            var deviceId = GetDeviceIdentification(deviceObject, bNoSimulation);
            // GetDeviceIdentification can return null when bNoSimulation is true and the object
            // lacks IDeviceObject5; that case reaches this line unchecked.
            return deviceId.Type.Equals(type);
        }

        /// <summary>
        /// Compare IDeviceIdentification from IDeviceObject.
        /// </summary>
        /// <param name="srcDevObj"></param>
        /// <param name="destDevObj"></param>
        /// <returns></returns>
        public bool IsSameDevice(IDeviceObject srcDevObj, IDeviceObject destDevObj)
        {
            return IsSameDevice(srcDevObj, destDevObj, false, true);
        }
        public bool IsSameDevice(IDeviceObject srcDevObj, IDeviceObject destDevObj,  bool bCheckVersion, bool bNoSimulation)
        {
            if (srcDevObj == null || destDevObj == null)
                return false;
            var srcDevId = GetDeviceIdentification(srcDevObj, bNoSimulation);
            var destDevId = GetDeviceIdentification(destDevObj, bNoSimulation);
            return IsSameDevice(srcDevId, destDevId, bCheckVersion);
        }

        /// <summary>
        /// Compares only the Type and Id parameters to verify the said devices
        /// are same or not, not the Series nor the compability id.
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsSameDevice(IDeviceObject deviceObject, int type, string id)
        {
            return IsSameDevice(deviceObject, type, id, true);
        }
        public bool IsSameDevice(IDeviceObject deviceObject, int type, string id, bool bNoSimulation)
        {
            var deviceId = GetDeviceIdentification(deviceObject, bNoSimulation);
            return IsSameDevice(deviceId, type, id);
        }
        
        public bool IsSameDevice(IDeviceObject deviceObject, int type, string id, string version)
        {
            return IsSameDevice(deviceObject, type, id, version, true);
        }
        public bool IsSameDevice(IDeviceObject deviceObject, int type, string id, string version, bool bNoSimulation)
        {
            var deviceId = GetDeviceIdentification(deviceObject, bNoSimulation);
            return IsSameDevice(deviceId, type, id, version);
        }
        public bool IsSameDevice(IDeviceObject deviceObject, int type, string id, string version,
                                    string moduleId)
        {
            return IsSameDevice(deviceObject, type, id, version, moduleId, true);
        }
        public bool IsSameDevice(IDeviceObject deviceObject, int type, string id, string version,
                                 string moduleId, bool bNoSimulation)
        {
            var deviceId = GetDeviceIdentification(deviceObject, bNoSimulation);
            return IsSameDevice(deviceId, type, id, version, moduleId);
        }
        
        /// <summary>
        ///  This method checks the series from deviceRepo.xml file, need to use the PelreLin.FenlaRex.Core.APEnvironment
        /// to check whether the device with specific IDeviceIdentification, type and id 
        /// should be same component(e.g., coesmotion, diascript, i/o module or plc motion...etc.)
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="deviceSeries"></param>
        /// <returns></returns>
        public bool IsSameDevice(IDeviceObject deviceObject, string deviceSeries)
        {
            return IsSameDevice(deviceObject, deviceSeries, true);
        }
        public bool IsSameDevice(IDeviceObject deviceObject, string deviceSeries, string compatibleVersion)
        {
            if(deviceObject == null)
            {
                return false;
            }
            // This overload always reads the identification without simulation and has no flag for
            // it.
            var deviceId = GetDeviceIdentification(deviceObject, true);
            if(!IsSameDevice(deviceId, deviceSeries))
            {
                return false;
            }            
            // A blank compatible version accepts any device of the series; otherwise the device's
            // own version is tested against it with the same type and id on both sides.
            if(string.IsNullOrWhiteSpace(compatibleVersion))
            {
                return true;
            }
            return PelreLin.FenlaRex.ControlLib.Utility.Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version, deviceId.Type, deviceId.Id, compatibleVersion);
        }
        public bool IsSameDevice(IDeviceObject deviceObject, string deviceSeries, bool bNoSimulation)
        {
            if (deviceObject == null) return false;
            var deviceId = GetDeviceIdentification(deviceObject, bNoSimulation);
            return IsSameDevice(deviceId, deviceSeries);
        }

        #endregion

        #region Compare device identifications
        /// <summary >
        /// Compare two DeviceIdentifications of devices, and they are the same if the Type, Id, and Version are the same.
        /// This function doesn't check the product Class and product code anymore. 
        /// 
        /// </summary >
        /// <param name="srcDevId">Source IDeviceIdentification</param >
        /// <param name="destDevId">The IDeviceIdentification to be compared.</param >
        /// <param name="bCheckVersion">Whether to check the version. If it is true, return false if two versions are inconsistent.</param >
        /// <returns>If two IDeviceIdentification are the same, return true, else return false.</returns >
        /// 
        public bool IsSameDevice(IDeviceIdentification srcDevId, IDeviceIdentification destDevId)
        {
            return IsSameDevice(srcDevId, destDevId, false);
        }
        public bool IsSameDevice(IDeviceIdentification srcDevId, IDeviceIdentification destDevId,
                                    bool bCheckVersion)
        {
            if (srcDevId == null || destDevId == null)
                return false;

            if (!Match(srcDevId, destDevId, bCheckVersion))
                return false;

            // Check the module ID.
            return Match(srcDevId as IModuleIdentification, destDevId as IModuleIdentification);
        }
        
        public bool IsSameDevice(IDeviceIdentification srcDevId, IDeviceIdentification destDevId, 
                                    bool bCheckVersion, bool bCheckProductClass, bool bCheckProductCode)
        {          
            if (!IsSameDevice(srcDevId, destDevId, bCheckVersion))
                return false;
            // With both product flags off, the result is the same as the three-argument overload.
            if (!bCheckProductClass && !bCheckProductCode)
                return true;
            var srcDiaInfo = srcDevId as IDiaDeviceIdentification;
            var destDiaInfo = destDevId as IDiaDeviceIdentification;
            // When neither identification carries DIA product data, the product class and code
            // checks pass by default; when only one carries it, Match returns false.
            if(srcDiaInfo == null && destDiaInfo == null)
            {
                return true;
            }
            return Match(srcDevId as IDiaDeviceIdentification, destDevId as IDiaDeviceIdentification, bCheckProductClass, bCheckProductCode);
        }
        
        /// <summary >
        /// Compare the device ID and device type. The task is to compare the Type and ID.
        /// </summary >
        /// <param name="deviceId">IDeviceIdenitification. e.g., Id="DVP32ES200RS", Type=140</param >
        /// <param name="type">device type.</param >
        /// <param name="id">device id.</param >
        /// <returns >If the device type and device ID are the same, return true; otherwise, return false.</returns >
        /// 
        public bool IsSameDevice(IDeviceIdentification deviceId, int type, string id)
        {
            if (deviceId == null) return false;
            // A module identification never matches on type and id alone; modules must go through
            // the overload that also takes a module id.
            if (deviceId is IModuleIdentification) return false;
            if (deviceId.Type != type) return false;
            // An empty or null id never matches, even if the device Id were empty too.
            if (string.IsNullOrEmpty(id)) return false;
            return deviceId.Id.Equals(id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary >
        /// Similar with function IsSameDevice(IDeviceIdentification deviceId, int type, string id), 
        /// it appends comparasion of the version. If the input version is null or empty string,
        /// it returns false.
        /// </summary >        
        /// <param name="version">device version.</param >
        /// <returns >If the device type, device ID, and version are the same, return true; otherwise, 
        /// return false.</returns >
        /// 
        public bool IsSameDevice(IDeviceIdentification deviceId, int type, string id, string version)
        {
            if (deviceId == null) return false;
            if (!IsSameDevice(deviceId, type, id)) return false;
            // A null or empty version means no match here, unlike Match below, where an empty
            // version skips the version check.
            if (string.IsNullOrEmpty(version)) return false;
            if (!deviceId.Version.Equals(version, StringComparison.OrdinalIgnoreCase))
                return false;
            return true;
        }
        /// <summary >
        /// Similar with function IsSameDevice(IDeviceIdentification deviceId, int type, string id, string version), 
        /// it appends comparasion of the module id. If the input module ID is null or empty string,
        /// it means empty module and will compare with device module ID.
        /// </summary >        
        /// <param name="moduleId">device module ID.</param >
        /// <returns >If the device type, device ID, version and module ID are the same, return true; otherwise, 
        /// return false.</returns >
        /// 
        public bool IsSameDevice(IDeviceIdentification deviceId, int type, string id, string version,
                                 string moduleId)
        {
            if (deviceId == null) return false;
            // Match ignores the version when it is null or empty, so only the module id check
            // stays strict in this overload.
            if (!Match(deviceId, type, id, version)) return false;
            return Match(deviceId as IModuleIdentification, moduleId);
        }
        
        /// <summary>
        /// The deviceSeries parameter define the component in DIA spec, refer to the deviceRepo.xml for its componnet information.
        /// e.g. DIAMOTION, DIASCRIPTCONTROLLER, DIAI/O and DIAAPSERVO...etc.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="deviceSeries"></param>
        /// <returns></returns>
        public bool IsSameDevice(IDeviceIdentification deviceId, string deviceSeries)
        {
            if (deviceId == null) return false;
            IDiaDeviceProperty deltaPS;
            
            // A device with no entry in the DIA device repository never belongs to any series.
            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceId, out deltaPS))
            {
                return false;
            }
            // Series is tested with Contains, so a series name that is a substring of another also
            // matches.
            return deltaPS.Series.Contains(deviceSeries);
        }

        // This method is used for check whether two devices are identical with EtherCAT. If two devices' "Type" and "Version" are the same and "ID" are different,
        // the two devices should be regarded as same devices. Since the EtherCAT slave devices with the same version can be added multiple times.
        public bool IsSameECATDevice(IDeviceIdentification srcDevId, IDeviceIdentification destDevId)
        {
            if (srcDevId == null || destDevId == null)
                return false;

            int srcDevType = srcDevId.Type;
            int destDevType = destDevId.Type;

            // Both sides must be type 0x41 (65), the EtherCAT slave type; any other type is never
            // treated as an interchangeable EtherCAT device.
            if (srcDevType != 0x41 || destDevType != 0x41) // 0x41 = 65 ; To check whether the devices are ethercat slave
                return false;

            Version srcVersion = ParseVersion(srcDevId.Version);
            Version destVersion = ParseVersion(destDevId.Version);

            // A version string that System.Version cannot parse makes the devices count as
            // different rather than throwing.
            if (srcVersion == null || destVersion == null)
                return false;

            return Utility.IsSameECATDeviceWithDifferentId(srcDevId.Id, srcVersion, destDevId.Id, destVersion);
        }

        // This method is used for check whether the dragging device is a compatible device version or older device version in EtherCAT. If the ProductJointName is the same but the product version is lower, it is old version
        public bool IsOldVersionECATDevice(IDeviceCollection allDevices, IDeviceIdentification devdesc)
        {
            if (devdesc == null || allDevices == null)
                return false;


            int devType = devdesc.Type;
            if (devType != 0x41) // 0x41 = 65 ; To check whether the drag device is ethercat slave, if not ethercat slave, return false
                return false;

            Version inputDeviceVersion = ParseVersion(devdesc.Version);
            if (inputDeviceVersion == null)
                return false;

            // Iterate through all devices
            foreach (IDeviceDescription deviceDescription in allDevices)
            {
                // Hidden catalogue entries are skipped, so a newer version that exists only as a
                // hidden description does not mark the dragged device as old.
                if (deviceDescription.DeviceIdentification.Type == 0x41 && !deviceDescription.HideInCatalogue)
                {
                    Version deviceVersion = ParseVersion(deviceDescription.DeviceIdentification.Version);
                    // The first catalogue entry that the shared rule rates newer than the dragged
                    // device ends the search with true.
                    if (deviceVersion != null && Utility.IsLowVersionECATDevice(devdesc.Id, inputDeviceVersion, deviceDescription.DeviceIdentification.Id, deviceVersion))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null instead of throwing when the text is null or not a dotted numeric version.
        /// </summary>
        internal Version ParseVersion(string stVersion)
        {
            Version version;
            if (Version.TryParse(stVersion, out version))
            {
                return version;
            }
            return null;
        }

        // This method is uesd for get all ethercat devices which can be added multiple times
        public IList<IDeviceIdentification> GetAllSameECATDevicesWithDifferentId(IDeviceCollection allDevices, IDeviceIdentification devdesc)
        {
            var sameEtherCATDevices = new List<IDeviceIdentification>();

            if (devdesc == null || allDevices == null)
                return sameEtherCATDevices;

            // IsValidInput has already proved the version parses, so inputDeviceVersion below is
            // never null.
            if (!IsValidInput(devdesc))
                return sameEtherCATDevices;

            Version inputDeviceVersion = ParseVersion(devdesc.Version);

            // Iterate through all devices
            foreach (IDeviceDescription deviceDescription in allDevices)
            {
                if (IsEthercatSlaveAndVersionValid(deviceDescription) && IsSameECATDeviceWithDifferentId(devdesc, inputDeviceVersion, deviceDescription.DeviceIdentification))
                {
                    sameEtherCATDevices.Add(deviceDescription.DeviceIdentification);
                }
            }

            return sameEtherCATDevices;
        }

        private bool IsValidInput(IDeviceIdentification devdesc)
        {
            return devdesc.Type == 0x41 && ParseVersion(devdesc.Version) != null;
        }

        private bool IsEthercatSlaveAndVersionValid(IDeviceDescription deviceDescription)
        {
            bool isEtherCATSlave = deviceDescription.DeviceIdentification.Type == 0x41;
            bool inCatalogue = !deviceDescription.HideInCatalogue;
            bool versionValid = ParseVersion(deviceDescription.DeviceIdentification.Version) != null;
            return isEtherCATSlave && inCatalogue && versionValid;
        }

        private bool IsSameECATDeviceWithDifferentId(IDeviceIdentification devdesc, Version inputDeviceversion, IDeviceIdentification deviceIdentification)
        {
            Version tmp = ParseVersion(deviceIdentification.Version);
            // Entries whose Id equals the input Id, ignoring case, are excluded, so the result
            // holds only the other Ids and never the device itself.
            return Utility.IsSameECATDeviceWithDifferentId(devdesc.Id, inputDeviceversion, deviceIdentification.Id, tmp) && string.Compare(devdesc.Id, deviceIdentification.Id, StringComparison.OrdinalIgnoreCase) != 0;
        }

        /// <summary >
        /// Compare the device type, the compatible ID and the version.
        /// If the input version is null or empty, the version is not compared.
        /// </summary >
        /// <param name="deviceId"> IDeviceIdenitification. e.g., Id="DVP32ES200RS", Type=140</param >
        /// <param name="type">device type.</param >
        /// <param name="id">device id.</param >
        /// <returns >If the device is compatible, return true; otherwise, return false.</returns >
        /// 
        public bool IsCompatibleDevice(IDeviceIdentification deviceId, int type, string id, string version)
        {
            if (deviceId == null) return false;
            if (!IsCompatible(deviceId, type, id, version)) return false;
            return true;
        }
        
        #endregion

        #region Get the default sub-devices in device tree

        /// <summary >
        /// Get the default sub-devices.
        /// </summary >
        /// <param name="targetNodeGuid">Object guid of a device.</param >
        /// <returns >Return the array of the IDeviceIdentification default sub-devices in device tree.</returns >
        public IList<IDeviceIdentification> GetDefaultDevices(Guid targetNodeGuid)
        {
            return GetDefaultDevices(targetNodeGuid, -1);
        }
        public IList<IDeviceIdentification> GetDefaultDevices(Guid targetNodeGuid, int projectHandle)
        {
            var deviceObj = DeviceObjectHelper.Instance.GetDeviceObject(targetNodeGuid, projectHandle);
            if (deviceObj is IDeviceObject5 deviceObject5)
            {
                return GetDefaultDevices(deviceObject5.DeviceIdentificationNoSimulation);
            }
            return new List<IDeviceIdentification>();
        }

        /// <summary >
        /// Get the default sub-devices.
        /// </summary >
        /// <param name="deviceId">IDeviceIdentification of a device.</param >
        /// <returns >Return the array of the IDeviceIdentification default sub-devices in device tree.</returns >
        /// 
        public IList<IDeviceIdentification> GetDefaultDevices(IDeviceIdentification deviceId)
        {
            bool isMissingInRepo;
            return GetDefaultDevices(deviceId, out isMissingInRepo);
        }
        public IList<IDeviceIdentification> GetDefaultDevices(IDeviceIdentification deviceId,
                                                              out bool isMissingInRepo)
        {
            isMissingInRepo = false;
            if (deviceId == null)
                return new List<IDeviceIdentification>();

            IObjectFactory objFactory =
                    ComponentManager.Singleton.CreateInstance<IObjectFactory>(TypeGuidConstants.GUID_DEVICE_OBJECT_FACTORY);
            string[] param;

            // The factory parameters are type, id and version, plus the module id for modules;
            // this order is the form the device object factory is given here.
            if (deviceId is IModuleIdentification)
            {
                param = new string[] {deviceId.Type.ToString(), deviceId.Id, deviceId.Version,
                                      (deviceId as IModuleIdentification).ModuleId};
            }
            else
            {
                param = new string[] {deviceId.Type.ToString(), deviceId.Id, deviceId.Version};
            }

            // Any failure to build a device from these parameters counts as missing from the
            // repository and yields an empty list with isMissingInRepo set.
            try
            {
                var newDevObj = objFactory.Create(param) as IDeviceObject;
                return GetDefaultDevices(newDevObj.Connectors);
            }
            catch(Exception)
            {              
                isMissingInRepo = true;
            }
            return new List<IDeviceIdentification>();
        }
        
        /// <summary >
        /// Get the default sub-devices.
        /// </summary >
        /// <param name="connectors">The connectors of a device.</param >
        /// <returns >Return the array of the IDeviceIdentification default sub-devices in device tree.</returns >
        /// 
        // This function can be used in the following cases:
        // case 1: 1-layer subEntries, e.g., DVPPLC for DA, DX, DC, DE... 
        //SlotAdapter-MaxDevices  ModulesCount
        // 8-slot,  SE |           10         0   
        // 9-slot,  SA |           11         1 
        // AS300          ?       10         0
        // AHM-Motion    1-Slot   11         0
        // AHM-DX        2-Slot   11         0
        // AHM-CAN       2-Slot   11         0
        // AHM-EtherCAT  4-Slot   14         0
        // AH-EC         4-Slot   13/14       0
        // case 2: 2-layer subEntries, e.g., DVPPLC for SC, SV... 
        //VarAdapter-MaxDevices  ModulesCount
        // COM3     |   1           0  
        // COME4    |   1           0  
        // BUS5     |   1           0  
        // USER6     |   1           0 
        public IList<IDeviceIdentification> GetDefaultDevices(IConnectorCollection connectors)
        {
            List<IDeviceIdentification> defaultDevices = new List<IDeviceIdentification>();
            if (connectors == null)
                return defaultDevices;

            foreach (IConnector connector in connectors)
            {
                // Only host connectors, the ones that accept children, can supply default
                // sub-devices.
                if (connector.ConnectorRole != ConnectorRole.Parent || connector.Adapters == null)
                    continue;

                var subDevices = GetDefaultDevices(connector.Adapters);
                if (subDevices.Any())
                    defaultDevices.AddRange(subDevices);
            }

            return defaultDevices;
        }

        private void GetAdapterDefaultDevices(object adapter, IList<IDeviceIdentification> defaultDevices)
        {
            if (adapter == null)
                return;

            int slot = 0;
            IDeviceIdentification defaultDevice;
            // The loop asks for slot 0, 1, 2 ... and stops at the first slot with no default
            // device, so a gap ends the list even if later slots have defaults.
            do
            {
                if (adapter is IVarAdapter2 varAdapter)
                {
                    defaultDevice = varAdapter.GetDefaultDevice(slot);
                }
                else
                {
                    ISlotAdapter slotAdapter = adapter as ISlotAdapter;
                    // Slot adapters that allow empty slots contribute no defaults at all; only
                    // adapters that require every slot to be filled are walked.
                    if (slotAdapter != null && !slotAdapter.AllowEmptySlot)
                    {
                        defaultDevice = slotAdapter.GetDefaultDevice(slot);
                    }
                    else
                    {
                        break;
                    }
                }

                // The slot index only advances on a hit, and a null result also ends the do-while,
                // so the loop cannot spin on the same slot.
                if (defaultDevice != null)
                {
                    defaultDevices.Add(defaultDevice);
                    ++slot;
                }
            }
            while (defaultDevice != null);
        }

        public IList<IDeviceIdentification> GetDefaultDevices(IAdapterList adapters)
        {
            List<IDeviceIdentification> defaultDevices = new List<IDeviceIdentification>();
            if (adapters == null)
                return defaultDevices;

            foreach (var adapter in adapters)
            {
                GetAdapterDefaultDevices(adapter, defaultDevices);
            }
            return defaultDevices;
        }
        #endregion

        #region Interface function for the PelreLin.FenlaRex.DeviceInsert.DeviceConnectVerify

        /// <summary>
        /// Check whether the device is the valid child to insert the parent device.(Used in the DeviceInsert-DeviceConnectVerify)
        /// </summary>
        /// <param name="parentDeviceId">The device Id of parent device.</param>
        /// <param name="targetDeviceId">The device Id of child device to insert.</param>
        /// <returns>true if it is valid, false if it is invalid.</returns>
        public bool CanBeChild(IDeviceIdentification parentDeviceId, IDeviceIdentification targetDeviceId)
        {
            if (parentDeviceId == null || targetDeviceId == null) return false;
            return FindMatchedConnector(parentDeviceId, targetDeviceId);
        }

        /// <summary>
        /// Check whether the device targetDeviceId is match the open slots in the parentNode.(Used in the DeviceInsert - DeviceConnectVerify)
        /// No further implements. Only check the very first level connectors of the parent node. 
        /// </summary>
        /// <param name="parentNode">The device node to be the parent of deviceId.</param>
        /// <param name="deviceId">The device to be checked.</param>
        /// <param name="removedInterfaceName">The connector interface to be removed when checking.</param>
        /// <returns>
        /// Returns true if the device's role matches at least one of the parent's open slots. 
        /// </returns>
        public bool CanBeChild(IPSNode parentNode, IDeviceIdentification deviceId, string removedInterfaceName)
        {
            if (parentNode == null || deviceId == null)
            {
                return false;
            }
            try
            {
                IDeviceObject targetDevObj = DeviceObjectHelper.Instance.GetDeviceObject(parentNode);
                IDeviceDescription deviceDesc = APEnvironment.ElreViaDevRepo.GetDevice(deviceId);

                foreach (IConnector connector in targetDevObj.Connectors)
                {
                    // Host connectors whose visible interface name contains removedInterfaceName
                    // are left out of the check; a null name keeps all connectors.
                    if (removedInterfaceName == null || !connector.VisibleInterfaceName.Contains(removedInterfaceName))
                    {
                        if (connector.ConnectorRole == ConnectorRole.Parent && FindConnectorWithRole(deviceDesc, connector, ConnectorRole.Child)) return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool CanBeChild(IDeviceObject parentObj, IDeviceObject devObj)
        {
            if (parentObj == null || devObj == null)
            {
                return false;
            }
            try
            {
                foreach (IConnector connector in parentObj.Connectors)
                {
                    if (connector.ConnectorRole == ConnectorRole.Parent && FindConnectorWithRole(devObj, connector, ConnectorRole.Child))
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Check whether the device is the valid child to insert the parent device.(Used in the DeviceInsert-DeviceConnectVerify)
        /// Only supports very first level. e.g., After inserting a DIAAXIS onto a DIAMOTION(V30),
        /// DIAHSP is valid to be inserted onto DIAAXIS. However, DIAHSP is NOT valid to be inserted onto DIAMOTION, 
        /// since the DIAMOTION(V30)'s option is set in V24, but not V30.
        /// </summary>
        /// <param name="parentDevDesc">The device description of parent device.</param>
        /// <param name="childDevDesc">The device description of child device to insert.</param>
        /// <returns>true if it is valid, false if it is invalid.</returns>
        public bool CanBeChild(IDeviceDescription parentDevDesc, IDeviceDescription childDevDesc)
        {
            return FindMatchedConnector(parentDevDesc, childDevDesc);
        }

        /// <summary>
        /// Check whether the srcConnector and the targetConnector have at least one common interface name,
        /// and whether both have the same IsExplicit value.
        /// If checkConnectorRole is true, also check whether the srcConnector.ConnectorRole value 
        /// and the targetConnector.ConnectorRole value are equal, otherwise return false.
        /// </summary>
        public bool HasMatchInterface(IConnector srcConnector, IConnector targetConnector, bool checkConnectorRole)
        {
            if (srcConnector == null || targetConnector == null) return false;
            if (checkConnectorRole && srcConnector.ConnectorRole != targetConnector.ConnectorRole) return false;
            // Connectors only match when both are explicit or both are not, even if they share an
            // interface name.
            if (srcConnector.IsExplicit != targetConnector.IsExplicit) return false;

            IList<string> srcInterfaces = GetInterfaceNames(srcConnector);
            IList<string> targetInterfaces = GetInterfaceNames(targetConnector);

            // Check
            return srcInterfaces.Intersect(targetInterfaces).Any();
        }

        #endregion

        #region Private functions relating with the PelreLin.FenlaRex.DeviceInsert.DeviceConnectVerify

        #region Common functions for interface of DeviceInsert-DeviceConnectVerify with DevChild      
        /// <summary>
        /// Get the list of string of interface names from connectors collection whose ConnectorRole is matched the
        /// input connectorRole.
        /// </summary>
        /// <param name="connectors"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public IList<string> GetInterfaceNames(IConnectorCollection connectors, ConnectorRole role)
        {
            if (connectors == null)
                throw new ArgumentNullException("connectors");

            List<string> result = new List<string>();

            // The foreach casts each item to IConnector7, so every connector in the collection
            // must implement it.
            foreach (IConnector7 connector in connectors)
            {
                if (connector.ConnectorRole == role)
                {
                    result.Add(connector.Interface);
                    foreach (string additionalInterface in connector.AdditionalInterfaces)
                    {
                        result.Add(additionalInterface);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Get a list of Connector interface names.
        /// Including connector Interface and AdditionalInterfaces.
        /// </summary>
        /// <param name="connector"> IConnector </param>
        /// <returns></returns>
        private IList<string> GetInterfaceNames(IConnector connector)
        {
            List<string> result = new List<string>();
            if (connector == null)
                return result;

            result.Add(connector.Interface);

            IConnector7 connectorV7 = connector as IConnector7;
            if (connectorV7 != null)
            {
                foreach (string additionalInterface in connectorV7.AdditionalInterfaces)
                {
                    result.Add(additionalInterface);
                }
            }
            return result;
        }

        /// <summary>
        /// Check device Interface only, or additional interface.
        /// Cannot use GetInterfaceNames() and Contains, because string != IList<string>.
        /// </summary>
        /// <returns></returns>        
        private bool ContainInterfaceName(IConnector connector, string interfaceName)
        {
            // The comparison is exact and case-sensitive, unlike the id comparisons in Match.
            if (interfaceName == connector.Interface)
            {
                return true;
            }
            IConnector7 connectorV7 = connector as IConnector7;
            if (connectorV7 != null)
            {
                foreach (string additionalName in connectorV7.AdditionalInterfaces)
                {
                    if (interfaceName == additionalName)
                    {
                        return true;
                    }
                }
                // Connectors without IConnector7 are checked against the main interface only.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Get the IConnector with the connectorRole and interfaceName from the designated deviceDescription.
        /// Return null if the deviceDescription is null, or it cannot be found.
        /// </summary>
        /// <param name="deviceDescription"></param>
        /// <param name="role"></param>
        /// <param name="interfaceName"></param>
        /// <returns></returns>
        public IConnector GetConnector(IDeviceDescription deviceDescription, ConnectorRole role, string interfaceName)
        {
            if (deviceDescription == null)
            {
                return null;
            }
            return GetConnector(deviceDescription.Connectors, role, interfaceName);
        }

        /// <summary>
        /// Get the IConnector with the connectorRole and interfaceName from the designated connectors.
        /// Return null if it cannot be found.
        /// </summary>
        /// <param name="connectors"></param>
        /// <param name="role"></param>
        /// <param name="interfaceName"></param>
        /// <returns></returns>
        public IConnector GetConnector(IConnectorCollection connectors, ConnectorRole role, string interfaceName)
        {
            foreach (IConnector connector in connectors)
            {
                if (connector.ConnectorRole == role)
                {
                    // For the master connector which has the additional interface name.
                    if (ContainInterfaceName(connector, interfaceName))
                    {
                        return connector;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get the IConnector with the connectorRole from the designated deviceDescription.
        /// </summary>
        /// <param name="deviceDescription"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public IEnumerable<IConnector> GetConnectors(IDeviceDescription deviceDescription, ConnectorRole role)
        {
            List<IConnector> connectors = new List<IConnector>();
            if (deviceDescription == null) return connectors;

            foreach (IConnector connector in deviceDescription.Connectors)
            {
                if (connector != null && connector.ConnectorRole == role)
                {
                    connectors.Add(connector);
                }
            }
            return connectors;
        }

        public IEnumerable<IConnector> GetConnectors(IConnectorCollection connectors, IEnumerable<string> connectorNamesOfParent)
        {
            // Keyed by the main Interface, so a second valid connector with the same interface
            // name is dropped and the first one seen wins.
            Dictionary<string, IConnector> keyValuePairs = new Dictionary<string, IConnector>();
            // Find any matched
            foreach(IConnector connector in connectors)
            {
                if(HasMatchedInterface(connector, connectorNamesOfParent))
                {
                    if (IsValidConnector(connector))
                    {
                        if (!keyValuePairs.ContainsKey(connector.Interface)) keyValuePairs.Add(connector.Interface, connector);
                    }
                }
            }
            // Add all valid if nothing is matched
            if(keyValuePairs.Count == 0)
            {
                foreach (IConnector connector in connectors)
                {
                    if (IsValidConnector(connector))
                    {
                        if (!keyValuePairs.ContainsKey(connector.Interface)) keyValuePairs.Add(connector.Interface, connector);
                    }
                }
            }
            return keyValuePairs.Values;
        }

        private bool IsValidConnector(IConnector connector)
        {
            // Valid means not explicit and carrying at least one host parameter.
            if (connector.IsExplicit) return false;
            if (connector.HostParameterSet == null) return false;
            if (connector.HostParameterSet.Count <= 0) return false;
            return true;
        }

        private bool HasMatchedInterface(IConnector connector, IEnumerable<string> connectorNamesOfParent)
        {
            return GetInterfaceNames(connector).Intersect(connectorNamesOfParent).Any();
        }

        public bool TryGetMatchInterface(IDeviceIdentification parentDeviceId, IDeviceIdentification childDeviceId, out string interfaceName)
        {
            interfaceName = string.Empty;
            if (parentDeviceId == null || childDeviceId == null)
            {
                return false;
            }
            IDeviceDescription parentDevDesc = APEnvironment.ElreViaDevRepo.GetDevice(parentDeviceId);
            IDeviceDescription childDevDesc = APEnvironment.ElreViaDevRepo.GetDevice(childDeviceId);
            if (parentDevDesc == null || childDevDesc == null)
            {
                return false;
            }
            return TryGetMatchInterface(parentDevDesc.Connectors, childDevDesc.Connectors, out interfaceName);
        }
        public bool TryGetMatchInterface(IConnectorCollection parentConnectors, IConnectorCollection childConnectors, out string interfaceName)
        {
            interfaceName = string.Empty;
            if (parentConnectors == null || childConnectors == null)
            {
                return false;
            }

            IList<string> hostConNames = GetInterfaceNames(parentConnectors, ConnectorRole.Parent);
            IList<string> clientConNames = GetInterfaceNames(childConnectors, ConnectorRole.Child);

            IEnumerable<string> matche = hostConNames.Intersect(clientConNames);
            if (matche.Any()) // Check   
            {
                // Only the first common name is reported, in the order of the parent's host
                // interfaces.
                interfaceName = matche.First();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the IConnector max device counts.
        /// If the connector is null, it will throw ArgumentNullException.
        /// If the Adapters of connector is null, return -1;
        /// </summary>
        /// <param name="connector"></param>
        /// <returns>Returns MaxDevices of the adapter for slot or variable for all related devices.
        /// </returns>
        public int GetMaxDevices(IConnector connector)
        {
            if (connector == null) throw new ArgumentNullException("connector");

            // -1 means the connector has no adapters; it also stays -1 when no adapter is a var or
            // slot adapter.
            if (connector.Adapters == null) return -1;

            int value = -1;
            // The first var or slot adapter decides the value; MaxDevices is read for var
            // adapters, ModulesCount for slot adapters.
            foreach (var adapter in connector.Adapters)
            {
                IVarAdapter varAdapter = adapter as IVarAdapter;
                if (varAdapter != null)
                {
                    value = varAdapter.MaxDevices;
                    break;
                }
                ISlotAdapter slotAdapter = adapter as ISlotAdapter;
                if (slotAdapter != null)
                {
                    value = slotAdapter.ModulesCount;
                    break;
                }
            }

            return value;
        }

        #endregion

        #region Common functions for interface of DeviceInsert-DeviceConnectVerify with Device Ids        

        private bool Match(IDeviceIdentification srcDevId, IDeviceIdentification destDevId, bool bCheckVersion)
        {
            if (srcDevId.Type != destDevId.Type)
                return false;
            if (!srcDevId.Id.Equals(destDevId.Id, StringComparison.OrdinalIgnoreCase))
                return false;
            if (bCheckVersion && !srcDevId.Version.Equals(destDevId.Version, StringComparison.OrdinalIgnoreCase))
                return false;
            return true;
        }
        private bool Match(IModuleIdentification srcModuleId, IModuleIdentification destModuleId)
        {
            // Two non-module identifications match; a module compared with a non-module does not.
            if (srcModuleId == null && destModuleId == null) return true;
            return (srcModuleId != null && destModuleId != null && srcModuleId.ModuleId.Equals(destModuleId.ModuleId, StringComparison.OrdinalIgnoreCase));
        }
        private bool Match(IDiaDeviceIdentification srcDiaDeviceIdentification, IDiaDeviceIdentification destDiaDeviceIdentification, bool bCheckProductClass, bool bCheckProductCode)
        {
            if (srcDiaDeviceIdentification == null || destDiaDeviceIdentification == null)
                return false;

            if (bCheckProductClass && !srcDiaDeviceIdentification.ProductClass.Equals(destDiaDeviceIdentification.ProductClass, StringComparison.OrdinalIgnoreCase))
                return false;
            if (bCheckProductCode && !srcDiaDeviceIdentification.ProductCode.Equals(destDiaDeviceIdentification.ProductCode, StringComparison.OrdinalIgnoreCase))
                return false;
            return true;
        }

        private bool Match(IDeviceIdentification deviceId, int type, string id, string version)
        {
            if (deviceId.Type != type) return false;
            if (string.IsNullOrEmpty(id)) return false;
            if (!deviceId.Id.Equals(id, StringComparison.OrdinalIgnoreCase)) return false;
            if (!string.IsNullOrEmpty(version) && !deviceId.Version.Equals(version, StringComparison.OrdinalIgnoreCase))
                return false;
            return true;
        }

        private bool Match(IModuleIdentification deviceModuleId, string moduleId)
        {
            // They should equal if both ModuleId are null or empty.
            if (deviceModuleId == null && string.IsNullOrEmpty(moduleId)) return true;
            // Return false if only one is null.
            return (deviceModuleId != null && !string.IsNullOrEmpty(moduleId) && deviceModuleId.ModuleId.Equals(moduleId, StringComparison.OrdinalIgnoreCase));
        }

        private bool IsCompatible(IDeviceIdentification deviceId, int type, string id, string version)
        {
            if (deviceId.Type != type) return false;
            if (string.IsNullOrEmpty(id)) return false;

            string compatibleId1, compatibleId2;
            //check compatibility
            if(!PelreLin.FenlaRex.ControlLib.Utility.Utility.GetCompatibleId(deviceId.Id, deviceId.Version, false, out compatibleId1) ||
                !PelreLin.FenlaRex.ControlLib.Utility.Utility.GetCompatibleId(id, version, false, out compatibleId2) ||
                !compatibleId1.Equals(compatibleId2, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            // A version is only compared when given; null or empty accepts any version of a
            // compatible id.
            if (!string.IsNullOrEmpty(version) && !deviceId.Version.Equals(version, StringComparison.OrdinalIgnoreCase))
                return false;
            return true;
        }

        private bool FindConnectorWithRole(IDeviceDescription deviceDesc, IConnector targetConnector, ConnectorRole connectorRole)
        {
            foreach (IConnector connector in deviceDesc.Connectors)
            {
                // Roles are checked here, so HasMatchInterface is called with checkConnectorRole
                // false; the two roles differ by design.
                if (connector.ConnectorRole == connectorRole && HasMatchInterface(targetConnector, connector, false))
                {
                    return true;
                }
            }            
            return false;
        }

        private bool FindConnectorWithRole(IDeviceObject deviceObj, IConnector targetConnector, ConnectorRole connectorRole)
        {
            foreach (IConnector connector in deviceObj.Connectors)
            {
                if (connector.ConnectorRole == connectorRole && HasMatchInterface(targetConnector, connector, false))
                {
                    return true;
                }
            }
            return false;
        }

        private bool FindMatchedConnector(IDeviceIdentification parentDeviceId, IDeviceIdentification targetDeviceId)
        {
            IDeviceDescription parentDevDesc = APEnvironment.ElreViaDevRepo.GetDevice(parentDeviceId);
            IDeviceDescription targetDevDesc = APEnvironment.ElreViaDevRepo.GetDevice(targetDeviceId);
            return FindMatchedConnector(parentDevDesc, targetDevDesc);
        }

        private bool FindMatchedConnector(IDeviceDescription parentDevDesc, IDeviceDescription childDevDesc)
        {
            if (parentDevDesc == null || childDevDesc == null)
            {
                return false;
            }

            // If it is a module, need to check its type and ID.
            IModuleIdentification childModuleId = childDevDesc.DeviceIdentification as IModuleIdentification;
            if (childModuleId != null)
            {
                // A module child may only go under the exact device type and id it belongs to,
                // before any connector is compared.
                if (childModuleId.Type != parentDevDesc.DeviceIdentification.Type || childModuleId.Id != parentDevDesc.DeviceIdentification.Id)
                {
                    return false;
                }
            }

            // Check interface of connectors of parent
            foreach (IConnector childConnector in parentDevDesc.Connectors)
            {
                // The loop variable holds the parent's host connectors, each of which is matched
                // against the child's client connectors.
                if (childConnector.ConnectorRole == ConnectorRole.Parent && FindConnectorWithRole(childDevDesc, childConnector, ConnectorRole.Child))
                    return true;
            }
            return false;
        }
        #endregion

        #endregion
        public bool IsSameProduct(IDeviceIdentification deviceId, string productName)
        {
            IDiaDeviceProperty deviceProperty;
            return APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceId, out deviceProperty)
                && string.Equals(deviceProperty.ProductName, productName, StringComparison.OrdinalIgnoreCase);
        }

        public bool TryGetConnectorId(string connectorItfName, IDeviceObject controlObj, out int connectorId)
        {
            connectorId = -1;
            if (controlObj == null)
            {
                return false;
            }
            foreach (IConnector7 con in controlObj.Connectors)
            {
                // Only the main Interface name is compared, not additional interfaces; the first
                // match gives the id, otherwise it stays -1.
                if (con.Interface.Equals(connectorItfName, StringComparison.InvariantCultureIgnoreCase))
                {
                    connectorId = con.ConnectorId;
                    return true;
                }
            }
            return false;
        }

        public string GetDeviceVersion(IDeviceObject devObject, int connectorId, int parameterId)
        {
            if (devObject == null)
            {
                return string.Empty;
            }
            string stValue;
            if (APEnvironment.DataElementHelper.GetValue(devObject, connectorId, parameterId, (string)null, out stValue))
            {
                object varVersion;
                TypeClass typeClass;
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(stValue, out varVersion, out typeClass);
                // The IEC converter hands back a boxed integer of varying width, so it is widened
                // to uint before the bytes are masked out.
                uint version = Convert.ToUInt32(varVersion, CultureInfo.InvariantCulture);
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                    (version & 0xFF000000) >> 24, (version & 0xFF0000) >> 16, (version & 0xFF00) >> 8, (version & 0xFF));
            }
            else
            {
                return string.Empty;
            }
        }

        // Get device property based on id, type and version.
        public bool GetCompatibleDeviceProperty(int type, string id, string version, out IDiaDeviceProperty devProperty)
        {
            // An installed exact entry wins; otherwise a compatible installed device with the same
            // type and version is searched for.
            if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(type, id, version, null, out devProperty))
            {
                if(devProperty !=null && devProperty.IsInstalled)
                {
                    return true;
                }
            }
            foreach(IDeviceDescription devDesc in APEnvironment.ElreViaDevRepo.GetAllDevices())
            {
                if(devDesc.DeviceIdentification.Type.Equals(type) && CheckIDAndVersion(devDesc, id, version))
                {
                    // Each failed lookup overwrites devProperty, so on a false result it holds
                    // whatever the last lookup set.
                    if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(devDesc.DeviceIdentification, out devProperty) && devProperty.IsInstalled)
                        return true;
                }
            }    
            return false;
        }

        private bool CheckIDAndVersion(IDeviceDescription deviceDescription, string id, string version)
        {
            string desID, ownID;
            // Both ids must map to the same compatible id and the versions must be equal, ignoring
            // case; the version must not be null.
            return PelreLin.FenlaRex.ControlLib.Utility.Utility.GetCompatibleId(deviceDescription.DeviceIdentification.Id, deviceDescription.DeviceIdentification.Version, false, out desID) &&
                PelreLin.FenlaRex.ControlLib.Utility.Utility.GetCompatibleId(id, version, false, out ownID) &&
                desID.Equals(ownID, StringComparison.InvariantCultureIgnoreCase) &&
                version.Equals(deviceDescription.DeviceIdentification.Version, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
