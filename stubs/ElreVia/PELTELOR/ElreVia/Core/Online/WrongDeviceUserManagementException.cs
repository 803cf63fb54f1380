// Stand-in of the host (IDE core) type WrongDeviceUserManagementException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The controller's user management is not the one expected.</summary>
    public class WrongDeviceUserManagementException : Exception
    {
        public WrongDeviceUserManagementException(string message)
            : base(message)
        {
        }
    }
}
