// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The DTM's device type information changed.</summary>
    public delegate void DTMDeviceTypeInfoChangedEventHandler(object sender, string dtmID);
}
