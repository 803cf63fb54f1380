// Stand-in of the host (IDE core) type IConnector: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A connector of a device (the point where child devices or a fieldbus attach). Implemented by
    /// part 176 (DeviceRepository.Connector): a member added here must be there too.
    /// </summary>
    public interface IConnector
    {
        /// <summary>The id of the connector within its device.</summary>
        int ConnectorId { get; }

        /// <summary>The id of the connector of the same device that this one hangs below (-1: none).</summary>
        int HostPath { get; }

        int ModuleType { get; }

        /// <summary>The interface name that matching connectors share (e.g. a fieldbus).</summary>
        string Interface { get; }

        /// <summary>The interface name as the user sees it.</summary>
        string VisibleInterfaceName { get; }

        ConnectorRole ConnectorRole { get; }

        bool IsExplicit { get; }

        IParameterSet HostParameterSet { get; }

        IDeviceObject GetDeviceObject();
    }
}
