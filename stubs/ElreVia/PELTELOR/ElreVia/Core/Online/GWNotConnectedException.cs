// Stand-in of the host (IDE core) type GWNotConnectedException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The gateway is not connected.</summary>
    [Serializable]
    public class GWNotConnectedException : Exception
    {
        public GWNotConnectedException()
            : base("The gateway is not connected.")
        {
        }

        protected GWNotConnectedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
