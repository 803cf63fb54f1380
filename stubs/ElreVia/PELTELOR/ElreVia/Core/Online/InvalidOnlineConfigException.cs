// Stand-in of the host (IDE core) type InvalidOnlineConfigException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The online configuration of the device is not valid.</summary>
    [Serializable]
    public class InvalidOnlineConfigException : Exception
    {
        public InvalidOnlineConfigException()
            : base("The online configuration of the device is not valid.")
        {
        }

        public InvalidOnlineConfigException(string message)
            : base(string.IsNullOrEmpty(message) ? "The online configuration of the device is not valid." : message)
        {
        }

        protected InvalidOnlineConfigException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
