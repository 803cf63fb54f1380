// Stand-in of the host (IDE core) type IDeviceManagerInfo: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>What the device manager knows of one object of a device tree.</summary>
    public interface IDeviceManagerInfo
    {
        /// <summary>Whether the object is a device.</summary>
        bool IsDevice { get; }

        /// <summary>Whether the object is an explicit connector (a connector that is an object of its own).</summary>
        bool IsExplicitConnector { get; }

        IObject Object { get; }

        /// <summary>The connectors of the device with the module type and role; none when the object is no device.</summary>
        System.Collections.Generic.IList<IConnector> FindConnectors(int nModuleType, ConnectorRole role);

        /// <summary>The connectors of the module type (of any role).</summary>
        System.Collections.Generic.IList<IConnector> FindConnectors(int nModuleType);

        /// <summary>The project of the object.</summary>
        int ProjectHandle { get; }

        /// <summary>The object's guid.</summary>
        System.Guid ObjectGuid { get; }
    }
}
