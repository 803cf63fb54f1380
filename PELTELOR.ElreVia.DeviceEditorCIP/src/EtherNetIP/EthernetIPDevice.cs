// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (an adapter's configuration of connections).
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// An EtherNet/IP adapter as its connector's configuration holds it. The connections are parameters of the connector's
    /// host parameter set, one after the other from id 0x5000 (this build's own ids), each of a structured type with the
    /// elements ConnectionName, HelpString, OTSize and TOSize; the connection's number is its place from 1.
    /// </summary>
    public class EthernetIPDevice
    {
        /// <summary>The id of the parameter of the first connection.</summary>
        public const long FIRST_CONNECTION_PARAMETER_ID = 0x5000;
        /// <summary>The most connections an adapter's configuration holds.</summary>
        public const int MAX_CONNECTIONS = 256;

        readonly IConnector _connector;

        public EthernetIPDevice(IConnector connector)
        {
            _connector = connector;
        }

        /// <summary>The connections configured in the connector's parameters, in their order (up to the first id without one).</summary>
        public List<EthernetIpConnection> ReadAllConnectionsFromConfig(IConnector connector)
        {
            List<EthernetIpConnection> connections = new List<EthernetIpConnection>();
            IParameterSet parameterSet = (connector ?? _connector).HostParameterSet;
            if (parameterSet == null)
                return connections;
            for (int i = 0; i < MAX_CONNECTIONS; i++)
            {
                IParameter parameter = parameterSet.GetParameter(FIRST_CONNECTION_PARAMETER_ID + i);
                if (parameter == null)
                    break;
                connections.Add(new EthernetIpConnection
                {
                    ConnectionNumber = i + 1,
                    ConnectionName = Text(parameter, "ConnectionName"),
                    HelpString = Text(parameter, "HelpString"),
                    OtSize = Size(parameter, "OTSize"),
                    ToSize = Size(parameter, "TOSize")
                });
            }
            return connections;
        }

        static string Text(IParameter parameter, string stElement)
        {
            if (!parameter.SubElements.Contains(stElement))
                return string.Empty;
            string stValue = parameter.SubElements[stElement].Value ?? string.Empty;
            return stValue.Length >= 2 && stValue[0] == '\'' && stValue[stValue.Length - 1] == '\'' ? stValue.Substring(1, stValue.Length - 2) : stValue;
        }

        static uint Size(IParameter parameter, string stElement)
        {
            uint uiSize;
            return parameter.SubElements.Contains(stElement) && uint.TryParse(parameter.SubElements[stElement].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out uiSize) ? uiSize : 0;
        }
    }
}
