// Stand-in of the host (IDE core) type AbstractCommandExecutionEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The command a command-manager event tells of.</summary>
    public abstract class AbstractCommandExecutionEventArgs : EventArgs
    {
        protected AbstractCommandExecutionEventArgs(Guid commandGuid)
        {
            CommandGuid = commandGuid;
        }

        public Guid CommandGuid { get; }
    }
}
