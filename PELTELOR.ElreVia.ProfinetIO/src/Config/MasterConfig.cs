// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (the controller's settings).
namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>The settings of the controller.</summary>
    internal class MasterConfig
    {
        public string StationName;
        /// <summary>The station name of the redundant controller (null: no system redundancy).</summary>
        public string StationNameR;
        /// <summary>The controller's IP address (four bytes; none: 0.0.0.0).</summary>
        public byte[] IPAddress = new byte[4];
        /// <summary>The subnet mask the controller gives its devices.</summary>
        public byte[] DefaultSlaveSubnetMask = new byte[4];
        /// <summary>Whether the controller's scan reports the ident numbers of the devices' access points.</summary>
        public bool ScanModuleIdentNrSupported;
        /// <summary>The task that drives the controller's bus cycle (Guid.Empty: none set), its kind and cycle time in µs (0: not known).</summary>
        public System.Guid busCycleTaskGuid;
        public TaskConfig.KindOfTask busCycleType = TaskConfig.KindOfTask.NormalTask;
        public long busCycleTime;
        /// <summary>Whether the bus cycle is driven by the external event of the controller's fieldbus card.</summary>
        public bool externalEventCIFX;
        /// <summary>The shortest send interval the controller takes (in 31.25 µs; 0: none).</summary>
        public ushort MinDeviceInterval;
    }
}
