// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.Exceptions
{
    /// <summary>The DTM could not read the parameters of its device.</summary>
    public class DTMUploadParameterException : Exception
    {
        public DTMUploadParameterException(string message)
            : base(message)
        {
        }
    }
}
