/*
 * Exposes one integer connector parameter for a digital-input function type. It reads the
 * parameter through a ConnectorParameterProvider built from the device object provider, connector
 * id and parameter id, and adds two display names and an optional channel type.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;


namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public class DIFuncTypeConfig : IntComponent, IDIFuncTypeConfig
    {
        public DIFuncTypeConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int connectorId, long paramId, string configItemPath)
            : base(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, connectorId, paramId, configItemPath))
        {
        }

        /// <summary>
        /// Same as the five-argument constructor but also records the channel type; the other one
        /// leaves ChannelType at the default IOType value.
        /// </summary>
        public DIFuncTypeConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int connectorId, long paramId, string configItemPath, IOType channelType)
            : base(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, connectorId, paramId, configItemPath))
        {
            ChannelType = channelType;
        }

        /// <summary>
        /// Turns the path into dotted form, e.g. "A_B_C" gives "A.B.C".
        /// </summary>
        public string VisibleName { get { return ConfigItemPath.Replace("_", "."); } }

        public IOType ChannelType { get; protected set; }

        public string VisibleNamefromDDF
        {
            get
            {
                string nameFromDdf = null;
                _parameterProvider.GetVisibleName(out nameFromDdf);
                return nameFromDdf;
            }
        }
    }

}
