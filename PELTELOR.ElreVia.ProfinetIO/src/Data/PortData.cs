// Written for this build: the PROFINET IO plug-in's port of a device's interface (its submodule and its configured neighbour).
namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    internal class PortData
    {
        /// <summary>The port's number (port-001 is 1).</summary>
        public ushort PortNr;
        /// <summary>The number of the port's submodule in its interface (1 for port-001, subslot 0x8001).</summary>
        public ushort portSubmoduleNr;
        /// <summary>The configured neighbour (null: none configured).</summary>
        public PeerPortConfig peerPort;
        /// <summary>What the description tells of the port (null: the description tells nothing, as in this build).</summary>
        public PortInfo portInfo;
        /// <summary>The port's own submodule in a module (null: the port is configured in its interface, as every port of this build).</summary>
        public PortSubmodule portSubmodule;
        /// <summary>The port's submodule in its interface (subslot 0x8001 for port-001).</summary>
        public Submodule internalSubmodule;

        public string PeerStationName
        {
            get { return peerPort == null ? string.Empty : peerPort.StationName; }
        }

        public ushort PeerPortNr
        {
            get { return peerPort == null ? (ushort)0 : peerPort.portNr; }
        }
    }

    /// <summary>A port's own submodule in a module (none in this build: see <see cref="PortData.portSubmodule"/>).</summary>
    internal class PortSubmodule
    {
        public Submodule submodule;
    }

    /// <summary>What a device description tells of a port.</summary>
    internal class PortInfo
    {
        public bool CheckMAUTypeSupported;
        public bool ParameterizationDisallowed;
    }
}
