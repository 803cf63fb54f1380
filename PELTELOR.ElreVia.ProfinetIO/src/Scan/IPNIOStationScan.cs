// Written for this build: the PROFINET IO plug-in's request to a logged-in controller for the stations on its network
// (the controller and the network are outside: the online device of the controller answers it).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    internal interface IPNIOStationScan
    {
        /// <summary>The stations that answer the identification request on the network of the controller.</summary>
        IList<PNScanInfo> IdentifyStations();
    }
}
