// Stand-in of the host (IDE core) type CommandExceptionEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A command threw.</summary>
    public class CommandExceptionEventArgs : AbstractCommandExecutionEventArgs
    {
        public CommandExceptionEventArgs(Guid commandGuid, Exception exception)
            : base(commandGuid)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        /// <summary>
        /// Asks that no message be shown for the exception. The stand-in's command manager shows none for a command's
        /// exception anyway (it hands it on to the caller), so there is nothing to hold back.
        /// </summary>
        public void SuppressMessage()
        {
        }
    }
}
