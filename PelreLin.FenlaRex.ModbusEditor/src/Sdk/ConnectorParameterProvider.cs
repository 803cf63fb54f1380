// Missing code of part 058 (its copy of the configurable-component SDK; parts 046 and 056 ship their own), written for
// this build from its callers: the parameter provider of a parameter in the host parameter set of one connector of the
// device. Compiled into 058, on 058's BaseParameterProvider. (AddConnectorParameter added for 065.)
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

        /// <summary>
        /// Adds a parameter to the host parameter set of the device's connector of that id (065's axis configurations create
        /// the ones an older device lacks), with the default value given (none when empty), and commits the device. Null
        /// when the device or the connector is not there.
        /// </summary>
        public IParameter AddConnectorParameter(int connectorName, long parameterName, string text, string defaultValue,
            AccessRight readRight, AccessRight writeRight, ChannelType channelType, string type)
        {
            IDeviceObject deviceObject = DeviceObjectProvider.GetDeviceObjectToModify(DeviceObjectIdentifier);
            if (deviceObject == null)
            {
                return null;
            }
            IParameter parameter = null;
            try
            {
                foreach (IConnector connector in deviceObject.Connectors)
                {
                    if (connector.ConnectorId == connectorName && connector.HostParameterSet != null)
                    {
                        parameter = connector.HostParameterSet.GetParameter(parameterName)
                            ?? connector.HostParameterSet.AddParameter(parameterName, text, readRight, writeRight, channelType, type);
                        if (!string.IsNullOrEmpty(defaultValue) && parameter is IDataElement element)
                        {
                            element.Value = defaultValue;
                        }
                        break;
                    }
                }
            }
            finally
            {
                DeviceObjectProvider.Release(DeviceObjectIdentifier, parameter != null);
            }
            return parameter;
        }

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
