// Stand-in of the host (IDE core) type ICommunicationSettings4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Communication settings with the interval the device is monitored at.</summary>
    public interface ICommunicationSettings4 : ICommunicationSettings
    {
        int MonitoringIntervalMsec { get; }
    }
}
