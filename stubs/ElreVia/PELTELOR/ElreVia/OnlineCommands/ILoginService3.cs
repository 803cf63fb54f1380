// Stand-in of the host (IDE core) type ILoginService3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>Logs in to several applications at once (a compound login).</summary>
    public interface ILoginService3
    {
        event EventHandler<LoginServiceEventArgs> CompoundLoginStarted;

        event EventHandler<LoginServiceEventArgs> CompoundLoginAborted;

        event EventHandler<LoginServiceEventArgs> CompoundLoginFinished;
    }
}
