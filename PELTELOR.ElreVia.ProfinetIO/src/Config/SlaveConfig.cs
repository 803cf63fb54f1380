// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (a device of a configuration).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>A PROFINET device of a configuration, with its modules.</summary>
    internal class SlaveConfig : PNDevice
    {
        public SlaveCom slaveCom = new SlaveCom();
        public SlaveParams slaveParams = new SlaveParams();
        internal List<PNDevice> modules = new List<PNDevice>();
    }

    /// <summary>The communication settings of a device.</summary>
    internal class SlaveCom
    {
        public string StationName;
    }

    /// <summary>The identity of a device's type (vendor and device id of its description).</summary>
    internal class SlaveParams
    {
        public uint vendorID;
        public uint deviceID;
    }
}
