// Stand-in of the host (IDE core) type ModuleStatus: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Run-time state bits of a device module as the family's plug-ins read them: a running module has ModuleEnabled
    /// and DriverFound..Running set and BusFailure and ModuleError clear (the bits that 044's EtherCAT helper tests).
    /// The remaining members are numbered by this build.
    /// </summary>
    [Flags]
    public enum ModuleStatus
    {
        ModuleEnabled = 0x1,
        DriverFound = 0x10,
        ModuleFound = 0x20,
        Configured = 0x40,
        Running = 0x80,
        BusFailure = 0x100,
        ModuleError = 0x200,
        DiagnosisAvailable = 0x400,
        RedundancyPassiveMode = 0x800,
        NoLicense = 0x1000,
        // The bits of an EtherCAT slave's state that 038's CoE editor tests before it talks to the slave (numbered by this
        // build, after the bits above): a slave in the cycle of its bus, running and operational, without error or warning.
        ZERO = 0x0,
        ISLAVE = 0x2000,
        CYCLE = 0x4000,
        SUBBUS = 0x8000,
        RUNNING = 0x10000,
        OPERATIONAL = 0x20000,
        ERROR = 0x40000,
        WARNING = 0x80000,
        // Bits 050's diagnosis names (numbered by this build, after the bits above): a fatal error of the module was
        // cleared; the diagnosis state is OK; the diagnosis state is not known yet.
        FatalErrorFixed = 0x100000,
        DSOK = 0x200000,
        DSUndefined = 0x400000,
    }
}
