// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The DTM asks the frame to print a function's documentation.</summary>
    public delegate void DTMPrintEventHandler(object sender, string dtmID, string functionID);
}
