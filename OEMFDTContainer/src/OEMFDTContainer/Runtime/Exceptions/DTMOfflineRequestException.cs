// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.Exceptions
{
    /// <summary>A DTM refused to go offline (it is busy with a transfer and was not forced).</summary>
    public class DTMOfflineRequestException : Exception
    {
        public DTMOfflineRequestException(string message)
            : base(message)
        {
        }
    }
}
