// Stand-in of the host (IDE core) type IDeviceInfo5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later face of the device info (048 reads its default instance name and name through it).</summary>
    public interface IDeviceInfo5 : IDeviceInfo4
    {
        /// <summary>The sub-categories the catalogue shows the device in (the member's name is spelled as the callers use it).</summary>
        ISubTypeCategory[] SubTypeCagegories { get; }
    }
}
