using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Diagnosis.Tests
{
    /// <summary>A module identification (a controller's built-in I/O is the controller's type with its module id).</summary>
    class ModuleIdentification : IModuleIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; } = "1.0.0.0";
        public string ModuleId { get; set; }
    }

    class DeviceId : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; } = "1.0.0.0";
    }

    /// <summary>A device in the project tree (input the test makes).</summary>
    class TestDevice : IDeviceObject
    {
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors { get; } = new ConnectorList();
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }

    class ConnectorList : List<IConnector>, IConnectorCollection
    {
    }
}
