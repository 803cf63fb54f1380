// Stand-in of the host (IDE core) type BatchInteractiveException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>Thrown by a command that needs the user interface when it is run in batch without one.</summary>
    public class BatchInteractiveException : InvalidOperationException
    {
        public BatchInteractiveException(string[] batchCommand)
            : base(string.Format("The command '{0}' can only be run with the user interface.", string.Join(" ", batchCommand ?? new string[0])))
        {
        }
    }
}
