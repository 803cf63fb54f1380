// Stand-in of the host (IDE core) type ICommandManager7: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager7 : ICommandManager3
    {
        event EventHandler<CommandExceptionEventArgs> CommandRaisedException;
    }
}
