// Stand-in of the host (IDE core) type OnlineUIServicesEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineUI
{
    public class OnlineUIServicesEventArgs : EventArgs
    {
        public OnlineUIServicesEventArgs(Guid onlineApplicationGuid)
        {
            OnlineApplicationGuid = onlineApplicationGuid;
        }

        /// <summary>The application that was logged in or out.</summary>
        public Guid OnlineApplicationGuid { get; }
    }
}
