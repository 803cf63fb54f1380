// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Compares device identifications, finds default sub-devices and matching connectors.</summary>
    public interface IDeviceTypeHelper
    {
        IDeviceIdentification GetDeviceIdentification(IDeviceObject deviceObject, bool bNoSimulation);
        bool IsSameDeviceType(IDeviceObject deviceObject, int type);
        bool IsSameDeviceType(IDeviceObject deviceObject, int type, bool bNoSimulation);
        bool IsSameDevice(IDeviceObject srcDevObj, IDeviceObject destDevObj);
        bool IsSameDevice(IDeviceObject srcDevObj, IDeviceObject destDevObj,  bool bCheckVersion, bool bNoSimulation);
        bool IsSameDevice(IDeviceObject deviceObject, int type, string id);
        bool IsSameDevice(IDeviceObject deviceObject, int type, string id, bool bNoSimulation);
        bool IsSameDevice(IDeviceObject deviceObject, int type, string id, string version);
        bool IsSameDevice(IDeviceObject deviceObject, int type, string id, string version, bool bNoSimulation);
        bool IsSameDevice(IDeviceObject deviceObject, int type, string id, string version, string moduleId);
        bool IsSameDevice(IDeviceObject deviceObject, int type, string id, string version, string moduleId, bool bNoSimulation);
        bool IsSameDevice(IDeviceObject deviceObject, string deviceSeries);
        bool IsSameDevice(IDeviceObject deviceObject, string deviceSeries, string compatibleVersion);
        bool IsSameDevice(IDeviceObject deviceObject, string deviceSeries, bool bNoSimulation);
        bool IsSameDevice(IDeviceIdentification srcDevId, IDeviceIdentification destDevId);
        bool IsSameDevice(IDeviceIdentification srcDevId, IDeviceIdentification destDevId, bool bCheckVersion);
        bool IsSameDevice(IDeviceIdentification srcDevId, IDeviceIdentification destDevId, bool bCheckVersion, bool bCheckProductClass, bool bCheckProductCode);
        bool IsSameDevice(IDeviceIdentification deviceId, int type, string id);
        bool IsSameDevice(IDeviceIdentification deviceId, int type, string id, string version);
        bool IsSameDevice(IDeviceIdentification deviceId, int type, string id, string version, string moduleId);
        bool IsSameDevice(IDeviceIdentification deviceId, string deviceSeries);
        bool IsOldVersionECATDevice(IDeviceCollection allDevices, IDeviceIdentification devdesc);
        bool IsCompatibleDevice(IDeviceIdentification deviceId, int type, string id, string version);
        IList<IDeviceIdentification> GetDefaultDevices(Guid targetNodeGuid);
        IList<IDeviceIdentification> GetDefaultDevices(Guid targetNodeGuid, int projectHandle);
        IList<IDeviceIdentification> GetDefaultDevices(IDeviceIdentification deviceId);
        IList<IDeviceIdentification> GetDefaultDevices(IDeviceIdentification deviceId, out bool isMissingInRepo);
        IList<IDeviceIdentification> GetDefaultDevices(IConnectorCollection connectors);
        IList<IDeviceIdentification> GetDefaultDevices(IAdapterList adapters);
        bool CanBeChild(IDeviceIdentification parentDeviceId, IDeviceIdentification targetDeviceId);
        bool CanBeChild(IPSNode parentNode, IDeviceIdentification deviceId, string removedInterfaceName);
        bool CanBeChild(IDeviceObject parentObj, IDeviceObject devObj);
        bool CanBeChild(IDeviceDescription parentDevDesc, IDeviceDescription childDevDesc);
        bool HasMatchInterface(IConnector srcConnector, IConnector targetConnector, bool checkConnectorRole);
        IList<string> GetInterfaceNames(IConnectorCollection connectors, ConnectorRole role);
        IConnector GetConnector(IDeviceDescription deviceDescription, ConnectorRole role, string interfaceName);
        IConnector GetConnector(IConnectorCollection connectors, ConnectorRole role, string interfaceName);
        IEnumerable<IConnector> GetConnectors(IDeviceDescription deviceDescription, ConnectorRole role);
        IEnumerable<IConnector> GetConnectors(IConnectorCollection connectors, IEnumerable<string> connectorNamesOfParent);
        bool TryGetMatchInterface(IDeviceIdentification parentDeviceId, IDeviceIdentification childDeviceId, out string interfaceName);
        bool TryGetMatchInterface(IConnectorCollection parentConnectors, IConnectorCollection childConnectors, out string interfaceName);
        int GetMaxDevices(IConnector connector);
        bool IsSameProduct(IDeviceIdentification deviceId, string productName);
        bool TryGetConnectorId(string connectorItfName, IDeviceObject controlObj, out int connectorId);
        string GetDeviceVersion(IDeviceObject devObject, int connectorId, int parameterId);
        bool GetCompatibleDeviceProperty(int type, string id, string version, out IDiaDeviceProperty devProperty);
    }
}
