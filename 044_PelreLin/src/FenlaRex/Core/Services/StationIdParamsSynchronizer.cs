/*
 * Keeps the station number, and where it can be derived the IP address, on device manager ports in
 * step with device parameters in the project. Callers can sync one device object (after a
 * parameter edit, or in full when no parameter is given), all connections of a fieldbus, or an
 * Ethernet adapter from raw address bytes. Non-EtherCAT devices read a station parameter chosen
 * per connector module type from the "station_params" config table, which
 * OnAllSystemInstancesAvailable must load before any sync call. EtherCAT is handled per master:
 * the master port is reset to "0", then each slave gets its position in the I/O provider tree when
 * auto configuration is on, or the last digits of its EtherCAT address parameter when it is off.
 * When a sync reports a changed station, the network config editor is told and the device manager
 * is marked dirty.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Net;
using PelreLin.FenlaRex.Core.Interface;
using System.Globalization;
using System.Linq;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using Utility = PelreLin.FenlaRex.ControlLib.Utility.Utility;
using System.Diagnostics;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <summary>
    /// Holds two pieces of state between calls: the module-type map loaded at initialization and
    /// the I/O provider children cache used during EtherCAT auto-configuration walks.
    /// </summary>
    [SystemInterface("PelreLin.FenlaRex.Core.Services.StationIdParamsSynchronizer")]
    [TypeGuid("{244EACC8-B876-40A2-9373-C8907A3375D4}")]
    public class StationIdParamsSynchronizer : IStationIdParamsSynchronizer, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Station ID written to an EtherCAT master's port before its slaves are processed, and
        /// also used for any configured module type whose parameter id is -1.
        /// </summary>
        private readonly string DEFAULT_MASTER_STATION_ID = "0";
        /// <summary>
        /// Id of the master connector parameter read by UpdateEtherCATStationId; its value is
        /// parsed as an integer and any nonzero value selects the auto-configuration path.
        /// </summary>
        private const long AUTOCONFIG_PARAMETER = 805306368L;                   // "8010","0" (EtherCATMaster 2.x ether cat master device auto config with IP"192.168.10.0")
        /// <summary>
        /// Marker that ConvertHex2Decimal looks for; the text after it is parsed in base HEX_BASE.
        /// </summary>
        private readonly string HEX_PREFIX = "16#";
        private readonly int HEX_BASE = 16;
        /// <summary>
        /// Id of the EtherCAT slave address parameter, read from each slave's child connector when
        /// auto configuration is off.
        /// </summary>
        private const long PARAM_ETHERCAT_ADDRESS = 1074855936L;
        /// <summary>
        /// Memo of each I/O provider's Children, so the tree walk that FindIoProvider repeats once
        /// per slave does not re-query them; UpdateEtherCATStationId clears it after each run so
        /// later walks see the current tree.
        /// </summary>
        private readonly IDictionary<PELTELOR.ElreVia.DeviceObject.IIoProvider, PELTELOR.ElreVia.DeviceObject.IIoProvider[]> _ioProviderCache = new Dictionary<PELTELOR.ElreVia.DeviceObject.IIoProvider, PELTELOR.ElreVia.DeviceObject.IIoProvider[]>();
        /// <summary>
        /// Module type to the id of the parameter holding that module's station. It stays null
        /// until OnAllSystemInstancesAvailable runs, and IsTargetParameter dereferences it, so sync
        /// calls made before initialization throw.
        /// </summary>
        private IDictionary<int, long> _moduleStationIdParamMap;

        public void OnAllSystemInstancesAvailable()
        {
            // Rebuilt on each call. Each config entry's "type" is parsed as Int32 and "id" as
            // Int64 with the invariant culture. A missing key or a duplicate "type" throws, and
            // missing config leaves the map empty, so non-EtherCAT devices then find no station
            // parameter.
            _moduleStationIdParamMap = new Dictionary<int, long>();
            if (APEnvironment.ConfigData.GetData("station_params", out List<Dictionary<string, string>> moduleStationIdParamList))
            {
                foreach (var map in moduleStationIdParamList)
                    _moduleStationIdParamMap.Add(Convert.ToInt32(map["type"], CultureInfo.InvariantCulture), Convert.ToInt64(map["id"], CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Order matters: the parameter filter runs first, then PLC IP-setting Ethernet adapters
        /// are dropped, then the fieldbus type and node role are resolved. Only after that is the
        /// station written.
        /// </summary>
        public void SyncStationId(Guid objectGuid, IParameter changedParam)
        {
            if (!IsTargetParameter(changedParam))
                return;

            var deviceObject = DeviceObjHelper.GetDeviceObject(objectGuid);
            if (deviceObject == null)
                return;
            var controllerObject = GetControllerObject(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
            // These adapters take their station from the controller's IP settings rather than from
            // a station parameter, so parameter edits on them are not handled here.
            if (IsPLCIPSettingEthernetAdapter(deviceObject as IDeviceObject5, controllerObject))
                return;

            FBusType fieldbusType;
            FieldbusNodeRole nodeRole;
            if (!APEnvironment.FieldbusHelper.GetFieldbusInfo(deviceObject, out fieldbusType, out nodeRole))
                return;

            bool refreshUI;
            UpdateAdapterStationId(deviceObject, fieldbusType, nodeRole, changedParam, out refreshUI);

            var node = APEnvironment.PSHelper.FindNode(objectGuid);
            // Children of a junction device refresh the editor even when no port station changed.
            if (APEnvironment.FieldbusHelper.IsJunctionDeviceChildNode(node))
                refreshUI = true;

            if (refreshUI)
                RefreshUIEditor();
        }

        /// <summary>
        /// Resyncs every connection of one fieldbus with no changed parameter; Guid.Empty is
        /// ignored.
        /// </summary>
        public void SyncStationId(Guid fieldbusId)
        {
            if (Guid.Empty == fieldbusId)
                return;

            bool refreshUI = false;
            var connections = DeviceMgr.GetConnections(fieldbusId);

            foreach (var connection in connections)
            {
                // A master-level resync covers all slaves under that master. The first EtherCAT
                // connection with a master adapter guid therefore ends the loop, and connections
                // after it are not visited. Refresh flags gathered before the break still apply,
                // and the nested call refreshes the editor on its own.
                if (connection.FieldbusType == FBusType.EtherCAT)
                {
                    var masterAdapterGuid = GetMasterAdapterGuid(connection);
                    // An EtherCAT connection with neither a master nor a slave adapter is skipped
                    // and is not passed to UpdateConnectionStationId either.
                    if (!masterAdapterGuid.HasValue)
                        continue;

                    SyncStationId(masterAdapterGuid.Value, null);
                    break;
                }

                if (UpdateConnectionStationId(connection))
                    refreshUI = true;
            }

            if (refreshUI)
                RefreshUIEditor();
        }

        public void SyncEthernetAdapterStationId(Guid objectGuid, byte[] address)
        {
            var connection = DeviceMgr.GetConnection(objectGuid);
            if (connection == null)
                return;

            var device = DeviceMgr.FindDevice(connection.DeviceId);
            if (device == null)
                return;

            // Null or fewer than four bytes leaves the port untouched.
            if (address == null || address.Length < 4)
                return;

            IPAddress ipAddress = new IPAddress(address);
            IPort port = device.GetPort(connection.PortId);
            port.IPAddress = ipAddress.ToString();

            string stationId = address[3].ToString(CultureInfo.InvariantCulture);
            if (port.StationInfo != stationId)
            {
                port.StationInfo = stationId;
                RefreshUIEditor();
            }
        }

        #region Is Matched
        /// <summary>
        /// A null parameter means a full resync and always passes. Otherwise its id must be one of
        /// the configured station parameter ids, and any other parameter change is ignored.
        /// </summary>
        private bool IsTargetParameter(IParameter changedParam)
        {
            return (changedParam == null) || _moduleStationIdParamMap.Values.Contains(changedParam.Id);
        }
        #endregion
        #region Read Station ID Parameter
        /// <summary>
        /// "16#1A" gives "26". The prefix is matched case-insensitively anywhere in the string, and
        /// only the text after it is parsed. If parsing fails the input is returned untrimmed;
        /// input with no prefix comes back trimmed, so " 7" gives "7".
        /// </summary>
        private string ConvertHex2Decimal(string str)
        {
            try
            {
                int subIndex = str.IndexOf(HEX_PREFIX, StringComparison.InvariantCultureIgnoreCase);
                if (subIndex != -1)
                {
                    subIndex = subIndex + HEX_PREFIX.Length;
                    return Convert.ToInt32(str.Substring(subIndex), HEX_BASE).ToString(CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                return str;
            }
            return str.Trim();
        }

        private string GetStationId(string stationParam, out string ipAddress)
        {
            ipAddress = string.Empty;
            if (string.IsNullOrEmpty(stationParam))
                return string.Empty;

            if (stationParam.First() == '[' && stationParam.Last() == ']')
            {
                char[] chars = new[] { '[', ']' };
                string[] tokenParams = Array.ConvertAll(stationParam.TrimStart(chars).TrimEnd(chars).Split(','), ConvertHex2Decimal);
                int idIndex = tokenParams.Length - 1;
                ipAddress = string.Join(".", tokenParams);
                return tokenParams[idIndex];
            }
            return stationParam;
        }
        /// <summary>
        /// With a changed parameter, only that parameter's own value counts; a different id yields
        /// an empty string, so this connector contributes nothing. With null, the stored value is
        /// read from the host parameter set.
        /// </summary>
        private string GetParameterValue(IConnector deviceConn, IParameter changedParam, long paramId)
        {
            string param = string.Empty;
            if (changedParam != null)
            {
                if (changedParam.Id == paramId)
                    param = changedParam.Value;
            }
            else
                param = deviceConn.HostParameterSet.GetParameter(paramId).Value;

            return param;
        }

        /// <summary>
        /// Every connector is checked, and the last one whose module type is configured decides. A
        /// later connector yielding an empty value therefore overwrites an earlier one, and the
        /// method returns true only for a non-empty result.
        /// </summary>
        private bool GetStationParameter(IDeviceObject deviceObject, IParameter changedParam, out string stationParam)
        {
            stationParam = string.Empty;
            foreach (IConnector deviceConn in deviceObject.Connectors)
            {
                long paramId = -1;
                if (_moduleStationIdParamMap.TryGetValue(deviceConn.ModuleType, out paramId))
                {
                    // -1 in the config marks a default master whose station is fixed at "0".
                    if (paramId == -1) // master station id(default ethercat master)
                        stationParam = DEFAULT_MASTER_STATION_ID;
                    else
                        stationParam = GetParameterValue(deviceConn, changedParam, paramId);
                }
            }

            return !string.IsNullOrEmpty(stationParam);
        }
        #endregion
        #region Sync Station ID

        /// <summary>
        /// EtherCAT is handed over whole to UpdateEtherCATStationId; for other fieldbuses the node
        /// role decides which connection lookup finds this device's connection.
        /// </summary>
        private void UpdateAdapterStationId(IDeviceObject deviceObject, FBusType fieldbusType, FieldbusNodeRole nodeRole, IParameter changedParam, out bool refreshUI)
        {
            refreshUI = false;
            if (fieldbusType == FBusType.EtherCAT)
            {
                //If autoconfig is checked, Connection's StationInfo(Slave usb port station id) is determinated by fix EtherCAT Address(i.e. Connection).
                //In this case, UpdateEtherCATStationId(...) is just to write initial ID(ethercat master is initialized at 0 and ethercat slave offset is initialized by EtherCATAddress) and skip the auto(changedParam=null) update. 
                //When parameter is changed by ethercat master device PropertyView or EtherCAT Address in ethercat slave device PropertyView, it will update USB connector IP address and station number.
                UpdateEtherCATStationId(deviceObject, nodeRole, changedParam, out refreshUI);
                return;
            }

            // Roles not listed below keep connection null, and nothing is updated.
            IConnection connection = null;
            switch (nodeRole)
            {
                case FieldbusNodeRole.Adapter:
                    connection = DeviceMgr.GetConnection(deviceObject.MetaObject.ObjectGuid); break;
                case FieldbusNodeRole.Master:
                    connection = DeviceMgr.GetMasterConnection(deviceObject.MetaObject.ObjectGuid); break;
                case FieldbusNodeRole.Slave:
                    connection = DeviceMgr.GetSlaveConnection(deviceObject.MetaObject.ObjectGuid); break;
                
                case FieldbusNodeRole.StandaloneSlave:
                    connection = DeviceMgr.GetSlaveConnectionByStandaloneGuid(deviceObject.MetaObject.ObjectGuid); break;
            }

            if (connection == null)
                return;

            UpdateConnectionStationId(connection, deviceObject, nodeRole, changedParam, out refreshUI);
        }

        /// <summary>
        /// The adapter's own device is updated first, then every master adapter. Slave adapters are
        /// visited only when there are no master adapters, and the result ORs every refresh flag.
        /// </summary>
        private bool UpdateConnectionStationId(IConnection connection)
        {
            if(!UpdateConnectionStationIdPreCheck(connection))
                return false;

            bool refreshUI;
            UpdateConnectionStationId(connection, connection.Adapter.AdapterGuid, out refreshUI);
            bool refreshUIAll = refreshUI;

            if (connection.Adapter.MasterAdapters.Count > 0)
            {
                foreach (var masterAdapter in connection.Adapter.MasterAdapters)
                {
                    UpdateConnectionStationId(connection, masterAdapter.MasterAdapterGuid, out refreshUI);
                    refreshUIAll |= refreshUI;
                }

                return refreshUIAll;
            }

            if (connection.Adapter.SlaveAdapters.Count > 0)
            {
                foreach (var slaveAdapter in connection.Adapter.SlaveAdapters)
                {
                    // The standalone node is preferred because the Slave-role overload returns
                    // early for slave nodes that have a standalone node.
                    UpdateConnectionStationId(connection, (slaveAdapter.StandaloneSlaveNodeGuid != Guid.Empty) ? slaveAdapter.StandaloneSlaveNodeGuid : slaveAdapter.SlaveNodeGuid, out refreshUI);
                    refreshUIAll |= refreshUI;
                }
            }

            return refreshUIAll;
        }

        /// <summary>
        /// Null connections, INTERBUS and virtual fieldbuses are never synced from connection
        /// lists.
        /// </summary>
        private bool UpdateConnectionStationIdPreCheck(IConnection connection)
        {
            if (connection == null
                || connection.FieldbusType == FBusType.INTERBUS
                || connection.FieldbusType == FBusType.VIRTUAL_FIELDBUS)
                return false;
            else
                return true;
        }

        private void UpdateConnectionStationId(IConnection connection, IDeviceObject deviceObject, FieldbusNodeRole nodeRole, IParameter changedParam, out bool refreshUI)
        {
            refreshUI = false;

            var device = DeviceMgr.FindDevice(connection.DeviceId);
            if (device == null)
                return;

            // A slave node paired with a standalone node is skipped; its station is written when
            // the standalone node guid is synced.
            if (nodeRole == FieldbusNodeRole.Slave)
            {
                foreach (var slaveAdapter in connection.Adapter.SlaveAdapters)
                {
                    if (slaveAdapter.SlaveNodeGuid == deviceObject.MetaObject.ObjectGuid && slaveAdapter.StandaloneSlaveNodeGuid != Guid.Empty)
                        return;
                }
            }

            var controllerObject = GetControllerObject(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);

            // For a PLC IP-setting Ethernet adapter, the IP comes from the controller settings and
            // the station is the last byte. The port is left unchanged if the lookup fails, and
            // the station parameter path is never tried.
            if (IsPLCIPSettingEthernetAdapter(deviceObject as IDeviceObject5, controllerObject))
            {
                byte[] ipaddress;
                if (GetIPAddress(deviceObject, controllerObject, out ipaddress))
                {
                    var ipAddr = new IPAddress(ipaddress);
                    string stationId = ipaddress[3].ToString(CultureInfo.InvariantCulture);
                    UpdateNetworkInfo(device, connection, ipAddr.ToString(), stationId, out refreshUI);
                }

                return;
            }

            string stationParam;
            // Station parameter text may be a bracketed hex list or a plain value; see
            // GetStationId.
            if (GetStationParameter(deviceObject, changedParam, out stationParam))
            {
                string ip;
                string stationId = GetStationId(stationParam, out ip);
                UpdateNetworkInfo(device, connection, ip, stationId, out refreshUI);
            }
        }

        /// <summary>
        /// Resolves the guid to a device object and its role, then runs a full resync (null
        /// parameter) on the given connection. An empty guid, a missing object or missing fieldbus
        /// info leave refreshUI false.
        /// </summary>
        private void UpdateConnectionStationId(IConnection connection, Guid objectGuid, out bool refreshUI)
        {
            refreshUI = false;

            if (Guid.Empty == objectGuid)
                return;

            var deviceObject = DeviceObjHelper.GetDeviceObject(objectGuid);
            if (deviceObject == null)
                return;

            FBusType fieldbusType;
            FieldbusNodeRole nodeRole;
            if (!APEnvironment.FieldbusHelper.GetFieldbusInfo(deviceObject, out fieldbusType, out nodeRole))
                return;

            UpdateConnectionStationId(connection, deviceObject, nodeRole, null, out refreshUI);
        }

        private void UpdateNetworkInfo(IDevice device, IConnection connection, string ipAddress, string stationId, out bool refreshUI)
        {
            refreshUI = false;
            IPort port = device.GetPort(connection.PortId);
            // An empty ip from a plain station value is written only if IsValidIp accepts it.
            if (PelreLin.FenlaRex.Core.Utilities.Utility.IsValidIp(ipAddress))
                port.IPAddress = ipAddress;

            // Compared as strings, so "05" and "5" count as a change.
            if (port.StationInfo != stationId)
            {
                port.StationInfo = stationId;
                refreshUI = true;
            }
        }

        /// <summary>
        /// Auto configuration off: each child of the master, in sorted order, takes its station
        /// from its EtherCAT address parameter. Children without a slave connection are skipped.
        /// </summary>
        private void UpdateEtherCATStationIdUncheckInAutoConfig(Guid masterGuid, IObject deviceObject, FieldbusNodeRole nodeRole, IParameter changedParam, out bool refreshUI)
        {
            refreshUI = false;

            var sortedChildrenNodes = ProjectStructureHelper.Instance.GetSortedChildren(deviceObject.MetaObject.ProjectHandle, masterGuid);
            if (!sortedChildrenNodes.Any())
                return;

            foreach (var slaveNode in sortedChildrenNodes)
            {
                var slaveConnection = DeviceMgr.GetSlaveConnection(slaveNode.ObjectGuid);
                if (slaveConnection == null)
                    continue;

                var device = DeviceMgr.FindDevice(slaveConnection.DeviceId);
                var slaveDeviceObject = DeviceObjHelper.GetDeviceObject(slaveNode);

                // Only non-parent EtherCAT slave connectors carry the address parameter.
                foreach (IConnector deviceConn in slaveDeviceObject.Connectors)
                {
                    if (deviceConn.ModuleType == DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE
                        && deviceConn.ConnectorRole != ConnectorRole.Parent)
                    {
                        var param = GetEtherCATAddress(deviceObject, nodeRole, changedParam, slaveDeviceObject, deviceConn);
                        IPort port = device.GetPort(slaveConnection.PortId);
                        if (UpdateStationInfo(param, port))
                        {
                            refreshUI = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The pending value is used only when the edited parameter is the address of this very
        /// slave, edited with the Slave role. Edits on the master or on another slave read each
        /// slave's stored address.
        /// </summary>
        private static string GetEtherCATAddress(IObject deviceObject, FieldbusNodeRole nodeRole, IParameter parameter, IObject slaveDeviceObject, IConnector deviceConn)
        {
            string param;
            if (parameter != null
                && slaveDeviceObject.MetaObject.ObjectGuid == deviceObject.MetaObject.ObjectGuid
                && nodeRole == FieldbusNodeRole.Slave && parameter.Id == PARAM_ETHERCAT_ADDRESS)
            {
                param = parameter.Value;
            }
            else
            {
                param = deviceConn.HostParameterSet.GetParameter(PARAM_ETHERCAT_ADDRESS).Value;
            }
            return param;
        }

        /// <summary>
        /// Runs per master: the master guid comes from the node role, then the master's port is
        /// located on the root controller.
        /// </summary>
        private void UpdateEtherCATStationId(IObject deviceObject, FieldbusNodeRole nodeRole, IParameter changedParam, out bool refreshUI)
        {
            refreshUI = false;

            var projectHandle = deviceObject.MetaObject.ProjectHandle;
            var masterGuid = GetMasterGuid(deviceObject, nodeRole);
            if (object.Equals(masterGuid, Guid.Empty))
                return;

            // The master's port belongs to the root controller device, so the connection is
            // searched there rather than on the master itself.
            var rootControllerGuid = ProjectStructureHelper.Instance.GetRootControllerGuid(masterGuid, projectHandle);
            var masterController = DeviceMgr.FindDevice(rootControllerGuid);
            if (masterController == null)
                return;

            var masterConnection = GetMasterConnection(masterGuid, masterController);
            if (masterConnection == null)
                return;

            //Reset master station id firstly and in case there is no slave node.
            masterController.GetPort(masterConnection.PortId).StationInfo = DEFAULT_MASTER_STATION_ID;

            // Parent-role connectors of the master device object hold the auto-configuration
            // parameter.
            var configNode = ProjectStructureHelper.Instance.FindNode(masterGuid, projectHandle);
            var masterDeviceObject = DeviceObjHelper.GetDeviceObject(configNode);
            foreach (IConnector masterConn in masterDeviceObject.Connectors)
            {
                if (masterConn.ConnectorRole == ConnectorRole.Parent)
                {
                    string param = string.Empty;
                    // The pending value is used only when the master itself is being edited;
                    // otherwise the stored value is read.
                    if (changedParam != null && changedParam.Id == AUTOCONFIG_PARAMETER && nodeRole == FieldbusNodeRole.Master)
                        param = changedParam.Value;
                    else
                        param = masterConn.HostParameterSet.GetParameter(AUTOCONFIG_PARAMETER).Value;

                    // "1" gives true and "0" gives false; non-numeric text throws a
                    // FormatException.
                    if (Convert.ToBoolean(Convert.ToInt32(param, CultureInfo.InvariantCulture)))
                    {
                        //Update auto config slave isolate
                        UpdateEtherCATStationIdWithAutoConfig(projectHandle, masterGuid, masterConn, out refreshUI);
                    }
                    else
                    {
                        UpdateEtherCATStationIdUncheckInAutoConfig(masterGuid, deviceObject, nodeRole, changedParam, out refreshUI);
                    }
                }
                
            }
            // Clear IIO data provider child for cache (avoid invalid cache).
            _ioProviderCache.Clear();
        }

        /// <summary>
        /// Master role gives the object itself and Slave role its parent; any other role gives
        /// Guid.Empty, which makes the caller stop.
        /// </summary>
        private static Guid GetMasterGuid(IObject deviceObject, FieldbusNodeRole nodeRole)
        {
            var masterGuid = Guid.Empty;
            switch (nodeRole)
            {
                case FieldbusNodeRole.Master:
                    masterGuid = deviceObject.MetaObject.ObjectGuid;                // ether cat manager
                    break;

                case FieldbusNodeRole.Slave:
                    masterGuid = deviceObject.MetaObject.ParentObjectGuid;          // ether cat manager
                    break;
            }
            return masterGuid;
        }

        /// <summary>
        /// Returns the first controller connection whose adapter lists masterGuid among its master
        /// adapters, or null.
        /// </summary>
        private static IConnection GetMasterConnection(Guid masterGuid, IDevice masterController)
        {
            IConnection masterConnection = null;
            foreach (var conn in masterController.Connections)
            {
                if (conn.Adapter.MasterAdapters.Exists(master => master.MasterAdapterGuid.Equals(masterGuid)))
                {
                    masterConnection = conn;
                    break;
                }
            }

            return masterConnection;
        }

        /// <summary>
        /// Tells the network config editor, if one is available, to re-read station IDs, then flags
        /// the device manager dirty.
        /// </summary>
        private void RefreshUIEditor()
        {
            var nwEditor = ConfigHelper.Instance.GetNWConfigEditor();
            if (nwEditor != null)
                nwEditor.UpdateStationId();

            APEnvironment.DeviceMgr.SetDirty();
        }

        #endregion

        #region PrivateProperty
        /// <summary>
        /// Virtual so a derived type can supply another device manager. The lookups in this class
        /// go through it, while RefreshUIEditor uses APEnvironment.DeviceMgr directly.
        /// </summary>
        protected virtual IDiaDeviceManager DeviceMgr
        {
            get
            {
                return APEnvironment.DeviceMgr;
            }
        }
        #endregion

        #region PrivateMethod

        /// <summary>
        /// Depth-first, pre-order count of enabled EtherCAT slave child connectors met before the
        /// target. For example, searching C from 1 under slaves A, B (disabled), C: A raises the
        /// count to 2, B returns false without counting or descending, and C matches with iAddress
        /// 2.
        /// </summary>
        private bool FindIoProvider(IIoProvider ioprovider, Guid objectGuid, ref int iAddress)
        {
            var connector = ioprovider as IConnector;
            if ((connector.ModuleType == DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE) && (connector.ConnectorRole == ConnectorRole.Child))
            {
                var isMatched = IsMatchedObject(connector, objectGuid);
                // True means the target was found and the search stops. False means a missing or
                // disabled device, whose subtree is pruned, and the search continues with the next
                // sibling.
                if (isMatched.HasValue)
                    return isMatched.Value;

                iAddress = iAddress + 1;
            }

            var children = GetChildren(ioprovider);
            if (children == null || children.Length == 0)
                return false;

            foreach (var subIoProvider in children)
            {
                if (FindIoProvider(subIoProvider, objectGuid, ref iAddress))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Tri-state result: false for a missing or disabled device object, true for the target,
        /// and null when the walk should count this connector and go deeper.
        /// </summary>
        private bool? IsMatchedObject(IConnector conn, Guid objectGuid)
        {
            var deviceObj = conn.GetDeviceObject();
            var metaObj = deviceObj?.MetaObject;

            if (deviceObj == null || deviceObj.Disable || metaObj == null)
                return false;

            if (metaObj.ObjectGuid == objectGuid)
                return true;

            return null;
        }

        /// <summary>
        /// Keyed by provider reference; entries live until UpdateEtherCATStationId clears the
        /// cache.
        /// </summary>
        private IIoProvider[] GetChildren(IIoProvider ioprovider)
        {
            if (!_ioProviderCache.ContainsKey(ioprovider))
            {
                _ioProviderCache[ioprovider] = ioprovider.Children;
            }
            return _ioProviderCache[ioprovider];
        }

        /// <summary>
        /// Auto configuration on: each slave's station is its 1-based position in the master's I/O
        /// provider tree, so addresses in parameters are ignored.
        /// </summary>
        private void UpdateEtherCATStationIdWithAutoConfig(int projectHandle, Guid masterGuid, IConnector masterConnector, out bool refreshUI)
        {
            refreshUI = false;
            var sortedChildNodes = ProjectStructureHelper.Instance.GetSortedChildren(projectHandle, masterGuid);
            if (!sortedChildNodes.Any())
                return;

            // Fetched once and reused for every slave lookup in the loop.
            var connectionCache = DeviceMgr.GetAllConnections();

            foreach (var slaveNode in sortedChildNodes)
            {
                var slaveConn = DeviceMgr.GetSlaveConnection(slaveNode.ObjectGuid, connectionCache);
                if (slaveConn == null)
                    continue;

                //Ethernet means EtherCAT Slave. Each Slave parameter "EtherCATAdress" will be reset by auto config.
                //Because the EtherCATAdress of slave unit must exist in reality, the address format is first from right digit(unit) dedcimal and preceding master offset digit(decimal), i.e. first slave unit address is "xx1"("000","001","002", etc.) and offset address is 100 or empty.
                // However, the module(ioprovider) in hardware setting starts from 1 instead of 0, so it required to add 1 by hand.
                var slaveOffset = 1;
                // A connection without a slave adapter searches for Guid.Empty.
                Guid slaveGuid = Guid.Empty;
                var slaveAdapter = slaveConn.Adapter.GetSlaveAdapter();
                if (slaveAdapter != null)
                {
                    slaveGuid = slaveAdapter.SlaveNodeGuid;
                }

                // Slaves not found in the tree keep their current station.
                if (FindIoProvider(masterConnector as IIoProvider, slaveGuid, ref slaveOffset))
                {
                    if (UpdateStationInfo(slaveNode, slaveConn, slaveOffset))
                    {
                        refreshUI = true;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the last two characters as a decimal number: "101" gives "01" and then "1"; "12"
        /// stays "12"; a single "7" gives "7". Non-digit text makes int.Parse throw. Returns true
        /// only when the port value changed.
        /// </summary>
        private bool UpdateStationInfo(string etherCATAddrInStr, IPort targetPort)
        {
            if (string.IsNullOrWhiteSpace(etherCATAddrInStr))
                return false;
            if (targetPort == null)
                return false;

            var stationId = etherCATAddrInStr[etherCATAddrInStr.Length - 1].ToString(CultureInfo.InvariantCulture);
            if (etherCATAddrInStr.Length >= 2)
            {
                stationId = Convert.ToString(int.Parse(etherCATAddrInStr.Substring(etherCATAddrInStr.Length - 2), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }

            if (targetPort.StationInfo != stationId)
            {
                targetPort.StationInfo = stationId;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the offset as text, for example 3 as "3", to the slave connection's port for each
        /// non-parent EtherCAT slave connector. Returns whether any write changed the value.
        /// </summary>
        private bool UpdateStationInfo(IPSNode slaveNode, IConnection slaveConnection, int slaveOffset)
        {
            bool refreshUI = false;
            var device = DeviceMgr.FindDevice(slaveConnection.DeviceId);
            var slaveDeviceObject = DeviceObjHelper.GetDeviceObject(slaveNode);

            foreach (IConnector deviceConn in slaveDeviceObject.Connectors)
            {
                if (deviceConn.ModuleType == DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE
                    && deviceConn.ConnectorRole != ConnectorRole.Parent)
                {
                    var param = Convert.ToString(slaveOffset, CultureInfo.InvariantCulture);
                    var port = device.GetPort(slaveConnection.PortId);
                    if (port.StationInfo != param)
                    {
                        port.StationInfo = param;
                        refreshUI = true;
                    }
                }
            }
            return refreshUI;
        }

        /// <summary>
        /// Works in two steps: the interface name comes from the device's settings helper, then the
        /// IP for that name comes from the controller. The pre-sized buffer is meaningful only when
        /// true is returned, and exceptions are traced and give false.
        /// </summary>
        private bool GetIPAddress(IDeviceObject deviceObj, IDeviceObject controllerObj, out byte[] address)
        {
            address = new byte[4]; // 4 bytes for IP address

            if (deviceObj == null || controllerObj == null)
                return false;

            try
            {
                string interfaceName;
                APEnvironment.PLCIPSettingsHelperFactory.GetEIPSettingsHelper(deviceObj).GetInterfaceName(out interfaceName);
                if (string.IsNullOrEmpty(interfaceName))
                    return false;

                // Surrounding single quotes are removed before the name is used as a lookup key.
                interfaceName = interfaceName.TrimStart('\'').TrimEnd('\'');

                if (!(APEnvironment.PLCIPSettingsHelperFactory.GetPLCIPSettingsHelper(controllerObj)).TryGetIPAddress(interfaceName, out address))
                    return false;
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the device's non-simulation identity matches the Ethernet adapter info
        /// (type exactly, id case-insensitively) and the controller is a listed target. Any
        /// exception gives false.
        /// </summary>
        private bool IsPLCIPSettingEthernetAdapter(IDeviceObject5 deviceObj, IDeviceObject5 controllerObj)
        {
            try
            {
                IDeviceObjectInfo ethernetAdpInfo = APEnvironment.PLCIPSettingsHelperFactory.GetEthernetAdapterInfo();
                if (ethernetAdpInfo == null)
                    return false;

                if (deviceObj == null || controllerObj == null)
                    return false;
                if (deviceObj.DeviceIdentificationNoSimulation.Type != ethernetAdpInfo.Type ||
                   !string.Equals(deviceObj.DeviceIdentificationNoSimulation.Id, ethernetAdpInfo.Id, StringComparison.OrdinalIgnoreCase))
                    return false;

                return IsTargetController(controllerObj);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                return false;
            }
        }

        private bool IsTargetController(IDeviceObject5 controllerObj)
        {
            // A controller qualifies when any configured entry matches its type, id and version
            // under Utility.IsMatchWithCompatibleVersion.
            return APEnvironment.PLCIPSettingsHelperFactory.GetPLCIPSettingsConfigData().ControllerList
                .Any((devObjInfo) => Utility.IsMatchWithCompatibleVersion(controllerObj.DeviceIdentificationNoSimulation.Type,
                                                                    controllerObj.DeviceIdentificationNoSimulation.Id,
                                                                    controllerObj.DeviceIdentificationNoSimulation.Version,
                                                                    devObjInfo.Type, devObjInfo.Id, devObjInfo.CompatibleVersion));
        }

        /// <summary>
        /// Walks from the device's node up to its controller node. The as-cast gives null when the
        /// controller object is not an IDeviceObject5, which the IP-setting checks treat as no
        /// match.
        /// </summary>
        private IDeviceObject5 GetControllerObject(int projectHandle, Guid devObjectGuid)
        {
            IPSNode pipNode = PSHelper.FindNode(devObjectGuid, projectHandle);
            IPSNode controllerNode = PSHelper.GetControllerNode(pipNode);
            return DeviceObjHelper.GetDeviceObject(controllerNode.ObjectGuid) as IDeviceObject5;
        }

        /// <summary>
        /// Prefers the connection's own master adapter guid; otherwise a slave adapter's master
        /// guid, so a slave connection resolves to its master.
        /// </summary>
        private Guid? GetMasterAdapterGuid(IConnection connection)
        {
            if (connection == null)
                return null;

            var masterAdapter = connection.Adapter.GetMasterAdapter();
            if (masterAdapter != null)
                return masterAdapter.MasterAdapterGuid;

            var slaveAdapter = connection.Adapter.GetSlaveAdapter();
            if (slaveAdapter != null)
                return slaveAdapter.MasterAdapterGuid;

            return null;
        }
        #endregion
        #region PrivateProperty
        private IProjectStructureHelper PSHelper
        {
            get
            {
                return ProjectStructureHelper.Instance;
            }
        }
        private IDeviceObjectHelper DeviceObjHelper
        {
            get
            {
                return DeviceObjectHelper.Instance;
            }
        }
        #endregion
    }
}
