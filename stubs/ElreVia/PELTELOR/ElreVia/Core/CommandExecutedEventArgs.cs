// Stand-in of the host (IDE core) type CommandExecutedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A command has run (or was cancelled while running).</summary>
    public class CommandExecutedEventArgs : AbstractCommandExecutionEventArgs
    {
        public CommandExecutedEventArgs(Guid commandGuid, bool bExecutionCancelled)
            : base(commandGuid)
        {
            ExcecutionCancelled = bExecutionCancelled;
        }

        public bool ExcecutionCancelled { get; }
    }
}
