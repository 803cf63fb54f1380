// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The download of the DTM's parameters to its device ended.</summary>
    public delegate void DTMDownloadFinishedEventHandler(object sender, string dtmID, bool success);
}
