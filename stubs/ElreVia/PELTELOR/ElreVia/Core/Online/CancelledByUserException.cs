// Stand-in of the host (IDE core) type CancelledByUserException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The operation was cancelled by the user.</summary>
    [Serializable]
    public class CancelledByUserException : Exception
    {
        public CancelledByUserException()
            : base("The operation was cancelled by the user.")
        {
        }

        protected CancelledByUserException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
