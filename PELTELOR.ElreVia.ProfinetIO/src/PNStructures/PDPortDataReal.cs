// Written for this build: the PROFINET IO plug-in's real data of a port as a station reports it online (its subslot, name,
// link state and the neighbours it sees).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    internal class PDPortDataReal
    {
        /// <summary>The port's subslot (0x8002: port 2 of the first interface).</summary>
        public ushort subslot;
        public string OwnPortName = string.Empty;
        /// <summary>The link state (low byte: 1 up, 2 down).</summary>
        public ushort LinkState;
        public List<Peer> peers = new List<Peer>();

        public int NumberOfPeers
        {
            get { return peers.Count; }
        }

        /// <summary>The neighbour of the station (case-insensitive) at its port <paramref name="portNr"/> ("port-00N..."), or null.</summary>
        public Peer FindPeer(string stationName, ushort portNr)
        {
            string portName = string.Format("port-{0:000}", portNr);
            return peers.Find(p => string.Equals(p.PeerStationName, stationName, StringComparison.InvariantCultureIgnoreCase)
                && p.PeerPortName != null && (p.PeerPortName == portName || p.PeerPortName.StartsWith(portName + "-", StringComparison.Ordinal)));
        }
    }

    /// <summary>A record of real data a station reports online: the data of one of its ports (null: of another submodule).</summary>
    internal class PDRealData
    {
        public PDPortDataReal portData;
    }
}
