// Stand-in of the host (IDE core) type OnlineManager2Exception: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An error of the online layer with the controller's error code.</summary>
    public class OnlineManager2Exception : Exception
    {
        public OnlineManager2Exception(string stMessage, int nErrorCode)
            : base(stMessage)
        {
            ErrorCode = nErrorCode;
        }

        /// <summary>The error code the controller or the online layer gave.</summary>
        public int ErrorCode { get; }
    }
}
