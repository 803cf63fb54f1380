/*
 * Assigns a free network interface name to a device under a controller, and validates the names in
 * use. Process sends EtherCAT devices (type 64) to ProcessECATName and all other devices to
 * ProcessEthernetName. Each path builds the controller's permitted names, drops names already held
 * by other nodes under the same controller, and writes the first free name to the device in both
 * single- and double-quoted form. Validate collects the names in use into two instance lists, then
 * checks them against the permitted names and for duplicates, and then clears the lists. The
 * validation steps must run in that order because they share the flags on those lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.PLCIPSettings;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using static PelreLin.FenlaRex.AXDeviceConfig.Validators.Utility;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    /// <summary>
    /// Handles the SetNetworkName config operation: Process writes interface names and, for
    /// Ethernet, IP settings to a device, and Validate reports names that are outside the permitted
    /// range or used twice.
    /// </summary>
    [TypeGuid("{F9F1F9C1-FA33-4859-87D1-95EAEF14B67E}")]
    public class SetNetworkNameHandler : IDeviceConfigHandler
    {
        /// <summary>
        /// Data element ids read and written through DataElementHelper; each pair ending in SQ and
        /// DQ holds the same name, single-quoted and double-quoted, and readers try SQ first and
        /// fall back to DQ.
        /// </summary>
        private const long USE_NETWORKNAME_ID = 805458176L;
        private const long ENABLE_REDUNDANCYE_ID = 1073745920L;
        private const long USE_REDUNDANCYE_NETWORKNAME_ID = 1073745931L;
        private const long INTERFACE_NAME_ID = 1073745929L;
        private const long INTERFACE_NAME_EX_ID = 1073745930L;
        /// <summary>
        /// Device type ids checked by IsProfinetDevice when looking for PROFINET children of an EIP
        /// adapter.
        /// </summary>
        private const int PROFINET_DEVICE = 83;
        private const int PN_CONTROLLER = 80;
        /// <summary>
        /// Fixed connector used for every read during validation, unlike Process, which uses the
        /// connector from the operation's parameters.
        /// </summary>
        private const int CONN_ID = 2;

        /// <summary>
        /// Type ids that route Process and classify sibling nodes; ETHERCAT_TYPE_ID selects
        /// ProcessECATName, and every other type takes the Ethernet path.
        /// </summary>
        private const int ETHERCAT_TYPE_ID = 64;
        private const int ETHERNET_IP_TYPE_ID = 110;
        private const long ECAT_INTERFACE_NAME_SQ_ID = 805457920L;
        private const long ECAT_INTERFACE_NAME_DQ_ID = 805457921L;
        private const long NETIF_INTERFACE_NAME_SQ_ID = 10L;
        private const long NETIF_INTERFACE_NAME_DQ_ID = 12L;
        /// <summary>
        /// Key looked up in the controller's custom device settings to get its Ethernet adapter
        /// names.
        /// </summary>
        private const string ETHERNET_ADAPTER_KEY = "ethernet_adapter";

        public string OperationType => "SetNetworkName";
        /// <summary>
        /// Only the first parameter set of the operation is used; a missing device, operation or
        /// parameter set makes the call a silent no-op.
        /// </summary>
        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            if (deviceObject == null || op == null)
            {
                return;
            }

            IConfigParamSet paramSet = op.ParamSetList.FirstOrDefault();
            if (paramSet == null)
            {
                return;
            }

            int? connectorId = null;

            if (paramSet.ContainsParam(DeviceConfigDataBase.PARAM_CONN_ID))
            {
                // When the set has no connector id it stays null, and that null is passed to every
                // DataElementHelper read and write below.
                connectorId = Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_CONN_ID), CultureInfo.InvariantCulture);
            }

            if (deviceObject.DeviceIdentification.Type == ETHERCAT_TYPE_ID)
            {
                this.ProcessECATName(projectHandle, deviceObject, connectorId, paramSet);
            }
            else
            {
                this.ProcessEthernetName(projectHandle, deviceObject, connectorId, paramSet);
            }
        }

        /// <summary>
        /// Writes two names to an EtherCAT device: the first free name goes to the ECAT interface
        /// ids, and the name that follows it in the configured list goes to INTERFACE_NAME_ID and
        /// INTERFACE_NAME_EX_ID.
        /// </summary>
        private void ProcessECATName(int projectHandle, IDeviceObject deviceObject, int? connectorId, IConfigParamSet paramSet)
        {
            Tuple<string, string> netWorkNames = this.GetAvaliableECATNames(deviceObject, connectorId);
            // An empty Item1 means no free name remains (or the controller has no configured
            // names), so the device is left unchanged.
            if (string.IsNullOrEmpty(netWorkNames.Item1) || string.IsNullOrEmpty(netWorkNames.Item2))
            {
                return;
            }

            string intefaceNameQuote = $"'{netWorkNames.Item1}'";
            string intefaceNameDoubleQuote = $"\"{netWorkNames.Item1}\"";
            string netWorkNameQuote = $"'{netWorkNames.Item2}'";
            string netWorkNameDoubleQuote = $"\"{netWorkNames.Item2}\"";

            // All writes go to the object returned here, which is then stored once at the end with
            // SetObject, so the four values are committed together.
            IDeviceObject devObj = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);

            APEnvironment.DataElementHelper.SetValue(
                devObj,
                connectorId,
                ECAT_INTERFACE_NAME_SQ_ID,
                paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH),
                intefaceNameQuote);
            APEnvironment.DataElementHelper.SetValue(
                devObj,
                connectorId,
                ECAT_INTERFACE_NAME_DQ_ID,
                paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH),
                intefaceNameDoubleQuote);
            APEnvironment.DataElementHelper.SetValue(
                devObj,
                connectorId,
                INTERFACE_NAME_ID,
                paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH),
                netWorkNameQuote);
            APEnvironment.DataElementHelper.SetValue(
                devObj,
                connectorId,
                INTERFACE_NAME_EX_ID,
                paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH),
                netWorkNameDoubleQuote);

            // Stores the modified object back to the object manager; without this step the values
            // set above are not saved.
            APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, true, null);
        }

        /// <summary>
        /// Writes the first free Ethernet name to the device. If the root controller has an
        /// interface with that name, its IP address, subnet mask and default gateway are also
        /// copied into parameters 0, 1 and 2.
        /// </summary>
        private void ProcessEthernetName(int projectHandle, IDeviceObject deviceObject, int? connectorId, IConfigParamSet paramSet)
        {
            string interfaceName = this.GetAvaliableEthernetName(deviceObject, connectorId);
            // No free name means nothing is written, including the IP values.
            if (string.IsNullOrEmpty(interfaceName))
            {
                return;
            }

            IDeviceObject5 plcDevObj = APEnvironment.PSHelper.GetRootController(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle) as IDeviceObject5;
            // May be null, either when the controller has no IP setting whose name matches or when
            // the root controller is not an IDeviceObject5; in that case only the name is written.
            IPSetting ipSetting = this.GetIPAddressFromInterfaceName(plcDevObj, interfaceName);
            string interfaceNameQuote = $"'{interfaceName}'";
            string interfaceNameDoubleQuote = $"\"{interfaceName}\"";
            PLCIPSettingsHelper plcIPSetHelper = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(plcDevObj) as PLCIPSettingsHelper;

            IDeviceObject devObj = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);

            // Copy the IP address, sub mask and default gateway of the matching controller interface to the device.
            if (plcIPSetHelper != null && ipSetting != null)
            {
                APEnvironment.DataElementHelper.SetValue(devObj, connectorId, 0, paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH), plcIPSetHelper.PackIP(ipSetting.IPAddress));
                APEnvironment.DataElementHelper.SetValue(devObj, connectorId, 1, paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH), plcIPSetHelper.PackIP(ipSetting.SubnetMask));
                APEnvironment.DataElementHelper.SetValue(devObj, connectorId, 2, paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH), plcIPSetHelper.PackIP(ipSetting.DefaultGateway));
            }

            APEnvironment.DataElementHelper.SetValue(
                devObj,
                connectorId,
                NETIF_INTERFACE_NAME_SQ_ID,
                paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH),
                interfaceNameQuote);
            APEnvironment.DataElementHelper.SetValue(
                devObj,
                connectorId,
                NETIF_INTERFACE_NAME_DQ_ID,
                paramSet.GetValue(DeviceConfigDataBase.PARAM_PATH),
                interfaceNameDoubleQuote);
            APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, true, null);
        }

        /// <summary>
        /// Names from the controller's custom device settings take priority; the interface name
        /// config file is used only when those yield nothing. Names held by other nodes are then
        /// removed, and the first remaining name is returned, or empty if none remain.
        /// </summary>
        private string GetAvaliableEthernetName(IDeviceObject deviceObject, int? connectorId)
        {
            IPSNode currentNode = PSHelper.FindNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle);
            Guid plcGuid = PSHelper.GetRootControllerGuid(currentNode.ObjectGuid, currentNode.ProjectHandle);
            IDeviceObject5 plcDevObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(plcGuid) as IDeviceObject5;
            IList<IPSNode> allNodes = PSHelper.GetChildren(deviceObject.MetaObject.ProjectHandle, plcGuid);
            List<string> namesList = new List<string>();
            if (!string.IsNullOrEmpty(plcDevObj.DeviceInfo.Custom))
            {
                this.GetNetworkNamesFromDDF(plcDevObj, namesList);
            }

            if (namesList.Count == 0)
            {
                this.GetNetworkNamesFromConfig(plcDevObj, namesList, false);
            }

            this.RemoveOccupiedNames(allNodes, namesList, deviceObject, connectorId);

            if (namesList.Count > 0)
            {
                return namesList[0];
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns (first free name, the name that follows it in the full configured list, wrapping
        /// around). Example: configured [A,B,C] with A taken gives [B,C] free, so the result is (B,
        /// C); if only C is free, index 2+1 wraps to 0, giving (C, A).
        /// </summary>
        private Tuple<string, string> GetAvaliableECATNames(IDeviceObject deviceObject, int? connectorId)
        {
            IPSNode currentNode = PSHelper.FindNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle);
            Guid plcGuid = PSHelper.GetRootControllerGuid(currentNode.ObjectGuid, currentNode.ProjectHandle);
            IDeviceObject5 plcDevObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(plcGuid) as IDeviceObject5;
            IList<IPSNode> allNodes = PSHelper.GetChildren(deviceObject.MetaObject.ProjectHandle, plcGuid);
            List<string> namesList = new List<string>();
            this.GetNetworkNamesFromConfig(plcDevObj, namesList, isECATAdapter: true);
            // The unfiltered copy is kept so the second name can be picked from the full list,
            // even though that name may already be taken.
            List<string> namesCopied = namesList.Copy();
            this.RemoveOccupiedNames(allNodes, namesList, deviceObject, connectorId);

            if (namesCopied.Count == 0)
            {
                return new Tuple<string, string>(string.Empty, string.Empty);
            }

            string netWorkName = namesList.FirstOrDefault();
            // With a single configured name both items are the same. If every name is taken,
            // netWorkName is null, IndexOf gives -1, and the index becomes 0; the null Item1 then
            // stops ProcessECATName.
            string intefaceName = namesCopied[(namesCopied.IndexOf(netWorkName) + 1) % namesCopied.Count];
            return new Tuple<string, string>(netWorkName, intefaceName);
        }

        /// <summary>
        /// Get network names from config file.
        /// </summary>
        /// <param name="plcDevObj">Plc device object.</param>
        /// <param name="namesList">Network names list.</param>
        /// <param name="isECATAdapter">Is ECAT Adapter.</param>
        private void GetNetworkNamesFromConfig(IDeviceObject5 plcDevObj, List<string> namesList, bool isECATAdapter)
        {
            if (plcDevObj == null)
            {
                return;
            }

            // Uses the first config entry that lists the controller. Matching is by identification
            // without simulation, with the Id compared case-insensitively and the Type compared
            // exactly, so a controller in simulation mode maps to the same entry as the real one.
            foreach (NWInterfaceNames nwInterfaceNames in NWInterfaceNameConfig.ConfigData.InterfaceNamesList)
            {
                if (nwInterfaceNames.Controllers.Find(x => string.Equals(x.Id, plcDevObj.DeviceIdentificationNoSimulation.Id, StringComparison.OrdinalIgnoreCase) && x.Type == plcDevObj.DeviceIdentificationNoSimulation.Type) != null)
                {
                    if (isECATAdapter)
                    {
                        // Names are appended, not replaced, so the caller must pass an empty list
                        // when it wants only this entry's names.
                        namesList.AddRange(nwInterfaceNames.EtherCATNames);
                    }
                    else
                    {
                        namesList.AddRange(nwInterfaceNames.EtherNetNames);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Get network names from DDF.
        /// </summary>
        /// <param name="plcDevObj">Plc device object.</param>
        /// <param name="namesList">Network names list.</param>
        private void GetNetworkNamesFromDDF(IDeviceObject plcDevObj, List<string> namesList)
        {
            if (plcDevObj != null)
            {
                // Parses the controller's custom device settings string and appends every value
                // stored under the ethernet_adapter key.
                CustomSettings plcCustomSetttings = new CustomSettings(plcDevObj.DeviceInfo.Custom);

                namesList.AddRange(plcCustomSetttings.GetSettingValue(ETHERNET_ADAPTER_KEY));
            }
        }

        /// <summary>
        /// Remove the names which has been used.
        /// </summary>
        /// <param name="allNodes">All node.</param>
        /// <param name="namesList">Names list.</param>
        /// <param name="deviceObject">Device object.</param>
        /// <param name="connectorId">Connector Id of device object.</param>
        private void RemoveOccupiedNames(IList<IPSNode> allNodes, IList<string> namesList, IObject deviceObject, int? connectorId)
        {
            // if not in singlequote, it must be in double quote
            foreach (IPSNode node in allNodes)
            {
                // Skips nodes without a device object and the device being configured, so that a
                // device's own current name is not treated as taken.
                IDeviceObject deviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(node);
                string dataValue = string.Empty;

                if (deviceObj != null && deviceObj.MetaObject.ObjectGuid != deviceObject.MetaObject.ObjectGuid)
                {
                    // Only matching EIP adapters and EtherCAT masters (plain or SoftMotion) have a
                    // name read. Other nodes keep an empty dataValue, so Remove then only drops an
                    // empty entry if the list has one.
                    if (DeviceTypeHelper.IsSameDevice(deviceObj, ETHERNET_IP_TYPE_ID, AXDeviceConstants.EIP_ADAPTER_ID))
                    {
                        // The value is read on the connector of the device being configured, not
                        // on a fixed connector.
                        APEnvironment.DataElementHelper.GetValue(deviceObj, connectorId, NETIF_INTERFACE_NAME_SQ_ID, null, out dataValue);

                        if (string.IsNullOrEmpty(dataValue))
                        {
                            APEnvironment.DataElementHelper.GetValue(deviceObj, connectorId, NETIF_INTERFACE_NAME_DQ_ID, null, out dataValue);
                        }
                    }
                    else if (DeviceTypeHelper.IsSameDevice(deviceObj, ETHERCAT_TYPE_ID, AXDeviceConstants.ECAT_MASTER_SOFTMOTION_ID)
                        || DeviceTypeHelper.IsSameDevice(deviceObj, ETHERCAT_TYPE_ID, AXDeviceConstants.ECAT_MASTER_ID))
                    {
                        // Only the primary ECAT interface name is read here; the redundancy name
                        // ids are not checked when finding free names.
                        APEnvironment.DataElementHelper.GetValue(deviceObj, connectorId, ECAT_INTERFACE_NAME_SQ_ID, null, out dataValue);

                        if (string.IsNullOrEmpty(dataValue))
                        {
                            APEnvironment.DataElementHelper.GetValue(deviceObj, connectorId, ECAT_INTERFACE_NAME_DQ_ID, null, out dataValue);
                        }
                    }

                    // Values may be stored as 'name' or "name". Single and double quotes are
                    // stripped here before the name is compared with the bare names in the list.
                    dataValue = dataValue.Trim('\'', '"');
                    // List.Remove drops only the first match, so a name listed twice in the source
                    // stays available once.
                    namesList.Remove(dataValue);
                }
            }
        }

        /// <summary>
        /// Get the IP setting of an interface.
        /// </summary>
        /// <param name="deviceObject">Device object.</param>
        /// <param name="interfaceName">Interface name.</param>
        private IPSetting GetIPAddressFromInterfaceName(IDeviceObject deviceObject, string interfaceName)
        {
            // Returns the first IP setting of the controller whose interface name matches,
            // ignoring case; returns null when there is no device or no match.
            if (deviceObject == null)
            {
                return null;
            }

            IPSettingsBuilder ipBuild = new IPSettingsBuilder();
            var settings = ipBuild.GetIPSettings(null, deviceObject);

            foreach (IPSetting setting in settings)
            {
                if (setting.InterfaceName.Equals(interfaceName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return setting;
                }
            }

            return null;
        }

        #region 校验

        /// <summary>
        /// Names in use under the controller, one entry per name. They are filled by
        /// GetCurrentUsedNetworkNames, read by ValidateType and ValidateDuplicate, and cleared at
        /// the end of Validate, so they are only meaningful during one Validate call.
        /// </summary>
        private readonly List<NameInfo> currentECATNames = new List<NameInfo>();

        private readonly List<NameInfo> currentEthernetNames = new List<NameInfo>();

        /// <summary>
        /// One name in use: Name is stored without quotes, and Guid is the node's object. IsValid
        /// false keeps the entry out of duplicate checks. NeedValidation false keeps it out of the
        /// range check.
        /// </summary>
        private sealed class NameInfo
        {
            public string Name;
            public Guid Guid;
            public bool IsValid = true;
            public bool NeedValidation = true;

            public NameInfo()
            {
                this.Name = string.Empty;
                this.Guid = Guid.Empty;
            }
        }

        /// <summary>
        /// Validation is skipped when the root controller read through the object manager is in
        /// simulation mode. The permitted ranges here come only from the config file, not from the
        /// controller's custom device settings.
        /// </summary>
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
            if (op == null || deviceObject == null)
            {
                return;
            }

            IPSNode currentNode = PelreLin.FenlaRex.AXDeviceConfig.Validators.Utility.PSHelper.FindNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle);
            var plcGuid = PelreLin.FenlaRex.AXDeviceConfig.Validators.Utility.PSHelper.GetRootControllerGuid(currentNode.ObjectGuid, currentNode.ProjectHandle);

            IDeviceObject5 plcDevObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(plcGuid) as IDeviceObject5;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(currentNode.ProjectHandle, plcGuid);
            if (metaObject != null)
            {
                IDeviceObject5 devObj = metaObject.Object as IDeviceObject5;
                if (devObj != null && devObj.SimulationMode)
                {
                    return;
                }
            }

            IList<IPSNode> allNodes = PelreLin.FenlaRex.AXDeviceConfig.Validators.Utility.PSHelper.GetChildren(deviceObject.MetaObject.ProjectHandle, plcGuid);
            GetCurrentUsedNetworkNames(allNodes);

            List<string> validECATNames = new List<string>();
            List<string> validEthernetNames = new List<string>();

            GetNetworkNamesFromConfig(plcDevObj, validECATNames, true);
            GetNetworkNamesFromConfig(plcDevObj, validEthernetNames, false);

            // Must run before ValidateDuplicate. ValidateFieldBusType sets IsValid to false on
            // names outside the range, and ValidateDuplicate then leaves those out, so a bad name
            // is reported once and not also as a duplicate.
            ValidateType(validECATNames, validEthernetNames, deviceObject, op, result);
            ValidateDuplicate(deviceObject, op, result);

            // Clear cached list data.
            this.currentECATNames.Clear();
            // Clearing keeps the next Validate call from counting names from this run again.
            this.currentEthernetNames.Clear();
        }

        /// <summary>
        /// Groups valid names from both lists together, so an EtherCAT master and an EIP adapter
        /// using the same name also clash. The grouping is case-sensitive. Messages go only to
        /// entries of the device being validated; for example, masters M1 and M2 both using "eth0"
        /// produce one message when M1 is validated.
        /// </summary>
        private void ValidateDuplicate(IObject deviceObject, IConfigOperation op, IValidationResult result)
        {
            IEnumerable<IGrouping<string, NameInfo>> groupNames = (this.currentECATNames.Concat(this.currentEthernetNames).Where(j => j.IsValid)).GroupBy(n => n.Name).Where(i => i.Count() > 1);
            foreach (IGrouping<string, NameInfo> group in groupNames)
            {
                foreach (NameInfo groupName in group)
                {
                    if (deviceObject.MetaObject.ObjectGuid.Equals(groupName.Guid) && groupName.IsValid)
                    {
                        string message = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_DUPLICATE_NETWORK_NAME, $"\"{groupName.Name}\"");
                        APEnvironment.ValidationHelper.AddMessage(result, (Severity)op.ValidationSeverity, message, groupName.Guid);
                    }
                }
            }
        }

        /// <summary>
        /// Only device nodes that are included in the build and not disabled are counted; type 64
        /// and type 110 devices go to their own collectors, and all other types are ignored.
        /// </summary>
        private void GetCurrentUsedNetworkNames(IList<IPSNode> allNodes)
        {
            foreach (IPSNode node in allNodes)
            {
                IDeviceObject slaveDeviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(node);
                if (slaveDeviceObject != null && !APEnvironment.ObjectHelper.IsExcludedFromBuild(slaveDeviceObject.MetaObject) && !slaveDeviceObject.Disable)
                {
                    if (slaveDeviceObject.DeviceIdentification.Type == ETHERCAT_TYPE_ID)
                    {
                        this.CollectECATNames(slaveDeviceObject, node);
                    }
                    else if (slaveDeviceObject.DeviceIdentification.Type == ETHERNET_IP_TYPE_ID)
                    {
                        this.CollectEthernetNames(slaveDeviceObject, node);
                    }
                }
            }
        }

        /// <summary>
        /// For a plain or SoftMotion EtherCAT master, adds the primary name when its use flag is
        /// set, and adds the redundancy name when both redundancy flags are set, so one master can
        /// add two entries.
        /// </summary>
        private void CollectECATNames(IDeviceObject slaveDeviceObject, IPSNode controllerSlaveNode)
        {
            if (DeviceTypeHelper.IsSameDevice(slaveDeviceObject, ETHERCAT_TYPE_ID, AXDeviceConstants.ECAT_MASTER_SOFTMOTION_ID)
                || DeviceTypeHelper.IsSameDevice(slaveDeviceObject, ETHERCAT_TYPE_ID, AXDeviceConstants.ECAT_MASTER_ID))
            {
                APEnvironment.DataElementHelper.GetValue(slaveDeviceObject, CONN_ID, USE_NETWORKNAME_ID, null, out string useNetworkName);
                APEnvironment.DataElementHelper.GetValue(slaveDeviceObject, CONN_ID, ENABLE_REDUNDANCYE_ID, null, out string enableRed);
                APEnvironment.DataElementHelper.GetValue(slaveDeviceObject, CONN_ID, USE_REDUNDANCYE_NETWORKNAME_ID, null, out string useRedNetWorkName);
                // Convert.ToBoolean treats a null string as false and accepts "true" or "false" in
                // any case; any other text throws FormatException.
                bool isUseNetworkName = Convert.ToBoolean(useNetworkName, CultureInfo.InvariantCulture);
                bool isEnableRedundancy = Convert.ToBoolean(enableRed, CultureInfo.InvariantCulture);
                bool isUseRedNetWorkName = Convert.ToBoolean(useRedNetWorkName, CultureInfo.InvariantCulture);
                if (isUseNetworkName)
                {
                    NameInfo ni = new NameInfo();
                    ni.Guid = controllerSlaveNode.ObjectGuid;
                    APEnvironment.DataElementHelper.GetValue(slaveDeviceObject, CONN_ID, ECAT_INTERFACE_NAME_SQ_ID, null, out ni.Name);
                    if (string.IsNullOrEmpty(ni.Name))
                    {
                        APEnvironment.DataElementHelper.GetValue(slaveDeviceObject, CONN_ID, ECAT_INTERFACE_NAME_DQ_ID, null, out ni.Name);
                    }

                    ni.Name = ni.Name.Trim('\'', '"');
                    this.currentECATNames.Add(ni);
                }

                if (isEnableRedundancy && isUseRedNetWorkName)
                {
                    NameInfo ni = new NameInfo();
                    ni.Guid = controllerSlaveNode.ObjectGuid;
                    APEnvironment.DataElementHelper.GetValue(slaveDeviceObject, CONN_ID, INTERFACE_NAME_ID, null, out ni.Name);
                    if (string.IsNullOrEmpty(ni.Name))
                    {
                        APEnvironment.DataElementHelper.GetValue(slaveDeviceObject, CONN_ID, INTERFACE_NAME_EX_ID, null, out ni.Name);
                    }

                    ni.Name = ni.Name.Trim('\'', '"');
                    this.currentECATNames.Add(ni);
                }
            }
        }

        /// <summary>
        /// Each matching EIP adapter adds one entry, even when that entry is excluded from the
        /// checks.
        /// </summary>
        private void CollectEthernetNames(IDeviceObject slaveDeviceObject, IPSNode controllerSlaveNode)
        {
            if (DeviceTypeHelper.IsSameDevice(slaveDeviceObject, ETHERNET_IP_TYPE_ID, AXDeviceConstants.EIP_ADAPTER_ID))
            {
                NameInfo ni = new NameInfo();
                ni.Guid = controllerSlaveNode.ObjectGuid;
                var subNodes = controllerSlaveNode.GetNodes();
                bool haveProfinetSubNode = false;
                // An adapter with no active child device is not range-checked and is not counted
                // in duplicate checks.
                if (!this.NeedCheckInterfaceName(subNodes))
                {
                    ni.NeedValidation = false;
                    ni.IsValid = false;
                }

                if (this.HaveProfinetSubNode(subNodes))
                {
                    haveProfinetSubNode = true;
                }

                APEnvironment.DataElementHelper.GetValue(slaveDeviceObject, CONN_ID, NETIF_INTERFACE_NAME_SQ_ID, null, out ni.Name);
                if (string.IsNullOrEmpty(ni.Name))
                {
                    APEnvironment.DataElementHelper.GetValue(slaveDeviceObject, CONN_ID, NETIF_INTERFACE_NAME_DQ_ID, null, out ni.Name);
                }

                ni.Name = ni.Name.Trim('\'', '"');
                // An adapter with a PROFINET child and no stored name is excluded from both
                // checks, so an empty name there is not reported.
                if (haveProfinetSubNode && string.IsNullOrEmpty(ni.Name))
                {
                    ni.NeedValidation = false;
                    ni.IsValid = false;
                }

                this.currentEthernetNames.Add(ni);
            }
        }

        /// <summary>
        /// Returns true as soon as any child node holds a device that is included in the build and
        /// not disabled; the device type is not checked, and an empty array gives false.
        /// </summary>
        private bool NeedCheckInterfaceName(IPSNode[] nodes)
        {
            bool hasProfinet = false;
            foreach (IPSNode node in nodes)
            {
                if (node.GetObject(false) is IDeviceObject devObj)
                {
                    if (hasProfinet || (!APEnvironment.ObjectHelper.IsExcludedFromBuild(devObj.MetaObject) && !devObj.Disable))
                    {
                        hasProfinet = true;
                    }
                }
            }

            return hasProfinet;
        }

        /// <summary>
        /// Returns true if any child device has a PROFINET type, whether or not it is disabled or
        /// excluded from the build.
        /// </summary>
        private bool HaveProfinetSubNode(IPSNode[] nodes)
        {
            foreach (IPSNode node in nodes)
            {
                if (node.GetObject(false) is IDeviceObject devObj)
                {
                    if (this.IsProfinetDevice(devObj))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsProfinetDevice(IDeviceObject devObj)
        {
            return devObj.DeviceIdentification.Type == PROFINET_DEVICE
                                        || devObj.DeviceIdentification.Type == PN_CONTROLLER;
        }

        /// <summary>
        /// EtherCAT names are checked against the EtherCAT range and labelled with NETWORK_NAME;
        /// Ethernet names are checked against the Ethernet range and labelled with
        /// NETWORK_INTERFACE.
        /// </summary>
        private void ValidateType(List<string> validECATNames, List<string> validEthernetNames, IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
            this.ValidateFieldBusType(validECATNames, this.currentECATNames, deviceObject, op, Resource.NETWORK_NAME, result);
            this.ValidateFieldBusType(validEthernetNames, this.currentEthernetNames, deviceObject, op, Resource.NETWORK_INTERFACE, result);
        }

        private void ValidateFieldBusType(List<string> validNames, IEnumerable<NameInfo> currentNames, IObject deviceObject, IConfigOperation op, string prefix, IValidationResult result)
        {
            // An empty range means the config has no names for this controller, so nothing is
            // checked and every name is accepted.
            if (validNames.Count == 0)
            {
                return;
            }

            foreach (var nameInfo in currentNames.Where(ni => ni.Guid == deviceObject.MetaObject.ObjectGuid && ni.NeedValidation))
            {
                // The comparison is exact and case-sensitive. Example: range [eth0, eth1] and
                // stored name "ETH0" fails, is marked invalid, and the message lists the range as
                // "{eth0,eth1}".
                if (!validNames.Exists(str => string.Equals(str, nameInfo.Name, StringComparison.InvariantCulture)))
                {
                    // Marking the entry invalid here is what keeps it out of the duplicate check
                    // that runs afterwards.
                    nameInfo.IsValid = false;
                    string netWorkNames = string.Join(",", validNames);
                    string combinedValues = "{" + netWorkNames + "}";
                    string param = prefix + " \"" + nameInfo.Name + "\"" + Resource.SPACE_FOR_CHINESE;
                    string errorMsg = string.Format(CultureInfo.CurrentUICulture, Resource.ERROR_MSG_INVALID_PARAM_VALUE_RANGE, param, combinedValues);
                    APEnvironment.ValidationHelper.AddMessage(result, (Severity)op.ValidationSeverity, errorMsg, nameInfo.Guid);
                }
            }
        }
        #endregion
    }
}
