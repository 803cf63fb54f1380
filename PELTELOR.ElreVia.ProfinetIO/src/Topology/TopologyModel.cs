// Written for this build: the PROFINET IO plug-in's tree table of a topology scan (its rows: the scanned stations with their
// ports), with the configuration the ports are compared with.
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    internal class TopologyModel : DefaultTreeTableModel
    {
        internal TopologyModel(PNIOConfig pnConfig, bool showPeerConfigDifference)
        {
            PNConfig = pnConfig;
            ShowPeerConfigDifference = showPeerConfigDifference;
        }

        /// <summary>The configuration of the controller whose network was scanned.</summary>
        internal PNIOConfig PNConfig { get; private set; }

        /// <summary>Whether a port row compares the neighbour it sees with the configured one.</summary>
        internal bool ShowPeerConfigDifference { get; private set; }
    }
}
