// Stand-in of the host (IDE core) type QueryCommandEnabledEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Asked of the command manager's listeners before a command is shown enabled; a listener may disable it.</summary>
    public class QueryCommandEnabledEventArgs : AbstractCommandExecutionEventArgs
    {
        public QueryCommandEnabledEventArgs(Guid commandGuid)
            : base(commandGuid)
        {
        }

        /// <summary>True once a listener asked to disable the command.</summary>
        public bool WillBeDisabled { get; private set; }

        public void SetWillBeDisabled()
        {
            WillBeDisabled = true;
        }
    }
}
