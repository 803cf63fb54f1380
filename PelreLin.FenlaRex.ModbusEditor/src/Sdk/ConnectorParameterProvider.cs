// Missing code of part 058 (its copy of the configurable-component SDK; parts 046 and 056 ship their own), written for
// this build from its callers: the parameter provider of a parameter in the host parameter set of one connector of the
// device. Compiled into 058, on 058's BaseParameterProvider.
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class ConnectorParameterProvider : BaseParameterProvider, IConnectorParameterProvider
    {
        public ConnectorParameterProvider(IDeviceObjectProvider deviceObjectProvider, string deviceObjectIdentifier, int connectorId, long parameterId, string configItemPath = null)
            : base(deviceObjectProvider, deviceObjectIdentifier, parameterId, configItemPath)
        {
            ConnectorId = connectorId;
        }

        public int ConnectorId { get; }

        /// <summary>The parameter in the host parameter set of the device's connector of that id (null when there is none).</summary>
        protected override IDataElement GetDataElementFromParameter(IDeviceObject deviceObject, bool bModify)
        {
            if (deviceObject == null)
            {
                return null;
            }
            foreach (IConnector connector in deviceObject.Connectors)
            {
                if (connector.ConnectorId == ConnectorId)
                {
                    return connector.HostParameterSet?.GetParameter(ParameterId);
                }
            }
            return null;
        }
    }
}
