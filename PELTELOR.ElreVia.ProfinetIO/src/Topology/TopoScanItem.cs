// Written for this build: the PROFINET IO plug-in's station of a topology scan with the real data of its ports.
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    internal class TopoScanItem
    {
        public PNScanSlave slave;
        public List<PDRealData> pdData = new List<PDRealData>();
        /// <summary>Whether the station's data could be read; else <see cref="errorMessage"/> tells why.</summary>
        public bool valid = true;
        public string errorMessage = string.Empty;
    }
}
