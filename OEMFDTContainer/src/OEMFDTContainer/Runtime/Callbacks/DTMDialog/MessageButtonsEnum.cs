// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks.DTMDialog
{
    /// <summary>The buttons of a message a DTM shows.</summary>
    public enum MessageButtonsEnum
    {
        OK,
        OKCancel,
        RetryCancel,
        AbortRetryIgnore,
        YesNo,
        YesNoMore
    }
}
