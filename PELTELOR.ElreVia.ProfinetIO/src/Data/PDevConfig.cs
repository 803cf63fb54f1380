// Written for this build: the PROFINET IO plug-in's physical device (interface with its ports) of a controller or device, with the
// port configuration stored in the connector's parameters.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The interface of a controller or device and its ports. A port is declared by its configuration parameter in the
    /// PROFINET connector (a structure of a local type with the members PeerStationName, PeerPortNr, CableDelay, MAUType),
    /// of id <see cref="PortConfigId"/> (the port's subslot 0x8001.. with 0x10000 set); the ports of the redundant
    /// controller's interface have <see cref="PortConfigIdR"/> (0x20000 set). A port's submodule number is its number
    /// (1..255, the low byte of its subslot), as the pages carry it in the positions of their findings.
    /// </summary>
    internal class PDevConfig
    {
        internal const ushort InterfaceSubslot = 0x8000;

        public List<PortData> ports = new List<PortData>();
        /// <summary>What the description tells of the interface (null: nothing, as in this build).</summary>
        public InterfaceInfo interfaceInfo;
        /// <summary>The interface's submodule (subslot 0x8000).</summary>
        public Submodule interfaceSubmodule = new Submodule { subslotNumber = InterfaceSubslot };

        internal static long PortConfigId(ushort portSubmoduleNr)
        {
            return 0x10000L | InterfaceSubslot | (portSubmoduleNr & 0xFFL);
        }

        internal static long PortConfigIdR(ushort portSubmoduleNr)
        {
            return 0x20000L | InterfaceSubslot | (portSubmoduleNr & 0xFFL);
        }

        /// <summary>The configured neighbour of the port, null when the port has no configuration parameter.</summary>
        internal static PeerPortConfig ReadPortConfig(ushort portSubmoduleNr, ParameterSetAdapter adapter)
        {
            return Read(adapter.ReadStruct(PortConfigId(portSubmoduleNr)));
        }

        /// <summary>The configured neighbour of the redundant controller's port, null when it has no configuration parameter.</summary>
        internal static PeerPortConfig ReadPortConfig2(ushort portSubmoduleNr, ParameterSetAdapter adapter)
        {
            return Read(adapter.ReadStruct(PortConfigIdR(portSubmoduleNr)));
        }

        static PeerPortConfig Read(StructParameter port)
        {
            if (!port.Exists)
                return null;
            return new PeerPortConfig
            {
                StationName = port.ReadString("PeerStationName"),
                portNr = port.ReadNumberOrZero<ushort>("PeerPortNr"),
                CableDelay = port.ReadNumberOrZero<uint>("CableDelay"),
                MAUType = port.ReadNumberOrZero<ushort>("MAUType")
            };
        }

        /// <summary>
        /// The interface of the connector's parameters with its ports (none when it declares no port); <paramref name="backup"/>:
        /// the interface of the redundant controller, whose ports are those of the controller, configured apart.
        /// </summary>
        internal static List<PDevConfig> ReadPDevs(IParameterSet parameters, bool backup)
        {
            var pdevs = new List<PDevConfig>();
            if (parameters == null)
                return pdevs;
            var adapter = new ParameterSetAdapter(parameters);
            var pdev = new PDevConfig();
            var subslots = new List<ushort>();
            foreach (IParameter parameter in parameters)
            {
                long id = parameter.Id;
                if ((id & ~0xFFL) == PortConfigId(0) && (id & 0xFF) != 0)
                    subslots.Add((ushort)(id & 0xFF));
            }
            subslots.Sort();
            foreach (ushort subslot in subslots)
            {
                pdev.ports.Add(new PortData
                {
                    PortNr = subslot,
                    portSubmoduleNr = subslot,
                    internalSubmodule = new Submodule { subslotNumber = (ushort)(InterfaceSubslot | subslot) },
                    peerPort = backup ? ReadPortConfig2(subslot, adapter) : ReadPortConfig(subslot, adapter)
                });
            }
            if (pdev.ports.Count > 0)
                pdevs.Add(pdev);
            return pdevs;
        }
    }

    /// <summary>What a device description tells of an interface.</summary>
    internal class InterfaceInfo
    {
        /// <summary>The version of the interface's description structure (3 and later name the timing below).</summary>
        public int structVersion;
        /// <summary>The RT classes, send clocks and reduction ratios the interface supports (as a GSDML access point names them).</summary>
        public string SupportedRT_Classes;
        public string SendClock;
        public string ReductionRatio;
        public bool DelayMeasurementSupported;
        public bool ParameterizationDisallowed;
    }
}
