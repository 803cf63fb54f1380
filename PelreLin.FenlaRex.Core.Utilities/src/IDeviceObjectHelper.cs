// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Adds device objects and reads their identification, connectors and EtherCAT addresses.</summary>
    public interface IDeviceObjectHelper
    {
        Guid AddDeviceObject(int type, string deviceId, string version, string moduleId, Guid parentObjectGuid, Guid objectGuid, string deviceName, int index = -1);
        IDeviceObject GetDeviceObject(Guid objGuid);
        IDeviceObject GetDeviceObject(Guid objGuid, int projectHandle);
        IDeviceObject GetDeviceObject(IPSNode node);
        IDeviceIdentification GetDeviceId(IPSNode node);
        IDeviceIdentification GetDeviceId(int projectHandle, Guid objectGuid);
        IConnector GetConnector(IDeviceObject devObj, int connectorId);
        IConnector GetConnector(IDeviceObject devObj, PELTELOR.ElreVia.DeviceObject.ConnectorRole role, string interfaceName);
        IEnumerable<IConnector> GetConnectors(IDeviceObject devObj, PELTELOR.ElreVia.DeviceObject.ConnectorRole role);
        IEnumerable<IConnector> GetConnectors(IDeviceObject deviceObject, IEnumerable<string> interfaces);
        Guid GetMatchedConnector(Guid parentObjectGuid, int type, string deviceId, string version);
        Guid GetMatchedConnector(Guid parentObjectGuid, IDeviceObject devObj);
        bool IsEtherCATAddressAutoConfig(IDeviceObject deviceObject, out IConnector masterConnector, out bool isAutoConfig);
        bool GetEtherCATSlaveAddress(bool isAutoConfig, IConnector masterConnector, IDeviceObject deviceObject, out uint address);
        IMetaObjectStub GetPlcDevice(int projectHandle, Guid objectGuid);
    }
}
