// Stand-in of the host (IDE core) type EndOfBufferException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The end of the buffer was reached.</summary>
    [Serializable]
    public class EndOfBufferException : Exception
    {
        public EndOfBufferException()
            : base("The end of the buffer was reached.")
        {
        }

        public EndOfBufferException(string message)
            : base(string.IsNullOrEmpty(message) ? "The end of the buffer was reached." : message)
        {
        }

        protected EndOfBufferException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
