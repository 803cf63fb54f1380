// Written for this build: part of 003's own code that was not shipped (the kinds of diagnosis function blocks).
using System;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>Which diagnosis interfaces (IDevice, IBus, IStack) the diagnosis function block of a device implements.</summary>
    [Flags]
    public enum DiagFBType
    {
        /// <summary>None: the device's diagnosis is not supported.</summary>
        NotSupported = 0,
        IDevice = 1,
        IBus = 2,
        IStack = 4,
    }
}
