// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.Exceptions
{
    /// <summary>The DTM does not support the function asked for.</summary>
    public class DTMFunctionNotSupportedException : Exception
    {
        public DTMFunctionNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
