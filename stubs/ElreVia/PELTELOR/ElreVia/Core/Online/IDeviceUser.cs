// Stand-in of the host (IDE core) type IDeviceUser: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A user of a controller.</summary>
    public interface IDeviceUser
    {
        string Name { get; }

        DeviceUserManagementFlags Flags { get; }
    }
}
