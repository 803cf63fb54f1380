// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.Exceptions
{
    /// <summary>The DTM a project needs is not installed (its program id is not in the catalogue).</summary>
    public class DTMNotInstalledException : Exception
    {
        public DTMNotInstalledException(string progId)
            : base("The DTM '" + progId + "' is not installed.")
        {
            ProgId = progId;
        }

        public string ProgId { get; private set; }
    }
}
