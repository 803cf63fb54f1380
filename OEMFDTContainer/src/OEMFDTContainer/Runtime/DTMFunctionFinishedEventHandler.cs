// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The function of the DTM ended.</summary>
    public delegate void DTMFunctionFinishedEventHandler(object sender, string dtmID, string functionID, bool success, Fdt.Dtm.Functions.FunctionResult result);
}
