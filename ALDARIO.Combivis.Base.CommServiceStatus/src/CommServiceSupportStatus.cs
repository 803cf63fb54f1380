// Missing vendor code (ALDARIO.Combivis.Base.CommServiceStatus), written for part 086: whether a device supports a service.
namespace ALDARIO.Combivis.Base.CommServiceStatus
{
    /// <summary>Whether a device supports a communication service.</summary>
    public enum CommServiceSupportStatus
    {
        /// <summary>Not asked yet (the detection is still to be done).</summary>
        NotRequired,

        /// <summary>Could not be told (the device is not online, or the service has no detection).</summary>
        Undetected,

        SupportedByDevice,

        NotSupportedByDevice
    }
}
