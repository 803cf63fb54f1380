// Stand-in of the host (IDE core) type ICommandManager3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A command manager that tells before a command runs.</summary>
    public interface ICommandManager3 : ICommandManager
    {
        event EventHandler<CommandExecutingEventArgs> CommandExecuting;

        event EventHandler<CommandExecutedEventArgs> CommandExecuted;
    }
}
