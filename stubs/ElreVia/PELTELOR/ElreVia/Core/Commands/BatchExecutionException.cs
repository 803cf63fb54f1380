// Stand-in of the host (IDE core) type BatchExecutionException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A batch command could not be carried out.</summary>
    public class BatchExecutionException : Exception
    {
        public BatchExecutionException(string[] batchCommand, string stMessage)
            : base(string.Format("The command '{0}' failed: {1}", string.Join(" ", batchCommand ?? new string[0]), stMessage))
        {
        }
    }
}
