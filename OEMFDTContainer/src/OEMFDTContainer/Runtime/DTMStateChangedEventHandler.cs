// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The state of the DTM changed.</summary>
    public delegate void DTMStateChangedEventHandler(object sender, string dtmID, DTMStateEnum dtmState, CommunicationError error);
}
