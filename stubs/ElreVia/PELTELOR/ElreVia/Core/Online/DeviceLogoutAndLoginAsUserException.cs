// Stand-in of the host (IDE core) type DeviceLogoutAndLoginAsUserException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The controller asks to log out and log in again as a user.</summary>
    public class DeviceLogoutAndLoginAsUserException : Exception
    {
        public DeviceLogoutAndLoginAsUserException(string message)
            : base(message)
        {
        }
    }
}
