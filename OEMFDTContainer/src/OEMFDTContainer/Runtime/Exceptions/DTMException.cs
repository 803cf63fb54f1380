// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.Exceptions
{
    /// <summary>A DTM reported an error (or failed) while the frame used it.</summary>
    public class DTMException : Exception
    {
        public DTMException(string message)
            : base(message)
        {
        }
    }
}
