// Stand-in of the host (IDE core) type IProvideDeviceCredentialsArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>A request for the login credentials of a device object.</summary>
    public interface IProvideDeviceCredentialsArgs : IProvideCredentialsArgs
    {
        int DeviceObjectProjectHandle { get; }

        Guid DeviceObjectGuid { get; }
    }
}
