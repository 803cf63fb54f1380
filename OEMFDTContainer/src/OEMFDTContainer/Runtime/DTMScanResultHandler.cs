// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>A (partial or final) result of a channel scan.</summary>
    public delegate void DTMScanResultHandler(object sender, string stDtmID, ScanResult scanResult);
}
