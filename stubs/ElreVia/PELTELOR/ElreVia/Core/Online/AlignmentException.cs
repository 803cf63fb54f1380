// Stand-in of the host (IDE core) type AlignmentException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Thrown by the online layer when a service request or reply cannot be built or read.</summary>
    public class AlignmentException : Exception
    {
        public AlignmentException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
