// Stand-in of the host (IDE core) type SilentOperationCancelledException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>An operation was cancelled without telling the user (the cause, if any, is the inner exception).</summary>
    public class SilentOperationCancelledException : Exception
    {
        public SilentOperationCancelledException()
        {
        }
        
        public SilentOperationCancelledException(string stMessage, Exception innerException)
            : base(stMessage, innerException)
        {
        }
    }
}
