// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (a device of a configuration).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>A PROFINET device of a configuration, with its modules.</summary>
    internal class SlaveConfig : PNDevice
    {
        public SlaveCom slaveCom = new SlaveCom();
        public SlaveParams slaveParams = new SlaveParams();
        internal List<PNDevice> modules = new List<PNDevice>();
        /// <summary>The modules, in slot order (slot 1 the first module below the device).</summary>
        internal List<ModuleConfig> moduleDevices = new List<ModuleConfig>();
        /// <summary>The device's own submodules (its access point's channels, subslot 1).</summary>
        internal List<Submodule> internalSubmodules = new List<Submodule>();
        /// <summary>Submodules plugged into the device itself (none in this build: submodules sit in modules).</summary>
        internal List<SubmoduleConfig> submoduleDevices = new List<SubmoduleConfig>();

        public override string StationName
        {
            get { return slaveCom.StationName; }
        }
    }

    /// <summary>A module of a device, in its slot.</summary>
    internal class ModuleConfig : PNDevice
    {
        public ModuleSlot module = new ModuleSlot();
        /// <summary>The module's own channels (none when it has none).</summary>
        internal List<Submodule> internalSubmodules = new List<Submodule>();
        /// <summary>The submodules plugged into the module (the devices below it).</summary>
        internal List<SubmoduleConfig> submoduleDevices = new List<SubmoduleConfig>();
    }

    /// <summary>A submodule of a device or module: its subslot and cyclic data.</summary>
    internal class Submodule
    {
        public ushort subslotNumber;
        internal Config.ConfigManager.IODataLen ioData;
    }

    /// <summary>A submodule plugged into a module.</summary>
    internal class SubmoduleConfig
    {
        public System.Guid guid;
        public bool exclude;
        public bool enabled;
        public Submodule submodule;
    }

    /// <summary>The slot a module sits in.</summary>
    internal class ModuleSlot
    {
        public ushort slotNumber;
    }

    /// <summary>The communication settings of a device.</summary>
    internal class SlaveCom
    {
        public string StationName;
        public byte[] IPAddress = new byte[4];
        public byte[] SubnetMask = new byte[4];
        /// <summary>The device's gateway (null: none set).</summary>
        public byte[] DefaultGateway;
    }

    /// <summary>The identity of a device's type (vendor and device id of its description).</summary>
    internal class SlaveParams : Data.SlaveParamters
    {
        public uint vendorID;
        public uint deviceID;
        /// <summary>The most bytes of cyclic data (status bytes included) the device takes each way, and both together.</summary>
        public int MaxInputLength;
        public int MaxOutputLength;
        public int MaxDataLength;
    }
}
