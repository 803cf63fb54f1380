// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The DTM reports the progress of an operation.</summary>
    public delegate void DTMProgressEventHandler(object sender, string dtmID, int progress, string message, bool show);
}
