// Stand-in of the host (IDE core) type AccessRight: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>How a device parameter may be accessed (online or offline).</summary>
    public enum AccessRight
    {
        None,
        Read,
        Write,
        ReadWrite
    }
}
