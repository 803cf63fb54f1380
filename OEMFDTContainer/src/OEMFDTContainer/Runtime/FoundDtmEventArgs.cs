// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime
{
    /// <summary>An installed DTM found by a catalogue update; clearing UseForDTMCatalogue leaves it out.</summary>
    public abstract class FoundDtmEventArgs : EventArgs
    {
        protected FoundDtmEventArgs(int nMajorFdtVersion)
        {
            MajorFdtVersion = nMajorFdtVersion;
            UseForDTMCatalogue = true;
        }

        /// <summary>1 for an FDT 1.2 DTM (<see cref="FoundFdt12xDtmEventArgs"/>), 2 for FDT 2 (<see cref="FoundFdt2DtmEventArgs"/>).</summary>
        public int MajorFdtVersion { get; private set; }

        public bool UseForDTMCatalogue { get; set; }
    }
}
