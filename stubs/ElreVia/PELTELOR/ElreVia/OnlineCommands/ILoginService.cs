// Stand-in of the host (IDE core) type ILoginService: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>The login service (the members callers use: the end of a compound login).</summary>
    public interface ILoginService
    {
        event EventHandler<LoginServiceEventArgs> CompoundLoginFinished;
    }
}
