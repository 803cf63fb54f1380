// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks.DTMDialog
{
    /// <summary>The answer to a message a DTM showed.</summary>
    public enum ResultMessageEnum
    {
        Ok,
        Cancel,
        Retry,
        Ignore,
        Yes,
        No,
        Button3
    }
}
