// Missing vendor code (ALDARIO.Combivis.Base.OnlineStatus), written for part 086: the parts of a device.
namespace ALDARIO.Combivis.Base.OnlineStatus
{
    /// <summary>The part of a device a configuration belongs to: the base device (the drive) or its operator.</summary>
    public enum DeviceComponent
    {
        Device,
        Operator
    }
}
