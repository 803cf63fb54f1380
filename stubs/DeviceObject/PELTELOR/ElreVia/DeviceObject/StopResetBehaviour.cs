// Stand-in half of the host's device object plug-in (type StopResetBehaviour): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>What the outputs do when the application stops.</summary>
    public enum StopResetBehaviour : byte
    {
        KeepCurrentValues,
        SetToDefault,
        ExecuteProgram
    }
}
