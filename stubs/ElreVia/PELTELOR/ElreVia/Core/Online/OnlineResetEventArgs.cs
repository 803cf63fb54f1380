// Stand-in of the host (IDE core) type OnlineResetEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An application of a controller was reset (warm, cold or to origin).</summary>
    public class OnlineResetEventArgs : OnlineEventArgs
    {
        public OnlineResetEventArgs(Guid objectGuid, ResetOption option)
            : base(objectGuid)
        {
            ObjectGuid = objectGuid;
            Option = option;
        }

        /// <summary>The application object that was reset.</summary>
        public Guid ObjectGuid { get; }

        public ResetOption Option { get; }
    }
}
