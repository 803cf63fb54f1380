// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The DTM's parameters were changed.</summary>
    public delegate void DTMParameterChangedEventHandler(object sender, string dtmID);
}
