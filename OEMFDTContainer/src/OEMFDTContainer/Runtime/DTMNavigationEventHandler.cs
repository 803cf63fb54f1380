// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The DTM asks the frame to show it (navigate to it).</summary>
    public delegate void DTMNavigationEventHandler(object sender, string dtmID);
}
