// Written for this build: the PROFINET IO plug-in's station found by a scan, with the description found for it and its modules.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    internal class PNScanSlave
    {
        public PNScanInfo scanInfo;
        /// <summary>The description found for the station (null: none).</summary>
        public ScanDevdesc devdesc;
        /// <summary>The modules the station reported (none: the scan of this build reports stations only).</summary>
        public List<ScannedModule> modules = new List<ScannedModule>();
    }

    /// <summary>The id and version of a station's description.</summary>
    internal class ScanDevdesc
    {
        public string devdescID;
        public string deviceVersion;
    }

    /// <summary>A module a station reported, in its slot, with the modules of its description that match it.</summary>
    internal class ScannedModule
    {
        public SlotIdent slotIdent = new SlotIdent();
        public List<MatchingModule> matchingModules = new List<MatchingModule>();
    }

    internal class SlotIdent
    {
        public ushort slot;
    }

    internal class MatchingModule
    {
        public string moduleID;
    }
}
