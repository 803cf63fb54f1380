// Stand-in of the host (IDE core) type LoginService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.OnlineCommands;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The login service of the stand-in host. No controller is reachable, so no login starts and its
    /// events are never raised. Its type guid is the host's own (the plug-ins create the login service by it).
    /// </summary>
    [TypeGuid("{560CFF22-3AAB-4707-853D-91B6D702C666}")]
    public class LoginService : ILoginService3, ILoginService
    {
        public event EventHandler<LoginServiceEventArgs> CompoundLoginStarted;

        public event EventHandler<LoginServiceEventArgs> CompoundLoginAborted;

        public event EventHandler<LoginServiceEventArgs> CompoundLoginFinished;
    }
}
