/*
 * Keeps the device list and fieldbus list of the current configuration data in step with each
 * other, through one shared manager instance. Connections are stored on the network devices
 * themselves. After each connection add or remove and each device identification update, a
 * fieldbus's Type is recomputed as the bitwise OR of its attached connections' types, and
 * RemoveConnection drops a fieldbus once no attached connection points at it. Lookups scan
 * DeviceList and each device's Connections on every call, with no cache. Child devices and
 * couplers are attached through their parent's position-based methods, and a controller's sibling
 * couplers get their Position renumbered from rack positions whenever one is attached or detached.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.Devices;
using PelreLin.FenlaRex.Services;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{E940B6F0-1799-4C79-8F67-A53A55775867}")]
    public class DiaDeviceManager : IDiaDeviceManager3, IDiaDeviceManager2, IDiaDeviceManager
    {
        #region Fields and Properties
        /// <summary>
        /// Created eagerly. The constructor is private, so this field is the only instance, and it
        /// starts on an empty ConfigurationData until Initialize swaps in the real one.
        /// </summary>
        private static DiaDeviceManager _instance = new DiaDeviceManager();
        public static DiaDeviceManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Only AddDevice, RemoveDevice and the parent/child edits take this lock; lookups and
        /// FieldbusList changes run without it.
        /// </summary>
        private readonly object _synObject = new object();

        /// <summary>
        /// Backs both DeviceList and FieldbusList. Initialize replaces it wholesale, so a list
        /// reference obtained before that call still points at the old data.
        /// </summary>
        private IConfigurationData _currentConfigData = new ConfigurationData();

        private DiaDeviceManager()
        {
        }

        /// <summary>
        /// Read through _currentConfigData on every access, so it always follows the object most
        /// recently passed to Initialize.
        /// </summary>
        public IList<IDevice> DeviceList
        {
            get
            {
                return _currentConfigData.DeviceList;
            }
        }

        /// <summary>
        /// List of Fieldbus objects corresponding to active connections
        /// </summary>
        public IList<IFieldbus> FieldbusList
        {
            get
            {
                return _currentConfigData.FieldbusList;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Finds which of the connection's master adapters is this device's master node for the
        /// requested bus type. It fails if the connection's type flags share no bit with
        /// fieldbusType, or if the repository returns no master adapter properties for the device.
        /// Otherwise the first master adapter, in list order, whose node's device id matches any
        /// returned property id wins.
        /// </summary>
        private bool GetMasterNode(IDevice device, IConnection masterConnection, FBusType fieldbusType, out IPSNode masterNode)
        {
            masterNode = null;
            // Flags test: a connection whose type bits are all outside fieldbusType is rejected
            // before the repository is queried.
            if ((masterConnection.FieldbusType & fieldbusType) == 0)
            {
                return false;
            }

            IList<IDiaFieldbusAdapterProperty> fbAdapterProperties;
            if (!APEnvironment.DiaDeviceRepo.GetControllerAdapterProperties(device.Id, fieldbusType, FieldbusNodeRole.Master, true, out fbAdapterProperties))
            {
                return false;
            }

            // The outer loop keeps the connection's adapter order, so when two adapters both match
            // a property, the earlier one in MasterAdapters is chosen.
            foreach (var masterAdapter in masterConnection.Adapter.MasterAdapters)
            {
                IPSNode node = ProjectStructureHelper.FindNode(masterAdapter.MasterAdapterGuid);
                foreach (var fbAdapterProperty in fbAdapterProperties)
                {
                    if (DeviceTypeHelper.IsSameDevice(DeviceObjectHelper.GetDeviceId(node), fbAdapterProperty.Id))
                    {
                        masterNode = node;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when GetMasterNode finds a node and that node's ObjectGuid is one of
        /// the connection's MasterAdapterGuid values. A null connection throws instead of returning
        /// false.
        /// </summary>
        public bool IsSetMaster(IDevice device, IConnection connection, FBusType fieldbusType)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            IPSNode masterNode;
            if (!GetMasterNode(device, connection, fieldbusType, out masterNode))
            {
                return false;
            }

            foreach (var masterAdapter in connection.Adapter.MasterAdapters)
            {
                if (masterAdapter.MasterAdapterGuid == masterNode.ObjectGuid)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get master guid, when controller has more than on master classes in its adapter class
        /// </summary>
        /// <param name="device"></param>
        /// <param name="connection"></param>
        /// <param name="fieldbusType"></param>
        /// <param name="masterGuid"></param>
        /// <returns></returns>
        public bool GetMasterAdapterGuid(IDevice device, IConnection connection, FBusType fieldbusType, out Guid masterGuid)
        {
            // Uses the same lookup as IsSetMaster. On failure masterGuid is Guid.Empty, so the out
            // value is defined on both paths.
            IPSNode masterNode;
            if (!GetMasterNode(device, connection, fieldbusType, out masterNode))
            {
                masterGuid = Guid.Empty;
                return false;
            }

            masterGuid = masterNode.ObjectGuid;
            return true;
        }

        /// <summary>
        /// Binds a connection to a fieldbus in a fixed order: list the fieldbus, bind or verify the
        /// id and name, attach the connection to its device, then recompute the fieldbus type. A
        /// mismatch exception is raised after AddFieldbus has already run, so the fieldbus stays
        /// listed even though the connection was rejected.
        /// </summary>
        public void AddConnection(IConnection connection, IFieldbus fieldbus)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (fieldbus == null)
            {
                throw new ArgumentNullException("fieldbus");
            }

            // A fieldbus of type UnKnown is not listed here. UpdateFieldbus below only touches
            // listed fieldbuses, so such a bus gets no type update unless it was already in
            // FieldbusList.
            if (fieldbus.Type != FBusType.UnKnown)
            {
                AddFieldbus(fieldbus);
            }

            // An unbound connection takes the fieldbus's id. A connection already bound to a
            // different id is refused rather than silently moved.
            if (connection.FieldbusId == Guid.Empty)
            {
                connection.FieldbusId = fieldbus.InstanceId;
            }
            else if (connection.FieldbusId != fieldbus.InstanceId)
            {
                throw new InvalidOperationException("Mismatched fieldbus GUIDs");
            }

            // The unique name follows the same rule as the id: it is filled in when empty and must
            // match otherwise.
            if (string.IsNullOrEmpty(connection.FieldbusUniqueName))
            {
                connection.FieldbusUniqueName = fieldbus.UniqueName;
            }
            else if (connection.FieldbusUniqueName != fieldbus.UniqueName)
            {
                throw new InvalidOperationException("Mismatched fieldbus names");
            }

            // Only top-level devices and NIO local devices of controllers are found. If none
            // matches DeviceId, the connection is stored nowhere, and GetConnections will not
            // count it.
            IDevice device = FindNetworkDevice(connection.DeviceId);
            if (device != null)
            {
                device.AddConnection(connection);
            }

            // Runs after the connection is attached so that its FieldbusType is included in the
            // OR.
            UpdateFieldbus(connection);
        }

        /// <summary>
        /// A null connection is ignored here, while the two-argument overload throws. An existing
        /// fieldbus is found by name or id; otherwise a new one is created from the connection's
        /// name, or from the first unused NetworkLine name when the connection has none. The out
        /// number is not used.
        /// </summary>
        public void AddConnection(IConnection connection)
        {
            if (connection == null)
            {
                return;
            }
            IFieldbus fieldbus = FindFieldbus(connection);
            if (fieldbus == null)
            {
                int fieldbusNumber;
                // Example: with existing fieldbus numbers 1, 2 and 4, the generated name is
                // NetworkLine_3.
                string fbName = string.IsNullOrEmpty(connection.FieldbusUniqueName) ? GetUnusedFieldbusUniqueName(out fieldbusNumber) : connection.FieldbusUniqueName;
                fieldbus = FieldbusFactory.Create(fbName, connection.FieldbusType, connection.FieldbusId);
            }
            AddConnection(connection, fieldbus);
        }

        /// <summary>
        /// Detaches the connection from its device first, so the count in TryToRemoveFieldbus no
        /// longer includes it. If that empties the fieldbus, the fieldbus is removed and
        /// UpdateFieldbus then finds nothing to update; otherwise its type is recomputed from the
        /// remaining connections.
        /// </summary>
        public void RemoveConnection(IConnection connection)
        {
            if (connection == null)
            {
                return;
            }

            IDevice device = FindNetworkDevice(connection.DeviceId);
            if (device != null)
            {
                device.RemoveConnection(connection);
            }
            TryToRemoveFieldbus(connection);
            UpdateFieldbus(connection);
        }

        /// <summary>
        /// Counts only connections attached to devices in DeviceList, matched by FieldbusId, and
        /// removes the fieldbus only when that count is zero.
        /// </summary>
        private void TryToRemoveFieldbus(IConnection connection)
        {
            var connections = GetConnections(connection.FieldbusId);
            if (!connections.Any())
            {
                IFieldbus fieldbus = FindFieldbus(connection.FieldbusId);
                if (fieldbus != null)
                {
                    FieldbusList.Remove(fieldbus);
                }
            }
        }

        /// <summary>
        /// Get all connections from all network devices
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IConnection> GetAllConnections()
        {
            // Null entries in DeviceList are skipped. The result is a new list holding the
            // connections present at call time, so later changes to device connections do not
            // affect it.
            var connections = new List<IConnection>();
            foreach (var network in DeviceList)
            {
                if (network == null)
                {
                    continue;
                }
                connections.AddRange(network.Connections);
            }
            return connections;

        }

        /// <summary>
        /// A null device is ignored. Contains prevents a second entry for the same device, and the
        /// check and the add run under the lock together.
        /// </summary>
        public void AddDevice(IDevice device)
        {
            if (device == null)
            {
                return;
            }

            lock (_synObject)
            {
                if (!DeviceList.Contains(device))
                {
                    DeviceList.Add(device);
                }
            }
        }

        /// <summary>
        /// Links a child to a network parent without adding the child to DeviceList. Unknown
        /// parents are ignored. Controllers and couplers receive the child at child.Position; an
        /// NIO parent receives it only when it supports function cards. A parent of any other kind
        /// gets nothing, but the child's ParentId is still set.
        /// </summary>
        public void AddDevice(Guid parentGuid, IDevice child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }

            // A child with no ports passes. Example: ports typed [UnKnown, UnKnown] are skipped,
            // while [UnKnown, some bus] continue.
            if (child.OriginalPorts.Count > 0)
            {
                // Skip devices whose ports are all device ports
                if (child.OriginalPorts.Count(port => port.Fieldbus != FBusType.UnKnown) == 0)
                {
                    return;
                }
            }

            IDevice parent = FindNetworkDevice(parentGuid);
            if (parent == null)
            {
                return;
            }

            lock (_synObject)
            {
                // An existing ParentId is kept even if it differs from parentGuid.
                if (child.ParentId == Guid.Empty)
                {
                    child.ParentId = parentGuid;
                }

                //parent device is controller
                if (parent is IController)
                {
                    (parent as IController).AddLocalDevice(child.Position, child);
                    // Returning here means a parent that is both IController and ICoupler only
                    // takes the controller path, so the order of these checks matters.
                    return;
                }

                //parent device is coupler
                if (parent is ICoupler)
                {
                    (parent as ICoupler).AddDevice(child.Position, child);
                    return;
                }

                //parent device is IO
                if (parent is INIODevice)
                {
                    INIODevice niodevice = parent as INIODevice;
                    // The child is passed as IFunctionCard, which is null when the child does not
                    // implement it.
                    if (niodevice.SupportFunctionCard)
                    {
                        niodevice.UpdateFunctionCards(child as IFunctionCard);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the parent/child AddDevice. An NIO parent gets a placeholder card in the child's
        /// slot, and the child keeps its ParentId. Controllers and couplers remove whatever sits at
        /// child.Position after the ParentId is cleared. An NIO parent with no project child
        /// matching the child's id only clears the ParentId.
        /// </summary>
        public void RemoveDevice(Guid parentGuid, IDevice child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }
            IDevice parent = FindNetworkDevice(parentGuid);
            if (parent == null)
            {
                return;
            }
            lock (_synObject)
            {
                //if parent device is IO, the removed child device is replaced by an Empty slot
                if (parent is INIODevice)
                {
                    // The placeholder is built only when the project structure still lists the
                    // child under this parent.
                    foreach (IPSNode ips in APEnvironment.PSHelper.GetChildren(-1, parent.InstanceId))
                    {
                        if (ips.ObjectGuid == child.InstanceId)
                        {
                            IDeviceObject deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(ips.ObjectGuid);
                            // The placeholder takes type, id and version from the existing device
                            // object's identification, with ProductType.Unknown and no further
                            // details. It inherits the child's instance id, position and parent,
                            // so it occupies the same slot.
                            DiaDeviceIdentification did = new DiaDeviceIdentification(deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id, deviceObject.DeviceIdentification.Version, ProductType.Unknown, null, null, null);
                            IDevice device = DeviceFactory.Create(did);
                            device.InstanceId = child.InstanceId;
                            device.Position = child.Position;
                            device.ParentId = child.ParentId;
                            (parent as INIODevice).UpdateFunctionCards(device as IFunctionCard);
                            return;
                        }
                    }
                }

                //remove child device
                child.ParentId = Guid.Empty;
                // Removal goes by position, not by identity, so child.Position must still hold the
                // slot the child occupies.
                if (parent is IController)
                {
                    (parent as IController).RemoveLocalDevice(child.Position);
                    return;
                }

                if (parent is ICoupler)
                {
                    (parent as ICoupler).RemoveDevice(child.Position);
                }
            }
        }

        /// <summary>
        /// Removes only a top-level entry from DeviceList; children held inside other devices are
        /// not searched. Null is ignored.
        /// </summary>
        public void RemoveDevice(IDevice device)
        {
            if (device == null)
            {
                return;
            }

            lock (_synObject)
            {
                DeviceList.Remove(device);
            }
        }

        /// <summary>
        /// Delegates to each top-level device's own FindDevice and returns the first non-null
        /// result in DeviceList order. Guid.Empty returns null immediately.
        /// </summary>
        public IDevice FindDevice(Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
            {
                return null;
            }

            foreach (IDevice device in DeviceList)
            {
                IDevice result = device.FindDevice(objectGuid);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }        

        /// <summary>
        /// Matches top-level devices by InstanceId. Inside a controller, only local devices that
        /// are INIODevice can match, so other local device kinds are never returned here.
        /// Guid.Empty is not special-cased.
        /// </summary>
        public IDevice FindNetworkDevice(Guid objectGuid)
        {
            foreach (IDevice device in DeviceList)
            {
                if (device.InstanceId == objectGuid)
                {
                    return device;
                }
                // Search for device in local device list
                IController controller = device as IController;
                if (controller != null)
                {
                    foreach (IDevice childDevice in controller.LocalDevices)
                    {
                        if (childDevice is INIODevice && childDevice.InstanceId == objectGuid)
                        {
                            return childDevice;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the callback against the network device. It does nothing when the device is not
        /// found or exec is null, and the callback runs outside the lock.
        /// </summary>
        public void UpdateDevice(Guid objectGuid, Action<IDevice> exec)
        {
            IDevice device = FindNetworkDevice(objectGuid);
            if (device == null)
            {
                return;
            }
            if (exec == null)
            {
                return;
            }
            exec(device);
        }
        /// <summary>
        /// After the device applies the new identification, each fieldbus the device is connected
        /// to gets its type recomputed from its current connections.
        /// </summary>
        public void UpdateDevice(IDevice device, IDiaDeviceIdentification id)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            device.UpdateDevice(id);
            foreach (var connection in device.Connections)
            {
                UpdateFieldbus(connection);
            }
        }

        /// <summary>
        /// Marks the primary project dirty only when one is open, but refreshes the network filter
        /// views in every case.
        /// </summary>
        public void SetDirty()
        {
            IProject project =  APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                project.SetDirty();
            }
            APEnvironment.ConfigHelper.RefreshNWFilterViews();
        }

        /// <summary>
        /// Initialization function
        /// </summary>
        public void Initialize(IConfigurationData configData)
        {
            // Replaces the backing data without merging the previous lists. There is no null
            // check, so passing null makes later DeviceList or FieldbusList access throw.
            _currentConfigData = configData;
        }
        #endregion

        #region Group connect and fieldbus
        /// <summary>
        /// Searches for the fieldbus of a connection in the FieldbusList inside _currentConfigData
        /// </summary>
        /// <param name="connection"></param>
        /// <returns>null if no fieldbus can be found</returns>
        private IFieldbus FindFieldbus(IConnection connection)
        {
            // Try finding the fieldbus using the unique name
            IFieldbus fieldbus;
            // The name takes precedence. When a name is set but no fieldbus has it, the result is
            // null and the id is not tried.
            if (!string.IsNullOrEmpty(connection.FieldbusUniqueName))
            {
                fieldbus = FindFieldbus(connection.FieldbusUniqueName);
            }
            else
            {
                // Find fieldbus using ID
                fieldbus = FindFieldbus(connection.FieldbusId);
            }
            return fieldbus;
        }

        /// <summary>
        /// Searches for a fieldbus in the FieldbusList inside _currentConfigData
        /// </summary>
        /// <param name="fbUniqueName">Unique Name of the fieldbus</param>
        /// <returns>Null if there is no fieldbus with such UniqueName</returns>
        public IFieldbus FindFieldbus(string fbUniqueName)
        {
            IFieldbus fieldbus = null;

            // Uses case-sensitive ordinal equality and returns the first match in list order.
            if (string.IsNullOrEmpty(fbUniqueName))
            {
                return null;
            }

            foreach (IFieldbus fb in FieldbusList)
            {
                if (fb.UniqueName == fbUniqueName)
                {
                    fieldbus = fb;
                    break;
                }
            }
            return fieldbus;
        }

        /// <summary>
        /// Searches for a fieldbus in the FieldbusList inside _currentConfigData
        /// </summary>
        /// <param name="fieldbusId">Instance id of the fieldbus</param>
        /// <returns>Null if there is no fieldbus with such id</returns>
        public IFieldbus FindFieldbus(Guid fieldbusId)
        {
            IFieldbus fieldbus = null;
            // Unbound connections carry Guid.Empty, so they never resolve to a fieldbus here.
            if (fieldbusId == Guid.Empty)
            {
                return fieldbus;
            }
            foreach (IFieldbus fb in FieldbusList)
            {
                if (fb.InstanceId == fieldbusId)
                {
                    fieldbus = fb;
                    break;
                }
            }
            return fieldbus;
        }

        /// <summary>
        /// Returns the controllers of a given fieldbus as the list of devices
        /// </summary>
        /// <param name="fieldbusId"></param>
        /// <returns></returns>
        public IList<IDevice> GetFieldbusMasterDevices(Guid fieldbusId)
        {
            // Considers only controllers. A controller is added once for each matching master
            // connection, so it can appear more than once in the result.
            List<IDevice> devices = new List<IDevice>();
            foreach (var device in DeviceList)
            {
                if (device is IController)
                {
                    foreach (var connection in device.Connections)
                    {
                        if (connection.FieldbusId == fieldbusId && connection.MarkAsMaster)
                        {
                            devices.Add(device);
                        }
                    }
                }
            }
            return devices;
        }

        /// <summary>
        /// Returns the slaves of a given fieldbus as the list of devices
        /// </summary>
        /// <param name="fieldbusId"></param>
        /// <returns></returns>
        public IList<IDevice> GetFieldbusSlaveDevices(Guid fieldbusId)
        {
            // The opposite of the master query: non-controller devices with non-master connections
            // on the fieldbus, again once per matching connection.
            List<IDevice> devices = new List<IDevice>();
            foreach (var device in DeviceList)
            {
                if (!(device is IController))
                {
                    foreach (var connection in device.Connections)
                    {
                        if (connection.FieldbusId == fieldbusId && !connection.MarkAsMaster)
                        {
                            devices.Add(device);
                        }
                    }
                }
            }
            return devices;
        }

        protected IFieldbusFactory FieldbusFactory
        {
            get
            {
                // Resolved through ComponentManager on every access; nothing is cached in this
                // class.
                var factory = ComponentManager.Singleton.CreateInstance<IFieldbusFactory>(TypeGuidConstants.GUID_FIELDBUS_FACTORY_TYPEGUID);
                return factory;
            }
        }
        #endregion

        public EventCategory Category
        {
            // A fixed value, independent of any state.
            get { return EventCategory.DeviceMgr; }
        }

        private IDeviceFactory2 DeviceFactory
        {
            get
            {
                // Resolved anew on each access, like FieldbusFactory.
                var factory = ComponentManager.Singleton.CreateInstance<IDeviceFactory2>(TypeGuidConstants.GUID_DEVICE_FACTORY_TYPEGUID);
                return factory;
            }
        }
        #region Add/Remove Fieldbus
        public void AddFieldbus(IFieldbus fieldbus)
        {
            if (fieldbus == null)
                throw new ArgumentNullException("fieldbus");
            // A duplicate instance id leaves the already-listed fieldbus and its display name
            // untouched.
            if (FindFieldbus(fieldbus.InstanceId) != null)
                return;

            // The name is computed before the insertion, so the new fieldbus is not counted
            // against its own numbering.
            fieldbus.DisplayName = GetFieldbusDisplayName(fieldbus.Type);
            FieldbusList.Add(fieldbus);
        }

        public int GetMaxFieldbusNumber()
        {
            // An empty list yields 0. Otherwise the ascending sort puts the highest number last;
            // for example, numbers 3, 1, 2 give 3.
            if (!FieldbusList.Any())
            {
                return 0;
            }

            List<IFieldbus> fblist = FieldbusList.OrderBy(fieldbus => fieldbus.FieldbusNumber).ToList();
            return fblist[fblist.Count - 1].FieldbusNumber;
        }

        public string GetUnusedFieldbusUniqueName(out int fieldbusNumber)
        {
            if (!FieldbusList.Any())
            {
                fieldbusNumber = 1;
                return string.Format(CultureInfo.InvariantCulture, "NetworkLine_{0}", fieldbusNumber);
            }

            List<IFieldbus> orderedList = FieldbusList.OrderBy(fieldbus => fieldbus.FieldbusNumber).ToList();
            // Finds the first position where FieldbusNumber breaks the sequence 1, 2, 3 and so on.
            // Example: sorted numbers [1, 2, 4] mismatch at index 2, which gives NetworkLine_3;
            // [2, 3] mismatch at index 0, which gives NetworkLine_1.
            int missedNumberIndex = orderedList.FindIndex(
                fieldbus => fieldbus.FieldbusNumber != orderedList.IndexOf(fieldbus) + 1);

            // the newly created fieldbus needs to be appended to the end of the list
            if (missedNumberIndex == -1)
            {
                // There is no gap, so the next number after the count is used. Example: [1, 2, 3]
                // gives NetworkLine_4.
                fieldbusNumber = orderedList.Count + 1;
                return string.Format(CultureInfo.InvariantCulture, "NetworkLine_{0}", fieldbusNumber);
            }

            // the newly created fieldbus will be inserted at the missing number index
            fieldbusNumber = missedNumberIndex + 1;
            return string.Format(CultureInfo.InvariantCulture, "NetworkLine_{0}", fieldbusNumber);
        }

        /// <summary>
        /// get fieldbus display name;
        /// default display name format is: "FBType_index",eg:Profibus_1
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        public string GetFieldbusDisplayName(FBusType fieldbusType)
        {
            int displayNameIndex = 1;
            List<IFieldbus> orderedList = null;
            string baseName = string.Empty;

            // Every fieldbus with any IPAddress bit shares the single Ethernet numbering, while
            // other types are numbered only against buses of exactly the same type.
            if ((fieldbusType & FBusType.IPAddress) != 0)
            {
                baseName = "Ethernet";
                 // Sorting by length first, then by text, keeps numeric order for these names, so
                 // Ethernet_10 sorts after Ethernet_9 instead of after Ethernet_1.
                 orderedList = FieldbusList.Where(fieldbus => (fieldbus.Type & FBusType.IPAddress) != 0)
                    .OrderBy(fieldbus => fieldbus.DisplayName.Length).ThenBy(fieldbus => fieldbus.DisplayName).ToList();
            }
            else
            {
                baseName = fieldbusType.ToString();

                // Only these two types get an upper-cased base name; every other type uses the
                // enum name as it stands.
                if (fieldbusType == FBusType.RS232 || fieldbusType == FBusType.Modbus)
                {
                    baseName = baseName.ToUpper(CultureInfo.InvariantCulture);
                }
                orderedList = FieldbusList.Where(fieldbus => fieldbus.Type == fieldbusType)
                    .OrderBy(fieldbus => fieldbus.DisplayName.Length).ThenBy(fieldbus => fieldbus.DisplayName).ToList();
            }

            // No bus of this kind exists yet, so the result is the base name with suffix 1, for
            // example Ethernet_1.
            if (!orderedList.Any())
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", baseName, displayNameIndex);
            }

            // Compares each name with base_(position+1) using invariant-culture comparison.
            // Example: [Ethernet_1, Ethernet_3] differ at index 1, where Ethernet_2 is expected,
            // so Ethernet_2 is returned.
            int missedNumberIndex = orderedList.FindIndex(
                fieldbus => String.Compare(fieldbus.DisplayName, string.Format(CultureInfo.InvariantCulture, "{0}_{1}", baseName, orderedList.IndexOf(fieldbus) + 1),
                StringComparison.InvariantCulture) != 0);

            // the newly created fieldbus needs to be appended to the end of the list
            if (missedNumberIndex == -1)
            {
                // Every name matches its position, so the count plus one is used. Example:
                // [Ethernet_1, Ethernet_2] gives Ethernet_3.
                displayNameIndex = orderedList.Count + 1;
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", baseName, displayNameIndex);
            }

            // the newly created fieldbus will be inserted at the missing number index
            displayNameIndex = missedNumberIndex + 1;
            return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", baseName, displayNameIndex);
        }
        #endregion


        #region Search connections
        public IConnection GetConnection(Guid adapterNodeGuid)
        {
            // Returns the first connection in device order whose adapter node matches; null if
            // none does.
            foreach (var connection in GetAllConnections())
            {
                if (connection.Adapter.AdapterGuid == adapterNodeGuid)
                {
                    return connection;
                }
            }
            return null;
        }

        public IConnection GetSlaveConnection(Guid slaveNodeGuid)
        {
            // Same search as the out overload, with the slave adapter discarded.
            ISlaveAdapter slaveInfo;
            return GetSlaveConnection(slaveNodeGuid, out slaveInfo);
        }

        public IConnection GetSlaveConnection(Guid slaveNodeGuid, IEnumerable<IConnection> allConnections)
        {
            // Searches the caller's collection instead of rebuilding the list from DeviceList, and
            // returns null for a null collection.
            if (allConnections == null)
            {
                return null;
            }

            foreach (var connection in allConnections)
            {
                foreach (var slaveInfo in connection.Adapter.SlaveAdapters)
                {
                    if (slaveInfo.SlaveNodeGuid.Equals(slaveNodeGuid))
                    {
                        return connection;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get connection by adapter/master guid for DP slave and EtherCAT slave
        /// </summary>
        /// <param name="slaveNodeGuid"></param>
        /// <param name="slaveInfo"></param>
        /// <returns></returns>
        public IConnection GetSlaveConnection(Guid slaveNodeGuid, out ISlaveAdapter slaveInfo)
        {
            // slaveInfo stays null when nothing matches. Otherwise it is the first matching slave
            // adapter of the first matching connection.
            slaveInfo = null;
            foreach (var connection in GetAllConnections())
            {
                foreach (var slave in connection.Adapter.SlaveAdapters)
                {
                    if (slave.SlaveNodeGuid.Equals(slaveNodeGuid))
                    {
                        slaveInfo = slave;
                        return connection;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get connection by standalone guid for EtherCAT slave boxes
        /// </summary>
        /// <param name="standaloneNodeGuid"></param>
        /// <returns></returns>
        public IConnection GetSlaveConnectionByStandaloneGuid(Guid standaloneNodeGuid)
        {
            // Same search as the out overload, with the slave adapter discarded.
            ISlaveAdapter slaveInfo;
            return GetSlaveConnectionByStandaloneGuid(standaloneNodeGuid, out slaveInfo);
        }

        /// <summary>
        /// Get connection by standalone guid for EtherCAT slave boxes
        /// </summary>
        /// <param name="standaloneNodeGuid"></param>
        /// <param name="slaveInfo"></param>
        /// <returns></returns>
        public IConnection GetSlaveConnectionByStandaloneGuid(Guid standaloneNodeGuid, out ISlaveAdapter slaveInfo)
        {
            slaveInfo = null;
            foreach (var connection in GetAllConnections())
            {
                foreach (var slave in connection.Adapter.SlaveAdapters)
                {
                    // Matches the standalone node GUID instead of SlaveNodeGuid; otherwise this
                    // works like GetSlaveConnection.
                    if (slave.StandaloneSlaveNodeGuid.Equals(standaloneNodeGuid))
                    {
                        slaveInfo = slave;
                        return connection;
                    }
                }
            }

            return null;
        }

        public IConnection GetMasterConnection(Guid masterAdapterNodeGuid)
        {
            // Returns the first connection in which any master adapter carries the given GUID.
            foreach (var connection in GetAllConnections())
            {
                if (connection.Adapter.MasterAdapters.Exists(master => master.MasterAdapterGuid.Equals(masterAdapterNodeGuid)))
                {
                    return connection;
                }
            }

            return null;
        }

        public IList<IConnection> GetSlaveConnections(Guid masterAdapterNodeGuid)
        {
            var slaveconnList = new List<IConnection>();
            foreach (var connection in GetAllConnections())
            {
                // Matches on the master GUID recorded on the slave side. Each connection is added
                // at most once, however many of its slaves match.
                if (connection.Adapter.SlaveAdapters.Exists(slave => slave.MasterAdapterGuid.Equals(masterAdapterNodeGuid)))
                {
                    slaveconnList.Add(connection);
                }
            }

            return slaveconnList;
        }

        public IList<IConnection> GetConnections(Guid fieldbusId)
        {
            // Scans the connections of top-level devices only. Passing Guid.Empty returns the
            // connections not yet bound to a fieldbus.
            List<IConnection> connections = new List<IConnection>();
            foreach (var network in DeviceList)
            {
                var conns = from conn in network.Connections
                            where conn.FieldbusId == fieldbusId
                            select conn;
                connections.AddRange(conns);
            }
            return connections;
        }

        public IList<IConnection> GetMasterConnections(Guid fieldbusId)
        {
            List<IConnection> connections = new List<IConnection>();
            // Filters GetConnections to connections marked as master, keeping their order.
            foreach (var conn in GetConnections(fieldbusId))
            {
                if (!conn.MarkAsMaster)
                    continue;
                connections.Add(conn);
            }
            return connections;
        }

        #endregion

        #region Group fieldbus and connection          
        /// <summary>
        /// Rebuilds the fieldbus type from scratch: for example, attached connections typed A and B
        /// give A|B. With no attached connections left, the type resets to 0.
        /// </summary>
        private void UpdateFieldbus(IConnection connection)
        {
            IFieldbus fb = FindFieldbus(connection.FieldbusId);
            if (fb == null)
            {
                return;
            }

            IList<IConnection> connections = GetConnections(connection.FieldbusId);
            FBusType fbType = 0;
            foreach (IConnection conn in connections)
            {
                fbType |= conn.FieldbusType;
            }
            fb.Type = fbType;
        }
        #endregion  

        public bool HasSameName(string name, Guid deviceId)
        {
            // An empty name never counts as taken.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            // Checks top-level devices only, and devices with empty display names are skipped.
            foreach (IDevice device in DeviceList)
            {
                if (string.IsNullOrEmpty(device.DisplayName))
                {
                    continue;
                }
                // Comparison ignores case, so Dev and DEV clash.
                if (device.DisplayName.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    // The device identified by deviceId never clashes with itself, which lets a
                    // renamed device keep its current name.
                    if (!device.InstanceId.Equals(deviceId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public string GetUniqueName(string baseName, Guid deviceGuid)
        {
            // Numbering starts from the IEC identifier built from baseName, not from baseName
            // itself.
            string identifier = IECHelper.BuildIECIdentifier(baseName);
            int count = 1;
            string realName = identifier;

            // With the rule off, the first candidate already carries _1. Example: if Dev_1 is
            // taken, the loop yields Dev_2. With the rule on, the bare Dev is tried first, then
            // Dev_1, Dev_2 and so on.
            if (!EnableCDSNamingRuleHelper.EnableCDSNamingRule)
            {
                realName = string.Format(CultureInfo.InvariantCulture,
                    "{0}{1}{2}", identifier, "_", count);
                count++;
            }

            while (HasSameName(realName, deviceGuid))
            {
                realName = string.Format(CultureInfo.InvariantCulture,
                    "{0}{1}{2}", identifier, "_", count);
                count++;
                
            }

            return realName;
        }

        #region Coupler

        public IList<ICoupler> GetCouplerList(Guid controllerGuid)
        {
            // Only top-level devices are searched, which works because AttachCoupler adds couplers
            // to DeviceList.
            List<ICoupler> couplers = new List<ICoupler>();
            foreach (IDevice dev in DeviceList)
            {
                if (dev.ParentId == controllerGuid
                    && dev is ICoupler)
                {
                    couplers.Add(dev as ICoupler);
                }
            }
            // The result is ordered by current Position.
            return couplers.OrderBy(coupler => coupler.Position).ToList();
        }

        public IList<ICoupler> GetCouplerList(Guid controllerGuid, FBusType busType)
        {
            // Applies a bus-type filter to the controller's couplers and re-sorts by Position.
            return GetCouplerList(controllerGuid).Where(coupler => coupler.BusType == busType).OrderBy(coupler => coupler.Position).ToList();
        }

        /// <summary>
        /// Get couplers by bus type and master name
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ICoupler> GetCouplerList(Guid controllerGuid, FBusType busType, string masterName)
        {
            // Also matches the rack label with invariant-culture comparison. The query is lazy and
            // runs when UpdateCouplerRackPosition enumerates it, after any ParentId change made
            // before that call.
            return GetCouplerList(controllerGuid).Where(coupler => coupler.BusType == busType && string.Equals(coupler.RackLabel, masterName, StringComparison.InvariantCulture)).OrderBy(coupler => coupler.Position);
        }

        /// <summary>
        /// Attach coupler into controller.
        /// </summary>
        /// <param name="couplerDevice"></param>
        /// <param name="controllerGuid"></param>
        /// <param name="masterIndexMap"></param>
        public void AttachCoupler(ICoupler couplerDevice, Guid controllerGuid, ref Dictionary<Guid, int> masterIndexMap)
        {
            // Positions are recomputed before ParentId is set and the coupler enters DeviceList;
            // the coupler is inserted into the sorted set explicitly through isToAdd.
            // masterIndexMap is passed by ref and filled outside undo, then read by later calls
            // that receive the same dictionary.
            if (couplerDevice == null)
            {
                throw new ArgumentNullException("couplerDevice");
            }

            UpdateCouplerRackPosition(couplerDevice, controllerGuid, true, ref masterIndexMap);
            couplerDevice.ParentId = controllerGuid;
            AddDevice(couplerDevice);
        }

        private int GetCouplerMasterIndex(ICoupler currentCoupler, IPSNode currentCouplerNode)
        {
            // Prefers the parent node's index in the project structure, and falls back to Utility
            // when the coupler has no node or parent node.
            if (currentCouplerNode != null && currentCouplerNode.ParentNode != null)
            {
                return currentCouplerNode.ParentNode.Index;
            }
            return Utility.GetCouplerMasterIndex(currentCoupler);
        }

        /// <summary>
        /// Update coupler rack positions and coupler positions.
        /// </summary>
        /// <param name="currentCoupler"></param>
        /// <param name="controllerGuid"></param>
        /// <param name="isToAdd"></param>
        /// <param name="masterIndexMap"></param>
        private void UpdateCouplerRackPosition(ICoupler currentCoupler, Guid controllerGuid, bool isToAdd, ref Dictionary<Guid, int> masterIndexMap)
        {
            // Collects sibling couplers with the same controller, bus type and rack label, and
            // places each one by RackPosition in a SortedList. Position is then renumbered from 1
            // in that order. SortedList.Add throws ArgumentException when two couplers end up with
            // the same RackPosition key. Couplers skipped below keep their old Position.
            IEnumerable<ICoupler> couplers = GetCouplerList(controllerGuid, currentCoupler.BusType, currentCoupler.RackLabel);
            // While the undo manager reports IsInUndo, stored rack positions are adjusted through
            // masterIndexMap instead of being recomputed from the project nodes.
            bool isStoring = APEnvironment.UndoMgr.IsInUndo;
            IPSNode currentCouplerNode = ProjectStructureHelper.FindNode(currentCoupler.InstanceId);
            // Replaced by the parent node's index when adding outside undo and the coupler already
            // has a project node.
            int currentMasterIndex = Utility.GetCouplerMasterIndex(currentCoupler);
            SortedList<int, ICoupler> sortedList = new SortedList<int, ICoupler>();

            if (isToAdd)
            {
                // Outside undo, with a node present, the rack position is rebuilt from the node
                // and its master index; otherwise the stored RackPosition is used as the key.
                if (currentCouplerNode != null && !isStoring)
                {
                    currentMasterIndex = GetCouplerMasterIndex(currentCoupler, currentCouplerNode);
                    currentCoupler.RackPosition = Utility.GetRackPosition(currentCouplerNode, currentMasterIndex);
                }
                sortedList.Add(currentCoupler.RackPosition, currentCoupler);
            }

            foreach (ICoupler coupler in couplers)
            {
                IPSNode couplerNode = ProjectStructureHelper.FindNode(coupler.InstanceId);
                // A sibling without a project node keeps its stored position only during undo;
                // otherwise it is left out of the renumbering.
                if (couplerNode == null)
                {
                    if (isStoring)
                    {
                        sortedList.Add(coupler.RackPosition, coupler);
                    }
                    continue;
                }

                IDiaDeviceProperty deviceProperty;
                // A sibling without a device property is also left out, because the Add below sits
                // inside this block.
                if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(coupler.Id, out deviceProperty))
                {
                    IDiaDeviceProperty sharedProperty;
                    // The hide check applies only when a second lookup, by the property's own Id,
                    // also succeeds.
                    if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceProperty.Id, out sharedProperty)
                        && deviceProperty.NodeInfo.HideInHWEditor)
                    {
                        continue;
                    }

                    if (isStoring)
                    {
                        int gset;
                        if (!masterIndexMap.TryGetValue(couplerNode.ParentNode.ObjectGuid, out gset) || gset < currentMasterIndex)
                        {
                            // Don't update those rack positions that currentMasterIndex is the
                            // latest.
                            continue;
                        }

                        // Recomputes the rack position when the coupler's own master index differs
                        // from the one recorded for its parent node.
                        if (Utility.GetCouplerMasterIndex(coupler) != gset)
                        {
                            coupler.RackPosition = Utility.GetRackPosition(couplerNode, gset);
                        }

                        // Detaching closes the gap. Example: when the removed coupler's node index
                        // is 2, a sibling at node index 3 with RackPosition 5 moves to 4.
                        if (currentMasterIndex == gset
                            && !isToAdd
                            && currentCouplerNode != null && couplerNode.Index > currentCouplerNode.Index)
                        {
                            coupler.RackPosition--;
                        }

                        // Adding moves a sibling that collides with an already-used key, for
                        // example the new coupler's, one place up.
                        if (isToAdd && sortedList.ContainsKey(coupler.RackPosition))
                        {
                            coupler.RackPosition++;
                        }
                    }
                    else
                    {
                        int mIndex = Utility.GetCouplerMasterIndex(coupler);
                        // Records one index per parent node GUID, and only when it is at or after
                        // the current coupler's; the first value recorded for a parent is kept.
                        if (mIndex >= currentMasterIndex && !masterIndexMap.ContainsKey(couplerNode.ParentNode.ObjectGuid))
                        {
                            // Save the latest couplerMasterIndex
                            masterIndexMap.Add(couplerNode.ParentNode.ObjectGuid, mIndex);
                        }

                        if (isToAdd)
                        {
                            // Only an attach recomputes rack positions from the node; a detach
                            // keeps the stored positions.
                            coupler.RackPosition = Utility.GetRackPosition(couplerNode);
                        }
                    }

                    sortedList.Add(coupler.RackPosition, coupler);
                }
            }

            // Example: couplers at rack positions 2, 5 and 7 receive Positions 1, 2 and 3.
            int index = 1;
            foreach (KeyValuePair<int, ICoupler> kv in sortedList)
            {
                kv.Value.Position = index++;
            }
        }

        public void DetachCoupler(ICoupler couplerDevice, Guid controllerGuid, ref Dictionary<Guid, int> masterIndexMap)
        {
            // Clears ParentId before the recalculation, so the lazy sibling query no longer
            // returns this coupler. With isToAdd false it is not inserted either, and the
            // remaining couplers are renumbered without it. The coupler stays in DeviceList.
            if (couplerDevice == null)
            {
                throw new ArgumentNullException("couplerDevice");
            }
            couplerDevice.ParentId = Guid.Empty;
            UpdateCouplerRackPosition(couplerDevice, controllerGuid, false, ref masterIndexMap);
        }
        #endregion

        #region Helper
        protected IProjectStructureHelper ProjectStructureHelper
        {
            get
            {
                // This helper and the three after it forward to APEnvironment on every access
                // rather than holding their own references.
                return APEnvironment.ProjectStructureHelper;
            }
        }

        protected IDeviceTypeHelper DeviceTypeHelper
        {
            get
            {
                return APEnvironment.DeviceTypeHelper;
            }
        }

        protected IIECHelper IECHelper
        {
            get
            {
                return APEnvironment.IECHelper;
            }
        }

        protected IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                return APEnvironment.DeviceObjectHelper;
            }
        }
        #endregion
    }
}
