// Written for this build: the PROFINET IO plug-in's view of a topology scan (a dialog, or the topology model waiting for the result).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    internal interface ITopologyView
    {
        TopoDialogController Controller { get; set; }
        void DisplayData(string controllerStationName, List<TopoScanItem> items);
        void LockControl(bool locked);
        void PerformScan();
        void StartSignal(PNScanInfo scanInfo);
        void StopSignal();
        void UpdateButtons();
    }
}
