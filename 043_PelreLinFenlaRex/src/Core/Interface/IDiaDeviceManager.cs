using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Delta device manager interface
    /// </summary>
    public interface IDiaDeviceManager
    {
        /// <summary>
        /// Device list
        /// </summary>
        IList<IFieldbus> FieldbusList { get; }

        /// <summary>
        /// Device list
        /// </summary>
        IList<IDevice> DeviceList { get; }

        /// <summary>
        /// Add device to its parent
        /// </summary>
        /// <param name="parentGuid">parent device</param>
        /// <param name="child">device</param>
        void AddDevice(Guid parentGuid, IDevice child);

        /// <summary>
        /// Remove device from its parent
        /// </summary>
        /// <param name="parentGuid">parent device</param>
        /// <param name="child">device</param>
        void RemoveDevice(Guid parentGuid, IDevice child);

        /// <summary>
        /// Add one device
        /// </summary>
        /// <param name="device"></param>
        void AddDevice(IDevice device);

        /// <summary>
        /// Remove one device
        /// </summary>
        /// <param name="device"></param>
        void RemoveDevice(IDevice device);

        /// <summary>
        /// Get the devic
        /// </summary>
        /// <param name="objectGuid">device object guid.</param>
        IDevice FindDevice(Guid objectGuid);

        /// <summary>
        /// find and update IDevice
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="exec"></param>
        void UpdateDevice(Guid objectGuid, Action<IDevice> exec);

        /// <summary>
        /// find out the fieldbus by its node guid.
        /// Note: Compares the NodeGuid will cause the failure of the finding in the 
        /// NetworkEditor as NWFieldbus is using the instance Guid.
        /// </summary>
        /// <param name="fieldbusId"></param>
        /// <returns></returns>
        IFieldbus FindFieldbus(Guid fieldbusId);

        /// <summary>
        /// Get the fieldbus by its unique name
        /// </summary>
        /// <param name="fbUniqueName"></param>
        /// <returns></returns>
        IFieldbus FindFieldbus(string fbUniqueName);

        /// <summary>
        /// Set dirty flag.
        /// </summary>
        void SetDirty();

        /// <summary>
        /// Add one connection
        /// </summary>
        /// <param name="connection"></param>
        void AddConnection(IConnection connection);

        /// <summary>
        /// Remove one connection
        /// </summary>
        /// <param name="connection"></param>
        void RemoveConnection(IConnection connection);

        /// <summary>
        /// Get all connections
        /// </summary>
        /// <returns></returns>
        IEnumerable<IConnection> GetAllConnections();

        /// <summary>
        /// Get all connections in one fieldbus
        /// </summary>
        /// <param name="fieldbusId"></param>
        /// <returns></returns>
        IList<IConnection> GetConnections(Guid fieldbusId);

        /// <summary>
        /// find out all the master device in the fieldbus
        /// </summary>
        /// <param name="fieldbusId"></param>
        /// <returns></returns>
        IList<IDevice> GetFieldbusMasterDevices(Guid fieldbusId);

        /// <summary>
        /// find out all slave devices of the fieldbus, flatten the array by applying SelectMany
        /// </summary>
        /// <param name="fieldbusId"></param>
        /// <returns></returns>
        IList<IDevice> GetFieldbusSlaveDevices(Guid fieldbusId);

        /// <summary>
        /// Get the maximum number from all fieldbus names
        /// if no fieldbus exists return -1
        /// </summary>
        /// <returns></returns>
        int GetMaxFieldbusNumber();

        /// <summary>
        /// Get one unused fieldbus name
        /// </summary>
        /// <returns>If not exist return empty</returns>
        string GetUnusedFieldbusUniqueName(out int fieldbusNumber);

        /// <summary>
        /// Get default fieldbus display name
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        string GetFieldbusDisplayName(FBusType fieldbusType);

        /// <summary>
        /// Get slave connection information
        /// </summary>
        /// <param name="adapterNodeGuid"></param>
        /// <returns></returns>
        IConnection GetConnection(Guid adapterNodeGuid);

        /// <summary>
        /// Get the connection by its StandaloneConsistency guid. 
        /// This is to reduce the find scope while query the slave connection
        /// by using the first empty guid of the deviceguid list according to QS.
        /// </summary>
        /// <param name="standaloneNodeGuid"></param>
        /// <returns></returns>
        IConnection GetSlaveConnectionByStandaloneGuid(Guid standaloneNodeGuid);


        /// <summary>
        /// Get slave connection information
        /// </summary>
        /// <param name="slaveNodeGuid"></param>
        /// <returns></returns>
        IConnection GetSlaveConnection(Guid slaveNodeGuid);

        /// <summary>
        /// Get slave connection information
        /// </summary>
        /// <param name="slaveNodeGuid"></param>
        /// <param name="allConnections"></param>
        /// <returns></returns>
        IConnection GetSlaveConnection(Guid slaveNodeGuid, IEnumerable<IConnection> allConnections);

        /// <summary>
        /// Get the master connection
        /// </summary>
        /// <param name="masterAdapterNodeGuid"></param>
        /// <returns></returns>
        IConnection GetMasterConnection(Guid masterAdapterNodeGuid);

        /// <summary>
        /// Get all slave connections
        /// </summary>
        /// <param name="masterAdapterNodeGuid"></param>
        /// <returns></returns>
        IList<IConnection> GetSlaveConnections(Guid masterAdapterNodeGuid);

        /// <summary>
        /// Get all the master connections in fieldbus
        /// </summary>
        /// <param name="fieldbusId"></param>
        /// <returns></returns>
        IList<IConnection> GetMasterConnections(Guid fieldbusId);

        /// <summary>
        /// Determines whether the specified name has same device name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        bool HasSameName(string name, Guid deviceId);

        /// <summary>
        /// Gets the name of the unique.
        /// </summary>
        /// <param name="baseName">Name of the base.</param>
        /// <returns></returns>
        string GetUniqueName(string baseName, Guid deviceGuid);

        /// <summary>
        /// Gets the coupler list.
        /// </summary>
        /// <param name="controllerGuid">the controllerGuid</param>
        /// <returns></returns>
        IList<ICoupler> GetCouplerList(Guid controllerGuid);

        /// <summary>
        /// Gets the coupler list by bus type.
        /// </summary>
        /// <param name="controllerGuid">the controllerGuid</param>
        /// <param name="busType">type of fieldbus</param>
        /// <returns></returns>
        IList<ICoupler> GetCouplerList(Guid controllerGuid, FBusType busType);
    }


    /// <summary>
    /// Delta device manager interface 2
    /// </summary>
    public interface IDiaDeviceManager2 : IDiaDeviceManager
    {
        /// <summary>
        /// check the device is the master or not
        /// </summary>
        /// <param name="device"></param>
        /// <param name="connection"></param>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        bool IsSetMaster(IDevice device, IConnection connection, FBusType fieldbusType);

        /// <summary>
        /// Get the master adapter guid
        /// </summary>
        /// <param name="device"></param>
        /// <param name="connection"></param>
        /// <param name="fieldbusType"></param>
        /// <param name="masterGuid"></param>
        /// <returns></returns>
        bool GetMasterAdapterGuid(IDevice device, IConnection connection, FBusType fieldbusType, out Guid masterGuid);

        /// <summary>
        /// Find the network device by Id.
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        IDevice FindNetworkDevice(Guid objectGuid);


        /// <summary>
        /// Attaches the coupler device to the fieldbus
        /// </summary>
        /// <param name="couplerDevice">the coupler device to be attached</param>
        /// <param name="controllerGuid">the controller guid</param>
        /// <param name="masterIndexMap">the masterDevice index map key:master guid, value:master position index.
        /// this map will be initialized if empty</param>
        void AttachCoupler(ICoupler couplerDevice, Guid controllerGuid, ref Dictionary<Guid, int> masterIndexMap);

        /// <summary>
        /// Detaches the coupler device to the fieldbus
        /// </summary>
        /// <param name="couplerDevice">the coupler device to be attached</param>
        /// <param name="controllerGuid">the controller guid</param>
        /// <param name="masterIndexMap">the masterDevice index map key:master guid, value:master position index.
        /// this map will be initialized if empty</param>
        void DetachCoupler(ICoupler couplerDevice, Guid controllerGuid, ref Dictionary<Guid, int> masterIndexMap);
        
        /// <summary>
        /// Replace with new master adapter
        /// </summary>
        /// <param name="device"></param>
        /// <param name="id"></param>
        void UpdateDevice(IDevice device, IDiaDeviceIdentification id);

        /// <summary>
        /// Add connection with ID
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="fieldbus"></param>
        void AddConnection(IConnection connection, IFieldbus fieldbus);

        /// <summary>
        /// Get the slave connection information
        /// </summary>
        /// <param name="slaveNodeGuid">slaveNodeGuid</param>
        /// <param name="slaveInfo">slaveInfo</param>
        /// <returns></returns>
        IConnection GetSlaveConnection(Guid slaveNodeGuid, out ISlaveAdapter slaveInfo);

        /// <summary>
        /// Get the connection by its StandaloneConsistency guid. 
        /// This is to reduce the find scope while query the slave connection
        /// by using the first empty guid of the deviceguid list according to QS.
        /// </summary>
        /// <param name="standaloneNodeGuid"></param>
        /// <param name="slaveInfo"></param>
        /// <returns></returns>
        IConnection GetSlaveConnectionByStandaloneGuid(Guid standaloneNodeGuid, out ISlaveAdapter slaveInfo);
    }

    /// <summary>
    /// Delta device manager interface 3
    /// </summary>
    public interface IDiaDeviceManager3 : IDiaDeviceManager2, IDiaDeviceManager
    {
        /// <summary>
        /// Initialize device manager.
        /// </summary>
        /// <param name="configData"></param>
        void Initialize(IConfigurationData configData);
    }

    /// <summary>
    /// Factory of the device manager
    /// </summary>
    public interface IDiaDeviceMgrFactory
    {
        /// <summary>
        /// Create device manager
        /// </summary>
        /// <returns></returns>
        IDiaDeviceManager Create();
    }
}
