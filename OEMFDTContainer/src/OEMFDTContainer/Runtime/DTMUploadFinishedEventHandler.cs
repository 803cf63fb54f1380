// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The upload of the device's parameters into the DTM ended.</summary>
    public delegate void DTMUploadFinishedEventHandler(object sender, string dtmID, bool success);
}
