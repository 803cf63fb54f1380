// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.Exceptions
{
    /// <summary>A record of the environment's database could not be read or written.</summary>
    public class DBAdapterRecordAccessException : Exception
    {
        public DBAdapterRecordAccessException(string message)
            : base(message)
        {
        }
    }
}
