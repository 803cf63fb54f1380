// Written for this build: the PROFINET IO plug-in's station of the link graph its IRT check walks (a station with its ports).
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class StationNode
    {
        internal readonly PNDevice slaveConfig;
        internal readonly List<PortNode> ports = new List<PortNode>();

        internal StationNode(PNDevice slaveConfig)
        {
            this.slaveConfig = slaveConfig;
        }
    }

    /// <summary>A port of a station of the link graph; <see cref="PeerPortNode"/>: the port it is linked to in the graph (null: none).</summary>
    internal class PortNode
    {
        internal readonly PNDevice slaveConfig;
        internal readonly PDevConfig pdev;
        internal readonly PortData portData;

        internal PortNode(PNDevice slaveConfig, PDevConfig pdev, PortData portData)
        {
            this.slaveConfig = slaveConfig;
            this.pdev = pdev;
            this.portData = portData;
        }

        internal PortNode PeerPortNode { get; set; }

        internal StationNode StationNode { get; set; }
    }
}
