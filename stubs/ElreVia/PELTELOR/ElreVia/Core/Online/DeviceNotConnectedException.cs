// Stand-in of the host (IDE core) type DeviceNotConnectedException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The device is not connected.</summary>
    [Serializable]
    public class DeviceNotConnectedException : Exception
    {
        public DeviceNotConnectedException()
            : base("The device is not connected.")
        {
        }

        public DeviceNotConnectedException(string message)
            : base(string.IsNullOrEmpty(message) ? "The device is not connected." : message)
        {
        }

        protected DeviceNotConnectedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
