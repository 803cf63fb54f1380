// Stand-in of the host (IDE core) type BatchWrongArgumentTypeException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchWrongArgumentTypeException : ArgumentException
    {
        public BatchWrongArgumentTypeException(string[] batchCommand, int nArgument, string stExpectedType)
            : base(string.Format("Argument {1} of the command '{0}' must be of type {2}.", string.Join(" ", batchCommand ?? new string[0]), nArgument, stExpectedType))
        {
        }
    }
}
