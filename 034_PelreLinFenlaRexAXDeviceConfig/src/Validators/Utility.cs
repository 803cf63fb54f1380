/*
 * Static helpers for device-configuration validators that walk the project tree, count axes and
 * fieldbus slaves, locate EIP adapters, check device version compatibility and sum module power
 * against power supplies. Most methods read devices through the APEnvironment service helpers,
 * either directly or through the three forwarding properties at the end of the class. Nodes that
 * are excluded from build, or whose device object cannot be resolved, are skipped by the counting
 * methods. The power check walks devices in list order and keeps a running load and supply,
 * splitting the list into segments at each right-side power supply. Adapter lookups resolve vendor
 * ID and product code either from association parameter sets or from the adapter's own device-info
 * data element.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
    using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;
    using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
    using PelreLin.FenlaRex.AXDeviceConfig.Resources;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Core.Interface.Message;
    using PelreLin.FenlaRex.Core.Utilities;
    using PelreLin.FenlaRex.Devices.Interface;
    
    /// <summary>
    /// Stateless holder, so all members can be called in any order. Each call queries the current
    /// environment afresh.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Classifies each child by device type and fills six counters. For example, two SM axes,
        /// one DML axis, one PO axis and one virtual axis give realAxisNum 3, smAxisNum 2,
        /// smlAxisNum 1, poAxisNum 1, virtualAxisNum 1 and allAxisNum 5. Children matching none of
        /// the types are ignored.
        /// </summary>
        public static void GetDifferentAxisNum(IList<IPSNode> allChildren, out uint realAxisNum, out uint smlAxisNum, out uint smAxisNum, out uint virtualAxisNum, out uint poAxisNum, out uint allAxisNum)
        {
            if (allChildren == null)
            {
                throw new ArgumentNullException("allChildren");
            }

            // Every out parameter must be assigned before the loop, because an empty list skips it
            // entirely and all counts stay zero.
            realAxisNum = 0;
            smlAxisNum = 0;
            smAxisNum = 0;
            virtualAxisNum = 0;
            allAxisNum = 0;
            poAxisNum = 0;

            foreach (IPSNode child in allChildren)
            {
                IDeviceObject deviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(child);
                if (deviceObj == null
                    || ObjectHelper.IsExcludedFromBuild(deviceObj.MetaObject))
                {
                    continue;
                }

                // The branches are exclusive, so a device matching several checks is counted once,
                // by the first branch it matches. SM and DML axes both add to realAxisNum.
                if (DeviceTypeHelper.IsSameDeviceType(deviceObj, AXDeviceConstants.ECAT_SM_AXIS_TYPE)
                    || DeviceTypeHelper.IsSameDeviceType(deviceObj, AXDeviceConstants.CAN_SM_AXIS_TYPE))
                {
                    ++realAxisNum;
                    ++smAxisNum;
                }
                else if (DeviceTypeHelper.IsSameDeviceType(deviceObj, AXDeviceConstants.ECAT_DML_AXIS_TYPE)
                   || DeviceTypeHelper.IsSameDeviceType(deviceObj, AXDeviceConstants.CAN_DML_AXIS_TYPE))
                {
                    ++realAxisNum;
                    ++smlAxisNum;
                }
                else if (DeviceTypeHelper.IsSameDevice(deviceObj, AXDeviceConstants.BUILT_IN_IO_TYPE, AXDeviceConstants.BUILT_IN_PO_AXIS))
                {
                    ++poAxisNum;
                }
                else if (DeviceTypeHelper.IsSameDeviceType(deviceObj, AXDeviceConstants.VIRTUAL_AXIS_TYPE))
                {
                    ++virtualAxisNum;
                }
            }

            // smAxisNum and smlAxisNum are breakdowns of realAxisNum, so they are left out of the
            // total to avoid counting the same axis twice.
            allAxisNum = realAxisNum + virtualAxisNum + poAxisNum;
        }

        /// <summary>
        /// Counts slaves in two passes. The first pass finds the master node among allNodes. The
        /// second pass counts that master's children whose device type matches 65, skipping
        /// excluded or unresolved ones. Returns 0 when no master matches.
        /// </summary>
        public static uint GetECATSlaveNum(IList<IPSNode> allNodes)
        {
            if (allNodes == null)
            {
                throw new ArgumentNullException("allNodes");
            }

            uint slaveNum = 0;
            IList<IPSNode> ecatSlaves = new List<IPSNode>();
            foreach (IPSNode node in allNodes)
            {
                IDeviceObject deviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(node);
                if (DeviceTypeHelper.IsSameDevice(deviceObj, 64, AXDeviceConstants.ECAT_MASTER_SOFTMOTION_ID))
                {
                    // The list is replaced rather than appended to, so if several nodes match,
                    // only the children of the last one are counted.
                    ecatSlaves = APEnvironment.PSHelper.GetAllChildren<IDeviceObject>(node.ProjectHandle, node.ObjectGuid);
                }
            }

            if (ecatSlaves.Count > 0)
            {
                foreach (IPSNode node in ecatSlaves)
                {
                    IDeviceObject deviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(node);
                    if (deviceObj == null
                        || ObjectHelper.IsExcludedFromBuild(deviceObj.MetaObject))
                    {
                        continue;
                    }

                    if (DeviceTypeHelper.IsSameDeviceType(deviceObj, 65))
                    {
                        ++slaveNum;
                    }
                }
            }

            return slaveNum;
        }

        /// <summary>
        /// Unlike the EtherCAT count, this looks only at the nodes passed in and does not descend
        /// into any parent. It counts those whose device type matches 18.
        /// </summary>
        public static uint GetCANopenSlaveNum(IList<IPSNode> allNodes)
        {
            if (allNodes == null)
            {
                throw new ArgumentNullException("allNodes");
            }

            uint slaveNum = 0;

            foreach (IPSNode node in allNodes)
            {
                IDeviceObject deviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(node);
                if (deviceObj == null
                    || ObjectHelper.IsExcludedFromBuild(deviceObj.MetaObject))
                {
                    continue;
                }

                if (DeviceTypeHelper.IsSameDeviceType(deviceObj, 18))
                {
                    ++slaveNum;
                }
            }

            return slaveNum;
        }

        /// <summary>
        /// Looks for project accessible local EIP adapters.
        /// </summary>
        /// <param name="controllerDeviceId">A controller device object to begin searching local adapter device.</param>
        /// <param name="eipLocalAdapterId">EIP local adapter ID.</param>
        /// <returns>
        /// An enumeration containing found EIP local adapter device objects.
        /// </returns>
        public static IEnumerable<IDeviceObject> FindLocalEipAdapter(IDeviceObject controllerDeviceId, int eipLocalAdapterType, string eipLocalAdapterId)
        {
            if (controllerDeviceId == null)
            {
                throw new ArgumentNullException("controllerDeviceId");
            }

            // First level of the search. It keeps the controller's children that match type 110
            // with EIP_ADAPTER_ID. The anonymous pair only carries the resolved device object
            // forward. A node whose GetObject result is not an IDeviceObject yields null, which
            // then goes to IsSameDevice.
            var deviceObjNodes = PSHelper.GetAllChildren<IDeviceObject>(controllerDeviceId.MetaObject.ProjectHandle, controllerDeviceId.MetaObject.ObjectGuid)
                .Select(node => new
                {
                    node,
                    deviceObj = node.GetObject(false) as IDeviceObject
                })
                .Where(b => DeviceTypeHelper.IsSameDevice(b.deviceObj, 110, AXDeviceConstants.EIP_ADAPTER_ID))
                .Select(b => b.deviceObj);

            var eipAdapterDeviceObjs = new List<IDeviceObject>();

            // Second level. Each adapter's children are filtered by the caller's type and ID, and
            // the matches are flattened into one list.
            foreach (IDeviceObject eipAdapterDeviceObj in deviceObjNodes)
            {
                var eipLocalAdapterDevices = PSHelper.GetAllChildren<IDeviceObject>(eipAdapterDeviceObj.MetaObject.ProjectHandle, eipAdapterDeviceObj.MetaObject.ObjectGuid)
                    .Select(eipChild =>
                        new
                        {
                            eipChild,
                            eipChildDeviceObj = eipChild.GetObject(false) as IDeviceObject
                        })
                    .Where(b => DeviceTypeHelper.IsSameDevice(b.eipChildDeviceObj, eipLocalAdapterType, eipLocalAdapterId))
                    .Select(b => b.eipChildDeviceObj);

                eipAdapterDeviceObjs.AddRange(eipLocalAdapterDevices);
            }

            // The result is already a materialized list, so repeated enumeration does not query
            // the project tree again.
            return eipAdapterDeviceObjs;
        }

        /// <summary>
        /// Returns true whenever compatibility cannot be decided: a null argument, or no adapter
        /// property for the device alone. Returns false and adds an error only when the strict
        /// lookup against the controller fails but the lenient one succeeds.
        /// </summary>
        public static bool ValidateIsCompatibleVersionDevice(IDeviceObject5 controllerObject, IPSNode currentNode, IDeviceObject5 deviceObject, IValidationResult result)
        {
            if (deviceObject == null || controllerObject == null)
            {
                return true;
            }

            IDeviceIdentification deviceId = deviceObject.DeviceIdentificationNoSimulation;
            IDiaFieldbusAdapterProperty adaperProp;
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(deviceId, false, out adaperProp))
            {
                return true;
            }

            // The fourth argument separates the two lookups: true here, false in the retry below.
            // If the strict lookup succeeds, the device counts as compatible.
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(controllerObject.DeviceIdentificationNoSimulation, deviceId, false, true, out adaperProp))
            {
                string name = deviceObject.DeviceInfo.Name;
                string message = string.Empty;
                // The retry's adapter property supplies the compatible version shown in the
                // message. If the retry also fails, no message is added and the method returns
                // true.
                if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(controllerObject.DeviceIdentificationNoSimulation, deviceId, false, false, out adaperProp))
                {
                    // Module identifications take the longer message format, which also includes
                    // ModuleId.
                    if (deviceId is IModuleIdentification)
                    {
                        message = string.Format(Resource.INCOMPATIBLE_MODULE_VERSION, name, deviceId.Type, deviceId.Id, ((IModuleIdentification)deviceId).ModuleId, deviceId.Version, (adaperProp as IDiaFieldbusAdapterProperty).CompatibleVersion);
                    }
                    else
                    {
                        message = string.Format(Resource.INCOMPATIBLE_DEVICE_VERSION, name, deviceId.Type, deviceId.Id, deviceId.Version, (adaperProp as IDiaFieldbusAdapterProperty).CompatibleVersion);
                    }

                    // Without a current node the message is tied to Guid.Empty.
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message, currentNode != null ? currentNode.ObjectGuid : Guid.Empty);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Walks devices in order, keeping totalConsumption and currentSupply as running values
        /// seeded by the caller. A right-rack power supply closes the current segment, checks it,
        /// then starts a new segment with its own supply. Any other power supply adds to the
        /// current supply. For example, a left supply of 500 followed by loads of 200 and 400
        /// reaches 600. A right supply of 300 then raises a warning against guid and resets the
        /// running values to 300 supply and 0 load. A final load of 100 passes, so the method
        /// returns false.
        /// </summary>
        public static bool ValidateDevicesConsumption(IValidationResult result, Guid guid, IEnumerable<IDevice> devices, int totalConsumption, int currentSupply, bool computeDetailPower, IValidationHelper2 validationHelper = null, IDiaDeviceRepository2 diaDeviceRepo = null)
        {
            Guid instanceId = guid;
            bool isValid = true;
            var powerInfos = new Dictionary<Guid, IModulePowerInfo>();

            // An empty or null device list is valid, and no messages are written.
            if (devices == null || !devices.Any())
            {
                return isValid;
            }

            // Null helpers fall back to the environment's instances. Callers can inject their own,
            // for example to keep messages out of the shared validator.
            if (validationHelper == null)
            {
                validationHelper = APEnvironment.ValidationHelper;
            }

            if (diaDeviceRepo == null)
            {
                diaDeviceRepo = APEnvironment.DiaDeviceRepo;
            }

            foreach (IDevice nextDevice in devices)
            {
                IDiaDeviceProperty devProp;
                // A device with no repository entry ends the whole check with false, and no
                // message is added.
                if (!diaDeviceRepo.GetDeviceProperty(nextDevice.Id, out devProp))
                {
                    return false;
                }

                int tmpConsumption, tmpSupply;

                // This fails only when devProp is null, and then the method returns true at once
                // without checking the remaining devices.
                if (!GetDeviceConsumption(devProp, out tmpConsumption, out tmpSupply))
                {
                    return true;
                }

                // Function-card load is added even for power supplies, but a supply's consumption
                // is never used below, so the extra load only matters for ordinary modules.
                ComputeFunctionCardPower(nextDevice, ref tmpConsumption);

                if (nextDevice.Id.DeviceCategory == DeviceCategory.PowerSupply)
                {
                    if (devProp != null
                        && devProp.RackPosition == RackPosition.Right)
                    {
                        // This checks the segment that the right-side supply is closing. The
                        // warning goes to the instance that opened that segment.
                        if (IsExceedPowerSupply(totalConsumption, currentSupply))
                        {
                            if (validationHelper != null)
                            {
                                validationHelper.AddMessage(result, Severity.Warning, Resource.VALIDATOR_WARNING_MSG_EXCEED_POWER_SUPPLY, instanceId);
                            }

                            isValid = false;
                        }

                        // From here on, warnings and the running values belong to this supply's
                        // segment.
                        instanceId = nextDevice.InstanceId;
                        currentSupply = tmpSupply;
                        totalConsumption = 0;
                    }
                    else
                    {
                        currentSupply += tmpSupply;
                    }
                }
                else
                {
                    totalConsumption += tmpConsumption;
                }

                // Snapshot of the running state after this device, keyed by instance. A repeated
                // InstanceId keeps only the last snapshot.
                powerInfos[nextDevice.InstanceId] = new ModulePowerInfo(totalConsumption, IsExceedPowerSupply(totalConsumption, currentSupply), currentSupply);
            }

            // The last segment has no closing supply, so it is checked here.
            if (IsExceedPowerSupply(totalConsumption, currentSupply))
            {
                if (validationHelper != null)
                {
                    validationHelper.AddMessage(result, Severity.Warning, Resource.VALIDATOR_WARNING_MSG_EXCEED_POWER_SUPPLY, instanceId);
                }

                isValid = false;
            }

            // The per-device power breakdown is reported only on request and when a helper is
            // available.
            if (computeDetailPower && validationHelper != null)
            {
                validationHelper.AddHWPowerMessage(result, powerInfos);
            }

            return isValid;
        }

        /// <summary>
        /// Adds the consumption of every function card that has a repository entry. Cards without
        /// one are skipped silently. This always uses the environment repository, even when the
        /// caller injected another one.
        /// </summary>
        private static void ComputeFunctionCardPower(IDevice device, ref int currentConsumption)
        {
            INIODevice nioDevice = device as INIODevice;
            if (nioDevice != null
                && nioDevice.SupportFunctionCard)
            {
                foreach (KeyValuePair<int, IFunctionCard> child in nioDevice.FunctionCards)
                {
                    IDiaDeviceProperty devProp;
                    int tmpConsumption, tmpSupply;
                    if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(child.Value.Id, out devProp)
                        && GetDeviceConsumption(devProp, out tmpConsumption, out tmpSupply))
                    {
                        currentConsumption += tmpConsumption;
                    }
                }
            }
        }

        /// <summary>
        /// Overload with an injected repository. A null repository gives false with both outputs at
        /// zero, instead of falling back to the environment repository.
        /// </summary>
        public static bool TryGetDeviceConsumption(IDeviceIdentification id, out int currentConsumption, out int currentSupply, IDiaDeviceRepository diaDeviceRepo)
        {
            currentConsumption = 0;
            currentSupply = 0;

            if (id == null)
            {
                return false;
            }

            if (diaDeviceRepo == null)
            {
                return false;
            }

            IDiaDeviceProperty devProp;
            if (!diaDeviceRepo.GetDeviceProperty(id, out devProp))
            {
                return false;
            }

            return GetDeviceConsumption(devProp, out currentConsumption, out currentSupply);
        }

        /// <summary>
        /// Same lookup as the overload above, but always against the environment repository.
        /// </summary>
        public static bool TryGetDeviceConsumption(IDeviceIdentification id, out int currentConsumption, out int currentSupply)
        {
            currentConsumption = 0;
            currentSupply = 0;

            if (id == null)
            {
                return false;
            }

            IDiaDeviceProperty devProp;
            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(id, out devProp))
            {
                return false;
            }

            return GetDeviceConsumption(devProp, out currentConsumption, out currentSupply);
        }

        /// <summary>
        /// Returns false only when the property is null. Otherwise it returns true with whatever
        /// values parsed, so unparsable text gives 0 rather than an error.
        /// </summary>
        private static bool GetDeviceConsumption(IDiaDeviceProperty devProperty, out int currentConsumption, out int currentSupply)
        {
            currentConsumption = 0;
            currentSupply = 0;

            if (devProperty == null)
            {
                return false;
            }

            Int32.TryParse(devProperty.AppearanceInfo.CurrentConsumption, out currentConsumption);
            Int32.TryParse(devProperty.AppearanceInfo.CurrentOutput, out currentSupply);
            // For power supplies, the CurrentConsumption field holds the supply amount. A supply
            // listing "500" therefore yields supply 500 and consumption 0, and the parsed
            // CurrentOutput is discarded.
            if (devProperty.Id.DeviceCategory == DeviceCategory.PowerSupply)
            {
                currentSupply = currentConsumption;
                currentConsumption = 0;
            }

            return true;
        }

        /// <summary>
        /// A supply of zero is treated as unknown and never exceeded. (600, 500) gives true, while
        /// (600, 0) and (500, 500) give false.
        /// </summary>
        public static bool IsExceedPowerSupply(int totalConsumption, int pwrConsumption)
        {
            return (totalConsumption > pwrConsumption
                    && pwrConsumption != 0);
        }

        /// <summary>
        /// Returns null when the connector or the parameter is not found.
        /// </summary>
        public static string GetDeviceParamValue(IDeviceObject deviceObj, int connectorId, long paramId)
        {
            return GetDeviceParameter(deviceObj, connectorId, paramId)?.Value;
        }

        /// <summary>
        /// Uses the first connector whose ID equals connectorId. object.Equals compares the boxed
        /// values, so the two IDs must also have the same runtime type.
        /// </summary>
        private static IParameter GetDeviceParameter(IDeviceObject deviceObj, int connectorId, long paramId)
        {
            IConnector connector = null;

            foreach (IConnector conn in deviceObj.Connectors)
            {
                if (object.Equals(conn.ConnectorId, connectorId))
                {
                    connector = conn;
                    break;
                }
            }

            if (connector != null)
            {
                return connector.HostParameterSet.GetParameter(paramId);
            }

            return null;
        }

        /// <summary>
        /// Searches the children of the scanner's parent for devices of type 120 that match either
        /// of the two local-adapter IDs. A null scanner gives an empty list.
        /// </summary>
        public static IEnumerable<IDeviceObject> FindSiblingEIPAdapters(IPSNode scannerNode)
        {
            if (scannerNode == null)
            {
                return new List<IDeviceObject>();
            }

            // This query is deferred, so the project tree is read each time the caller enumerates
            // the result.
            var allEIPAdapters = APEnvironment.PSHelper.GetAllChildren<IDeviceObject>(scannerNode.ParentNode)
                .Select(child =>
                    new
                    {
                        child,
                        deviceObj = child.GetObject(false) as IDeviceObject
                    })
                .Where(b => APEnvironment.DeviceTypeHelper.IsSameDevice(b.deviceObj, 120, AXDeviceConstants.DELTA_EIP_LOCAL_ADAPTER_ID)
                    || APEnvironment.DeviceTypeHelper.IsSameDevice(b.deviceObj, 120, AXDeviceConstants.EIP_LOCAL_ADAPTER_ID))
                .Select(b => b.deviceObj);

            return allEIPAdapters;
        }

        /// <summary>
        /// Returns the first adapter that is neither disabled nor excluded from build, or null if
        /// none qualifies. The order of the input decides which adapter wins.
        /// </summary>
        public static IDeviceObject GetOperationalAdapter(IEnumerable<IDeviceObject> adapterObjs)
        {
            if (!adapterObjs.Any())
            {
                return null;
            }

            var operationalAdapters = adapterObjs.Where(adapter => !adapter.Disable
                                                                && !APEnvironment.ObjectHelper.IsExcludedFromBuild(adapter.MetaObject));

            if (operationalAdapters.Any())
            {
                return operationalAdapters.First();
            }

            return null;
        }

        /// <summary>
        /// The connection ID is optional. When absent, a null connector ID is passed to the
        /// data-element lookup. The parameter ID is stored as an IEC literal, so it is converted
        /// from IEC form before being turned into an Int64 with invariant culture.
        /// </summary>
        public static IDataElement GetAdapterParameter(IDeviceObject deviceObj, IConfigParamSet paramSet, string paramPath)
        {
            if (deviceObj == null || paramSet == null)
            {
                return null;
            }

            int? connId = null;
            if (paramSet.ContainsParam(DeviceConfigDataBase.PARAM_CONN_ID))
            {
                connId = Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_CONN_ID), System.Globalization.CultureInfo.InvariantCulture);
            }

            return APEnvironment.DataElementHelper.GetDataElement(deviceObj, connId, Convert.ToInt64(ConfigHelper.ConvertFromIECValue(paramSet.GetValue(DeviceConfigDataBase.PARAM_ID)), System.Globalization.CultureInfo.InvariantCulture), paramPath);
        }

        /// <summary>
        /// Prefers values from the post-add associations. It falls back to the adapter's
        /// device-info data element, read from the default connector, when no association parameter
        /// set matches.
        /// </summary>
        public static AdapterValidationParameter GetAdapterValidationParameter(IDeviceObject deviceObj)
        {
            if (deviceObj == null)
            {
                return null;
            }

            List<DeviceAssociation> associations = DeviceConfigData.Instance().GetAssociationList(deviceObj as IDeviceObject16, TriggerEventType.PostObjectAdded);

            if (associations.Count != 0)
            {
                // Pairs every target operation with each of its parameter sets and keeps those
                // whose path is the vendor ID or the product code, ignoring case. From the first
                // match, both values are read by path using that one parameter set's connection
                // and parameter ID.
                var fromAssociations = associations.SelectMany(asc => asc.TargetOperations, (asc, op) => new { asc, op })
                                   .SelectMany(b => b.op.ParamSetList, (b, paramSet) => new { b, paramSet })
                                   .Where(b => b.paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH).Equals(AXDeviceConstants.ADAPTER_CONFIG_PARAM_VENDOR_ID, StringComparison.OrdinalIgnoreCase)
                                            || b.paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH).Equals(AXDeviceConstants.ADAPTER_CONFIG_PARAM_PRODUCT_CODE, StringComparison.OrdinalIgnoreCase))
                                  .Select(b => new AdapterValidationParameter()
                                    {
                                        VendorId = GetAdapterParameter(deviceObj, b.paramSet, AXDeviceConstants.ADAPTER_CONFIG_PARAM_VENDOR_ID).Value,
                                        ProductCode = GetAdapterParameter(deviceObj, b.paramSet, AXDeviceConstants.ADAPTER_CONFIG_PARAM_PRODUCT_CODE).Value
                                    })
                                  .FirstOrDefault();
                if (fromAssociations != null)
                {
                    return fromAssociations;
                }
            }

            var info = new AdapterValidationParameter();

            // Sub-element identifiers are compared case-sensitively. A field with no matching
            // sub-element stays at its default in the returned object.
            foreach (IDataElement dataElem in APEnvironment.DataElementHelper.GetDataElement(deviceObj, AXDeviceConstants.ADAPTER_DEFAULT_CONNECTOR_ID, AXDeviceConstants.ADAPTER_DEVICE_INFO_ID).SubElements)
            {
                if (dataElem.Identifier == AXDeviceConstants.ADAPTER_CONFIG_PARAM_PRODUCT_CODE)
                {
                    info.ProductCode = dataElem.Value;
                }
                else if (dataElem.Identifier == AXDeviceConstants.ADAPTER_CONFIG_PARAM_VENDOR_ID)
                {
                    info.VendorId = dataElem.Value;
                }
            }

            return info;
        }

        /// <summary>
        /// Forwards to APEnvironment on each access instead of caching, so the helpers in use at
        /// call time are returned. The two properties below work the same way.
        /// </summary>
        public static IDeviceTypeHelper DeviceTypeHelper
        {
            get
            {
                return APEnvironment.DeviceTypeHelper;
            }
        }

        public static IProjectStructureHelper PSHelper
        {
            get
            {
                return APEnvironment.PSHelper;
            }
        }

        public static IObjectHelper ObjectHelper
        {
            get
            {
                return APEnvironment.ObjectHelper;
            }
        }

        #region Internal Classes
        /// <summary>
        /// Per-device power snapshot for the hardware power message: the running load, the
        /// segment's supply, and whether that load exceeds the supply at that point.
        /// </summary>
        public class ModulePowerInfo : IModulePowerInfo
        {
            public ModulePowerInfo(int powerLoad, bool isExceed, int powerSupply)
            {
                PowerLoad = powerLoad;
                IsExceed = isExceed;
                PowerSupply = powerSupply;
            }

            public int PowerLoad { get; set; }
            public int PowerSupply { get; set; }
            public bool IsExceed { get; set; }
        }

        #endregion
    }
}
