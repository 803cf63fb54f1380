// Stand-in of the host (IDE core) type IDriverInfo3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the driver information. (Members are added as parts need them.)</summary>
    public interface IDriverInfo3 : IDriverInfo2
    {
        /// <summary>Whether the devices below can be found by a network scan (the scan command is offered).</summary>
        bool DeviceScanSupported { get; }
    }
}
