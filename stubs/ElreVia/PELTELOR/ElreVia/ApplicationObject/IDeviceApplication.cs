// Stand-in of the host (IDE core) type IDeviceApplication: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>The application of a device itself (its name is not a part of the child applications' names).</summary>
    public interface IDeviceApplication
    {
    }
}
