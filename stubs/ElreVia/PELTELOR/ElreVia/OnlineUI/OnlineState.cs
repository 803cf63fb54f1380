// Stand-in of the host (IDE core) type OnlineState: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>The online application and instance that an editor shows.</summary>
    public struct OnlineState
    {
        public Guid OnlineApplication;

        /// <summary>The instance path (e.g. App.PLC_PRG.fb), or null for the declaration.</summary>
        public string InstancePath;
    }
}
