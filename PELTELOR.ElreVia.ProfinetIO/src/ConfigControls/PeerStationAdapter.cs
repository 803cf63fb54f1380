// Written for this build: the PROFINET IO plug-in's entry of a peer station in a port's choice list.
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    internal class PeerStationAdapter
    {
        internal PeerStationAdapter(string stationName)
        {
            StationName = stationName ?? string.Empty;
        }

        /// <summary>The station name as the configuration holds it (encoded).</summary>
        public string StationName { get; private set; }

        /// <summary>The station name as shown (decoded).</summary>
        public string VisibleStationName
        {
            get { return FormatUtil.DecodeStationname(StationName); }
        }
    }

    /// <summary>An entry of a port in a port's choice list of peer ports.</summary>
    internal class PortAdapter
    {
        internal PortAdapter(ushort portNr)
        {
            PortNr = portNr;
        }

        public ushort PortNr { get; private set; }

        /// <summary>The port's name ("port-002").</summary>
        public string Port
        {
            get { return string.Format("port-{0:000}", PortNr); }
        }
    }
}
