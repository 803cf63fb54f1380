// Stand-in of the host (IDE core) type IBuilderConnector: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A connector of a device (or module) being described: its name, role, ids and host parameters.</summary>
    public interface IBuilderConnector
    {
        /// <summary>The name of the connector's interface the user sees.</summary>
        void SetInterfaceName(IBuilderStringRef interfaceName);

        void SetConnectorRole(ConnectorRole role);

        void SetExplicit(bool bExplicit);

        void SetConnectorId(int nConnectorId);

        /// <summary>The connector id of the parent connector the child connector sits below (-1: none).</summary>
        void SetHostPath(int nHostPath);

        /// <summary>A parameter of the connector's host parameter set (its id, type, name and default value).</summary>
        IBuilderParameter AddHostParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValue);
    }
}
