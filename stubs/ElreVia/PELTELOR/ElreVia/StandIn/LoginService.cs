// Stand-in of the host (IDE core) type LoginService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.OnlineCommands;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The login service of the stand-in host. No controller is reachable, so no login starts and its
    /// events are never raised.
    /// </summary>
    [TypeGuid("{6B3E9A12-7C4D-4F58-A1E6-2D8B5C9F0E37}")]
    public class LoginService : ILoginService3
    {
        public event EventHandler<LoginServiceEventArgs> CompoundLoginStarted;

        public event EventHandler<LoginServiceEventArgs> CompoundLoginAborted;

        public event EventHandler<LoginServiceEventArgs> CompoundLoginFinished;
    }
}
