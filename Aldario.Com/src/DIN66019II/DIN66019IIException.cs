// Missing vendor code (Aldario.Com.DIN66019II), written for part 086: a request that could not be started.
using System;

namespace Aldario.Com.DIN66019II
{
    /// <summary>A request could not be started; ErrorCode is the result code (e.g. -100: no such channel).</summary>
    public class DIN66019IIException : Exception
    {
        public DIN66019IIException(int errorCode)
            : this(errorCode, null)
        {
        }

        public DIN66019IIException(int errorCode, Exception innerException)
            : base("DIN 66019 II error " + errorCode, innerException)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}
