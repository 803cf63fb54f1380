// Written for this build: the PROFINET IO plug-in's neighbour a port reports online (its station, its port name "port-002" or
// "port-002-00000", the measured line delay with the top bit set when it is valid).
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    internal class Peer
    {
        public string PeerStationName = string.Empty;
        public string PeerPortName = string.Empty;
        public uint LineDelay;

        public int LengthPeerPortName
        {
            get { return PeerPortName == null ? 0 : PeerPortName.Length; }
        }
    }
}
