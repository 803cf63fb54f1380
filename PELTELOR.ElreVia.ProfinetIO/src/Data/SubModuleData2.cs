// Written for this build: the PROFINET IO plug-in's writes of a port's configuration into the connector's parameters.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    internal static class SubModuleData2
    {
        internal const string PortConfigType = "local:TPortConfig";

        /// <summary>Writes the neighbour of the port (the parameter is added when the connector has none).</summary>
        internal static void UpdatePortConfig(IConnector con, ushort portSubmoduleNr, string peerStation, ushort peerPort, uint cableDelay, ushort mauType)
        {
            Write(con, PDevConfig.PortConfigId(portSubmoduleNr), peerStation, peerPort, cableDelay, mauType);
        }

        /// <summary>Writes the neighbour of the port of the redundant controller (<paramref name="backup"/>) or of the controller.</summary>
        internal static void UpdatePortConfigIntern(IConnector con, ushort portSubmoduleNr, string peerStation, ushort peerPort, uint cableDelay, ushort mauType, bool backup)
        {
            Write(con, backup ? PDevConfig.PortConfigIdR(portSubmoduleNr) : PDevConfig.PortConfigId(portSubmoduleNr), peerStation, peerPort, cableDelay, mauType);
        }

        static void Write(IConnector con, long id, string peerStation, ushort peerPort, uint cableDelay, ushort mauType)
        {
            IParameterSet parameters = con.HostParameterSet;
            IParameter parameter = parameters.Contains(id)
                ? parameters.GetParameter(id)
                : parameters.AddParameter(id, "PortConfig_" + (id & 0xFFFF).ToString("X4"), AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, PortConfigType);
            parameter.SubElements["PeerStationName"].Value = peerStation ?? string.Empty;
            parameter.SubElements["PeerPortNr"].Value = peerPort.ToString();
            parameter.SubElements["CableDelay"].Value = cableDelay.ToString();
            parameter.SubElements["MAUType"].Value = mauType.ToString();
        }
    }
}
