// Stand-in of the host (IDE core) type IScanInformation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>What a network scan found of a device.</summary>
    public interface IScanInformation
    {
        string DeviceName { get; set; }
    }
}
