// Written for this build: the PROFINET IO plug-in's configured neighbour of a port (peer station and port, cable delay, MAU type).
namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    internal class PeerPortConfig
    {
        public string StationName = string.Empty;
        public ushort portNr;
        /// <summary>The line delay to the peer (cable length in metres times 6; 0: none).</summary>
        public uint CableDelay;
        public ushort MAUType;
    }
}
