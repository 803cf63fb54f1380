// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The DTM reports an error.</summary>
    public delegate void DTMErrorEventHandler(object sender, string dtmID, string message);
}
