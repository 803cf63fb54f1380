/*
 * Wraps one integer connector parameter that selects a digital-output setting, read through a
 * ConnectorParameterProvider, and adds a dotted display name, the name reported by the parameter
 * provider, and an optional channel type.
 */
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.DeviceObject;
using System;
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public class DOSelectConfig : IntComponent, IDOSelectConfig
    {
        public DOSelectConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int connectorId, long paramId, string configItemPath)
            : base(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, connectorId, paramId, configItemPath))
        {
        }

        public DOSelectConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int connectorId, long paramId, string configItemPath, IOType channelType)
            : base(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, connectorId, paramId, configItemPath))
        {
            ChannelType = channelType;
        }

        /// <summary>
        /// Every underscore in the path becomes a dot, so "Out_1_Mode" reads "Out.1.Mode".
        /// </summary>
        public string VisibleName { get { return ConfigItemPath.Replace("_", "."); } }

        public IOType ChannelType { get; protected set; }

        public string VisibleNamefromDDF
        {
            get
            {
                string nameFromDdf = null;
                // Returns exactly the string the provider writes to its out argument.
                _parameterProvider.GetVisibleName(out nameFromDdf);
                return nameFromDdf;
            }
        }
    }
}
