// Stand-in of the host (IDE core) type TlsCommunicationException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The encrypted (TLS) connection to a controller could not be made.</summary>
    public class TlsCommunicationException : Exception
    {
        public TlsCommunicationException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
