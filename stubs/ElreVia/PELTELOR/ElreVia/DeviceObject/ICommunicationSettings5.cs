// Stand-in of the host (IDE core) type ICommunicationSettings5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Communication settings with the information of the scan that found the device.</summary>
    public interface ICommunicationSettings5 : ICommunicationSettings2
    {
        IScanInformation ScanInformation { get; }

        /// <summary>How the settings find the controller again.</summary>
        DeviceTrackingMode TrackingMode { get; set; }
    }
}
