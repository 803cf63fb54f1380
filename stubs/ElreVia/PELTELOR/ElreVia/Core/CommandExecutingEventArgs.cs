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

        /// <summary>Creates the arguments with the batch arguments the command is run with.</summary>
        public CommandExecutingEventArgs(Guid commandGuid, string[] batchArguments)
            : base(commandGuid)
        {
            BatchArguments = batchArguments;
        }

        /// <summary>The batch arguments the command is run with (empty when the raiser did not tell them).</summary>
        public string[] BatchArguments { get; } = new string[0];
    }
}
