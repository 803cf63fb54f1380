// Stand-in of the host (IDE core) type GWNumRequestsException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The gateway refuses a further request while as many run as it allows (e.g. a second scan).</summary>
    public class GWNumRequestsException : Exception
    {
        public GWNumRequestsException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
