// Stand-in of the host (IDE core) type CodeMeterException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>An error of the licensing runtime, with its error code.</summary>
    public class CodeMeterException : Exception
    {
        public CodeMeterException(int nErrorCode, string stMessage) : base(stMessage)
        {
            ErrorCode = nErrorCode;
        }

        public int ErrorCode { get; }
    }
}
