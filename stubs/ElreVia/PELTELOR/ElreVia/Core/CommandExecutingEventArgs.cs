// Stand-in of the host (IDE core) type CommandExecutingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A command is about to run.</summary>
    public class CommandExecutingEventArgs : AbstractCommandExecutionEventArgs
    {
        public CommandExecutingEventArgs(Guid commandGuid)
            : base(commandGuid)
        {
        }
    }
}
