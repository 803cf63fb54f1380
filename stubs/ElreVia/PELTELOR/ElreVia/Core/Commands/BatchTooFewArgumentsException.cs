// Stand-in of the host (IDE core) type BatchTooFewArgumentsException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchTooFewArgumentsException : ArgumentException
    {
        public BatchTooFewArgumentsException(string[] batchCommand, int nGiven, int nExpected)
            : base(string.Format("The command '{0}' takes {2} argument(s), {1} were given.", string.Join(" ", batchCommand ?? new string[0]), nGiven, nExpected))
        {
        }
    }
}
