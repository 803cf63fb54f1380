// Stand-in of the host (IDE core) type OnlineManagerException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An error of the online layer (e.g. a controller's refusal), its message for the user.</summary>
    public class OnlineManagerException : Exception
    {
        public OnlineManagerException(string stMessage)
            : base(stMessage)
        {
        }

        public OnlineManagerException(string stMessage, Exception innerException)
            : base(stMessage, innerException)
        {
        }
    }
}
