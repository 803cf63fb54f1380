// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks.DTMDialog
{
    /// <summary>The default button of a message a DTM shows.</summary>
    public enum DefaultMessageButtonsEnum
    {
        OK,
        Cancel,
        Retry,
        Ignore,
        Button1,
        Button2,
        Button3
    }
}
