// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The device states a DTM has pictures for.</summary>
    public enum DTMDeviceState
    {
        Online,
        Offline,
        AROLine
    }
}
