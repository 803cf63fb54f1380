// Stand-in of the host (IDE core) type DiagType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Whether a parameter is a diagnosis channel.</summary>
    public enum DiagType
    {
        IsNoDiag,
        IsDiag,
        IsDiagAck,
        // The life-sign parameter of a device or connector, whose online value is the device's diagnosis message (050; numbered by this build).
        DTLifeSign = 3,
        // A name 247 and 261 use (added for this build): the parameter acknowledges the diagnosis messages.
        Acknowledge = IsDiagAck
    }
}
