// Written for this build: the PROFINET IO plug-in's request to a logged-in controller for the real data of the ports of a station
// on its network (the controller and the network are outside: the online device of the controller answers it).
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    internal interface IPNIOTopologyScan
    {
        /// <summary>The ports of the station with the neighbours each sees.</summary>
        IList<PDPortDataReal> ReadPortData(PNScanInfo station);
    }
}
